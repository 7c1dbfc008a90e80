/*
 * Tutorial images stay gray until the player is inside the trigger, then turn white and blink in
 * alternating pairs. Hide, on exit or when called from outside, grays them, re-enables every image
 * and disables the collider, so the trigger cannot show them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TutorialSpot : MonoBehaviour {
    [SerializeField]
    private List<SpriteRenderer> imageList;
    private bool isShow;
    private Coroutine cor = null;

    private void Awake() {
        for (int i = 0; i < imageList.Count; i++) {
            imageList[i].color = Color.gray;
        }
    }

    private void OnTriggerStay(Collider coll) {
        if (!coll.CompareTag("Player")) return;

        // Only calls Show when not already shown, so the blink coroutine isn't restarted every
        // physics step.
        if(!isShow) Show();
    }

    private void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Player")) return;

        Show();
    }

    private void OnTriggerExit(Collider coll) {
        if (!coll.CompareTag("Player")) return;

        Hide();
    }

    private void Show() {
        isShow = true;
        for (int i = 0; i < imageList.Count; i++) {
            imageList[i].color = Color.white;
        }
        if (cor != null) StopCoroutine(cor);
        cor = StartCoroutine(Frash());
    }
    public void Hide() {
        if(!isShow) return;
        isShow = false;
        if (cor != null) StopCoroutine(cor);
        for (int i = 0; i < imageList.Count; i++) {
            imageList[i].color = Color.gray;
            imageList[i].enabled = true;
        }
        GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Images 0 and 2 alternate with 1 and 3; one pair shows for 0.25 s, the other for 0.7 s, and
    /// the pairs swap roles each cycle. Realtime waits keep it blinking even at time scale 0.
    /// </summary>
    private IEnumerator Frash() {
        var notRun = new WaitForSecondsRealtime(0.25f);
        var run = new WaitForSecondsRealtime(0.7f);

        var sign = false;
        while (true) {
            imageList[0].enabled = sign;
            imageList[2].enabled = sign;
            imageList[1].enabled = !sign;
            imageList[3].enabled = !sign;
            yield return notRun;

            imageList[0].enabled = !sign;
            imageList[2].enabled = !sign;
            imageList[1].enabled = sign;
            imageList[3].enabled = sign;
            yield return run;

            sign = !sign;
        }
    }
}
