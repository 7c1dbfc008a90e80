/*
 * Rect extension methods that split a rect into a column of pieces, either by count or by weights
 * with optional widths, with a default gap of 2 between pieces.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RectEx
{
    public static class ColumnExtensions
    {
        private const float SPACE = 2f;

        public static Rect[] Column(this Rect rect, int count, float space = SPACE)
        {
            // Inverts the rect, splits it with the matching Row overload, and applies Invert to
            // each resulting piece.
            rect = rect.Invert();
            return rect.Row(count, space).Select(MiscellaniousExtensions.Invert).ToArray();
        }

        public static Rect[] Column(this Rect rect, float[] weights, float space = SPACE)
        {
            return Column(rect, weights, null, space);
        }

        public static Rect[] Column(this Rect rect, float[] weights, float[] widthes, float space = SPACE)
        {
            rect = rect.Invert();
            return rect.Row(weights, widthes, space).Select(MiscellaniousExtensions.Invert).ToArray();
        }
    }
}
