// Stand-in for UnityEngine.SystemInfo: a fixed description of this stand-in device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "stand-in-device";
    }
}
