/*
 * Holds runtime vibration and sound switches in a singleton that moves itself under the Common
 * group in Awake.
 */
using UnityEngine;

namespace Dralavel
{
    public class Config : SingletonMonoBehaviour<Config>
    {
        public bool CanPlayVibration { get; set; }
        public bool CanPlaySound { get; set; }

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Common);
        }
    }
}
