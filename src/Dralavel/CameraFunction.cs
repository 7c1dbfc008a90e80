/*
 * Base camera behaviour tagged with a CameraFunctionType. Subclasses override the PlayAction
 * overloads and StopAction, which do nothing here, and act on targetCamera.
 */
using UnityEngine;

namespace Dralavel
{
    public class CameraFunction : MonoBehaviour
    {
        [SerializeField] protected CameraFunctionType functionType;

        [SerializeField] protected Camera targetCamera;

        public CameraFunctionType FunctionType { get { return functionType; } }

        protected virtual void Awake()
        {
            if (targetCamera == null)
            {
                // Falls back to the camera tagged MainCamera when none is assigned in the
                // Inspector.
                targetCamera = Camera.main;
            }
        }

        public virtual void PlayAction()
        {
        }

        public virtual void PlayAction(params float[] conditions)
        {
        }

        public virtual void StopAction()
        {
        }
    }
}
