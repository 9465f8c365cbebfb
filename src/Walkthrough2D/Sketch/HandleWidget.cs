using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// A handle that the user drags to change an object of the sketch: a small square with a
    /// collider that the pointer picks, at the same size on screen however far the view is
    /// zoomed.
    /// </summary>
    public class HandleWidget : Widget
    {
        /// <summary>
        /// The handle's size for each unit of the camera's orthographic size.
        /// </summary>
        const float SIZE_PER_VIEW_SIZE = 0.05f;

        public GameObject go;
        public WidgetType type;

        public static GameObject CreateWidgetHolder()
        {
            return new GameObject("Widgets");
        }

        public static HandleWidget Create(WidgetType type)
        {
            HandleWidget widget = BaseEntity.Create<HandleWidget>(type + "Handle");
            widget.go = widget.gameObject;
            widget.type = type;
            widget.go.AddComponent<BoxCollider>();
            widget.go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Resources.Load<Material>("Materials/RoomHighlight"));
            widget.go.AddComponent<LabelWidgetUpdater>();
            widget.go.SetActive(false);
            return widget;
        }

        public Transform GetTransform()
        {
            return go.transform;
        }

        public GameObject GetGameObject()
        {
            return go;
        }

        public void SetWidgetColor(Color color)
        {
            go.GetComponent<MeshRenderer>().sharedMaterial.color = color;
        }

        /// <summary>
        /// Lets the pointer pick the handle in the view, sized for the view's camera.
        /// </summary>
        public void AddWidgetOnStructure(W2DStructure structure)
        {
            go.transform.localScale = Vector3.one * SIZE_PER_VIEW_SIZE * structure.camera.orthographicSize;
            GetSelectable().highlight = new Selectable.Highlight(go.GetComponent<MeshRenderer>(), structure.roomhighlightMaterial);
            structure.selectables.Add(GetSelectable());
        }

        /// <summary>
        /// The handle acts on what the view has selected, which stays selected while the handle
        /// is.
        /// </summary>
        public void AddSelectableOnMovementWidgetOnStructure(W2DStructure structure)
        {
            GetSelectable().owner = structure.selectedObjects.Count > 0 ? structure.selectedObjects[0] : null;
        }

        public void SetPos(Vector3 position)
        {
            go.transform.position = position;
        }

        public void Show(bool show)
        {
            go.SetActive(show);
        }
    }
}
