/*
 * Shows a praise phrase at a given position while a tracker follows the player half a unit up.
 * PlayEffect starts the phrase intro (rise, fade in, overshooting scale), plays a sound, fades the
 * text out after one second, and the effect's completion callback stops tracking and disables the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class PraiseEffect : BaseEffect {
    [SerializeField] TextParts phraseText    = null;
    [SerializeField] Billboard billboard     = null;
    [SerializeField] AudioClip praiseSE      = null;
    TargetTracker targetTracker = null;
    Coroutine lateAct = null;

    protected override void Awake() {
        base.Awake();

        targetTracker = GetComponentInChildren<TargetTracker>();
        targetTracker.UpdateTarget(((ThisGameManager)GameManager.Instance).Player.gameObject.transform);
        targetTracker.UpdateBasePos(Vector3.up * 0.5f);
    }

    public override void PlayEffect<T>(T param) {
        // Unboxing through object requires T to be exactly Vector3, otherwise the cast throws.
        Vector3 pos = (Vector3)(object)param;
        transform.position = pos;

        targetTracker.UpdateIsTrack(true);
        Play(() => {
            targetTracker.UpdateIsTrack(false);
            phraseText.Hide();
            billboard.isBillboard = false;
            gameObject.SetActive(false);
        });
        // Restarting keeps a replay from being cut short by the earlier one-second fade.
        if(lateAct != null) StopCoroutine(lateAct);
        lateAct = StartCoroutine(LateAction(() => {
            billboard.isBillboard = false;
            phraseText.ChangeTextColor(Color.white, new Color(1, 1, 1, 0), 0.6f, () => phraseText.Hide());
        }));

        billboard.StartBillboard();
        phraseText.Show();
        // Intro: moves from down to up over 0.3 s, fades in over 0.6 s, scales 0.2 to 1.3 in 0.3 s
        // and then settles to 1 over 0.4 s.
        phraseText.MovePosition(Vector2.zero + Vector2.down, Vector2.zero + Vector2.up, 0.3f);
        phraseText.ChangeTextColor(new Color(1, 1, 1, 0), Color.white, 0.6f);
        phraseText.ChangeScale(Vector3.one * 0.2f, Vector3.one * 1.3f, 0.3f, () => phraseText.ChangeScale(Vector3.one * 1.3f, Vector3.one, 0.4f));
        SoundManager.Instance.Play(SoundType.SE, praiseSE, SoundManager.Space.TwoD, 0, 0.6f);
    }

    IEnumerator LateAction(Action action) {
        yield return new WaitForSeconds(1.0f);

        action();
    }
}
