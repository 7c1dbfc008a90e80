/*
 * Plays a looping tap-and-hold tutorial animation and then fades itself out. Awake caches four
 * child parts. Activation starts the PlayShowing coroutine, which alternates a press phase and a
 * release phase repeatCount times, fades every part to transparent over one second and then
 * deactivates the viewer. On level 0, activation is refused when the stage manager uses the
 * tutorial.
 */
using System.Collections;
using UnityEngine;
using Dralavel;
using System.Collections.Generic;
using UnityEngine.UI;

// 操作方法を表示するパーツ
public class TapAndHoldOperationViewer : uGUIParts {
    [SerializeField]
    private int repeatCount = 100;
    private ImageParts finger;
    private ImageParts tapArea;
    private List<BaseTextParts> messageList = new List<BaseTextParts>();
    private Coroutine cor;

    protected override void Awake() {
        base.Awake();
        Init();
    }

    private void Init() {
        finger = transform.Find("Finger").GetComponent<ImageParts>();
        tapArea = transform.Find("Circle").GetComponent<ImageParts>();
        // Order matters: PlayShowing treats index 0 as the hold message and index 1 as the release
        // message.
        messageList.Add(transform.Find("TapAndHoldText").GetComponent<BaseTextParts>());
        messageList.Add(transform.Find("ReleaseText").GetComponent<BaseTextParts>());
    }

    protected override bool CanActivate() {
        // Any level other than 0 shows the viewer; on level 0 it shows only when the stage
        // manager's tutorial flag is off.
        if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel != 0) return true;

        // もしもチュートリアルを使用するのならば、非アクティブに変更する
        if (((ThisStageManager)SingletonMonoBehaviour<StageManager>.Instance).IsUseTutorial) {
            Deactivate();
            return false;
        }
        return true;
    }

    protected override void OnActivate() {
        base.OnActivate();
        // Stops a running loop first, so reactivating never leaves two coroutines writing to the
        // same parts.
        if (cor != null) {
            StopCoroutine(cor);
        }
        cor = StartCoroutine(PlayShowing());
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        if (cor != null) {
            StopCoroutine(cor);
        }
    }

    private IEnumerator PlayShowing() {
        if (!tapArea.IsActive) {
            tapArea.Activate();
        }

        // White minus alpha 1 gives (1,1,1,0), the same colour fully transparent, which is the
        // target of the final fade.
        Color transparent = Color.white - new Color(0f, 0f, 0f, 1f);

        // Each pass takes 3 seconds, so the default count of 100 runs for about 300 seconds before
        // the fade.
        for (int i = 0; i < repeatCount; i++) {
            tapArea.ChangeScale(Vector3.zero);
            tapArea.Show();
            tapArea.ChangeScale(Vector3.one, 1.5f);
            finger.transform.localRotation = Quaternion.Euler(30, 0, 0);
            messageList[0].ChangeTextColor(Color.white);
            // Subtracting 0.6 alpha leaves the inactive message at 0.4 opacity while the active
            // one is fully white.
            messageList[1].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));

            yield return new WaitForSeconds(1.5f);

            tapArea.Hide();
            finger.transform.localRotation = Quaternion.Euler(0, 0, 0);
            messageList[0].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));
            messageList[1].ChangeTextColor(Color.white);

            yield return new WaitForSeconds(1.5f);
        }

        // 徐々に非表示にして破棄する
        finger.ChangeColor(transparent, 1f);
        tapArea.ChangeColor(transparent, 1f);
        messageList[0].ChangeTextColor(transparent, 1f);
        messageList[1].ChangeTextColor(transparent, 1f);

        yield return new WaitForSeconds(1f);
        Deactivate();
    }
}
