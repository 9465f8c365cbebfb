/*
 * Passes begin-drag, drag, end-drag and scroll events received by this object straight on to a
 * ScrollRect, so a child that catches these events still moves the enclosing scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {
    [SerializeField]
    private ScrollRect MainScroll;

    public void Start() {
        // Replaces any serialized value with the nearest ScrollRect on this object or its parents;
        // events that arrive before Start use the serialized one.
        MainScroll = gameObject.GetComponentInParent<ScrollRect>();
    }

    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData) {
        MainScroll.OnBeginDrag( eventData );
    }

    #endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData) {
        MainScroll.OnDrag( eventData );
    }

    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData) {
        MainScroll.OnEndDrag( eventData );
    }

    #endregion

    #region IScrollHandler implementation

    public void OnScroll(PointerEventData data) {
        MainScroll.OnScroll( data );
    }

    #endregion

}
