using UnityEngine;

namespace HyperCasual
{
    public static class ScreenUtility
    {
        public enum ScreenFormat
        {
            Portrait,
            Square,
            Landscape
        }

        /// <summary>
        /// Portrait when the screen is more than 4:3 tall, Landscape when more than 4:3 wide,
        /// Square in between.
        /// </summary>
        public static ScreenFormat GetScreenFormat()
        {
            if (Screen.height * 3 > Screen.width * 4)
            {
                return ScreenFormat.Portrait;
            }
            if (Screen.width * 3 > Screen.height * 4)
            {
                return ScreenFormat.Landscape;
            }
            return ScreenFormat.Square;
        }
    }
}
