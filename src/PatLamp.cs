/*
 * Flashes a set of child sprite lamps and, while active, turns them to face the camera. Activate
 * hides every lamp, restarts the flashing coroutine and enables the per-frame facing in Update.
 * Deactivate stops both and hides the lamps again. The lamps are gathered once in Awake, so
 * children added later are not included.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

public class PatLamp : MonoBehaviour
{
    [SerializeField] private float lampInterval = 0.25f;

    private SpriteMapObject[] lamps;
    private Coroutine cor;
    private CameraProvider provider;
    private bool isBillBoard = false;

    private void Awake()
    {
        lamps = GetComponentsInChildren<SpriteMapObject>();
    }

    private void Init()
    {
        for (int i = 0; i<lamps.Length; i++)
        {
            lamps[i].Hide();
        }
    }

    public void Activate()
    {
        Init();
        if (cor is not null)
        {
            StopCoroutine(cor);
        }
        // The interval is read once when Play starts, so a change through UpdateFrashInterval only
        // takes effect on the next Activate.
        cor = StartCoroutine(Play());
        if (provider == null)
        {
            provider = SingletonMonoBehaviour<CameraProvider>.Instance;
        }
        // Update reads provider only while this flag is true, so the flag is set after provider is
        // assigned.
        isBillBoard = true;
    }

    public void Deactivate()
    {
        if (cor is not null)
        {
            StopCoroutine(cor);
        }
        isBillBoard = false;
        Init();
    }

    public void UpdateFrashInterval(float interval)
    {
        lampInterval = interval;
    }

    private void Update()
    {
        if (isBillBoard == false)
        {
            return;
        }
        Vector3 pos = provider.transform.position;
        // The look target keeps the camera's y and z but uses this object's x.
        pos.x = transform.position.x;
        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].transform.LookAt(pos);
        }
    }

    IEnumerator Play()
    {
        var interval = new WaitForSeconds(lampInterval);
        // Every lamp is shown first. Only lamps 0 and 1 alternate after that, so any further lamps
        // stay lit. Fewer than two lamps makes the indexing below fail.
        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].Show();
        }
        while (true)
        {
            lamps[0].Show();
            lamps[1].Hide();

            yield return interval;

            lamps[1].Show();
            lamps[0].Hide();
            yield return interval;
        }
    }
}
