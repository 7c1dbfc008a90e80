/*
 * Sweeps a child image horizontally across this UI element as a moving highlight. ShowKagayaki
 * sizes the element and starts a timed sweep through the base class DoCoroutine, which drives
 * UpdateKagayaki. ResetPos cancels any sweep and puts the image back at its start.
 */
using Dralavel;
using UnityEngine;

public class KagayakiEffect : uGUIParts
{
    private ImageParts kagayakiImage;
    private RectTransform kagayakiRectTrans;

    private Coroutine kagayakiCor;

    protected override void Awake()
    {
        base.Awake();
        // Takes the first ImageParts on this object or its children, and the next line needs one
        // to be present to read its RectTransform.
        kagayakiImage = GetComponentInChildren<ImageParts>();
        kagayakiRectTrans = kagayakiImage.GetComponent<RectTransform>();
    }

    public void ResetPos()
    {
        if (kagayakiCor != null) { StopCoroutine(kagayakiCor); }
        float x = -0.5f;
        kagayakiRectTrans.anchorMin = new Vector2(x, kagayakiRectTrans.anchorMin.y);
        kagayakiRectTrans.anchorMax = new Vector2(x, kagayakiRectTrans.anchorMax.y);
        kagayakiRectTrans.anchoredPosition = Vector2.zero;
    }

    public void ShowKagayaki(Vector2 size, float fillRate, float duration = 1.2f)
    {
        // Only the width is scaled: size (350, 120) with fillRate 0.5 becomes (175, 120).
        size.x *= fillRate;
        ChangeSize(size);
        ChangeKagayaki(duration);
    }

    private void UpdateKagayaki(AnimationCurve animationCurve, float currentRate)
    {
        if (animationCurve != null) { currentRate = animationCurve.Evaluate(currentRate); }
        // Both anchors share one x, so x is a fraction of the parent's width. -0.5 starts the
        // image half a width left of the parent and 1.7 ends it past the right edge. A rate of 0.5
        // gives 0.6.
        float x = Mathf.Lerp(-0.5f, 1.7f, currentRate);
        kagayakiRectTrans.anchorMin = new Vector2(x, kagayakiRectTrans.anchorMin.y);
        kagayakiRectTrans.anchorMax = new Vector2(x, kagayakiRectTrans.anchorMax.y);
        kagayakiRectTrans.anchoredPosition = Vector2.zero;
    }

    private void ChangeKagayaki(float duration, AnimationCurve curve = null)
    {
        // Keeps the duration passed to DoCoroutine above zero.
        if (duration <= 0) { duration = 0.001f; }
        // Only one sweep runs at a time, and a new call restarts it from the beginning.
        if (kagayakiCor != null) { StopCoroutine(kagayakiCor); }
        kagayakiCor = StartCoroutine(DoCoroutine(duration, curve, UpdateKagayaki, null));
    }
}
