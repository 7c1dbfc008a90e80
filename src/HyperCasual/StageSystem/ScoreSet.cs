using System;

namespace HyperCasual.StageSystem
{
    /// <summary>
    /// Score statistics for one stage.
    /// </summary>
    [Serializable]
    public class ScoreSet
    {
        public int playCount;
        public int clearCount;
        public long lastScore;
        public int lastContinueCount;
        public long totalScore;
        public int totalContinueCount;
        public long bestScore;

        public bool isStartStageCalled;

        /// <summary>
        /// Divides by clearCount, not playCount. For example, a totalScore of 300 over 3 clears
        /// gives 100; with no clear it is 0.
        /// </summary>
        public double AverageScore
        {
            get { return this.clearCount == 0 ? 0 : (double) this.totalScore / (double) this.clearCount; }
        }
    }
}
