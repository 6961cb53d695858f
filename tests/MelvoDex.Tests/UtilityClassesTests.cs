/*
 * Checks that Partial3DViewSettings round-trips through JsonSettings at the path PathUtil gives,
 * and that HwdxProps shows each HwdxPropGridEx entry to a property grid as its own descriptor. The
 * settings test uses the shared settings path, so it saves what was there and, in finally, puts it
 * back or deletes the file.
 */
using System;
using System.ComponentModel;
using System.IO;
using MelvoDex.General;
using MelvoDex.Utility;
using Xunit;

namespace MelvoDex.Tests
{
    public class UtilityClassesTests
    {
        [Fact]
        public void Partial3DViewSettingsRoundTripThroughTheSettingsFile()
        {
            string path = PathUtil.GetPartial3DViewSettingsPath();
            Assert.True(Directory.Exists(Path.GetDirectoryName(path)));
            string saved = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                JsonSettings.JsonSerialize(path, new Partial3DViewSettings
                {
                    SelectMultiFloorsChecked = true, ShowSectionBox = true,
                    Temp3dViewNameSettingChecked = true, TopOffset = "-300", BottomOffset = "150"
                });
                Partial3DViewSettings read = JsonSettings.JsonDeserialize<Partial3DViewSettings>(path);
                Assert.True(read.SelectMultiFloorsChecked && read.ShowSectionBox && read.Temp3dViewNameSettingChecked);
                // Flags never set on the written object come back false.
                Assert.False(read.CurrentFloorChecked || read.SelectOneFloorChecked);
                Assert.Equal("-300", read.TopOffset);
                Assert.Equal("150", read.BottomOffset);
            }
            finally
            {
                if (saved == null) File.Delete(path); else File.WriteAllText(path, saved);
            }
        }

        [Fact]
        public void HwdxPropsGiveOneGridPropertyPerEntry()
        {
            var props = new HwdxProps
            {
                new HwdxPropGridEx("宽度", "600", "Font", "PG_GEOMETRY", "字体。"),
                new HwdxPropGridEx("材质", "混凝土", "Font", "PG_MATERIALS", "字体。") { IsReadOnly = true },
            };
            // Descriptors come through ICustomTypeDescriptor as a property grid asks for them;
            // each is keyed by the entry's name, with its group string as Category and its own
            // IsReadOnly.
            PropertyDescriptorCollection pdc = ((ICustomTypeDescriptor)props).GetProperties(new Attribute[0]);
            Assert.Equal(2, pdc.Count);
            Assert.Equal(new object[] { "600", "PG_GEOMETRY", false }, new object[] { pdc["宽度"].GetValue(props), pdc["宽度"].Category, pdc["宽度"].IsReadOnly });
            Assert.Equal(new object[] { "混凝土", "PG_MATERIALS", true }, new object[] { pdc["材质"].GetValue(props), pdc["材质"].Category, pdc["材质"].IsReadOnly });
            // Setting through the descriptor writes the entry's Value, so a grid edit lands in the
            // list item.
            pdc["宽度"].SetValue(props, "800");
            Assert.Equal("800", props[0].Value);
        }
    }
}
