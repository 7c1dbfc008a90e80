/*
 * Shows the current score in a game-panel text and spawns short-lived popups that show each gain
 * near a world position. On Awake it builds any missing text or spawner from Resources.
 * ScoreManager then calls one of the Notify overloads. Each overload refreshes the score text.
 * When ScoreManager.AdditionalScore is non-zero, it also converts the world position to screen
 * space and animates a pooled popup.
 */
using System;
using UnityEngine;

namespace Dralavel
{
    public class ScoreObserver : Observer
    {
        [SerializeField]
        BaseTextParts scoreText;
        [SerializeField]
        Spawner addScoreTextSpawner;

        void Awake()
        {
            Preapre();
        }

        void Preapre()
        {
            if (scoreText == null)
            {
                var textObj = (GameObject)Instantiate(Resources.Load("DralavelPrefabs/uGUI/CurrentScoreText"));

                //変数取得
                scoreText = textObj.GetComponent<BaseTextParts>();

                //パネルに登録
                PanelSwitcher.Instance.AddParts(PanelType.Game, scoreText);

                //スケールの指定
                scoreText.ChangeScale(Vector3.one);

                scoreText.MovePositionOnAnchor(Vector3.down * 275f);
            }

            //エフェクト用のオブジェクトの生成
            if (addScoreTextSpawner == null)
            {
                var spawnerObj = (GameObject)Instantiate(Resources.Load("DralavelPrefabs/uGUI/uGUISpawner"));
                // The popup spawner sits under the Game panel, so the texts it spawns, which are
                // parented to the spawner, render on that panel.
                spawnerObj.transform.SetParent(PanelSwitcher.Instance.GetPanel(PanelType.Game).transform);
                spawnerObj.transform.localScale = Vector3.one;
                addScoreTextSpawner = spawnerObj.GetComponent<Spawner>();
                addScoreTextSpawner.Init(SpawnerType.Null, (GameObject)Resources.Load("DralavelPrefabs/uGUI/AddScoreText"));
            }

        }

        public override void Notify()
        {
            UpdateCurrentScore();
        }

        void UpdateCurrentScore()
        {
            var value = ScoreManager.Instance.CurrentScore.ToString();
            scoreText.UpdateText(value);
        }

        void ShowAddValue(int value, Vector3 worldPos)
        {
            // The popup is placed at the screen point where worldPos appears through Camera.main.
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);

            var addScoreText = addScoreTextSpawner.Spawn().GetComponent<BaseTextParts>();
            addScoreText.MovePosition(screenPos);
            addScoreText.ChangeScale(Vector3.one);

            // Numeric popups use full scale, hold for 0.75 s and shrink away in 0.2 s.
            ShowAddValue(addScoreText, "+" + value, 0.75f, 0.2f);
        }

        void ShowAddValue(string message, Vector3 worldPos)
        {
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);

            var addScoreText = addScoreTextSpawner.Spawn().GetComponent<BaseTextParts>();
            addScoreText.MovePosition(screenPos);
            // Message popups are smaller and tilted by a random angle between -10 and 10 degrees.
            // They hold for 1 s and shrink in 0.1 s.
            addScoreText.ChangeScale(Vector3.one * 0.7f);
            addScoreText.Rotate(Vector3.forward * Mathf.Lerp(-10f, 10f, UnityEngine.Random.value));

            ShowAddValue(addScoreText, message, 1f, 0.1f);
        }

        void ShowAddValue(BaseTextParts text, string message, float duration, float fadeTime)
        {
            text.UpdateText(message);
            text.Activate();
            // Scaling from the current scale to itself over duration acts as a hold. Afterwards
            // the text collapses to Vector3.forward and is deactivated, which frees it for the
            // spawner to reuse.
            text.ChangeScale(text.LocalScale, text.LocalScale, duration, ()=>
            {
                text.ChangeScale(Vector3.forward, fadeTime, text.Deactivate);
            });
        }


        public override void Notify<T>(T param)
        {
            // The parameter is cast through object, so callers must pass a Vector3 or the cast
            // throws.
            var worldPos = (Vector3)(object)param;
            UpdateCurrentScore();

            var scoreValue = ScoreManager.Instance.AdditionalScore;
            if (scoreValue == 0)
            {
                return;
            }

            ShowAddValue(scoreValue, worldPos);

        }

        public override void Notify<T1, T2>(T1 worldPos, T2 message)
        {
            var worldPosValue = (Vector3)(object)worldPos;
            UpdateCurrentScore();

            var scoreValue = ScoreManager.Instance.AdditionalScore;
            if (scoreValue == 0)
            {
                return;
            }

            var text = (string)(object)message;
            // For the message "Nice" and a gain of 50, the popup reads Nice, then +50 on the next
            // line.
            ShowAddValue(text + "\n+" + scoreValue, worldPosValue);
        }

    }
}
