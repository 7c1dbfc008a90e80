/*
 * Base component for actor models, with an empty overridable Init hook.
 */
using UnityEngine;

namespace Dralavel {
    public class ActorModel : MonoBehaviour {
        public virtual void Init() { }
    }
}
