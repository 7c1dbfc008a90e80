/*
 * Sets up and animates a level progress bar. Each activation writes the current and next level
 * numbers, each plus one, into their blocks, collapses the bar's x scale to zero and recolors all
 * blocks from the current environment. Progress is shown by animating the bar block's x scale
 * toward a rate clamped to 0..1.
 */
using UnityEngine;

namespace Dralavel
{
    public class LevelGauge : ImageParts
    {
        [SerializeField]
        private GaugeBlock gaugeBlock;
        [SerializeField]
        private GaugeBlock currentLevelBlock;
        [SerializeField]
        private GaugeBlock nextLevelBlock;
        private Coroutine cor;

        protected override void OnActivate()
        {
            base.OnActivate();

            Init();
        }

        private void Init()
        {
            var currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel + 1;
            var nextLevel = SingletonMonoBehaviour<LevelManager>.Instance.NextLevel + 1;

            currentLevelBlock.UpdateText(currentLevel.ToString());
            nextLevelBlock.UpdateText(nextLevel.ToString());

            // A width of zero means empty progress; y and z stay 1.
            gaugeBlock.ChangeScale(new Vector3(0, 1, 1));

            UpdateColor();
        }

        private void UpdateColor()
        {
            var newColor = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.LevelGaugeColor;
            ChangeGaugeColor(newColor);
            // Shadows take the gauge color darkened by 0.3 on each RGB channel with alpha kept,
            // e.g. (0.9, 0.6, 0.4, 1) gives (0.6, 0.3, 0.1, 1).
            ChangeShadowColor(newColor - new Color(0.3f, 0.3f, 0.3f, 0));

            newColor = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.LevelGaugeTextColor;
            currentLevelBlock.ChangeTextColor(newColor);
            nextLevelBlock.ChangeTextColor(newColor);
        }

        public void UpdateProgressBar(float idealRate, float duration = 0.25f)
        {
            idealRate = Mathf.Clamp01(idealRate);

            // An exact match skips the call, so an unchanged rate starts no new scale animation.
            if (gaugeBlock.LocalScale.x == idealRate)
            {
                return;
            }

            gaugeBlock.ChangeScale(new Vector3(idealRate, 1, 1), duration, null);
        }

        public void UpdateGaugeColor(Color idealColor)
        {
            gaugeBlock.ChangeColor(idealColor);
        }

        private void ChangeGaugeColor(Color newColor)
        {
            currentLevelBlock.ChangeColor(newColor);
            nextLevelBlock.ChangeColor(newColor);
            gaugeBlock.ChangeColor(newColor);
        }

        private void ChangeShadowColor(Color newColor)
        {
            currentLevelBlock.ChangeShadowColor(newColor);
            nextLevelBlock.ChangeShadowColor(newColor);
            gaugeBlock.ChangeShadowColor(newColor);
        }
    }
}
