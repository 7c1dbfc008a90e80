/*
 * Keeps one persistent instance whose Emit methods take string payloads and write them to the log;
 * DecodeArgs turns a JSON array payload into a string array.
 */
using Dralavel;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class BaiduAdManager : MonoBehaviour
{

    public static BaiduAdManager Instance { get; private set; }

    private void Awake()
    {
        // Later copies destroy only this component, not their GameObject, so the first instance
        // stays registered.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(this);

    }

    private void OnDestroy()
    {
        // Cleared only when it still points here, so a destroyed duplicate leaves the live
        // instance in place.
        if (Instance == this)
            Instance = null;

    }


    /// <summary>
    /// Parses a JSON array and pads it with empty strings up to min; one value with min 3 gives
    /// that value plus two empty strings. Non-array JSON is logged and yields min empty strings.
    /// </summary>
    private string[] DecodeArgs(string argsJson, int min)
    {
        bool errored = false;
        List<object> args = Json.Deserialize(argsJson) as List<object>;
        if (args == null)
        {
            Debug.LogError("Invalid JSON data: " + argsJson);
            args = new List<object>();
            errored = true;
        }

        if (args.Count < min)
        {
            // When the JSON was already invalid, only that first error is logged.
            if (!errored)
                Debug.LogError("Missing one or more values: " + argsJson + " (expected " + min + ")");
            while (args.Count < min)
                args.Add(string.Empty);
        }

        return args.Select(v => v.ToString()).ToArray();
    }

    public void EmitInitBaidupaySdkEvent(string argsJson)
    {

        Debug.Log(argsJson);
    }


    public void EmitbaiduGameInitEvent(string argsJson)
    {

        Debug.Log(argsJson);
    }
    public void EmitPayCallbackEvent(string argsJson)
    {
        Debug.Log(argsJson);
    }
    public void EmitDisplayLogEvent(string argsJson)
    {
        Debug.Log(argsJson);
    }
    public void EmitbaiduGameExitEvent(string argsJson)
    {

        Debug.Log(argsJson);
    }
}
