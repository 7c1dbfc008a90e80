/*
 * Shows the best score on the title panel and refreshes it on Notify. If no text part is assigned,
 * Awake loads a prefab from Resources, registers it with the title panel and places it 400 units
 * below its anchor.
 */
using UnityEngine;
namespace Dralavel {
    public class BestScoreObserver : Observer {
        [SerializeField]
        BaseTextParts scoreText;
        void Awake() {
            //生成されてない時
            if (scoreText == null) {
                Preapre();
            }
        }

        void Preapre() {
            var go = Instantiate(Resources.Load("DralavelPrefabs/uGUI/BestScore")) as GameObject;
            scoreText = go.GetComponent<BaseTextParts>();
            SingletonMonoBehaviour<PanelSwitcher>.Instance.AddParts(PanelType.Title, scoreText);
            scoreText.ChangeScale(Vector3.one);
            scoreText.MovePositionOnAnchor(Vector3.down * 400);
        }

        public override void Notify() {
            int bestScore = SingletonMonoBehaviour<ScoreManager>.Instance.CurrentBestScore;
            // The translated label and the score are joined with no separator, so label "Best" and
            // score 120 give "Best120".
            scoreText.UpdateText(LanguageTranslater.Loc(scoreText.LanguageKey) + bestScore);
        }
    }
}
