/*
 * Component that ties an opening without a door or window to its 2D lines: the gap line and the
 * architrave line. Create attaches it under the structure's opening holder when one exists, and
 * DestroyLines removes both drawn lines.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace Walkthrough2D
{
    /// <summary>
    /// An opening with no door or window in a 2D view: the gap in the wall and the architraves.
    /// </summary>
    public class EmptyOpeningReference : BaseComponent
    {
        public Opening opening;
        public VectorLine line;
        public VectorLine architraveLine;

        public float thickness
        {
            // Read from the wall on every access, so it follows changes to the wall's thickness.
            get { return opening.wall.thickness; }
        }

        public static EmptyOpeningReference Create(Opening opening, W2DStructure structure)
        {
            EmptyOpeningReference reference = BaseEntity.Create<EmptyOpeningReference>("OpeningRef_" + opening.name);
            reference.opening = opening;
            // Without an opening holder, the reference stays at the scene root.
            if (structure.openingHolder != null)
                reference.transform.SetParent(structure.openingHolder.transform, false);
            return reference;
        }

        public static GameObject CreateEmptyOpenings(List<EmptyOpeningReference> openings)
        {
            return CreateHolder("Openings", openings);
        }

        public void DestroyLines()
        {
            // The lines are passed by ref so the call can clear the fields too.
            VectorLine.Destroy(ref line);
            VectorLine.Destroy(ref architraveLine);
        }
    }
}
