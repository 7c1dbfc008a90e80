/*
 * Holds an actor's current State value and declares empty lifecycle hooks that subclasses override
 * to move between states.
 */
using UnityEngine;
namespace Dralavel {
    public class ActorState : MonoBehaviour {
        public enum State {
            Ignore,
            Operational,
            Goal,
            Pause,
            Invincible
        }

        /// <summary>
        /// Serialized so it is saved with the component, and its setter is protected, so only
        /// subclasses can change the state.
        /// </summary>
        [SerializeField, ReadOnly]
        private State myState;
        public State MyState {
            get { return myState; }
            protected set { myState = value; }
        }

        // Use this for initialization
        public virtual void Init() {

        }

        //State 状態に影響を与えるイベントが発生した時に呼ばれる
        protected virtual void Activate() {

        }

        //このStateが破棄される時に呼ばれる(次のStateに移行する時に呼ばれる)
        protected virtual void Deactivate() {

        }

        public virtual void Reactivate() {

        }
    }
}
