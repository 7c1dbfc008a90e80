/*
 * Puts big coins along an arc above a floor. The arc is built from two parabola segments that
 * share v0 and are evaluated by DralavelMath. Each coin is taken from ObjectPutter, positioned,
 * and then activated with this spawner as its owner.
 */
using UnityEngine;
using Dralavel;

public class BigCoinSpawner : CoinSpawner
{
    [SerializeField]
    int diffHeight;

    protected override void PutCoin(BaseFloor myFloor)
    {
        // Fixed at 5 on every call, overwriting any earlier value.
        coinInterval = 5f;
        // The start point is the floor position, moved half the road width along Forward and
        // raised 1.2 plus diffHeight along the floor's up; river floors add 0.5 more.
        var startPos = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * (1.2f + diffHeight);
        if (myFloor.MySpawnerType == SpawnerType.River)
        {
            startPos += Vector3.up * 0.5f;
        }
        var forwardVec = myFloor.Forward;

        var horizontalPos = 0f;

        var toUpperForwardVec = (forwardVec + Vector3.forward).normalized;
        // The angle is taken from the z and y parts of the normalized sum of Forward and world
        // forward.
        var upperForwardAng = DralavelMath.VecToDeg(new Vector2(toUpperForwardVec.z, toUpperForwardVec.y));

        var toUpperForward = toUpperForwardVec;
        toUpperForward.y = 0;

        var maxHeightHorizontalPos = GetMaxHeightHorizontalPos(v0, upperForwardAng);

        var toLowerForwardVec = (forwardVec + Vector3.forward).normalized;
        var lowerForwardAng = DralavelMath.VecToDeg(new Vector2(toLowerForwardVec.z, toLowerForwardVec.y));

        var toLowerForward = toLowerForwardVec;
        toLowerForward.y = 0;

        var secondPartPos = GetMaxHeightHorizontalPos(v0, lowerForwardAng);

        for (int i = 0; i < maxPutCount; i++)
        {
            var pos = Vector3.zero;
            // Coins before the threshold follow the first curve, and later ones continue the
            // second curve from secondPartPos. For example, with the threshold at 12, coins at 0,
            // 5 and 10 take the first branch, and the coin at 15 is evaluated at secondPartPos +
            // 3.
            if (horizontalPos < maxHeightHorizontalPos)
            {
                pos = DralavelMath.GetParabolaPos(v0, upperForwardAng, horizontalPos, toUpperForward);
            }
            else
            {
                pos = DralavelMath.GetParabolaPos(v0, lowerForwardAng, secondPartPos + horizontalPos - maxHeightHorizontalPos, toLowerForward);
            }
            var coin = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            coin.transform.position = startPos + pos;
            coin.Activate(this, Coin.Type.Big);
            horizontalPos += coinInterval;
        }
    }
}
