/*
 * Keeps per-output tutorial preferences in a dictionary that is loaded once from a JSON file in a
 * fixed folder and rewritten whole on every save. GetPreference hands out the stored object
 * itself, so changes to it stay in memory until SavePreference writes the file.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace IXNODEX.BalanceConnection.GUI.Output.Commons
{
    public class VideoTutorialPreference
    {
        /// <summary>
        /// New entries start with 3; nothing in this file changes it.
        /// </summary>
        public int ShowCount { get; set; } = 3;
        public bool DoNotShow { get; set; } = false;
    }

    public static class VideoTutorialPreferencesManager
    {
        private static Dictionary<string, VideoTutorialPreference> _prefs;
        private static string PrefFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "IXNODEX", "BalanceConnection", "VideoTutorialPreferences.json");

        /// <summary>
        /// A missing file gives an empty dictionary. A file holding JSON null leaves _prefs null.
        /// </summary>
        static VideoTutorialPreferencesManager()
        {
            if (File.Exists(PrefFile))
            {
                var json = File.ReadAllText(PrefFile);
                _prefs = JsonConvert.DeserializeObject<Dictionary<string, VideoTutorialPreference>>(json);
            }
            else
            {
                _prefs = new Dictionary<string, VideoTutorialPreference>();
            }
        }

        public static VideoTutorialPreference GetPreference(string outputName)
        {
            // An unknown name gets a default entry in memory, which is written only on the next
            // save.
            if (!_prefs.ContainsKey(outputName))
                _prefs[outputName] = new VideoTutorialPreference();
            return _prefs[outputName];
        }

        public static void SavePreference(string outputName, VideoTutorialPreference pref)
        {
            _prefs[outputName] = pref;
            var json = JsonConvert.SerializeObject(_prefs, Formatting.Indented);
            Directory.CreateDirectory(Path.GetDirectoryName(PrefFile));
            File.WriteAllText(PrefFile, json);
        }
    }
}
