/*
 * Base actor component with empty virtual hooks for initialization, collision entry, activation,
 * deactivation, reactivation and per-touch updates, all of which subclasses supply.
 */
using UnityEngine;

namespace Dralavel {
    public class ActorProvider : MonoBehaviour {
        //************************************************
        // Initialization
        //************************************************

        public virtual void Init() {

        }

        /// <summary>
        /// Receives the Transform of whatever was hit, not a Collision object, so overrides only
        /// get position and hierarchy data.
        /// </summary>
        public virtual void OnCollideEnter(Transform coll) {

        }

        public virtual void Activate() {
            
        }

        protected virtual void Deactivate() {
            
        }


        public virtual void Reactivate() {

        }

        //************************************************
        // Input / Update
        //************************************************

        public virtual void UpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime) {

        }
    }
}
