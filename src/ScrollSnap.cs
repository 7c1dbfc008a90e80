using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollSnap : ScrollRect
{
    /// <summary>
    /// Kept current horizontal index.
    /// </summary>
    public int hIndex { get; private set; }

    /// <summary>
    /// Kept current vertical index.
    /// </summary>
    public int vIndex { get; private set; }

    /// <summary>
    /// number of pages of horizontal axis.
    /// </summary>
    public int horizontalPages = 1;

    /// <summary>
    /// number of pages of veritcal axis.
    /// </summary>
    public int verticalPages = 1;

    /// <summary>
    /// Interpolation speed
    /// </summary>
    public float smooth = 9f;
    public Transform contentParent;
    public int hOffset;

    /// <summary>
    /// Kept target snap position.
    /// </summary>
    Vector2 targetPosition;

    /// <summary>
    /// Kept Horizontal pages per scroll
    /// </summary>
    float hPerPage;

    /// <summary>
    /// Kept vertical pages per scroll
    /// </summary>
    float vPerPage;

    bool snapping;

    public bool forcePositionUpdate;

    public event Action OnStartDrag;

    public event Action<int> OnFinishDrag;

    public event Action<int> OnFinishSnap;

    public void InitPages(int xPages, int yPages)
    {
        // Each page is 1/(pages-1) of the normalized range, so 5 pages gives steps of 0.25. A
        // single page has no step.
        hPerPage = xPages > 1 ? (float)1 / (xPages - 1) : 0;
        vPerPage = yPages > 1 ? (float)1 / (yPages - 1) : 0;

        horizontalPages = xPages;
        verticalPages = yPages;

        this.targetPosition = GetSnapPosition();
    }

    public void SetPagePosition(int xPage, int yPage)
    {
        normalizedPosition = new Vector2(hPerPage * xPage, vPerPage * yPage);
        hIndex = xPage;
        vIndex = yPage;
        // Update is called directly so the snap target moves at once, not on the next frame.
        forcePositionUpdate = true;
        Update();
    }

    private void Update()
    {
        if (snapping)
        {
            normalizedPosition = Vector2.Lerp(normalizedPosition, targetPosition, smooth * Time.deltaTime);
            // Lerp never reaches the target exactly, so within 0.009 it jumps there and raises
            // OnFinishSnap once.
            if (Vector2.Distance(normalizedPosition, targetPosition) < 0.009f)
            {
                normalizedPosition = targetPosition;

                var tempH = Mathf.RoundToInt(normalizedPosition.x / hPerPage);

                if (!OnFinishSnap.IsNullOrEmpty())
                {
                    OnFinishSnap(Mathf.Clamp(tempH, 0, horizontalPages - 1));
                }

                snapping = false;
            }
        }

        // The target is refreshed from the stored indices, set at drag end or by SetPagePosition.
        if (forcePositionUpdate)
        {
            forcePositionUpdate = false;

            targetPosition = GetSnapPosition();
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        snapping = false;

        if (!OnStartDrag.IsNullOrEmpty())
        {
            OnStartDrag();
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        UpdateIndex();

        targetPosition = GetSnapPosition();
        snapping = true;

        if (!OnFinishDrag.IsNullOrEmpty())
        {
            // The reported page is not clamped, unlike OnFinishSnap.
            OnFinishDrag(Mathf.RoundToInt(targetPosition.x / hPerPage));
        }
    }

    private void UpdateIndex()
    {
        if (horizontal && horizontalPages > 0)
        {
            var tempH = Mathf.RoundToInt(normalizedPosition.x / hPerPage);
            tempH = Mathf.Clamp(tempH, 0, horizontalPages - 1);
            hIndex = tempH;
        }

        if (vertical && verticalPages > 0)
        {
            var tempV = Mathf.RoundToInt(normalizedPosition.y / vPerPage);
            tempV = Mathf.Clamp(tempV, 0, verticalPages - 1);
            vIndex = tempV;
        }
    }

    /// <summary>
    /// Snap to nearest item.
    /// </summary>
    Vector2 GetSnapPosition()
    {
        var x = horizontal && horizontalPages > 0
            ? (hIndex) * hPerPage : normalizedPosition.x;
        var y = vertical && verticalPages > 0
            ? (vIndex) * vPerPage : normalizedPosition.y;

        return new Vector2(x, y);
    }
}
