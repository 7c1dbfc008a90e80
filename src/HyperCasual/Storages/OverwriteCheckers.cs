/*
 * Ready-made checkers for AutoOverwriteValueStore. Each is a lambda over the stored value and the
 * passed value that returns true when the passed one should replace the stored one. Greater keeps
 * the larger value, Less keeps the smaller, and NotSame takes any change. Equal values never
 * overwrite under any of them; for example, IntGreater with stored 50 and passed 50 returns false.
 */
using System;

using UnityEngine;

namespace HyperCasual.Storages
{
    public class OverwriteCheckers
    {
        private static float EPSILONf = 1e-8f;
        private static double EPSILON = 1e-8d;
        
        public static OverwriteChecker<int> IntGreater = new WithFuncOverwriteChcker<int>((onStorage, passed) => onStorage < passed);
        public static OverwriteChecker<int> IntLess = new WithFuncOverwriteChcker<int>((onStorage, passed) => onStorage > passed);
        public static OverwriteChecker<int> IntNotSame = new WithFuncOverwriteChcker<int>((onStorage, passed) => onStorage != passed);
        
        public static OverwriteChecker<long> LongGreater = new WithFuncOverwriteChcker<long>((onStorage, passed) => onStorage < passed);
        public static OverwriteChecker<long> LongLess = new WithFuncOverwriteChcker<long>((onStorage, passed) => onStorage > passed);
        public static OverwriteChecker<long> LongNotSame = new WithFuncOverwriteChcker<long>((onStorage, passed) => onStorage != passed);
        
        public static OverwriteChecker<float> FloatGreater = new WithFuncOverwriteChcker<float>((onStorage, passed) => onStorage < passed);
        public static OverwriteChecker<float> FloatLess = new WithFuncOverwriteChcker<float>((onStorage, passed) => onStorage > passed);
        /// <summary>
        /// Avoids exact equality: a difference of 1e-8 or less counts as the same value, so stored
        /// 2.5f and passed 2.5f return false.
        /// </summary>
        public static OverwriteChecker<float> FloatNotSame = new WithFuncOverwriteChcker<float>((onStorage, passed) => Math.Abs(onStorage - passed) > EPSILONf);

        public static OverwriteChecker<double> DoubleGreater = new WithFuncOverwriteChcker<double>((onStorage, passed) => onStorage < passed);
        public static OverwriteChecker<double> DoubleLess = new WithFuncOverwriteChcker<double>((onStorage, passed) => onStorage > passed);
        public static OverwriteChecker<double> DoubleNotSame = new WithFuncOverwriteChcker<double>((onStorage, passed) => Math.Abs(onStorage - passed) > EPSILON);

        /// <summary>
        /// Compares strings by content, not by reference.
        /// </summary>
        public static OverwriteChecker<string> StringNotSame = new WithFuncOverwriteChcker<string>((onStorage, passed) => onStorage != passed);
    }
}
