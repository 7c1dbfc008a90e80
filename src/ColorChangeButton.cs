/*
 * Color swatch button that remembers its color id and a usability flag. Prepare resets its
 * transform, tints it and darkens its shadow. Clicks pass the id to onTapAction only when the
 * color is usable.
 */
using System;

using UnityEngine;

using Dralavel;

public class ColorChangeButton : ButtonParts
{
    [SerializeField]
    private ImageParts shadow = default;

    public Action<int> onTapAction;             // 押されたら

    private int colorId;
    public int MyColorId { get { return colorId; } }

    private bool canUse;

    /// <summary>
    /// 色ボタンの準備
    /// </summary>
    /// <param name="cId"></param>
    public void Prepare(int cId, Color myColor, bool _canUse = false)
    {
        this.canUse = _canUse;
        this.colorId = cId;
        // Scale, z position and rotation are reset so a reused button starts from a neutral pose.
        ChangeScale(Vector3.one);
        Vector3 pos = MyPos;
        pos.z = 0f;
        this.transform.localPosition = pos;
        Rotate(Vector3.zero);
        ChangeColor(myColor);
        // Shadow is 0.3 darker per channel, with alpha unchanged.
        shadow.ChangeColor(myColor - new Color(0.3f, 0.3f, 0.3f, 0f));
    }

    protected override void OnClick()
    {
        // Locked buttons ignore clicks; for usable ones, onTapAction must already be assigned.
        if (canUse) this.onTapAction(this.colorId);
    }
}
