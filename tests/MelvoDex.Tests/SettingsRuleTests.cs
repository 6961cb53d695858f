/*
 * Checks two ways the dialogs keep data: JsonSettings reading and writing a Partial3DViewSettings
 * file, and IOUtil storing named XML nodes of attributes in a temp file. A missing, cut-off or
 * empty settings file yields a fresh object with defaults, and a read-only one is still written.
 * Temp data reads back as an empty string for any absent attribute, node or file.
 */
using System.Collections.Generic;
using System.IO;
using MelvoDex.General;
using MelvoDex.Utility;
using Xunit;
using static MelvoDex.Tests.TestModel;

namespace MelvoDex.Tests
{
    /// <summary>The settings file of the dialogs and the XML temp data.</summary>
    public class SettingsRuleTests
    {
        [Fact]
        public void MissingOrBadSettingsGiveDefaultsAndReadOnlySettingsAreOverwritten()
        {
            string file = Path.GetTempFileName();
            try
            {
                // GetTempFileName creates the file, so it is removed first to test the missing
                // case.
                File.Delete(file);
                Partial3DViewSettings missing = JsonSettings.JsonDeserialize<Partial3DViewSettings>(file);
                Assert.True(missing != null && missing.TopOffset == null && !missing.ShowSectionBox);
                // The JSON breaks off after a comma, so parsing fails, and the values before the
                // break are not kept either.
                File.WriteAllText(file, "{\"TopOffset\":\"300\",\"ShowSectionBox\":true,");
                Partial3DViewSettings bad = JsonSettings.JsonDeserialize<Partial3DViewSettings>(file);
                Assert.True(bad != null && bad.TopOffset == null && !bad.ShowSectionBox);
                File.WriteAllText(file, "");
                Assert.NotNull(JsonSettings.JsonDeserialize<Partial3DViewSettings>(file));

                File.SetAttributes(file, FileAttributes.ReadOnly);
                JsonSettings.JsonSerialize(file, new Partial3DViewSettings { TopOffset = "-300" });
                Assert.Equal("-300", JsonSettings.JsonDeserialize<Partial3DViewSettings>(file).TopOffset);
                // The write cleared the read-only flag, which also lets the delete in finally
                // succeed.
                Assert.Equal(0, (int)(File.GetAttributes(file) & FileAttributes.ReadOnly));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TempDataWrittenToANodeIsReadBackAndMissingDataIsEmpty()
        {
            string file = Path.GetTempFileName();
            try
            {
                IOUtil.CreateTempXmlFile(file);
                var attributes = new List<string> { "名称", "比例" };
                // The third key is not in the attribute list, so it is not stored and reads back
                // empty.
                IOUtil.WriteTempData(file, "视图", attributes, new Dictionary<string, string> { ["名称"] = "局部", ["比例"] = "100", ["未知"] = "x" });
                // A second write to the same node changes only the attribute it gives; the
                // attribute it leaves out keeps its earlier value.
                IOUtil.WriteTempData(file, "视图", attributes, new Dictionary<string, string> { ["比例"] = "50" });

                Assert.Equal("局部", IOUtil.GetDataFromTempFile(file, "视图", "名称"));
                Assert.Equal("50", IOUtil.GetDataFromTempFile(file, "视图", "比例"));
                Assert.Equal("", IOUtil.GetDataFromTempFile(file, "视图", "未知"));
                Assert.Equal("", IOUtil.GetDataFromTempFile(file, "剖面", "名称"));
                Assert.Equal("", IOUtil.GetDataFromTempFile(file + ".none", "视图", "名称"));

                // A file with another root is made anew as temp data, then written.
                File.WriteAllText(file, "<配置数据 />");
                Assert.Empty(Messages(() => IOUtil.WriteTempData(file, "视图", attributes, new Dictionary<string, string> { ["名称"] = "剖面" })));
                Assert.Equal("剖面", IOUtil.GetDataFromTempFile(file, "视图", "名称"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
