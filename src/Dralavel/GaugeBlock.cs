/*
 * One block of a gauge, made of an image, a shadow image and a text label. Its text and colour
 * calls are passed on to those child parts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class GaugeBlock : uGUIParts
    {
        [SerializeField] private ImageParts blockImage;
        [SerializeField] private ImageParts shadowImage;

        private TextParts blockText;

        protected override void Awake()
        {
            base.Awake();
            // Takes the first TextParts on this object or its children, so a block needs one for
            // UpdateText and ChangeTextColor to work.
            blockText = GetComponentInChildren<TextParts>();
        }

        public void UpdateText(string str)
        {
            blockText.UpdateText(str);
        }

        public override void ChangeColor(Color color)
        {
            // Only the block image is tinted; the shadow and the text have their own colour
            // methods.
            blockImage.ChangeColor(color);
        }

        public void ChangeTextColor(Color color)
        {
            blockText.ChangeTextColor(color);
        }

        public void ChangeShadowColor(Color color)
        {
            shadowImage.ChangeColor(color);
        }
    }
}
