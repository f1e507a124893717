// Stand-in for Plugin.Settings (Xam.Plugins.Settings): the phone's key-value settings, kept in a
// JSON file of the app's data folder so that they outlive a restart as on a phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Keeps each named settings file as a JSON object of strings in the data folder. The whole
    /// file is read on every get and rewritten on every change, under one lock. Values are
    /// converted with the invariant culture, and a DateTime is stored as UTC ticks.
    /// </summary>
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue, string fileName = null);
        bool AddOrUpdateValue<T>(string key, T value, string fileName = null);
        void Remove(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        readonly object gate = new object();

        static string FilePath(string fileName) => Stubs.DataFolder.File((fileName ?? "settings") + ".json");

        Dictionary<string, string> Load(string fileName)
        {
            var path = FilePath(fileName);
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue, string fileName = null)
        {
            lock (gate)
            {
                if (!Load(fileName).TryGetValue(key, out var text) || text == null)
                    return defaultValue;
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type == typeof(DateTime))
                    return (T)(object)new DateTime(long.Parse(text, CultureInfo.InvariantCulture), DateTimeKind.Utc);
                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value, string fileName = null)
        {
            lock (gate)
            {
                var values = Load(fileName);
                values[key] = value is DateTime d ? d.ToUniversalTime().Ticks.ToString(CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture);
                File.WriteAllText(FilePath(fileName), JsonConvert.SerializeObject(values, Formatting.Indented));
                return true;
            }
        }

        public void Remove(string key, string fileName = null)
        {
            lock (gate)
            {
                var values = Load(fileName);
                if (values.Remove(key))
                    File.WriteAllText(FilePath(fileName), JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

    }
}
