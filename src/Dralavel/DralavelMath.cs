/*
 * Stateless curve helpers: a cubic Hermite point built as a product of parameter, basis and
 * geometry matrices, a Bezier point found by repeated linear interpolation, and a point on a
 * projectile arc placed along a given forward direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// DralavelMath
    /// </summary>
    public static class DralavelMath
    {
        /// <summary>
        /// Vector2 to deg
        /// </summary>
        /// <param name="vec">input</param>
        public static float VecToDeg(Vector2 vec) => Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;

        /// <summary>
        /// スプラインで位置を取得
        /// </summary>
        public static Vector3 CalcSpline(
            Vector3 p1, Vector3 p2,
            Vector3 v1, Vector3 v2,
            float t)
        {
            // T holds [t³, t², t, 1] in row 0 and zeros elsewhere, so only row 0 of the product
            // matters; C is the Hermite basis and G stacks p1, p2, v1, v2 as rows.
            var T = new Matrix4x4();
            T.m00 = t * t * t;
            T.m01 = t * t;
            T.m02 = t;
            T.m03 = 1;

            var C = new Matrix4x4();
            C.m00 = 2;
            C.m01 = -2;
            C.m02 = 1;
            C.m03 = 1;

            C.m10 = -3;
            C.m11 = 3;
            C.m12 = -2;
            C.m13 = -1;

            C.m20 = 0;
            C.m21 = 0;
            C.m22 = 1;
            C.m23 = 0;

            C.m30 = 1;
            C.m31 = 0;
            C.m32 = 0;
            C.m33 = 0;

            var G = new Matrix4x4();
            G.m00 = p1.x;
            G.m01 = p1.y;
            G.m02 = p1.z;
            G.m03 = 1;

            G.m10 = p2.x;
            G.m11 = p2.y;
            G.m12 = p2.z;
            G.m13 = 1;

            G.m20 = v1.x;
            G.m21 = v1.y;
            G.m22 = v1.z;
            G.m23 = 1;

            G.m30 = v2.x;
            G.m31 = v2.y;
            G.m32 = v2.z;
            G.m33 = 1;


            // Row 0 expands to (2t³−3t²+1)p1 + (−2t³+3t²)p2 + (t³−2t²+t)v1 + (t³−t²)v2, so t=0
            // gives p1 and t=1 gives p2; the cast drops the w column.
            return (Vector3) (T * C * G).GetRow(0);
        }

        /// <summary>
        /// 再帰的にベジエを求める
        /// </summary>
        /// <param name="positionList">tからの全位置情報</param>
        /// <param name="rate">0~1</param>
        /// <returns></returns>
        public static Vector3 CalcBezierPos(List<Vector3> positionList, float rate)
        {
            List<Vector3> lerpPositionList = new List<Vector3>();

            // Each pass turns n points into n−1 interpolated ones and recurses until one is left,
            // e.g. 3 points at rate 0.5 give 2 midpoints, then their midpoint. At least two points
            // are needed: with fewer, the list stays empty and indexing it throws.
            for (int i = 0, j = positionList.Count - 1; i < j; i++)
            {
                lerpPositionList.Add(Vector3.Lerp(positionList[i], positionList[i + 1], rate));
            }

            if (lerpPositionList.Count > 1)
            {
                return CalcBezierPos(lerpPositionList, rate);
            }
            else
            {
                return lerpPositionList[0];
            }
        }

        public static Vector3 GetParabolaPos(float v0, float deg, float x, Vector3 forward)
        {
            // Since 1+cos2θ equals 2cos²θ, height is x·tanθ − g·x²/(2·v0²·cos²θ); with gravity
            // −9.81, g is 9.71.
            var g = Mathf.Abs(Physics.gravity.y) - 0.1f;
            //重力をちょっと弱めて調整;
            var height = Mathf.Tan(Deg2Rad(deg)) * x - g * Pow(x, 2) / (Pow(v0, 2) * (1 + Mathf.Cos(Deg2Rad(2 * deg))));
            // forward is not normalized here, so its length scales the horizontal distance.
            return forward * x + Vector3.up * height;
        }

        static float Deg2Rad(float deg) => deg * Mathf.Deg2Rad;
        static float Pow(float a, int n) => Mathf.Pow(a, n);
    }
}
