/*
 * Places the coin row in a straight line along the block's forward direction, one unit above its
 * position, replacing the arc layout. Coins sit 2.5 units apart, so five coins span 10 units, and
 * the last one can be big.
 */
using Dralavel;
using UnityEngine;

public class ForwardCoinSpawner : CoinSpawner
{
    protected override void PutCoin(BaseFloor myFloor)
    {
        Vector3 leftCenterPos = myFloor.MyWorldPos + Vector3.up * 1f;
        Vector3 forward = myFloor.Forward;
        float interval = 2.5f;

        // ブロックの距離に合わせて配置していく
        Vector3 centerPos = leftCenterPos;
        for (int i = 0; i < maxPutCount; i++)
        {
            Coin.Type type = Coin.Type.Normal;
            if ((i + 1) == maxPutCount && putBigCoinOnLast) type = Coin.Type.Big;

            Coin coin = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            coin.transform.position = centerPos;
            coin.Activate(this, type);
            centerPos += forward * interval;
        }
    }
}
