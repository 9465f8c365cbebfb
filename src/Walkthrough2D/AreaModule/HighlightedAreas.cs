/*
 * Tracks the highlight meshes drawn for areas under one holder transform. Each AreaHighlight
 * registers itself with its HighlightedAreas when constructed and builds its view lazily on Show
 * under the holder. Clear destroys every built view and forgets the highlights.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The coloured area highlights shown on a storey's plan.
    /// </summary>
    public class HighlightedAreas
    {
        public readonly Transform holder;
        readonly List<AreaHighlight> highlights = new List<AreaHighlight>();

        public HighlightedAreas(Transform holder)
        {
            this.holder = holder;
        }

        public void Add(AreaHighlight highlight)
        {
            highlights.Add(highlight);
        }

        /// <summary>
        /// Destroys and forgets every highlight.
        /// </summary>
        public void Clear()
        {
            foreach (AreaHighlight highlight in highlights)
            {
                // Highlights never shown have no view, so there is nothing to destroy for them.
                if (highlight.view != null)
                    Object.Destroy(highlight.view);
            }
            highlights.Clear();
        }
    }

    /// <summary>
    /// One area mesh drawn in its area's colour on a storey's plan.
    /// </summary>
    public class AreaHighlight
    {
        readonly AreaMesh mesh;
        readonly HighlightedAreas areas;
        public GameObject view { get; private set; }

        public AreaHighlight(AreaMesh mesh, HighlightedAreas areas)
        {
            this.mesh = mesh;
            this.areas = areas;
            // Registering here means Clear reaches every highlight, whether shown or not.
            areas.Add(this);
        }

        public void Show()
        {
            // The view is built only once. Later calls only reapply the area's current material
            // and reactivate it.
            if (view == null)
            {
                view = new GameObject("AreaHighlight");
                view.transform.SetParent(areas.holder, false);
                view.AddComponent<MeshFilter>().mesh = mesh.mesh;
                view.AddComponent<MeshRenderer>();
            }
            // The shared material is assigned, so the renderer uses the area mesh's material
            // rather than a copy of its own.
            view.GetComponent<MeshRenderer>().sharedMaterial = mesh.GetMaterial();
            view.SetActive(true);
        }
    }
}
