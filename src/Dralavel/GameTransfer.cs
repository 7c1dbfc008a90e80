/*
 * Starts the game through the GameManager singleton as soon as a pointer presses down on this UI
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel
{
    public class GameTransfer : Transfer, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData data)
        {
            OnDown();
        }

        private void OnDown()
        {
            GameManager.Instance.StartGame();
        }
    }
}
