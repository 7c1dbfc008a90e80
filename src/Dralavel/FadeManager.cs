/*
 * Full-screen colour overlay used for screen transitions. FadeOut raises it to cover the screen
 * and take input, and FadeIn clears it and then hides it. Awake builds the overlay from a prefab
 * when none is assigned.
 */
using UnityEngine;

namespace Dralavel
{
    public class FadeManager : SingletonMonoBehaviour<FadeManager>
    {
        [SerializeField] private ImageParts background;

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);

            // If no overlay is assigned, one is loaded from Resources and stretched to fill the
            // canvas; this needs a DralavelCanvas in the scene.
            if (background == null)
            {
                var pref = Resources.Load("DralavelPrefabs/uGUI/FadeBackground") as GameObject;
                background = Instantiate(pref).GetComponent<ImageParts>();
                background.transform.SetParent(FindObjectOfType<DralavelCanvas>().transform);
                background.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                background.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                background.ChangeScale(Vector3.one);
            }
        }

        public void FadeIn(Color color, float duration, System.Action action = null)
        {
            background.Show();
            var targetColor = color;
            // Fades from the given colour to the same colour with alpha 0, then hides the overlay
            // before running the callback. Calling FadeIn after FadeOut with the same colour
            // therefore reveals the scene again.
            targetColor.a = 0;
            background.ChangeColor(color, targetColor, duration, () =>
            {
                background.Hide();
                if (action != null)
                {
                       action();
                }
            });
        }

        public void FadeOut(Color color, float duration, System.Action action = null)
        {
            background.Show();
            // The raised overlay takes raycasts, so taps cannot reach the UI beneath it while the
            // screen is covered.
            background.UpdateRaycastTarget(true);
            var baseColor = color;
            baseColor.a = 0;
            background.ChangeColor(baseColor, color, duration, action);
        }
    }
}
