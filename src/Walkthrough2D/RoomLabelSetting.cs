using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Walkthrough2D.AreaModule;
using Walkthrough2D.Preview;

namespace Walkthrough2D
{
    /// <summary>
    /// The preview's side panel: whether rooms' names and their dimensions are shown, and the area
    /// layer that the preview shows.
    /// </summary>
    public class RoomLabelSetting : MonoBehaviour
    {
        const float ROW_WIDTH = 160f;
        const float ROW_HEIGHT = 30f;
        /// <summary>
        /// The first row's distance from the top of the canvas, below the toolbar.
        /// </summary>
        const float TOP = 100f;

        PreviewStructure structure;
        bool isRoomNameShown = true;
        bool isDimensionShown = true;
        /// <summary>
        /// The room whose name the panel edits; null when no single room label is selected.
        /// </summary>
        public ArchRoom editedRoom { get; private set; }
        public DraggableInputField nameField;

        /// <summary>
        /// Edits the room's name in a field that widens with it, or, for none, hides the field.
        /// </summary>
        public void EditRoomName(RoomLabel label)
        {
            ArchRoom room = label != null ? label.room : null;
            editedRoom = room;
            if (nameField == null && room != null)
            {
                nameField = new DraggableInputField();
                nameField.CreateDraggableInputField();
                nameField.editInputField.inputField.onEndEdit.AddListener(name =>
                {
                    if (editedRoom == null)
                        return;
                    editedRoom.roomName = name;
                    foreach (W2DStructure storey in structure.storeyStructures)
                        storey.roomLabels.ForEach(roomLabel => roomLabel.Refresh());
                    Toolbar.NeedRoomUpdate();
                });
            }
            if (nameField == null)
                return;
            nameField.draggableTransform.gameObject.SetActive(room != null);
            if (room == null)
                return;
            nameField.editInputField.inputField.text = room.roomName;
            Vector3 screen = structure.camera.unityCamera.WorldToScreenPoint(label.transform.position);
            nameField.draggableTransform.position = new Vector3(screen.x, screen.y, 0f);
        }

        public static RoomLabelSetting Create()
        {
            GameObject panel = new GameObject("RoomLabelSetting", typeof(RectTransform));
            panel.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
            return panel.AddComponent<RoomLabelSetting>();
        }

        /// <summary>
        /// The toggles of the rooms' names and dimensions, and an entry for each area layer, in a
        /// column at the right of the canvas.
        /// </summary>
        public void Init(PreviewStructure structure)
        {
            Toggle("Room Names", () => ToggleRoomName(isRoomNameShown = !isRoomNameShown), () => isRoomNameShown);
            Toggle("Dimensions", () => ToggleDimension(isDimensionShown = !isDimensionShown), () => isDimensionShown);
            foreach (LayerPref layer in MainSystem.areaGroups.layers)
            {
                string layerName = layer.layerName;
                Row(layerName, transform).AddComponent<APEXButton>().onClick.AddListener(() => SelectLayer(layerName));
            }
            int index = 0;
            foreach (RectTransform row in transform)
            {
                row.sizeDelta = new Vector2(ROW_WIDTH, ROW_HEIGHT);
                row.anchoredPosition = new Vector2(0f, -ROW_HEIGHT * index++);
            }
            Rect canvas = (transform.parent as RectTransform).rect;
            (transform as RectTransform).anchoredPosition = new Vector2(canvas.width / 2 - ROW_WIDTH, canvas.height / 2 - TOP);
            Show(structure);
        }

        void Toggle(string label, UnityAction onClick, System.Func<bool> isOn)
        {
            GameObject row = Row(label + ": On", transform);
            row.name = label;
            Text text = row.GetComponentInChildren<Text>();
            row.AddComponent<APEXButton>().onClick.AddListener(() =>
            {
                onClick();
                text.text = label + (isOn() ? ": On" : ": Off");
            });
        }

        public void Show(PreviewStructure structure)
        {
            this.structure = structure;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnShowAreaColour(bool shown)
        {
        }

        /// <summary>
        /// Shows or hides the names of the rooms on every storey.
        /// </summary>
        public void ToggleRoomName(bool shown)
        {
            foreach (W2DStructure storey in structure.storeyStructures)
            {
                foreach (RoomLabel label in storey.roomLabels)
                    label.room.isToggleRoomName = shown;
            }
            structure.SetPreviewToggle(structure.isOn2DViewMode);
        }

        /// <summary>
        /// Shows or hides the areas of the rooms on every storey.
        /// </summary>
        public void ToggleDimension(bool shown)
        {
            foreach (W2DStructure storey in structure.storeyStructures)
            {
                foreach (RoomLabel label in storey.roomLabels)
                    label.room.isToggleDimension = shown;
            }
            structure.SetPreviewToggle(structure.isOn2DViewMode);
        }

        /// <summary>
        /// Shows the areas of the layer, and keeps it as the layer the preview shows.
        /// </summary>
        public void SelectLayer(string layerName)
        {
            MainSystem.areaGroups.previewLayerName = layerName;
            structure.selectedLayer = layerName;
        }

        /// <summary>
        /// A button of the notes panel that adds a note.
        /// </summary>
        public static GameObject CreateAddNoteButton(string label, Transform parent, UnityAction onClick)
        {
            GameObject button = Row(label, parent);
            button.AddComponent<APEXButton>().onClick.AddListener(onClick);
            return button;
        }

        public static GameObject CreateLabel(string label, Transform parent)
        {
            return Row(label, parent);
        }

        /// <summary>
        /// A custom note of the notes panel: its name in "Text", and its Edit and Delete buttons.
        /// </summary>
        public static GameObject CreateButtonNotes(string label, Transform parent, UnityAction onDelete, UnityAction onEdit)
        {
            GameObject row = Row(label, parent);
            Row("Edit", row.transform, "Label").AddComponent<APEXButton>().onClick.AddListener(onEdit);
            Row("Delete", row.transform, "Label").AddComponent<APEXButton>().onClick.AddListener(onDelete);
            return row;
        }

        /// <summary>
        /// A preset note of the notes panel, dragged onto the plan as it is.
        /// </summary>
        public static GameObject CreateButtonPortalNotes(string label, Transform parent, UnityAction onDelete, UnityAction onEdit)
        {
            return Row(label, parent);
        }

        static GameObject Row(string label, Transform parent, string textName = "Text")
        {
            GameObject row = new GameObject(label, typeof(RectTransform), typeof(Image));
            row.transform.SetParent(parent, false);
            GameObject text = new GameObject(textName, typeof(RectTransform));
            text.transform.SetParent(row.transform, false);
            text.AddComponent<Text>().text = label;
            return row;
        }
    }
}