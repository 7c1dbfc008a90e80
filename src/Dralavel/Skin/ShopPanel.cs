/*
 * Shop screen panel. Activating it hides the tutorial viewer, shows the garage, announces any
 * newly unlocked achievement skin, and sets IsActive directly instead of calling the base
 * Activate. Deactivating reverses the first two steps and then runs the base Deactivate.
 */
using UnityEngine;

namespace Dralavel.Skin
{
	/// <summary>
	/// ShopPanel class. 
	/// </summary>
	public class ShopPanel : Panel
	{
        [SerializeField]
        private TapAndHoldOperationViewer tutorial;
		[SerializeField]
		private Garage garage;

        public override void Activate()
        {
            tutorial.Deactivate();
            garage.Show();
            ShopManager.Instance.ShowNewUnlockedItem();

            IsActive = true;
        }

        public override void Deactivate()
        {
            tutorial.Activate();
            garage.Hide();

            base.Deactivate();
        }
    }
}
