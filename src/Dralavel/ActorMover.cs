/*
 * Base mover component whose initialization, deactivation, reactivation and per-touch update
 * methods are all empty virtual hooks for subclasses to fill in.
 */
using UnityEngine;

namespace Dralavel {
    public class ActorMover : MonoBehaviour {
        //************************************************
        // Initialization
        //************************************************

        public virtual void Init() {

        }


        //************************************************
        // Input / Update
        //************************************************

        protected virtual void Deactivate() {

        }

        protected virtual void Reactivate() {

        }

        /// <summary>
        /// Receives the current touch, normalized distances to the drag and previous tap positions,
        /// and the touch duration, and does nothing with them here.
        /// </summary>
        public virtual void UpdateUpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime) {

        }
    }
}
