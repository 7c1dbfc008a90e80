/*
 * Static bridge to the current Android activity for banner, interstitial, rewarded video and
 * payment calls. The static constructor gets the activity and creates the manager GameObject the
 * first time any member is used, so every call goes through one Java object.
 */
using UnityEngine;

public class OppoAdAndroid
{
    private static readonly AndroidJavaObject jo;

    static OppoAdAndroid()
    {
        jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        InitManager();
    }

    protected static void InitManager()
    {
        System.Type managerType = typeof(OppoAdManager);
        var go = new GameObject("OppoAdManager", new System.Type[] { managerType });
        OppoAdManager current = go.GetComponent<OppoAdManager>();
        // If Instance is not the new component, a warning is logged and the new object is kept.
        if (OppoAdManager.Instance != current)
            Debug.LogWarning("It looks like you have the " + managerType.Name + " on a GameObject in your scene. Please remove the script from your scene.");
    }

    //Android原生方法
    public static void ShowBanner()
    {
        Debug.Log("OppoAdAndroid:ShowBanner");
        jo.Call("showBanner");
    }

    public static void InitInterstitialAd()
    {
        Debug.Log("OppoAdAndroid:InitInterstitialAd");
        jo.Call("initInterstitial");
    }

    public static void InitRewardedVideo()
    {
        Debug.Log("OppoAdAndroid:InitRewardedVideo");
        jo.Call("initRewardVideo");
    }

    public static void ShowInterstitialAd()
    {
        Debug.Log("OppoAdAndroid:ShowInterstitialAd");
        jo.Call("showInterstitialAd");
    }

    public static void ShowRewardedVideo()
    {
        Debug.Log("调用视频SDK");
        jo.Call("showRewardVideoAd");
    }

    public static void ShowOppoPay(int amount, string ProductName, string ProductDesc, string Callbackmessage)
    {
        // The arguments go by position to the Java method, so their order must match its
        // signature.
        jo.Call("ShowOppoPay", amount, ProductName, ProductDesc, Callbackmessage);
    }

    public static void ExitOppoPay()
    {
        jo.Call("ExitOppoPay");
    }
    
}
