/*
 * Camera follower that can slowly close in on the player and end the game when the player drops
 * too low in view. Start connects it to the camera provider and to the goal, player-activate and
 * player-deactivate events, which set playTracking, canUseApproach and isApproach. Update then
 * picks the slow approach while the camera stays near its starting z offset, and SyncPos
 * otherwise. GameOver sets isGameOver, which halts Update until Reactivate clears it.
 */
using System.Collections;
using UnityEngine;

namespace Dralavel {
    public class TargetTrackingCamera : TargetTracker {
        public static int announcementCount = 0;
        [SerializeField] bool canUseApproach = true;
        Vector3 diffPos;
        PlayerProvider playerProvider;
        bool isGameOver = false;
        bool isApproach = false;

        protected override void Awake()
        { 
            base.Awake();
            // Target must already be assigned when Awake runs. diffPos records the starting
            // camera-to-target offset that IsFar compares against.
            diffPos = transform.position - Target.position;
        }

        public void UpdateUseApproach(bool canUse)
        { 
            canUseApproach = canUse;
        }

        void Start()
        {
            SingletonMonoBehaviour<CameraProvider>.Instance.UpdateTracker(this);

            SingletonMonoBehaviour<GameManager>.Instance.OnGoal += () => {
                UpdateIsTrack(false);
                canUseApproach = false;
            };

            playerProvider = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player;

            playerProvider.onDeactivateAction += (Obstacle opp, float rate) => {
                // Tracking stops 0.05 seconds later through LateAction, while approach mode ends
                // at once.
                StartCoroutine(LateAction());
                isApproach = false;
            };

            // The activate hook is registered only past level 0, so on that level player
            // activation never turns approach mode back on.
            if (0 < SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel)
            {
                playerProvider.onActivateAction += () => {
                    isApproach = true;
                    canUseApproach = true;
                };
            }
        }

        public void Reactivate()
        { 
            Vector3 pos = Target.position;

            if (MyTrackType == TrackType.DiffSync)
            {
                pos += basePos; // 基準位置を考慮する
            }

            pos.z -= 3f;

            transform.position = pos;

            isApproach = true;
            isGameOver = false;
            UpdateIsTrack(true);
        }

        protected override void Update()
        {
            if (!playTracking) { return; }
            if (isGameOver) { return; }

            if (canUseApproach && isApproach && !IsFar())
            {
                // While the player isn't Operational, the camera holds still in approach mode
                // instead of falling back to SyncPos.
                if (playerProvider.MyState != ActorState.State.Operational)
                {
                    return;
                }

                UpdateApproach();

                if (IsFrameOut())
                {
                    GameOver();
                }
            }
            else
            {
                SyncPos();
            }
        }

        IEnumerator LateAction()
        {
            yield return new WaitForSeconds(0.05f);
            UpdateIsTrack(false);
        }

        float GetDistance()
        {
            return transform.position.z - Target.position.z;
        }

        bool IsFar()
        {
            // True when the camera trails its starting z offset by 0.2 or more. With diffPos.z at
            // -5, a current gap of -5.3 gives -0.3, which counts as far.
            return transform.position.z - Target.position.z - diffPos.z <= -0.2f;
        }

        bool IsFrameOut()
        {
            Vector2 pos = SingletonMonoBehaviour<CameraProvider>.Instance.GetViewportPos(Target.position);
            // Game over fires once the target drops into the bottom tenth of the viewport.
            return pos.y < 0.1f;
        }

        void UpdateApproach()
        {
            Vector3 pos = Target.position;
            pos.y += basePos.y; // 基準位置を考慮する
            // A factor of deltaTime/16 is about 0.001 per frame at 60 fps, a very slow drift
            // toward the target raised by basePos.y.
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime / 16f);
        }

        void GameOver()
        {
            isGameOver = true;
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 0.7f, 0.5f);
            playerProvider.OnFrameOut();
            StartCoroutine(Approach());
        }

        IEnumerator Approach()
        {
            float timer = 0;

            // Closes in for about one second of scaled time, then runs the game-wide GameOver.
            while (timer < 1f)
            {
                timer += Time.deltaTime;
                Vector3 pos = Target.position;
                pos.y += basePos.y; // 基準位置を考慮する
                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime);
                yield return null;
            }
            
            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        }
    }
}
