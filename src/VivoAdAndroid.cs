/*
 * Static bridge to the Android activity. The static constructor runs on first use of the class: it
 * fetches Unity's current activity and creates a VivoAdManager GameObject. ExitvivoPay then calls
 * the activity's exitgame method.
 */
using UnityEngine;

public class VivoAdAndroid
{
    private static readonly AndroidJavaObject jo;
    static VivoAdAndroid()
    {
        var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = player.GetStatic<AndroidJavaObject>("currentActivity");
        InitManager();
    }

    protected static void InitManager()
    {
        var type = typeof(VivoAdManager);
        var go = new GameObject(nameof(VivoAdManager), type);
        var component = go.GetComponent<VivoAdManager>();
        // If an earlier VivoAdManager already holds Instance, the new component's Awake destroys
        // it, so the warning flags that duplicate.
        if (VivoAdManager.Instance != component)
        {
            Debug.LogWarning($"It looks like you have the {type.Name} on a GameObject in your scene. " +
                                "Please remove the script from your scene.");
        }
    }

    public static void ExitvivoPay()
    {
        jo.Call("exitgame");
    }
}
