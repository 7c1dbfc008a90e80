/*
 * Xorshift128 generator: three fixed state words plus the seed in w, advanced by Next. GetRand
 * takes one decimal digit of the next value and reduces it modulo max. The parameterless
 * constructor seeds from the low 32 bits of the current tick count.
 */
using UnityEngine;
using System;

namespace Dralavel
{
    public class Xorshift
    {
        uint x;
        uint y;
        uint z;
        uint w;

        public Xorshift() : this((uint)DateTime.Now.Ticks) { }

        public Xorshift(uint seed)
        {
            x = 123456789;
            y = 362436069;
            z = 521288629;
            w = seed;
        }

        /// <summary>
        /// 次の要素を返す
        /// </summary>
        public uint Next()
        {
            uint t = (x ^ (x << 11));
            x = y; y = z; z = w;
            w = w ^ (w >> 19) ^ (t ^ (t >> 8));

            return w;
        }

        // 1~max：1
        // 1~max,1~max：2
        public int GetRand(int max, int randomId = 1)
        {
            int digitNum = randomId - 1;

            if (digitNum < 0)
            {
                digitNum = 0;
            }

            uint rand = Next();

            // The result is the chosen digit mod max, so it lies in 0 to min(9, max-1). A max of 0
            // throws DivideByZeroException.
            return GetDigit(rand, digitNum) % max;
        }

        int GetDigit(uint num, int digitNum)
        {
            // Digits are counted from the ones place: GetDigit(4827, 1) recurses once on 482 and
            // returns 2.
            uint divideNumber = num / 10;
            digitNum--;

            if (digitNum < 0)
            {
                return (int)(num % 10);
            }
            else
            {
                return GetDigit(divideNumber, digitNum);
            }
        }
    }
}
