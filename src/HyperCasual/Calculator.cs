/*
 * Compares two values with CompareTo, using an operator chosen at run time, and gives that
 * operator's symbol for display.
 */
using System;

namespace HyperCasual
{
    /// <summary>
    /// Compares two values with an operation chosen at run time: Calculate(a, op, b) reads "a op b".
    /// </summary>
    public static class Calculator
    {
        public enum CompareOperation
        {
            LessThanOrEqualTo,
            GreaterThanOrEqualTo
        }

        public static bool Calculate<T>(T a, CompareOperation operation, T b) where T : IComparable<T>
        {
            switch (operation)
            {
                case CompareOperation.LessThanOrEqualTo:
                    // For example, Calculate(3, LessThanOrEqualTo, 5) is true, and the same call
                    // with GreaterThanOrEqualTo is false.
                    return a.CompareTo(b) <= 0;
                case CompareOperation.GreaterThanOrEqualTo:
                    return a.CompareTo(b) >= 0;
                default:
                    // Values cast to the enum outside its two members throw.
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        public static string ToMarkString(CompareOperation operation)
        {
            switch (operation)
            {
                case CompareOperation.LessThanOrEqualTo:
                    return "<=";
                case CompareOperation.GreaterThanOrEqualTo:
                    return ">=";
                default:
                    // Unnamed values fall back to the enum's own text, which for an undefined
                    // value is its number.
                    return operation.ToString();
            }
        }
    }
}
