/*
 * Writes a ClJson object to a JSON file with Newtonsoft.Json and supplies the default location for
 * that file. Members whose value is null are left out of the output. The default path is
 * CLFile.json in a torsaTix folder under the user's Documents, and that folder is created on first
 * use.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;
using torsaTix.Model.Ctvista;

namespace torsaTix.PC.ViewModels
{
    public static class ClJsonExternsion
    {
        public static void Serialize(this ClJson cjJson, string filePath)
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.NullValueHandling = NullValueHandling.Ignore;
            // StreamWriter replaces any existing file at filePath. Both writers are disposed when
            // the block ends, which flushes the JSON to disk.
            using (StreamWriter sw = new StreamWriter(filePath))
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                serializer.Serialize(writer, cjJson);
            }
        }

        public static string GetFilePath()
        {
            string torsaTixFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "torsaTix");
            if (!System.IO.Directory.Exists(torsaTixFolder))
            {
                System.IO.Directory.CreateDirectory(torsaTixFolder);
            }
            return Path.Combine(torsaTixFolder, "CLFile.json");
        }
    }
}
