using UnityEngine;
using Walkthrough2D.Preview;

namespace Walkthrough2D
{
    /// <summary>
    /// The preview's side panel: whether rooms' names, their dimensions and the areas' colours
    /// are shown, and the area layer that the preview shows.
    /// </summary>
    public class RoomLabelSetting : MonoBehaviour
    {
        PreviewStructure structure;
        public bool isShowAreaColour { get; private set; }
        /// <summary>
        /// The room whose name the panel edits; null when no single room label is selected.
        /// </summary>
        public ArchRoom editedRoom;

        public static RoomLabelSetting Create()
        {
            GameObject panel = new GameObject("RoomLabelSetting", typeof(RectTransform));
            panel.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
            return panel.AddComponent<RoomLabelSetting>();
        }

        public void Init(PreviewStructure structure)
        {
            Show(structure);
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
            isShowAreaColour = shown;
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
    }
}
