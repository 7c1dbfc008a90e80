/*
 * Keeps the running score and the best score and stores both as encrypted prefs under two keys.
 * Each change is pushed to a score observer, which redraws the UI. Callers run Init after Awake to
 * load the stored values. Each Increase records its amount in AdditionalScore before notifying,
 * because the observer reads that property to show the gain popup.
 */
using System;
using UnityEngine;
using HyperCasual.IOUtility;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Dralavel
{
    public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
    {
        const string Key = "CurrentScore";
        const string BestScoreKey = "BestScore";
        const int MaxScore = 999999999;

        [SerializeField]
        Observer scoreObserver;
        [SerializeField]
        Observer bestScoreObserver;

        public int CurrentScore {get; private set;}
        public int CurrentBestScore { get; private set; }
        public int AdditionalScore
        {
            get; private set;
        }
        public bool IsBestScore { get; private set; }
        protected override void Awake()
        {
            base.Awake();
            // The manager moves under the Manager group before InitObserver runs, and InitObserver
            // places any observers it creates under the Observer group.
            transform.SetParent(GameStructure.Instance.GetTrans(GameStructure.Type.Manager));
            InitObserver();
        }

        void InitObserver()
        {
            if (scoreObserver == null)
            {
                var observerObject = new GameObject("ScoreObserver");
                scoreObserver = observerObject.AddComponent<ScoreObserver>();
                observerObject.transform.SetParent(GameStructure.Instance.GetTrans(GameStructure.Type.Observer));
            }

            if(bestScoreObserver == null)
            {
                // The best-score observer is created only from level 1 upward. Below that it stays
                // null, which is why Init checks it before notifying.
                if(LevelManager.Instance.CurrentLevel < 1){
                    return;
                }
                var observerObject = new GameObject("BestScoreObserver");
                bestScoreObserver = observerObject.AddComponent<BestScoreObserver>();
                observerObject.transform.SetParent(GameStructure.Instance.GetTrans(GameStructure.Type.Observer));
            }
        }

        public void Init(){
            CurrentScore = PlayerPrefs.LoadEncryptedInt(Key, 0);
            CurrentBestScore = PlayerPrefs.LoadEncryptedInt(BestScoreKey, 0);
            AdditionalScore = 0;
            UpdateScore();
            if(bestScoreObserver != null){
                bestScoreObserver.Notify();
            }
        }


        /// <summary>
        /// AdditionalScore keeps the full requested amount even when the total is capped. With
        /// CurrentScore 999999990 and value 20, the score becomes 999999999 while the popup still
        /// reads 20.
        /// </summary>
        public void Increase(int value)
        {
            AdditionalScore = value;

            if (MaxScore < CurrentScore + value)
            {
                CurrentScore = MaxScore;
            }
            else
            {
                CurrentScore += AdditionalScore;
            }

            UpdateScore();
        }

        /// <summary>
        /// Clamps the same way as Increase(int), and also passes the world position and message on
        /// so the observer can place a popup there.
        /// </summary>
        public void Increase(int value, Vector3 worldPos, string message = "")
        {
            AdditionalScore = value;

            if (MaxScore < CurrentScore + value)
            {
                CurrentScore = MaxScore;
            }
            else
            {
                CurrentScore += AdditionalScore;
            }

            UpdateScore(worldPos, message);
        }

        /// <summary>
        /// Clamps at zero and leaves AdditionalScore untouched, and its notification shows no
        /// popup.
        /// </summary>
        public void Decrease(int value)
        {
            CurrentScore -= value;
            if (CurrentScore < 0)
            {
                CurrentScore = 0;
            }

            UpdateScore();
        }

        /// <summary>
        /// Writes the best-score pref only when the current score beats CurrentBestScore, then
        /// zeroes the current score and saves it.
        /// </summary>
        public void ResetCurrentScore()
        {
            if(CurrentBestScore < CurrentScore){
                PlayerPrefs.SaveEncryptedInt(BestScoreKey, CurrentScore);
            }
            CurrentScore = 0;
            SaveCurrentScore();
        }

        public void SaveCurrentScore()
        {
            PlayerPrefs.SaveEncryptedInt(Key, CurrentScore);
        }

        void UpdateScore()
        {
            scoreObserver.Notify();
        }

        void UpdateScore(Vector3 pos, string message)
        {
            // An empty message selects the position-only notification, which shows a plain
            // plus-amount popup. Any other text is shown above the amount.
            if (message == string.Empty)
            {
                scoreObserver.Notify<Vector3>(pos);
                return;
            }

            scoreObserver.Notify<Vector3, string>(pos, message);
        }

    }
}
