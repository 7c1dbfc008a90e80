/*
 * Blinks a pair of child sprites. All renderers start hidden, StartFrash shows the first and hides
 * the second, each Frash call swaps both, and EndFrash hides them all again. At least two
 * SpriteRenderers must sit on this object or its children.
 */
using UnityEngine;

/// <summary>
/// OBJの点灯を担当するクラス
/// </summary>
public class Lamp : MonoBehaviour
{
    private SpriteRenderer[] lamps;
    private Coroutine cor;

    private void Awake()
    {
        lamps = GetComponentsInChildren<SpriteRenderer>();
        Init();
    }

    /// <summary>
    /// ランプ状態の初期化
    /// </summary>
    private void Init()
    {
        for (int i = 0; i < lamps.Length; i++) { lamps[i].enabled = false; }
    }

    public void StartFrash()
    {
        lamps[0].enabled = true;
        lamps[1].enabled = false;
    }

    public void Frash()
    {
        lamps[0].enabled = !lamps[0].enabled;
        lamps[1].enabled = !lamps[1].enabled;
    }

    public void EndFrash() { Init(); }
}
