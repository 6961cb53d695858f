namespace MelvoDex.Properties
{
    using System.Drawing;

    /// <summary>
    /// The images embedded from the Resources folder. Each read gives a new Bitmap that keeps
    /// its PNG format.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap backGround
        {
            get { return GetBitmap("backGround.png"); }
        }

        internal static Bitmap DefaultFamily
        {
            get { return GetBitmap("DefaultFamily.png"); }
        }

        private static Bitmap GetBitmap(string fileName)
        {
            // The stream stays open: a Bitmap read from a stream needs it for its whole life.
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MelvoDex.Resources." + fileName));
        }
    }
}
