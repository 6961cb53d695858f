/*
 * Saves and loads a settings object as JSON text in a file and never throws: a failed write is
 * ignored and a failed read yields a new default T.
 */
namespace MelvoDex.Utility
{
    using System;
    using System.IO;
    using Newtonsoft.Json;

    public class JsonSettings
    {
        public JsonSettings()
        {
        }

        public static T JsonDeserialize<T>(string settingFile) where T: new()
        {
            try
            {
                // A file holding the JSON literal null deserializes to null, which also falls back
                // to a new T.
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(settingFile)) ?? Activator.CreateInstance<T>();
            }
            catch (Exception)
            {
                return Activator.CreateInstance<T>();
            }
        }

        public static void JsonSerialize<T>(string settingFile, T t)
        {
            try
            {
                IOUtil.MakeFilWritable(settingFile);
                File.WriteAllText(settingFile, JsonConvert.SerializeObject(t));
            }
            catch (Exception)
            {
            }
        }
    }
}
