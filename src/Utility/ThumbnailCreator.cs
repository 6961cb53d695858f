namespace MelvoDex.Utility
{
    using System.Drawing;
    using System.IO;
    using OpenMcdf;

    /// <summary>
    /// Reads the preview image that a family file (.rfa) carries and scales it to a fixed size.
    /// </summary>
    public class ThumbnailCreator
    {
        private readonly int m_width;
        private readonly int m_height;

        public ThumbnailCreator(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// Returns the PNG preview held in the file's RevitPreview4.0 stream, scaled to the
        /// creator's width and height. The stream may start with a header, so the image is decoded
        /// from the PNG signature on. Throws when the file is not a compound file or has no preview.
        /// </summary>
        public Bitmap GetThumbNail(string path)
        {
            byte[] data;
            using (RootStorage root = RootStorage.OpenRead(path))
            using (CfbStream stream = root.OpenStream("RevitPreview4.0"))
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                data = copy.ToArray();
            }
            int start = IndexOfPngSignature(data);
            // No signature gives -1, which MemoryStream refuses with an exception.
            using (MemoryStream ms = new MemoryStream(data, start, data.Length - start))
            using (Image image = Image.FromStream(ms))
            {
                return new Bitmap(image, m_width, m_height);
            }
        }

        private static int IndexOfPngSignature(byte[] data)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            for (int i = 0; i + signature.Length <= data.Length; i++)
            {
                int j = 0;
                while (j < signature.Length && data[i + j] == signature[j])
                    j++;
                if (j == signature.Length)
                    return i;
            }
            return -1;
        }
    }
}
