/*
 * Shows a notice for a skin that was just unlocked through an achievement. NewSkinNotifyPanel
 * finds its child Dialog when it wakes and calls Show on activation. Show takes the item from
 * ShopManager.NewUnlockedAchievementItem, fills the thumbnail and description, and plays a scale
 * pop. The use button selects the item through ShopManager, and both buttons close the panel.
 */
using UnityEngine;
using Dralavel.Skin;

namespace Dralavel.Skin
{
	/// <summary>
	/// Show the info of the new use unclocked skin.
	/// </summary>
    public class NewSkinNotifyDialog : Dialog
    {
        [SerializeField]
        private ImageParts thumbnail;
		[SerializeField]
		private ImageParts window;
		[SerializeField]
		private TextParts disctiption;

        /// <summary>
        /// Item read from ShopManager on each Show. OnTapUseButton passes it back for selection.
        /// </summary>
        private SkinItem target;

        private void UpdateThumbnail(Sprite sprite)
        {
            thumbnail.ChangeImage(sprite);
        }

        #region Override

        public override void Show()
        {
            target = ShopManager.Instance.NewUnlockedAchievementItem;

			//  If new unlock item, has achievement. So update description text.
			if(target.HasAchievement)
			{
				disctiption.UpdateText(target.MyAchievement.GetDescription());
				disctiption.Activate();
			}

            UpdateThumbnail(target.Thumbnail.MySprite);

            base.Show();

            // Two chained tweens. The first goes from one to one, so the window keeps its size for
            // 0.3 seconds. Its callback then scales the window from one to 1.1 over 0.2 seconds.
            window.ChangeScale(Vector3.one, Vector3.one, 0.3f,() => 
			{
				window.ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.2f);
			});
        }
        #endregion

        public void OnTapUseButton()
        {
            ShopManager.Instance.OnSelectItem(target);
            HideEvent();
        }

        public void OnTapCancelButton()
        {
            HideEvent();
        }

        private void HideEvent()
        {
            PanelSwitcher.Instance.HideEvent(PanelType.NewSkinNotify);  
			// Show only ever activates the description. Hiding it here means a later item with no
			// achievement does not show the previous text.
			disctiption.Deactivate();
        }
    }
}

namespace Dralavel.Skin
{
	public class NewSkinNotifyPanel : Panel
	{
		private Dialog dialog;

		protected override void Awake ()
		{
			base.Awake ();

    		dialog = GetComponentInChildren<Dialog>();
		}

		public override void Activate ()
		{
			base.Activate ();

            dialog.Show();
		}
	}
}
