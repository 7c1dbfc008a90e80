/*
 * Base component for actor effects, with an empty overridable Init hook.
 */
using UnityEngine;

namespace Dralavel {
    public class ActorEffect : MonoBehaviour {
        public virtual void Init() { }
    }
}
