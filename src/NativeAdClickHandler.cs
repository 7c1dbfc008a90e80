/*
 * Receives pointer-down events on its object but does nothing with them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NativeAdClickHandler : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
