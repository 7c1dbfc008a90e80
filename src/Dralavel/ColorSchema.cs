/*
 * Asset listing the ColorInfo sets to choose from; MaxSchemaCount is the list length that
 * ColorManager uses to wrap indices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    [CreateAssetMenu(menuName = "Dralavel/Create ColorSchema", fileName = "ColorSchema")]
    public class ColorSchema : ScriptableObject
    {
        [Header("背景 | fog色 | 木色 | 草色 | 自分道texture | 敵道texture | 合流線texture")]
        [OneLine.OneLine] public List<ColorInfo> colorList;

        public int MaxSchemaCount { get { return colorList.Count; } }
    }
}
