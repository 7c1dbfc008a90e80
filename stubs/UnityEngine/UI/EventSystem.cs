// PLACEHOLDER, replaced by the UI stand-in.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        internal static void Process() { }
    }
}
