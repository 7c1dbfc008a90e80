// Stand-in for UnityEngine.LayerMask and the project's layer names (Tags and Layers settings).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        /// <summary>
        /// Stand-in only: names the project's user layers as its Tags and Layers settings do, the
        /// first as layer 8, the next 9, and so on. Each call replaces the earlier user layers;
        /// Engine.Reset keeps them.
        /// </summary>
        public static void DefineLayers(params string[] layerNames)
        {
            if (layerNames.Length > 24) throw new ArgumentException("Unity has only 24 user layers (8 to 31).");
            for (int i = 8; i < 32; i++) names[i] = null;
            for (int i = 0; i < layerNames.Length; i++) names[8 + i] = string.IsNullOrEmpty(layerNames[i]) ? null : layerNames[i];
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++)
                if (names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
