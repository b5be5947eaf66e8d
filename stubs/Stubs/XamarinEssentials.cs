// Stand-in for Xamarin.Essentials (not served here): Preferences as the app's key-value store, kept in memory.
using System.Collections.Concurrent;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }

    public static class Preferences
    {
        static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static bool ContainsKey(string key) => values.ContainsKey(key);
        public static string Get(string key, string defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;
        /// <summary>
        /// Lost when the process exits here; Xamarin.Essentials keeps preferences on the device.
        /// </summary>
        public static void Set(string key, string value) => values[key] = value;
    }

    public static class Permissions { }
}
