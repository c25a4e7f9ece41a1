// Replacement for Plugin.Settings (Xam.Plugins.Settings), which no registry serves for this build.
// Values are kept for real in the app's preferences file, a JSON object read and written on each
// call, so they last across runs. The file is LETAI_PREFERENCES, or ~/.letai/preferences.json.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
        bool AddOrUpdateValue(string key, string value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new PreferencesFile();
    }

    internal class PreferencesFile : ISettings
    {
        private static readonly object Lock = new object();

        private static string FilePath =>
            Environment.GetEnvironmentVariable("LETAI_PREFERENCES") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".letai", "preferences.json");

        private static JObject Read() =>
            File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        private static void Write(JObject values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, values.ToString());
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (Lock)
            {
                var token = Read()[key];
                // Any type that Json.NET can convert to and from is read back here through
                // ToObject, while the plugin's own generic methods take only a fixed set of simple
                // types and throw ArgumentException for any other.
                return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
            }
        }

        public string GetValueOrDefault(string key, string defaultValue) => GetValueOrDefault<string>(key, defaultValue);

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (Lock)
            {
                var values = Read();
                values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Write(values);
                return true;
            }
        }

        public bool AddOrUpdateValue(string key, string value) => AddOrUpdateValue<string>(key, value);

        public void Remove(string key)
        {
            lock (Lock)
            {
                var values = Read();
                if (values.Remove(key))
                {
                    Write(values);
                }
            }
        }
    }
}
