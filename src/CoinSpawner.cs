/*
 * Lays out a row of coins for a floor block along two parabolic arcs, sharing one initial speed,
 * starting above the block's road centre. Each coin is told which spawner placed it, so its pickup
 * calls OnCollect here. Prepare resets the pickup count before placing coins. Only when every coin
 * of the set is collected, and praise is enabled, does the player's praise effect play.
 */
using System;
using UnityEngine;
using Dralavel;

public class CoinSpawner : BaseGimmick
{
    [SerializeField]
    protected int maxPutCount = 5;                      // コインを何個配置するか
    [SerializeField]
    protected bool hasPraise = default;
    [SerializeField]
    protected bool putBigCoinOnLast = default;
    /// <summary>
    /// Initial speed fed to both the arc equations and GetMaxHeightHorizontalPos.
    /// </summary>
    protected float v0 = 20f;                           // 初速度
    /// <summary>
    /// Step added to the arc parameter between coins; with 5 coins the parameter runs 0, 2.5, 5,
    /// 7.5, 10.
    /// </summary>
    protected float coinInterval = 2.5f;                // コイン間隔

    /// <summary>
    /// Reset by Prepare; compared with maxPutCount in OnCollect.
    /// </summary>
    protected int collectCount;                         // 何回取ったかどうか

    /// <summary>
    /// 準備
    /// </summary>
    /// <param name="myFloor">ブロック</param>
    public override void Prepare(BaseFloor myFloor)
    {
        collectCount = 0;
        PutCoin(myFloor);
    }

    /// <summary>
    /// コイン配置
    /// </summary>
    /// <param name="myFloor">ブロック</param>
    protected virtual void PutCoin(BaseFloor myFloor)
    {
        // スタート地点
        Vector3 startPos = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * 1.2f;
        // River blocks lift the whole row half a unit more.
        if (myFloor.MySpawnerType == SpawnerType.River) startPos += Vector3.up * 0.5f;

        // 方向
        Vector3 originDire = myFloor.Forward;
        Vector3 horizontalDire = originDire;
        horizontalDire.y = 0;

        // 経過時間
        float pastTime = 0f;

        //----- 1回目(上向き)

        // 地面に対する方向と角度
        Vector3 d1 = (originDire + Vector3.forward).normalized;
        // The z and y parts give the launch angle in the forward/up plane that feeds both the arc
        // and the apex distance.
        float firthDeg = DralavelMath.VecToDeg(new Vector2(d1.z, d1.y));

        // x方向
        Vector3 firstTarget = d1;
        firstTarget.y = 0;

        // 最高地点までにいる横の位置
        float firstMaxPos = GetMaxHeightHorizontalPos(v0, firthDeg);

        //----- 2回目(下向き)

        // 地面に対する方向と角度
        var d2 = (originDire + Vector3.forward).normalized;
        float secondDeg = DralavelMath.VecToDeg(new Vector2(d2.z, d2.y));

        // x方向
        Vector3 secondTarget = d2;
        secondTarget.y = 0;

        // 最高地点までにいる横の位置
        float secondMaxPos = GetMaxHeightHorizontalPos(v0, secondDeg);

        //----- 配置
        for (int i = 0; i < maxPutCount; i++)
        {
            Vector3 localPos = Vector3.zero;

            // Coins whose parameter is still below the first arc's apex distance follow the first
            // arc. Later coins switch to the second arc, shifted so it resumes at secondMaxPos
            // plus however far the parameter has passed firstMaxPos.
            if (pastTime < firstMaxPos) localPos = DralavelMath.GetParabolaPos(v0, firthDeg, pastTime, firstTarget);
            else localPos = DralavelMath.GetParabolaPos(v0, secondDeg, secondMaxPos + pastTime - firstMaxPos, secondTarget);

            var coin = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            coin.transform.position = startPos + localPos;

            Coin.Type type = Coin.Type.Normal;
            // Only the final coin of the row can be big, and only when putBigCoinOnLast is set.
            if ((i + 1) == maxPutCount && putBigCoinOnLast) type = Coin.Type.Big;

            coin.Activate(this, type);

            pastTime += coinInterval;
        }
    }

    /// <summary>
    /// 放物線の最高地点までに横に移動する距離
    /// </summary>
    protected float GetMaxHeightHorizontalPos(float v0, float deg)
    {
        // Horizontal distance at a projectile's apex, half of v0²·sin(2θ)/|g|. Example: v0 = 20
        // and θ = 45° with |gravity.y| = 9.81 gives 400 / 9.81 × 0.5 ≈ 20.4.
        return (v0 * v0 * Mathf.Sin(deg * 2f * Mathf.Deg2Rad)) / Mathf.Abs(Physics.gravity.y) * 0.5f;
    }

    /// <summary>
    /// コインを取ったら
    /// </summary>
    public void OnCollect()
    {
        this.collectCount++;

        // Equality rather than ≥ makes praise fire once, on the pickup that completes the set;
        // extra pickups do not repeat it.
        if (collectCount == maxPutCount && hasPraise)
        {
            ((ThisGameManager)GameManager.Instance).Player.GetComponent<PlayerEffect>().OnPraise();
        }
    }
}
