// Stand-in for the Baidu game/pay SDK part of the game's activity: it logs each call, and a pay
// request answers unpaid through the callback sent to "BaiduAdManager".
namespace JavaSide
{
    public static class BaiduActivity
    {
        public const string ManagerObject = "BaiduAdManager";

        internal static void Log(string method) => JavaSides.Log(method);

        internal static void Pay(string method, string amount, string productName, string productDesc, string callbackMessage)
        {
            JavaSides.Log(method, amount, productName, productDesc, callbackMessage);
            UnityPlayer.UnitySendMessage(ManagerObject, "EmitPayCallbackEvent", JavaSides.JsonArray(callbackMessage, "fail", "payment unavailable"));
        }
    }
}
