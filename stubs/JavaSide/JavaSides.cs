// Stand-in for the Java side of the Android build: registers each Java class the C# bridges reach.
using UnityEngine;

namespace JavaSide
{
    public static class JavaSides
    {
        public const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
        public const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";

        /// <summary>Run once by the AndroidJava stand-in before its first call.</summary>
        internal static void RegisterDefaults()
        {
            AndroidJavaClass.RegisterJavaSide(UnityPlayerClass, typeof(UnityPlayer));
            AndroidJavaClass.RegisterJavaSide(ActivityClass, UnityPlayer.currentActivity);
        }

        /// <summary>Logs a call a Java side received, in the form the AndroidJava stand-in logs unknown calls.</summary>
        internal static void Log(string method, params object[] args) => JavaRegistry.Log($"{ActivityClass}.{method}({JavaRegistry.Show(args)})");

        internal static string JsonArray(params object[] items) => Json.Serialize(items);
    }
}
