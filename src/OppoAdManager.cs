/*
 * Turns callback strings holding JSON arrays into typed static C# events for SDK initialization,
 * native ads, interstitials and rewarded videos. A single component, kept alive across scene
 * loads, holds Instance. Each public Emit method passes its string through DecodeArgs, which
 * yields a string array padded to a minimum length. The method then reads fields by position,
 * placement id first, and raises its event. Failure handlers treat the second element as optional,
 * while the ad-loaded and reward handlers convert one element with float.Parse. The pay callbacks
 * only log the raw string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Listens for all OPPO ad events and forwards them as static events
/// </summary>
public class OppoAdManager : MonoBehaviour
{
	// Singleton
	public static OppoAdManager Instance { get; private set; }

	#region OPPO Ad Events

    /// <summary>
    /// Every event is static, so listeners subscribe without needing Instance. Subscriptions also
    /// outlive the component, because OnDestroy clears only Instance.
    /// </summary>
    public static event Action<string>						OnSdkInitializedEvent;

    /// <summary>
    /// Raised with the placement id and the second JSON element converted by float.Parse.
    /// </summary>
    public static event Action<string, float>               OnAdLoadedEvent;
    public static event Action<string, string>              OnAdFailedEvent;
    public static event Action<string>                      OnAdClickedEvent;
    public static event Action<string>                      OnAdExpandedEvent;
    public static event Action<string>                      OnAdCollapsedEvent;

    public static event Action<string>						OnInterstitialLoadedEvent;
    public static event Action<string, string>				OnInterstitialFailedEvent;
    public static event Action<string>						OnInterstitialDismissedEvent;
    public static event Action<string>						OnInterstitialExpiredEvent;
    public static event Action<string>						OnInterstitialShownEvent;
    public static event Action<string>						OnInterstitialClickedEvent;

    public static event Action<string>						OnRewardedVideoLoadedEvent;
    public static event Action<string, string>				OnRewardedVideoFailedEvent;
    public static event Action<string>						OnRewardedVideoExpiredEvent;
    public static event Action<string>						OnRewardedVideoShownEvent;
    public static event Action<string>						OnRewardedVideoClickedEvent;
    public static event Action<string, string>              OnRewardedVideoFailedToPlayEvent;
    /// <summary>
    /// Raised with the placement id, the reward label and the third element converted to float.
    /// </summary>
    public static event Action<string, string, float>		OnRewardedVideoReceivedRewardEvent;
    public static event Action<string>						OnRewardedVideoClosedEvent;
    public static event Action<string>                      OnRewardedVideoLeavingApplicationEvent;

	#endregion

	private void Awake()
	{
		// The first instance claims Instance and survives scene loads. Any later instance destroys
		// only this component, so its GameObject and other components remain.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this);
		}
	}

	private void OnDestroy()
	{
		// This guard stops a destroyed duplicate, which never set Instance, from clearing the
		// surviving instance's reference.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Parses a JSON array into its elements' ToString values and pads with empty strings up to
	/// min, so callers can index 0 to min-1 without a range check. For example, ["p1"] with min 2
	/// yields {"p1", ""} and logs a missing-value error. Input that is not a list logs an
	/// invalid-JSON error and yields min empty strings. Elements beyond min are kept.
	/// </summary>
	private string[] DecodeArgs(string argsJson, int min)
	{
		bool invalidJson = false;
		var data = Json.Deserialize(argsJson) as List<object>;
		if (data == null)
		{
			Debug.LogError("Invalid JSON data: " + argsJson);
			data = new List<object>();
			invalidJson = true;
		}

		if (data.Count < min)
		{
			// The missing-value error is skipped after an invalid-JSON error, so one bad input
			// logs only once.
			if (!invalidJson)
			{
				Debug.LogError("Missing one or more values: " + argsJson + " (expected " + min + ")");
			}
			while (data.Count < min)
			{
				data.Add(string.Empty);
			}
		}

		// Every element, whatever its JSON type, comes back as its ToString text, which callers
		// parse again where they need a number.
		return (from v in data select v.ToString()).ToArray();
	}

	#region OPPO Ad Events

    #region SDK

    /// <summary>
    /// Each Emit method below decodes its input, reads fields by position with the placement id
    /// first, optionally logs, and then raises its event. The ?. invoke does nothing when there are
    /// no subscribers.
    /// </summary>
    public void EmitSdkInitializedEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementid = args[0];
        OnSdkInitializedEvent?.Invoke(placementid);
    }

	#endregion

    #region MEDIATED_NATIVE_AD

    public void EmitAdLoadedEvent(string argsJson)
	{
		// For example, ["p1","1.5"] raises OnAdLoadedEvent("p1", 1.5f).
		var args = DecodeArgs(argsJson, 2);
		var placementId = args[0];
        var ecpm = args[1];
        Debug.Log("EmitAdLoadedEvent:Ad loaded");
        Debug.Log("EmitAdLoadedEvent:Ad shown");
        OnAdLoadedEvent?.Invoke(placementId, float.Parse(ecpm));
	}

    public void EmitAdFailedEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
		// min is 1 here, so the error message is optional and defaults to an empty string.
		var errorMsg = args.Length > 1 ? args[1] : "";
		Debug.LogFormat("EmitAdFailedEvent:Ad failed to load: ({0}) {1}", placementId, errorMsg);
        OnAdFailedEvent?.Invoke(placementId, errorMsg);
    }

    public void EmitAdClickedEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
        Debug.Log("EmitAdClickedEvent:Ad tapped");
        OnAdClickedEvent?.Invoke(placementId);
    }

    public void EmitAdExpandedEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
        Debug.Log("EmitAdExpandedEvent:Ad expanded");
        OnAdExpandedEvent?.Invoke(placementId);
    }
    
    public void EmitAdCollapsedEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
        Debug.Log("EmitAdCollapsedEvent:Ad collapsed");
        OnAdCollapsedEvent?.Invoke(placementId);
    }
	#endregion

	#region INTERSTITIAL

	public void EmitInterstitialLoadedEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitInterstitialLoadedEvent:Ad loaded");
        OnInterstitialLoadedEvent?.Invoke(placementId);
	}

    public void EmitInterstitialFailedEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
		var errorMsg = args.Length > 1 ? args[1] : "";
		Debug.LogFormat("EmitInterstitialFailedEvent:Ad failed to load: ({0}) {1}", placementId, errorMsg);
        OnInterstitialFailedEvent?.Invoke(placementId, errorMsg);
    }

	public void EmitInterstitialDismissedEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitInterstitialDismissedEvent:Ad did disappear");
		OnInterstitialDismissedEvent?.Invoke(placementId);
	}

    public void EmitInterstitialDidExpireEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
        Debug.Log("EmitInterstitialDidExpireEvent:Ad expired since it was not shown fast enough");
        OnInterstitialExpiredEvent?.Invoke(placementId);
    }
	
    public void EmitInterstitialShownEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitInterstitialShownEvent:Ad shown");
        OnInterstitialShownEvent?.Invoke(placementId);
	}
	
	public void EmitInterstitialClickedEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitInterstitialClickedEvent:Ad tapped");
        OnInterstitialClickedEvent?.Invoke(placementId);
	}

	#endregion

	#region REWARDED

    public void EmitRewardedVideoLoadedEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitRewardedVideoLoadedEvent:Ad loaded");
        OnRewardedVideoLoadedEvent?.Invoke(placementId);
	}

	public void EmitRewardedVideoFailedEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
		var errorMsg = args.Length > 1 ? args[1] : "";
		Debug.LogFormat("EmitRewardedVideoFailedEvent:Ad failed to load: ({0}) {1}", placementId, errorMsg);
        // Logs a fixed message and then the raw argument string, in addition to the formatted line
        // above.
        Debug.Log("视频调用失败");
        Debug.Log(argsJson);
		OnRewardedVideoFailedEvent?.Invoke(placementId, errorMsg);
	}

    public void EmitRewardedVideoExpiredEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitRewardedVideoExpiredEvent:Ad expired since it was not shown fast enough");
        OnRewardedVideoExpiredEvent?.Invoke(placementId);
	}
	

    public void EmitRewardedVideoShownEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
        Debug.Log("EmitRewardedVideoShownEvent:Ad shown");
        OnRewardedVideoShownEvent?.Invoke(placementId);
    }

    public void EmitRewardedVideoClickedEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitRewardedVideoClickedEvent:Ad tapped");
        OnRewardedVideoClickedEvent?.Invoke(placementId);
	}

    public void EmitRewardedVideoFailedToPlayEvent(string argsJson)
    {
        // Unlike the load-failure handlers, this one requires two values, so a missing message is
        // padded to an empty string by DecodeArgs and logged as an error.
        var args = DecodeArgs(argsJson, 2);
        var placementId = args[0];
		var errorMsg = args[1];
        OnRewardedVideoFailedToPlayEvent?.Invoke(placementId, errorMsg);
    }
        
	public void EmitRewardedVideoReceivedRewardEvent(string argsJson)
	{
		// For example, ["p1","coins","10"] raises the reward event with ("p1", "coins", 10f).
		var args = DecodeArgs(argsJson, 3);
		var placementId = args[0];
		var rewardLabel = args[1];
		var rewardAmount = args[2];
		Debug.LogFormat("EmitRewardedVideoReceivedRewardEvent:Ad should reward user with {0} {1}", rewardLabel, rewardAmount);
		OnRewardedVideoReceivedRewardEvent?.Invoke(placementId, rewardLabel, float.Parse(rewardAmount));
	}

	public void EmitRewardedVideoClosedEvent(string argsJson)
	{
		var args = DecodeArgs(argsJson, 1);
		var placementId = args[0];
        Debug.Log("EmitRewardedVideoClosedEvent:Ad did disappear");
		OnRewardedVideoClosedEvent?.Invoke(placementId);
	}

    public void EmitRewardedVideoLeavingApplicationEvent(string argsJson)
    {
        var args = DecodeArgs(argsJson, 1);
        var placementId = args[0];
        OnRewardedVideoLeavingApplicationEvent?.Invoke(placementId);
    }

    /// <summary>
    /// The pay callbacks only log a fixed prefix plus the raw string; they decode nothing and raise
    /// no event.
    /// </summary>
    public void EmitPayOnSuccessEvent(string argsJson)
    {
        Debug.Log("成功"+argsJson);
    }

    public void EmitPayOnFailureEvent(string argsJson)
    {
        Debug.Log("失败" + argsJson);
    }

    public void EmitPayOnCancelEvent(string argsJson)
    {
        Debug.Log("取消" + argsJson);
    }

    public void EmitPayOnCallCarrierEvent(string argsJson)
    {
        Debug.Log("运营商" + argsJson);
    }
    #endregion
	#endregion
}
