/*
 * Counts consecutive successes and shows a short message for each. Increase adds one and shows
 * GOOD!; ResetCombo shows MISS only when the count was not already 1, then sets it back to 1.
 */
using UnityEngine;
using Dralavel;

namespace Dralavel
{
    public class ComboManager : SingletonMonoBehaviour<ComboManager>
    {
        [SerializeField] private Message message;

        private const string key = "CurrentCombo";

        public int CurrentCombo { get; private set; }

        void Start()
        {
            CurrentCombo = 0;
        }

        public void Init()
        {
            CurrentCombo = 1;
        }

        public void ResetCombo()
        {
            if (CurrentCombo != 1)
            {
                message.Display("MISS", 0.5f);
            }
            CurrentCombo = 1;
        }

        public void Increase()
        {
            CurrentCombo++;
            message.Display("GOOD!", 0.5f);
        }

        public void SaveCurrentCombo()
        {
        }
    }
}
