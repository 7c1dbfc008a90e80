/*
 * Singleton MonoBehaviour whose public methods each take a JSON string for one ad event and log it
 * with a numeric tag from 1 to 14. Awake keeps the first instance across scene loads and removes
 * any later one. OnDestroy clears Instance, so a new manager can register. DecodeArgs parses a
 * JSON array into strings and pads it with empty strings up to a minimum count.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class VivoAdManager : MonoBehaviour
{
    public static VivoAdManager Instance { get; private set; }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // This removes only the duplicate component and leaves its GameObject in place.
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private string[] DecodeArgs(string argsJson, int min)
    {
        bool error = false;
        // The cast yields null both for malformed JSON and for valid JSON that is not an array,
        // and both cases take the error branch.
        var value = (Json.Deserialize(argsJson) as List<object>);
        if (value == null)
        {
            Debug.LogError($"Invalid JSON data: {argsJson}");
            value= new List<object>();
            error = true;
        }
        if (value.Count < min)
        {
            // Invalid JSON has already been logged, so only one error is reported for it.
            if (!error) Debug.LogError($"Missing one or more values: {argsJson} (expected {min})");
            while (value.Count < min)
            {
                // For example, the array ["a"] with min 3 becomes ["a", "", ""], and invalid JSON
                // with min 2 becomes two empty strings.
                value.Add(string.Empty);
            }
        }
        return value.Select(v => v.ToString()).ToArray();
    }

    public void EmitVAdClickedEvent(string argsJson)
    {
        // The handlers only log: each one prefixes the raw JSON with its tag, so an ad click shows
        // as "1." followed by the payload.
        Debug.Log("1." + argsJson);
    }

    public void EmitVAdFailedEvent(string argsJson )
    {
        Debug.Log("2." + argsJson);
    }

    public void EmitVAdReadyEvent(string argsJson)
    {
        Debug.Log("3." + argsJson);
    }

    public void EmitVInterstitialClickedEvent(string argsJson)
    {
        Debug.Log("4." + argsJson);
    }
    public void EmitVInterstitialCloseEvent(string argsJson)
    {
        Debug.Log("5." + argsJson);
    }

    public void EmitVInterstitialFailedEvent(string argsJson)
    {
        Debug.Log("6." + argsJson);
    }

    public void EmitVInterstitialReadyEvent(string argsJson)
    {
        Debug.Log("7." + argsJson);
    }

    public void EmitVInterstitialShownEvent(string argsJson)
    {
        Debug.Log("8." + argsJson);
    }

    public void EmitVideoAdLoadEvent(string argsJson)
    {
        Debug.Log("9." + argsJson);
    }

    public void EmitVideoCompletionEvent(string argsJson)
    {
        Debug.Log("10." + argsJson);
    }

    public void EmitVideoCloseEvent(string argsJson)
    {
        Debug.Log("11." + argsJson);
    }

    public void EmitVideoFailedEvent(string argsJson)
    {
        Debug.Log("12." + argsJson);
    }

    public void EmitVideoFailedToPlayEvent(string argsJson)
    {
        Debug.Log("13." + argsJson);
    }

    public void EmitVideoCloseAfterCompleteEvent(string argsJson)
    {
        Debug.Log("14." + argsJson);
    }
}
