// Stand-in for the Android device behind AndroidJavaClass and AndroidJavaObject: answers the package manager's look-up
// over installedPackages, a list that starts empty.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<string> installedPackages = new List<string>();
        readonly object value;

        internal AndroidJavaObject(object value) { this.value = value; }

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);

        public T Get<T>(string fieldName) => (T)value;

        public T Call<T>(string methodName, params object[] args) => (T)(methodName switch
        {
            "getInstalledPackages" => new AndroidJavaObject(installedPackages),
            "size" => ((List<string>)value).Count,
            "get" => new AndroidJavaObject(((List<string>)value)[(int)args[0]]),
            _ => (object)new AndroidJavaObject(methodName)
        });
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
