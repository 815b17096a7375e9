// Stand-in of the phone's isolated storage settings, not the real one: a dictionary saved to a file beside the program,
// each value with its type, and read back when a launch first uses it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings : Dictionary<string, object>
    {
        private static readonly string FileName = Path.Combine(AppContext.BaseDirectory, "ApplicationSettings.json");
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        private static IsolatedStorageSettings applicationSettings;

        private IsolatedStorageSettings()
        {
        }

        public static IsolatedStorageSettings ApplicationSettings => applicationSettings ??= Load();

        public bool Contains(string key) => ContainsKey(key);

        public void Save() => File.WriteAllText(FileName, JsonSerializer.Serialize(this.ToDictionary(
            setting => setting.Key,
            setting => new object[] { $"{setting.Value.GetType().FullName}, {setting.Value.GetType().Assembly.GetName().Name}", setting.Value }), Options));

        // The next launch reads the file again.
        internal static void Forget() => applicationSettings = null;

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            if (File.Exists(FileName))
            {
                foreach (KeyValuePair<string, JsonElement[]> setting in JsonSerializer.Deserialize<Dictionary<string, JsonElement[]>>(File.ReadAllText(FileName)))
                    settings[setting.Key] = setting.Value[1].Deserialize(Type.GetType(setting.Value[0].GetString()), Options);
            }
            return settings;
        }
    }
}
