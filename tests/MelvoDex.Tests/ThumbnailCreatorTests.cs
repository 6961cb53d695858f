/*
 * Checks that ThumbnailCreator finds the PNG preview in the RevitPreview4.0 stream of a compound
 * file built with OpenMcdf and scales it to the size given to its constructor, and that a file
 * which is not a compound file throws. Each test deletes its temp file in finally.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MelvoDex.Utility;
using OpenMcdf;
using Xunit;

namespace MelvoDex.Tests
{
    public class ThumbnailCreatorTests
    {
        [Fact]
        public void GetThumbNailScalesThePngPreviewOfACompoundFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                byte[] png;
                using (Bitmap preview = new Bitmap(16, 16))
                using (MemoryStream ms = new MemoryStream())
                {
                    preview.Save(ms, ImageFormat.Png);
                    png = ms.ToArray();
                }
                using (RootStorage root = RootStorage.Create(path))
                using (CfbStream stream = root.CreateStream("RevitPreview4.0"))
                {
                    // The leading bytes mean the PNG has to be found inside the stream, not read
                    // from its start.
                    stream.Write(new byte[] { 1, 2, 3, 4 }, 0, 4); // a header before the PNG
                    stream.Write(png, 0, png.Length);
                }

                using (Bitmap thumb = new ThumbnailCreator(128, 128).GetThumbNail(path))
                {
                    // The 16 by 16 preview comes back 128 by 128, so it is scaled up rather than
                    // kept at its own size.
                    Assert.Equal(new Size(128, 128), thumb.Size);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void GetThumbNailThrowsForAFileThatIsNotACompoundFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, new string('x', 2048));
                Assert.ThrowsAny<Exception>(() => new ThumbnailCreator(128, 128).GetThumbNail(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
