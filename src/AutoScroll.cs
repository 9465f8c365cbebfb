/*
 * Shows up and down arrows on a vertical ScrollRect and scrolls the content while the pointer
 * rests on one of them. Each frame Update first decides which arrows are shown from
 * verticalNormalizedPosition, then reads the hover flags kept by the OnPointer components on the
 * arrows and moves the view. Hiding an arrow clears its hover flag and the shared increment, so
 * scrolling stops once an end is reached. Awake expects children named ArrowUp and ArrowDown that
 * carry OnPointer and Image components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class AutoScroll : MonoBehaviour
{
    private ScrollRect _scrollRect;
    private RectTransform _contentRect;
    private RectTransform _mainRect;

    private bool isMouseOver;
    private bool isDragging;

    private Transform bottomArrow;
    private Transform topArrow;
    //Pointer is needed to detect mouse over event
    private OnPointer bottomPointer;
    private OnPointer topPointer;

    Vector2 prevPosition = Vector2.zero;
    Vector2 normalizePosition = Vector2.one;

    private float scrollSpeed = 0.25f;
    private float scrollValue = 2;
    /// <summary>
    /// This is the Lerp target y for auto-scrolling, and both arrows share it. It rises by 0.1 per
    /// frame while the up arrow is hovered and falls by 0.1 per frame while the down arrow is
    /// hovered.
    /// </summary>
    private float increment = 0;

    void Awake()
    {
        //get a reference to the ScrollRect
        _scrollRect = GetComponent<ScrollRect>();

        _mainRect = GetComponent<RectTransform>();

        _contentRect = _scrollRect.content;

        //Those is needed to detect mouse hover event on arrows
        topArrow = UIHelper.FindObject<Transform>(transform, "ArrowUp");
        bottomArrow = UIHelper.FindObject<Transform>(transform, "ArrowDown");
        topPointer = topArrow.GetComponent<OnPointer>();
        bottomPointer = bottomArrow.GetComponent<OnPointer>();

        //set color theme to both arrows
        topArrow.GetComponent<UnityEngine.UI.Image>().color = UITheme.toolbar_bg_color.color;
        bottomArrow.GetComponent<UnityEngine.UI.Image>().color = UITheme.toolbar_bg_color.color;

        topArrow.GetComponent<UnityEngine.UI.Image>().sprite = UITheme.scrollmenuup.sprite;
        bottomArrow.GetComponent<UnityEngine.UI.Image>().sprite = UITheme.scrollmenudown.sprite;

    }
    private void Update()
    {
        CheckArrowVisibility();
        UpdateScrollMovement();
    }
    //arrow visibility
    private void SetTopArrowActive(bool active, bool reset = false)
    {
        topArrow.gameObject.SetActive(active);
        if (!active)
        {
            increment = 0;
            topPointer.mouseEnter = false;
            if (reset)
                _scrollRect.verticalNormalizedPosition = 1;
        }
    }

    private void SetBottomArrowActive(bool active, bool reset = false)
    {
        bottomArrow.gameObject.SetActive(active);
        if (!active)
        {
            increment = 0;
            bottomPointer.mouseEnter = false;
            if (reset)
                _scrollRect.verticalNormalizedPosition = 0;
        }
    }

    private void CheckArrowVisibility()
    {
        // Between 0.05 and 0.95 both arrows show. Below 0.05 the down arrow is hidden and the view
        // snaps to 0; above 0.95 the up arrow is hidden and the view snaps to 1. Exactly 0.05 or
        // 0.95 changes nothing. The activeSelf checks keep the setters, and their resets, from
        // running every frame.
        if (_scrollRect.verticalNormalizedPosition > 0.05f && _scrollRect.verticalNormalizedPosition < 0.95f)
        {
            if (!bottomArrow.gameObject.activeSelf)
                SetBottomArrowActive(true, false);
            if (!topArrow.gameObject.activeSelf)
                SetTopArrowActive(true, false);
        }
        else
        {
            if (_scrollRect.verticalNormalizedPosition < 0.05f)
            {
                if (bottomArrow.gameObject.activeSelf)
                    SetBottomArrowActive(false, true);
                if (!topArrow.gameObject.activeSelf)
                    SetTopArrowActive(true, false);
            }
            if (_scrollRect.verticalNormalizedPosition > 0.95f)
            {
                if (topArrow.gameObject.activeSelf)
                    SetTopArrowActive(false, true);
                if (!bottomArrow.gameObject.activeSelf)
                    SetBottomArrowActive(true, false);
            }
        }
    }
    //automatic scroll movement
    private void UpdateScrollMovement()
    {
        bool isOverTopArrow = topPointer.mouseEnter;
        bool isOverBottomArrow = bottomPointer.mouseEnter;

        //scroll the content upwards
        if (isOverTopArrow)
        {
            float backStep = 0.1f;
            increment += backStep;
            _scrollRect.normalizedPosition = Vector2.Lerp(_scrollRect.normalizedPosition, new Vector2(0, increment), scrollSpeed * Time.deltaTime);
        }
        else
        {
            // Only clears increment when the down arrow isn't hovered, so a downward scroll keeps
            // its value.
            if (increment != 0f && !bottomPointer.mouseEnter)
                increment = 0;
        }

        //scroll the content downwards
        if (isOverBottomArrow)
        {
            float backStep = -0.1f;
            increment += backStep;
            _scrollRect.normalizedPosition = Vector2.Lerp(_scrollRect.normalizedPosition, new Vector2(0, increment), scrollSpeed * Time.deltaTime);
        }
        else
        {
            if (increment != 0f && !topPointer.mouseEnter)
                increment = 0;
        }
    }
    void OnDisable()
    {
        // Both arrows are hidden without reset, so the scroll position is kept.
        // CheckArrowVisibility shows them again on the next Update.
        increment = 0;
        SetBottomArrowActive(false, false);
        SetTopArrowActive(false, false);
    }
}
