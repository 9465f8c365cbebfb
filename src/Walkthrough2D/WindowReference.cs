/*
 * A window's 2D reference component and its builder. Create names the reference after the window,
 * parents it when a parent is given, and gives it a WindowView2D without drawing anything. The
 * builder's Create later draws the opening gap, the glass and the sash dividers under one view
 * object, and Destroy removes that object.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace Walkthrough2D
{
    /// <summary>
    /// A window in a 2D view, drawn by its builder.
    /// </summary>
    public class WindowReference : BaseComponent
    {
        public Window window;
        public WindowView2D builder2D;

        public static WindowReference Create(Window window, Transform parent, Camera camera)
        {
            WindowReference reference = BaseEntity.Create<WindowReference>("WindowRef_" + window.name);
            reference.window = window;
            // The view is built only when the builder's Create is called.
            reference.builder2D = new WindowView2D(reference);
            if (parent != null)
                reference.transform.SetParent(parent, false);
            return reference;
        }

        public static GameObject CreateWindowHolder(List<WindowReference> windows)
        {
            return CreateHolder("Windows", windows);
        }
    }

    /// <summary>
    /// The plan symbol of a window: the gap in the wall, the glass along the wall's middle, and a
    /// line across the wall between each two sashes.
    /// </summary>
    public class WindowView2D : ViewCreator, ViewDestroyer
    {
        public GameObject createdView { get; private set; }
        readonly WindowReference reference;

        public WindowView2D(WindowReference reference)
        {
            this.reference = reference;
        }

        public void Create()
        {
            Opening opening = reference.window.opening;
            createdView = new GameObject("WindowView");
            createdView.transform.SetParent(W2DUtils.GetTransform(reference), false);
            VectorLine gap = CreateEmptyOpeningRepresentation.CreateOpeningLine(opening);
            // When the opening yields no gap line, only the glass and the dividers are drawn.
            if (gap != null)
                Add(gap, "Opening", opening.wall.thickness);

            Vector3 start, end;
            opening.GetWorldEndPoints(out start, out end);
            Vector3 dir = (end - start).normalized;
            // A vector across the wall in the XZ plane, half the wall's thickness long: for an
            // opening along (1,0,0) in a 0.2 thick wall it is (0,0,0.1).
            Vector3 across = new Vector3(-dir.z, 0f, dir.x) * opening.wall.thickness / 2f;
            Add(new VectorLine("Glass", new List<Vector3> { start, end }, 1f), "Glass", opening.wall.thickness * 0.2f);
            List<Vector3> dividers = new List<Vector3>();
            // Dividers sit at i / sashCount along the opening, each reaching from one wall face to
            // the other. Three sashes give lines at one third and two thirds; one sash or none
            // leaves the list empty.
            for (int i = 1; i < reference.window.sashCount; i++)
            {
                Vector3 at = Vector3.Lerp(start, end, (float)i / reference.window.sashCount);
                dividers.Add(at + across);
                dividers.Add(at - across);
            }
            Add(new VectorLine("Sashes", dividers, 1f), "Sashes", opening.wall.thickness * 0.2f);
        }

        void Add(VectorLine line, string name, float width)
        {
            line.name = name;
            // Each width is multiplied by the camera controller's 2D scale factor.
            line.SetWidth(width * CameraController.self.w2dScaleFactor);
            line.color = MainSystem.userPrefs.defaultWallLineColour;
            line.Draw3D();
            // Each line's rect transform is parented under the view, so destroying the view
            // removes every line.
            line.rectTransform.SetParent(createdView.transform, false);
        }

        public void Destroy()
        {
            // Only the view is destroyed; the reference keeps its builder.
            if (createdView != null)
                Object.Destroy(createdView);
        }
    }
}
