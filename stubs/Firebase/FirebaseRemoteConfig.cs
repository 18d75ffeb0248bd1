// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): answers from the defaults that were set;
// nothing is fetched, and a key never set answers an empty value.
using System.Collections.Generic;
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
        public double DoubleValue => double.Parse(StringValue, CultureInfo.InvariantCulture);
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (var pair in defaults) values[pair.Key] = pair.Value.ToString();
        }

        public static ConfigValue GetValue(string key) => new ConfigValue { StringValue = values.TryGetValue(key, out string v) ? v : "" };
    }
}
