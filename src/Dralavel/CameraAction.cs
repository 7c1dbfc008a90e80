/*
 * Keeps one camera effect per CameraFunctionType and forwards play and stop requests to it. Awake
 * collects the effects found on this object and its children. A type that is asked for but was not
 * found is added as a new component on this object. After that, it is reused from the dictionary.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;


namespace Dralavel {
  public class CameraAction : MonoBehaviour {
    void Awake() {
      SortFunction();
    }

    void SortFunction() {
      // If two components share a type, the later one in the sorted list overwrites the earlier
      // one, so only one is kept per key.
      var functions = GetComponentsInChildren<CameraFunction>().OrderBy(function => function.FunctionType).ToList();
      foreach (var function in functions) {
        functionDict[function.FunctionType] = function;
      }
    }

    public void PlayAction(CameraFunctionType functionType) {
      if (!HasFunction(functionType)) { AddFunction(functionType); }
      functionDict[functionType].PlayAction();
    }

    public void PlayAction(CameraFunctionType functionType, params float[] conditions) {
      if (!HasFunction(functionType)) { AddFunction(functionType); }
      functionDict[functionType].PlayAction(conditions);
    }

    public void StopAction(CameraFunctionType functionType) {
      if (!HasFunction(functionType)) { AddFunction(functionType); }
      functionDict[functionType].StopAction();
    }

    bool HasFunction(CameraFunctionType key) {
      return functionDict.ContainsKey(key);
    }

    void AddFunction(CameraFunctionType type) {
      CameraFunction cameraFunction = null;
      // Only the three listed types can be created here. Any other type leaves cameraFunction
      // null, and nothing is stored.
      switch (type) {
        case CameraFunctionType.ZOOM_IN:
          cameraFunction = gameObject.AddComponent<ZoomIn>();
          break;
        case CameraFunctionType.ZOOM_OUT:
          cameraFunction = gameObject.AddComponent<ZoomOut>();
          break;
        case CameraFunctionType.SHAKE:
          cameraFunction = gameObject.AddComponent<Shake>();
          break;
      }
      if (cameraFunction != null) {
        functionDict.Add(type, cameraFunction);
      } else {
        Debug.LogError("error. camera hasn't " + type + " function.");
      }
    }

    /// <summary>
    /// Filled first by SortFunction in Awake, then by AddFunction whenever a missing type is
    /// requested.
    /// </summary>
    Dictionary<CameraFunctionType, CameraFunction> functionDict = new Dictionary<CameraFunctionType, CameraFunction>();
  }
}
