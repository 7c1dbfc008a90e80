/*
 * Base game-flow singleton. Subclasses override the stage hooks: prepare, start, clear, game over,
 * retry, continue and level clear. The base versions only log an error naming this object.
 * LoadScene fades to black over 0.2 s and then reloads the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dralavel
{
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        protected PanelSwitcher panelSwitcher;

        protected int continuedCount;

        /// <summary>
        /// True once continuedCount is above zero; Awake resets the count to 0.
        /// </summary>
        public bool IsContinued { get { return 0 < continuedCount; } }

        public System.Action OnGoal;

        protected override void Awake()
        {
            base.Awake();
            // Caps rendering at 60 frames per second for the whole application.
            Application.targetFrameRate = 60;
            panelSwitcher = PanelSwitcher.Instance;
            continuedCount = 0;
            SetParent(GameStructure.Type.Manager);
        }

		public virtual void PrepareGame()
		{
            Debug.LogError("don't override PrepareGame() in " + name);
		}
		
		public virtual void StartGame()
		{
            Debug.LogError("don't override StageGame() in " + name);
		}

		public virtual void ClearGame()
		{
            Debug.LogError("don't override ClearGame() in " + name);
		}

		public virtual void GameOver()
		{
            Debug.LogError("don't override GameOver() in " + name);
		}
		
		public virtual void Retry()
		{
            Debug.LogError("don't override Retry() in " + name);
			// After logging, the base Retry still reloads the scene, so a subclass that calls
			// base.Retry restarts the level.
			LoadScene();
		}
		
		public virtual void Continue()
		{
            Debug.LogError("don't override Continue() in " + name);
		}
		
		public virtual void LevelClear()
		{
            Debug.LogError("don't override LevelClear() in " + name);
		}

        public void LoadScene()
        {
            FadeManager.Instance.FadeOut(Color.black, 0.2f, ()=>
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            });
        }
    }
}
