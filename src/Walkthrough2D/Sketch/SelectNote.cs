/*
 * Handles selection of a note: Show reveals the note's copy and delete buttons and spawns rotate,
 * move and resize handles around its mesh renderer, and Hide destroys the handles and hides those
 * buttons after a short delay. The handle layout matches the image selector, but the handles drive
 * note-specific movement classes and nothing is saved when a drag stops. A fresh handle list is
 * built on every Show and emptied on Hide, and the buttons are found by child name on each call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Walkthrough2D.Preview;

namespace Walkthrough2D.Sketch
{
    public class SelectNote : ISelect
    {
        W2DStructure _w2DStructure;
        Renderer _renderer;
        public static bool buttonIsClicked = true;
        GameObject copyButtonObj;
        public NoteReferences noteRef;
        List<HandleWidget> _widgets;

        bool _isSelected;
        public static MonoBehaviour mono;
        public bool isSelected => _isSelected;

        public SelectNote(W2DStructure structure, NoteReferences noteReferences, MeshRenderer meshRenderer)
        {
            _w2DStructure = structure;
            noteRef = noteReferences;
            _renderer = meshRenderer;
            _isSelected = false;
        }

        void ShowWidgets(bool show)
        {
            if (!noteRef.isWidgetsShown)
            {
                return;
            }
            if (_widgets != null)
            {
                foreach (var item in _widgets)
                {
                    item.Show(show);
                }
            }
        }

        public void Hide()
        {
            _isSelected = false;
            // The flag is cleared first because the delayed button hide checks it.
            ShowWidgets(false);

            if (_widgets != null)
            {
                // Button hiding runs inside this per-handle loop, so it only happens when at least
                // one handle was built.
                foreach (var widget in _widgets)
                {
                    Object.Destroy(widget.GetGameObject());

                    // The button search runs once per handle, so each button gets one coroutine
                    // per handle, on the one helper component it keeps.
                    foreach (Transform item in noteRef.gameObject.GetComponentsInChildren<Transform>(true))
                    {
                        if (item.name == "CopyNoteButton")
                        {
                            GetMonoBehaviour helper = item.GetComponent<GetMonoBehaviour>();
                            // The helper component is added to the button on first need and reused
                            // on later hides.
                            if (helper == null) helper = item.gameObject.AddComponent<GetMonoBehaviour>();
                            helper.StartCoroutine(HideButton(item));
                        }
                        if(item.name == "DeleteButton")
                        {
                            GetMonoBehaviour helper = item.GetComponent<GetMonoBehaviour>();
                            if (helper == null) helper = item.gameObject.AddComponent<GetMonoBehaviour>();
                            helper.StartCoroutine(HideButton(item));
                        }
                    }
                }

            }
            _widgets?.Clear();
        }

        IEnumerator HideButton(Transform item)
        {
            // A 0.1 s delay before the button is deactivated, unless the note is selected again.
            yield return new WaitForSeconds(0.1f);
            // Example: Hide at time t and Show at t+0.05 s sets the flag back to true, so at t+0.1
            // s the button is left active.
            if (!_isSelected)
                item.gameObject.SetActive(false);
        }

        public void Show()
        {
            _isSelected = true;
            // Without handles the note only records the selected flag; its buttons and handles
            // stay as they are.
            if (!noteRef.isWidgetsShown)
            {
                return;
            } 

            // Passing true includes inactive children, which is needed because Hide deactivates
            // these buttons.
            foreach (Transform item in noteRef.gameObject.GetComponentsInChildren<Transform>(true))
            {                
                if (item.name == "CopyNoteButton")
                {
                    item.gameObject.SetActive(true);
                }
                if(item.name == "DeleteButton")
                {
                    item.gameObject.SetActive(true);
                }
            }
           
            _widgets = new List<HandleWidget>();
            for (var i = 0; i < 3; i++)
            {
                WidgetType type;
                Vector2 placementRatio;

                var color = UITheme.Colors.scene_widgets.color;
                // Same layout as images: 0 is rotate at ratio (0,0), 1 is move at (0.5,0), 2 is
                // resize at (1,0) along the renderer.
                if (i == 0)
                {
                    type = WidgetType.Rotate;
                    placementRatio = new Vector2(0, 0);
                }
                else if (i == 1)
                {
                    type = WidgetType.Move;
                    placementRatio = new Vector2(0.5f, 0);
                }
                else
                {
                    type = WidgetType.Resize;
                    placementRatio = new Vector2(1, 0);
                }

                // An immovable note skips the move handle (i == 1) and gets only rotate and
                // resize.
                if (noteRef.isMovable || i != 1)
                {
                    var widget = HandleWidget.Create(type);
                    widget.GetTransform().SetParent(_w2DStructure.widgetHolder.transform);
                    widget.SetWidgetColor(color);
                    widget.AddWidgetOnStructure(_w2DStructure);
                    widget.AddSelectableOnMovementWidgetOnStructure(_w2DStructure);

                    var labelUpdater = widget.go.GetComponent<LabelWidgetUpdater>();
                    labelUpdater.handle = widget;
                    labelUpdater.renderer = _renderer;
                    labelUpdater.placementRatio = placementRatio;
                    labelUpdater.rotateWithLabel = type == WidgetType.Rotate || type == WidgetType.Resize;


                    // In preview mode the handle's selection is recorded on the main structure,
                    // otherwise on the structure this note belongs to.
                    var sel = new SelectWidget((MainSystem.shared.preview.isOnPreviewMode)? MainSystem.shared.w2dStructure : _w2DStructure, widget.GetSelectable());
                    var entity = widget.entity;
                    entity.AddSelectable(sel);

                    // Each handle entity carries two selectables: the SelectWidget above and the
                    // note movement behaviour for its type.
                    IMovable move = null;
                    if (type == WidgetType.Move)
                    {
                        move = new MoveNoteWidget(noteRef, widget);
                    }
                    else if (type == WidgetType.Rotate)
                    {
                        move = new RotateNoteWidget(noteRef, widget);
                    }
                    else if (type == WidgetType.Resize)
                    {
                        move = new ResizeNoteWidget(noteRef, widget);
                    }
                    if (move != null)
                    {
                        entity.AddSelectable(move);
                    }

                    widget.Show(true);
                    _widgets.Add(widget);
                    // The handle is tracked both here, for destruction on Hide, and in the
                    // structure's widget list.
                    _w2DStructure.widgets.Add(widget);
                }
            }
        }

    }
}
