// Stand-in for the Unity engine (UnityEngine): AndroidJavaClass/AndroidJavaObject, answering as a phone with
// haptics would. Not Unity's code; only the members the game uses.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Java objects of a phone that has a vibrator. Every method call is recorded in Calls as
    /// "name(arg, ...)", e.g. "performHapticFeedback(1)". Answers: static int fields of
    /// HapticFeedbackConstants by their Android values; object fields give objects (currentActivity,
    /// mUnityPlayer); bool calls (performHapticFeedback) true.</summary>
    public partial class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();

        static readonly Dictionary<string, int> constants = new Dictionary<string, int>
        {
            { "LONG_PRESS", 0 }, { "VIRTUAL_KEY", 1 }, { "KEYBOARD_TAP", 3 }, { "CLOCK_TICK", 4 }, { "CONTEXT_CLICK", 6 }
        };

        public AndroidJavaObject() : this("java.lang.Object")
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public T Get<T>(string fieldName) { return Answer<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(Record(methodName, args)); }

        static string Record(string methodName, object[] args)
        {
            Calls.Add(methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
            return methodName;
        }

        static T Answer<T>(string name)
        {
            object v = default(T);
            int c;
            if (typeof(T) == typeof(AndroidJavaObject))
                v = new AndroidJavaObject();
            else if (typeof(T) == typeof(int) && constants.TryGetValue(name, out c))
                v = c;
            else if (typeof(T) == typeof(bool))
                v = true;
            return (T)v;
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
