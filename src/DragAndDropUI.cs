/*
 * Makes a catalogue item that scrolls its parent ScrollRect while the pointer stays over UI and
 * starts placing the object at path once the drag leaves the UI. The flags isDragging,
 * onDragStart, didUIScroll and hadInsertRequest carry state from begin-drag through drag to
 * end-drag and pointer-up. In sketch mode a drag creates a door or window, stairs, or another 2D
 * object; otherwise it is handed to CameraController.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class DragAndDropUI : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public string path;
    
    [HideInInspector]
    public bool isDragging;
    /// <summary>
    /// Becomes true on begin-drag and false once the drag first leaves the UI or ends. Pointer-up
    /// reads it to skip choosing an opening type while the press is still only a scroll.
    /// </summary>
    public bool didUIScroll { get; private set; }

    private POController POController => MainSystem.shared.poController;

    private ScrollRect scrollRect;

    public Action onPointerUp;
    public Action onDrag;

    private APEXButton apexButton;

    [HideInInspector]
    public bool isSeleceted;

    void Start()
    {
        // Both lookups happen in Start, so a drag before Start has run has no scroll view to
        // forward to.
        scrollRect = GetComponentInParent<ScrollRect>();
        apexButton = GetComponent<APEXButton>();
    }

    /// <summary>
    /// Makes the placement setup in OnDrag run only on the first frame of each drag that is off the
    /// UI.
    /// </summary>
    private bool onDragStart = true;
    private bool hadInsertRequest = false;
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Clears the previous drag's insert request so a stale value cannot hide the panel on the
        // next pointer-up.
        hadInsertRequest = false;
        
        isDragging = true;
        onDragStart = true;
        didUIScroll = true;
        
        scrollRect.OnBeginDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Does nothing when no onPointerUp handler is set.
        if (onPointerUp != null)
        {
            // A plain tap, or a drag that reached the scene, informs the opening type; a drag that
            // has stayed over the UI does not.
            if (!didUIScroll)
                POController.InformOpeningType(path);
            onPointerUp();

            // Hide if we tabbed pageview too
            if (hadInsertRequest)
            {
                POController.Hide();
            }

            hadInsertRequest = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        var cameraController = CameraController.self;
        var isOverUI = cameraController.IsOverUI();

	    
        // While the drag is over the scene the event is not passed to the scroll view; when it
        // comes back over the UI, scrolling resumes.
        if (isDragging && !isOverUI)
        {
            if (onDragStart)
            {
                didUIScroll = false;

                hadInsertRequest = POController.RemoveDropRequest();
                
                if (cameraController.sketch.isActive)
                {
                    // The lowercased path is used only for the stairs test; the door or window
                    // test gets the path as given.
                    var lowercaseObjectPath = path.ToLower();

                    if (OpeningHandler.IsDoorOrWindowPath(path))
                    {
                        // We are instantiating template openings to ghosts,
                        // then assigning them to be set as the custom type in SketchSystem.
                        cameraController.sketch.SetCreateOpeningSystems(path);
                    }
                    else if (lowercaseObjectPath.Contains("stairs"))
                    {
                        cameraController.sketch.GenerateStairDroppable(path);
                    }
                    else
                    {
                        cameraController.sketch.GenerateObject2DDroppable(path);
                    }
                    
                    // Set only in sketch mode; the 3D branch reports the drag through
                    // InformDragObject instead.
                    cameraController.isDragAndDroppingObject = true;
                }
                else
                {
                    cameraController.DropCurrentObjectIfNotSelected();
                    cameraController.InformDragObject(path);
                }

                onDragStart = false;
            }
            return;
        }
        
        if (isDragging && isOverUI)
        {
            scrollRect.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        didUIScroll = false;

        // An end without a matching begin only clears didUIScroll.
        if (!isDragging)
            return;
        isDragging = false;
        
        scrollRect.OnEndDrag(eventData);

        // Inform CameraController that drag item has finished
        var cameraController = CameraController.self;
        // Called at the end of every drag, whether or not the object ever left the UI.
        cameraController.InformDragObjectFinished();
    }

    public void OnPointerEnter(PointerEventData data)
    {
        
        if (GetComponentInChildren<NicerOutline>() != null)
        {
            NicerOutline outline = GetComponentInChildren<NicerOutline>();
            if (!outline.enabled)
            {
                outline.enabled = true;
            }
        }
    }
    
    public void OnPointerExit(PointerEventData data)
    {
        if (GetComponentInChildren<NicerOutline>() != null)
        {
            NicerOutline outline = GetComponentInChildren<NicerOutline>();
            // The outline stays on while the item is selected.
            if (outline.enabled == true && isSeleceted != true)
            {
                outline.enabled = false;
            }
        }
        
        if (isSeleceted != true)
        {
            // The button is forced back to its Normal look unless it is selected.
            apexButton.ForceStateUpdate(APEXSelectState.Normal);
        }
        
    }
}
