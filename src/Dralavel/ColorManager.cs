/*
 * Holds the colour set for a stage. ColorInfo bundles a background gradient, fog, tree and grass
 * colours, and road textures; ColorManager picks one entry from a ColorSchema asset by index. Init
 * must run before CurrentColorInfo is read, since it stays null until then.
 */
using UnityEngine;

namespace Dralavel
{
    [System.Serializable]
    public class ColorInfo
    {
        [SerializeField] private Gradient background;
        [SerializeField] private Color fogColor;
        [SerializeField] private Color treeColor;
        [SerializeField] private Color grassColor;
        [SerializeField] public Texture myRoadTexture;
        [SerializeField] public Texture roadTexture;
        [SerializeField] public Texture dotRoadTexture;

        public Gradient Background
        {
            get{ return background; }
        }

        public Color FogColor
        {
            get{ return fogColor; }
        }

        public Color TreeColor
        {
            get{ return treeColor; }
        }

        public Color GrassColor
        {
            get{ return grassColor; }
        }
    }

    public class ColorManager : SingletonMonoBehaviour<ColorManager>
    {
        [SerializeField] private ColorSchema colorSchema;
        public ColorInfo CurrentColorInfo { get; private set; }

        protected override void Awake()
        {
            base.Awake();
        }

        public void Init(int num)
        {
            // Wraps the index into the list: with 5 schemas, 7 selects entry 2. num must be
            // non-negative, because % keeps the sign of its left operand.
            num %= colorSchema.MaxSchemaCount;
            CurrentColorInfo = colorSchema.colorList[num];
        }
    }
}
