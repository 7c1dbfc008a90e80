// Stand-in for UnityEngine.Application: the device the host sets (platform, data folder), no network.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable }
    public enum SystemLanguage { English = 10, Japanese = 22, ChineseSimplified = 40 }

    public static class Application
    {
        static string folder = Path.Combine(Path.GetTempPath(), "unity-stand-in");

        /// <summary>The host's --data folder; PlayerPrefs and files are kept under it.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(folder); return folder; }
            set { folder = Path.GetFullPath(value); PlayerPrefs.Reload(); }
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isPlaying => true;
        public static string identifier { get; set; } = "com.example.game";
        public static string productName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        /// <summary>No advertising id on this device: the request is not supported.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;
    }
}
