// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): answers from the defaults that were set.
// FetchAsync reads what the service would serve from RemoteConfig.txt in the working folder (key, a tab,
// value a line; no file means nothing fetched) and completes at once; ActivateFetched makes the fetched
// values what GetValue answers, over the defaults. A key never set answers an empty value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
        public double DoubleValue => double.Parse(StringValue, CultureInfo.InvariantCulture);
    }

    public static class FirebaseRemoteConfig
    {
        private const string file = "RemoteConfig.txt";
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static Dictionary<string, string> fetched = new Dictionary<string, string>(), active = fetched;

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (var pair in defaults) values[pair.Key] = pair.Value.ToString();
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            fetched = File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
            return Task.CompletedTask;
        }

        public static void ActivateFetched() => active = fetched;

        public static ConfigValue GetValue(string key) =>
            new ConfigValue { StringValue = active.TryGetValue(key, out string v) || values.TryGetValue(key, out v) ? v : "" };
    }
}
