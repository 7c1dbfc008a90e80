/*
 * Wraps the Image component on the same object for the UI part system. Showing and hiding switch
 * the image on and off, and the sprite, raycast flag, fill amount and color are all changed
 * through it. Color can be set at once or faded by a coroutine that evaluates the serialized
 * imageColorCurve each step and lerps between the stored start and end colors; a new fade stops
 * the previous one. The fill amount members are virtual so a subclass can redirect them to another
 * image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    [RequireComponent(typeof(Image))]
    public class ImageParts : uGUIParts
    {
        protected Image image;
        private Color startColor;
        private Color endColor;
        private Coroutine imageColorCor;

        [SerializeField]
        private AnimationCurve imageColorCurve;

        public Sprite MySprite
        {
            get
            {
                return image.sprite;
            }
        }

        protected override void Awake()
        {
            // Cached before base.Awake so the image is already set when the base class's Awake
            // runs.
            image = GetComponent<Image>();
            base.Awake();
        }

        public void UpdateRaycastTarget(bool isTrigger)
        {
            image.raycastTarget = isTrigger;
        }

        public override void Show()
        {
            image.enabled = true;
        }

        public override void Hide()
        {
            // 황당하게도 Scene 이동 과정에서 image가 사라지는 경우가 발생함
            // image가 사라진 경우 실시간으로 다시 받아옴
            if(image == null)
            {
                image = GetComponent<Image>();
            }

            image.enabled = false;
        }

        public void ChangeImage(Sprite sprite)
        {
            image.sprite = sprite;
        }

        private void ChangeColor(AnimationCurve animationCurve, float currentRate)
        {
            var rate = animationCurve.Evaluate(currentRate);
            image.color = Color.Lerp(startColor, endColor, rate);
        }

        public void ChangeColor(Color _startColor, Color idealColor, float duration, Action onFinish = null)
        {
            startColor = _startColor;
            endColor = idealColor;

            // Zero or negative durations are replaced with 0.001 seconds, giving an almost instant
            // fade.
            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (imageColorCor != null)
            {
                StopCoroutine(imageColorCor);
            }

            imageColorCor = StartCoroutine(DoCoroutine(duration, imageColorCurve, ChangeColor, onFinish));
        }

        public void ChangeColor(Color idealColor, float duration)
        {
            // Fades from whatever color the image shows now, including a color partway through an
            // earlier fade.
            ChangeColor(image.color, idealColor, duration, null);
        }

        public override void ChangeColor(Color color)
        {
            image.color = color;
        }

        public virtual void UpdateFillAmount(float rate)
        {
            image.fillAmount = rate;
        }

        public virtual float FillAmount
        {
            get
            {
                return image.fillAmount;
            }
        }
    }
}
