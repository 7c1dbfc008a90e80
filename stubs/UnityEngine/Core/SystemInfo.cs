// Stand-in for UnityEngine.SystemInfo: a fixed description of this stand-in device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "stand-in-device";
        public static string deviceModel => "stand-in";
        public static string operatingSystem => "Android OS (stand-in)";
        public static bool supportsVibration => false;
        public static int systemMemorySize => 4096;
    }
}
