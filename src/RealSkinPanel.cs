/*
 * A Panel subtype that adds only an empty public constructor.
 */
using UnityEngine;

using Dralavel;

public class RealSkinPanel : Panel {
    public RealSkinPanel() {}
}
