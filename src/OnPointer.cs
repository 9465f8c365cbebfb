/*
 * Keeps a hover flag for one UI object: it is set when the pointer enters and cleared when it
 * leaves. The public setter lets other code clear it, as AutoScroll does when hiding an arrow.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class OnPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{

    private bool _mouseEnter;
    public bool mouseEnter
    {
        get { return _mouseEnter; }
        set { _mouseEnter = value; }

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _mouseEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _mouseEnter = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
