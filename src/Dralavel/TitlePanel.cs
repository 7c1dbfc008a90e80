/*
 * Title screen panel: activation hides its window and disables its raycasts, and the
 * cross-promotion player is hidden at Start.
 */
using HyperCasual.CrossPromotion;
using UnityEngine;

namespace Dralavel {
	// タイトルパネルの実装
	public class TitlePanel : Panel {
		[SerializeField] CrossPromotionAdPlayer crossPromotion;
		[SerializeField] ImageParts window;
		int currentLevel = 0;

        protected override void Start()
		{
			base.Start();
			currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
			crossPromotion.Hide();
		}

        public override void Activate()
		{
			base.Activate();
			window.Hide();
			window.Deactivate();
			window.UpdateRaycastTarget(false);
        }

        public override void Deactivate()
		{
			base.Deactivate();
			int showTargetLvMin = 10;
			// Strictly greater: level 10 leaves the ad alone and level 11 hides it. currentLevel
			// is read only once, in Start.
			if (showTargetLvMin < currentLevel)
			{
				crossPromotion.Hide();
			}
		}
	}
}
