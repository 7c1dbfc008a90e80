/*
 * Map object drawn by a SpriteRenderer that must sit on the same GameObject. Showing, hiding and
 * sprite changes all go through that renderer.
 */
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// スプライト系のマップ上にあるオブジェクト
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteMapObject : MapObject
    {
        protected SpriteRenderer spriteRenderer;

        public SpriteRenderer MySprite
        {
            get
            {
                return spriteRenderer;
            }
        }

        protected override void Awake()
        {
            // Fetched before base.Awake so the renderer is already set if the base setup calls
            // Show or Hide.
            spriteRenderer = GetComponent<SpriteRenderer>();
            base.Awake();
        }

        public override void Show()
        {
            // Only the renderer is toggled. The GameObject stays active, so its scripts keep
            // running while it is hidden.
            spriteRenderer.enabled = true;
        }

        public override void Hide()
        {
            spriteRenderer.enabled = false;
        }

        /// <summary>
        /// 状態の更新を行う
        /// </summary>
        public void UpdateState(bool isShow)
        {
            if (isShow)
            {
                Show();
                return;
            }
            Hide();
        }

        /// <summary>
        /// スプライトの変更を行う
        /// </summary>
        public void ChangeSprite(Sprite newSprite)
        {
            spriteRenderer.sprite = newSprite;
        }
    }
}
