using System;
using System.IO;

namespace MelvoDex.Utility
{
    public static class PathUtil
    {
        /// <summary>
        /// The file that keeps the partial 3D view dialog's choices between runs. It sits in the
        /// add-in's own folder under the user's application data folder; the folder is created
        /// when missing, the file is not.
        /// </summary>
        public static string GetPartial3DViewSettingsPath()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MelvoDex");
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return Path.Combine(folder, "Partial3DViewSettings.json");
        }
    }
}
