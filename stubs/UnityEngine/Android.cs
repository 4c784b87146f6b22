// Stand-in for the Android activity (com.unity3d.player.UnityPlayer's currentActivity) and the
// Java bridge that reaches it. The activity shows no ad and sells nothing: each call is printed,
// and "startbuy" answers unpaid, so it never calls UIData.buysuccess back.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject()
        {
        }

        public void CallStatic(string methodName, params object[] args) =>
            Console.WriteLine("activity: " + methodName + "(" + string.Join(", ", args) + ")");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject =>
            className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity"
                ? (T)new AndroidJavaObject()
                : null;
    }
}
