/*
 * A train obstacle that adds each launch to a saved achievement count, moves without gravity,
 * plays a horn when a NearMissArea trigger is entered, and overrides crashes with the player. A
 * crash first searches 30 units ahead for the Player layer: a hit throws the player up and
 * forward, spins it, and runs the slow-motion game over. Failing that, a unit box searched 15
 * units ahead gets a smaller shove before the base crash handling. With neither hit, only the base
 * handling runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Train : Obstacle {
    [SerializeField]
    private AudioClip trainSound;
    [SerializeField]
    private AudioClip hornSound;

    private const string AchievementKey = "BlowUpTrainCount";

    private int id = -1;

    public override void Lanch() {
        // Reads the stored count, defaulting to 0, and saves it as an encrypted int plus one
        // before the base launch runs.
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(AchievementKey, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(AchievementKey, 0) + 1);
        base.Lanch();
    }

    protected override void OnActivate() {
        base.OnActivate();

        // Set after the base call so this is the value left in effect.
        rb.useGravity = false;
    }

    protected virtual void OnTriggerEnter(Collider col) {
        if (!col.gameObject.CompareTag("NearMissArea")) return;
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.75f);
    }

    protected override void Stop(Transform opp) {
        base.Stop(opp);

        SingletonMonoBehaviour<SoundManager>.Instance.Stop(SoundType.SE, trainSound.name, id);
    }

    public override void OnCrashToPlayer(Transform playerTrans) {
        var playerBody = playerTrans.GetComponent<Rigidbody>();
        var mask = LayerMask.GetMask("Player");
        if (ObjectSearcher.HasObject(this.transform.position, transform.forward, 30f, mask)) {
            mapModel.UpdateCollisionEnable(false);
            playerBody.MoveRotation( Quaternion.Euler(transform.forward * 10f) );
            playerBody.AddForce((transform.forward + Vector3.up*1.5f) * 30f, ForceMode.VelocityChange);
            playerBody.AddTorque(10f*transform.forward * Mathf.PI, ForceMode.VelocityChange);
            StartCoroutine(CrashAction());
	    }
        else 
        if (ObjectSearcher.HasObjectInBox(this.transform.position, Vector3.one, transform.forward, 15f, mask)) {
            mapModel.UpdateCollisionEnable(false);
            playerBody.AddForce(transform.forward * 5f, ForceMode.VelocityChange);
            playerBody.AddTorque(10f*transform.forward * Mathf.PI, ForceMode.VelocityChange);
            base.OnCrashToPlayer(null);
        }
        else base.OnCrashToPlayer(null);
    }

    public override void Roll(Transform playerTrans) {}

    /// <summary>
    /// Time scale drops to 0.05, so waiting 0.3*0.05 = 0.015 scaled seconds lasts about 0.3 real
    /// seconds before full speed returns and shake, vibration and game over follow.
    /// </summary>
    IEnumerator CrashAction() {
        var slowTimeScale = 0.05f;
        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(slowTimeScale);
        yield return new WaitForSeconds(0.3f*slowTimeScale);
        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(1f);
        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 1.5f, 0.3f);
        SingletonMonoBehaviour<DralavelVibration>.Instance.HeavyVibrate();
        SingletonMonoBehaviour<GameManager>.Instance.GameOver();
    }
}
