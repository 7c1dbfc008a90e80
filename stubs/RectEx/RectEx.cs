// Stand-in for the RectEx library: splitting an inspector Rect into a row of pieces, and inverting it.
using System;
using UnityEngine;

namespace RectEx
{
    public static class RowExtensions
    {
        private const float SPACE = 2f;

        public static Rect[] Row(this Rect rect, int count, float space = SPACE)
        {
            if (count <= 0) throw new ArgumentException("Count must be positive", nameof(count));
            var weights = new float[count];
            for (int i = 0; i < count; i++) weights[i] = 1f;
            return Row(rect, weights, null, space);
        }

        /// <summary>
        /// Piece i is widthes[i] wide plus its weight's share of the width left after the fixed
        /// widths and the spaces between pieces.
        /// </summary>
        public static Rect[] Row(this Rect rect, float[] weights, float[] widthes, float space = SPACE)
        {
            if (weights == null) throw new ArgumentNullException(nameof(weights));
            if (widthes == null) widthes = new float[weights.Length];
            if (widthes.Length != weights.Length) throw new ArgumentException("Weights and widthes must have the same length");
            int count = weights.Length;
            float fixedWidth = 0f, weightSum = 0f;
            for (int i = 0; i < count; i++)
            {
                fixedWidth += widthes[i];
                weightSum += weights[i];
            }
            float free = Mathf.Max(0f, rect.width - fixedWidth - space * (count - 1));
            var rects = new Rect[count];
            float x = rect.x;
            for (int i = 0; i < count; i++)
            {
                float width = widthes[i] + (weightSum > 0f ? free * weights[i] / weightSum : 0f);
                rects[i] = new Rect(x, rect.y, width, rect.height);
                x += width + space;
            }
            return rects;
        }
    }

    public static class MiscellaniousExtensions
    {
        public static Rect Invert(this Rect rect) => new Rect(rect.y, rect.x, rect.height, rect.width);
    }
}
