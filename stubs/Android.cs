// Stand-in for the Android activity that embeds the Unity player, reached through Unity's
// AndroidJavaClass and AndroidJavaObject: each call is written out and kept in Calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The stand-in holds no Java reference, so there is nothing to release.</summary>
        public void Dispose() { }

        /// <summary>Every call made on the activity, as "method arg ...", for the host and tests.</summary>
        public static readonly List<string> Calls = new List<string>();

        public void Call(string methodName, params object[] args)
        {
            string call = string.Join(" ", new object[] { methodName }.Concat(args));
            Calls.Add(call);
            Console.WriteLine("Android: " + call);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject activity = new AndroidJavaObject();
        readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        public T GetStatic<T>(string fieldName)
        {
            if (className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
                throw new InvalidOperationException("No static field " + className + "." + fieldName);
            return (T)(object)activity;
        }
    }
}
