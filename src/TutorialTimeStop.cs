/*
 * A trigger that, when the player enters, fades time scale and the directional light to zero while
 * a touch is held, then restores both and releases the tutorial road. If canUse is false, or
 * NeedlessTimeStop is called, the road is released with no pause. Each path disables the collider,
 * so it fires once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class TutorialTimeStop : MonoBehaviour {
    [SerializeField]
    private TutorialStop myRoad;
    [SerializeField]
    private TutorialSpot spot;

    [HideInInspector]
    public bool canUse = true;

    private DirectionalLight myLight;

    private void Awake() {
        myLight = GameObject.FindObjectOfType<DirectionalLight>();
    }

    private void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Player")) return;

        if (!canUse) {
            myRoad.OnRelease();
            GetComponent<Collider>().enabled = false;
            return;
        }

        StartCoroutine(TimerStoper());
        GetComponent<Collider>().enabled = false;
    }

    public void NeedlessTimeStop() {
        myRoad.OnRelease();
        GetComponent<Collider>().enabled = false;
    }

    private IEnumerator TimerStoper() {
        const float FadeTime = 0.2f;

        var info = TapUtility.GetTouchInfo();
        SingletonMonoBehaviour<TimeController>.Instance.FadeTimer(1f, 0f, FadeTime, null);
        myLight.UpdateIntensity(1f, 0f, FadeTime, null);
        // Keeps the pause while the touch is moving or stationary; with no such touch at entry,
        // time resumes on the same frame.
        while (info == TouchInfo.Moved || info == TouchInfo.Stationary) {
            yield return null;
            info = TapUtility.GetTouchInfo();
        }
        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(1f);
        myLight.UpdateIntensity(1f, FadeTime);
        myRoad.OnRelease();

        yield return new WaitForSeconds(0.1f);

        spot.Hide();
    }
}
