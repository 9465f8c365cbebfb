using TMPro;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The name of a room, written flat on its floor in a 2D view at a size that stays the same
    /// on screen however far the view is zoomed.
    /// </summary>
    public class RoomLabel : BaseComponent
    {
        /// <summary>
        /// Font size for each unit of the camera's orthographic size.
        /// </summary>
        const float FONT_SIZE_PER_VIEW_SIZE = 0.5f;

        public ArchRoom room;
        public ProceduralView view;
        /// <summary>
        /// The room's area in metric and in imperial units, written under its name.
        /// </summary>
        public MetricLabel metricLabel;
        public MetricLabel imperialLabel;

        public GameObject labelGO
        {
            get { return gameObject; }
        }
        W2DStructure structure;
        TextMeshPro text;

        public static GameObject CreateRoomNameHolder()
        {
            return new GameObject("RoomLabels");
        }

        public static GameObject CreateRoomName3DHolder()
        {
            return new GameObject("RoomLabels3D");
        }

        /// <summary>
        /// The label is made again when the room's floor changes.
        /// </summary>
        public static RoomLabel Create(ArchRoom room, W2DStructure structure)
        {
            RoomLabel label = BaseEntity.Create<RoomLabel>("RoomLabel_" + room.roomName);
            label.transform.SetParent(structure.roomLabelHolder.transform, false);
            label.room = room;
            label.structure = structure;
            label.text = label.gameObject.AddComponent<TextMeshPro>();
            label.view = label.entity.AddComponent<ProceduralView>();
            label.view.SetNeedsModifyChecker(new IsSourceModified(room.floorObj, structure.modified3Ds));
            label.Refresh();
            label.SetFontSize();
            return label;
        }

        public void RefreshName()
        {
            text.text = room.roomName;
        }

        public void SetFontSize()
        {
            text.fontSize = FONT_SIZE_PER_VIEW_SIZE * structure.camera.orthographicSize;
        }

        /// <summary>
        /// Lies face up at the centre of the room's floor, in its holder, which a view of several
        /// storeys moves with the storey's plan.
        /// </summary>
        public void Refresh()
        {
            RefreshName();
            transform.localPosition = room.floorObj.GetMeshBounds().center;
            transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        }
    }
}
