using Dralavel;
using UnityEngine;
using UnityEngine.UI;
#if PROJECT_VIVO_ADSDK
using VivoAds.UnityEditor;
#endif
using System;

public class BaiduAdAndroid : MonoBehaviour
{
    #region BaiduAdManager Initialize
    private static readonly AndroidJavaObject jo;
    static BaiduAdAndroid()
    {
        var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        InitManager();
    }
    protected static void InitManager()
    {
        System.Type managerType = typeof(BaiduAdManager);
        var manager = new GameObject("BaiduAdManager", new Type[] { managerType })
            .GetComponent<BaiduAdManager>();
        if (BaiduAdManager.Instance != manager)
        {
            Debug.LogWarning("It looks like you have the " + managerType.Name + " on a GameObject in your scene. " +
                "Please remove the script from your scene.");
        }
    }
    #endregion

    #region Public APIs

    // 初始化支付
    public static void InitBaidupaySdk()
    {
        jo.Call("InitBaidupaySdk");
    }


    //退出百度支付
    public static void ExitBaiduPay()
    {
        jo.Call("baiduGameExit");
    }
    //初始化百度登录
    public static void InitLogin()
    {
        jo.Call("InitLogin");
    }

    //切换账号
    public static void switchAccount()
    {
        jo.Call("switchAccount");
    }
    //请求支付
    public static void AliPay(string amount, string ProductName, string ProductDesc, string Callbackmessage)
    {
        jo.Call("AliPay", new object[] { amount, ProductName, ProductDesc, Callbackmessage });
    }
    //请求支付
    public static void TencentPay(string amount, string ProductName, string ProductDesc, string Callbackmessage)
    {
        jo.Call("TencentPay", new object[] { amount, ProductName, ProductDesc, Callbackmessage });
    }
    #endregion
}
