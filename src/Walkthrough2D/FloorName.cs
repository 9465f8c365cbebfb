using TMPro;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// The name of a storey written under its plan in a view of several storeys, at a size that
    /// stays the same on screen however far the view is zoomed.
    /// </summary>
    public class FloorName : BaseComponent
    {
        /// <summary>
        /// Font size for each unit of the camera's orthographic size.
        /// </summary>
        const float FONT_SIZE_PER_VIEW_SIZE = 0.5f;

        TextMeshPro text;

        public static GameObject CreateFloorNameHolder()
        {
            GameObject holder = new GameObject("FloorNames");
            // The names are laid out on the holder's xy plane, which faces up.
            holder.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            return holder;
        }

        public static FloorName Create(Storey storey)
        {
            FloorName floorName = BaseEntity.Create<FloorName>("FloorName_" + storey.name);
            floorName.text = floorName.gameObject.AddComponent<TextMeshPro>();
            return floorName;
        }

        public void SetTransform(Transform parent)
        {
            transform.SetParent(parent, false);
        }

        public void SetPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetName(string name)
        {
            text.text = name;
        }

        public void SetFontScaleFactor(W2DCamera camera)
        {
            text.fontSize = FONT_SIZE_PER_VIEW_SIZE * camera.orthographicSize;
        }

        /// <summary>
        /// The room the name may take: the plan size of the largest storey.
        /// </summary>
        public Vector2 rectSize { get; private set; }

        public void SetRectSize(Vector3 size)
        {
            rectSize = new Vector2(size.x, size.z);
        }
    }
}
