/*
 * Scores a near miss when an obstacle enters this trigger while PlayerMover.limiter is set and the
 * player is on the ground, then adds one to an encrypted near-miss counter in PlayerPrefs.
 */
using UnityEngine;
using Dralavel;

public class NearMissArea : MonoBehaviour
{
    private const string NearMissCountKey = "NearMissCount";

    [SerializeField] private PlayerProvider playerProvider;

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Obstacle") == false) return;
        if (PlayerMover.limiter == false) return;
        if (playerProvider.IsAir) return;
        int currentAddScore = LevelManager.Instance.CurrentAddScore;
        Vector3 pointOnMyTrail = coll.ClosestPoint(transform.position);
        // Points within 1 unit of this area's x are pushed 2 units sideways; e.g. an offset of 0.4
        // becomes 2.4, so the score shows off the center line.
        if (Mathf.Abs(pointOnMyTrail.x - transform.position.x) < 1) pointOnMyTrail.x += pointOnMyTrail.x >= transform.position.x ? 2 : -2;
        ScoreManager.Instance.Increase(currentAddScore, pointOnMyTrail, LanguageTranslater.Loc("play.nearmiss"));
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(NearMissCountKey, HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(NearMissCountKey, 0) + 1);
    }
}
