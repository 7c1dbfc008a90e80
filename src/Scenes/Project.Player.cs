/*
 * Makes the player's four sound clips and its dark grey tyre-trace material and stores them in
 * static properties, which stay null until BuildPlayer runs.
 */
using UnityEngine;

namespace Scenes
{
    public static partial class Project
    {
        /// <summary>The player's sounds (PlayerEffect) and its tyre marks' material (MainScene's player).</summary>
        public static AudioClip PlayerImpactClip { get; private set; }
        public static AudioClip PlayerBrakeClip { get; private set; }
        public static AudioClip PlayerCrashClip { get; private set; }
        public static AudioClip PlayerGoalClip { get; private set; }
        public static Material PlayerTraceMaterial { get; private set; }

        static partial void BuildPlayer()
        {
            PlayerImpactClip = Kit.Clip("Impact", 0.5f);
            PlayerBrakeClip = Kit.Clip("Brake", 1f);
            PlayerCrashClip = Kit.Clip("Crash", 1f);
            PlayerGoalClip = Kit.Clip("Goal", 2f);
            // The trace material is a near-black grey of 0.1 on each channel.
            PlayerTraceMaterial = Kit.Mat("TireTrace", new Color(0.1f, 0.1f, 0.1f));
        }
    }
}
