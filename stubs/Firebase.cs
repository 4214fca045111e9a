// Stand-in for Firebase Analytics (each event is printed) and a small replacement for Firebase Remote Config:
// values are read from a JSON file of keys and string values, the file that REMOTE_CONFIG names or stubs/remote-config.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters) => Console.WriteLine("Analytics: " + name + " " + string.Join(" ", parameters.Select(p => p.text)));
    }
}

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
        public double DoubleValue => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
        public bool BooleanValue => StringValue == "true" || StringValue == "1";
    }

    public static class FirebaseRemoteConfig
    {
        public static ConfigValue GetValue(string key)
        {
            string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG") ?? Path.Combine(AppContext.BaseDirectory, "stubs", "remote-config.json");
            Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
            return new ConfigValue { StringValue = values.GetValueOrDefault(key, "") };
        }
    }
}
