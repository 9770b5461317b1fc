/*
 * Forwards pointer-down and click events from the EventSystem to UnityEvents set in the Inspector,
 * skipping any that are unassigned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PointerDownTrigger : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public UnityEvent pointerDownEvent;
    public UnityEvent pointerClickEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (pointerDownEvent != null)
        {
            pointerDownEvent.Invoke();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (pointerClickEvent != null)
        {
            pointerClickEvent.Invoke();
        }
    }
}
