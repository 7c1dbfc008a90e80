/*
 * Turns a pointer click on a UI image into a UnityEvent. By default the event fires only after a
 * short press animation on a child image; otherwise it fires at once. The button can also stop
 * taking further clicks after the first one. Colour and visibility calls are forwarded to the
 * child image and to a CanvasGroup found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Dralavel
{
    public class ButtonParts : ImageParts, IPointerClickHandler
    {
        [SerializeField] protected ImageParts buttonImage;
        [SerializeField] private bool useAniamtion = true;
        [SerializeField] private bool isOnlyOnce;
        [SerializeField] private UnityEngine.Events.UnityEvent onClick;

        private CanvasGroup canvasGroup;

        protected override void Awake()
        {
            base.Awake();
            // Searches this object first and then its children; the result may be null, which Hide
            // and Show check for.
            canvasGroup = GetComponentInChildren<CanvasGroup>();
        }

        public void OnPointerClick(PointerEventData data)
        {
            if (useAniamtion)
            {
                PlayAnimation();
            }
            else
            {
                OnClick();
            }

            if (isOnlyOnce)
            {
                // With useAniamtion on, raycasts are turned off right after the animation starts,
                // and onClick still fires later from the animation callback.
                UpdateRaycastTarget(false);
            }
        }

        protected virtual void PlayAnimation()
        {
            var amount = Vector2.down * 10;
            // The handler runs from the move's completion callback, so onClick fires after the
            // press motion rather than on the click frame.
            buttonImage.MovePosition(Vector2.zero, amount, 0.125f, () =>
            {
                OnClick();
            });
        }

        protected virtual void OnClick()
        {
            onClick.Invoke();
        }


        public override void ChangeColor(Color color)
        {
            // Tints only the child button image; base.ChangeColor is not called, so this object's
            // own image keeps its colour.
            buttonImage.ChangeColor(color);
        }

        public virtual void Ignore()
        {
            UpdateRaycastTarget(false);
        }

        public virtual void Enable()
        {
            UpdateRaycastTarget(true);
        }

        public override void Hide()
        {
            base.Hide();

            buttonImage.Hide();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 0;
            }
        }

        public override void Show()
        {
            base.Show();

            buttonImage.Show();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
            }
        }
    }
}
