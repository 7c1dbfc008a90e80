// Stand-in for the Java class com.unity3d.player.UnityPlayer: the current activity and UnitySendMessage.
namespace JavaSide
{
    public static class UnityPlayer
    {
        public static readonly GameActivity currentActivity = new GameActivity();

        /// <summary>Queues a message to a GameObject by name; it arrives on the next frame, as on a device.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
            => JavaSideRunner.Post(gameObjectName, methodName, message);
    }
}
