/*
 * Collects the sketch's ghost storeys and walls as change sets. Adding or removing queues the
 * reference in the added or removed list, which readers handle and then empty with ClearState. A
 * dictionary keeps one reference per wall, and a list remembers the storeys being shown so they
 * can all be removed at once.
 */
using System.Collections.Generic;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// The storeys whose walls the sketch shows as ghosts, their walls' references, and what has
    /// changed in them since the changes were last handled.
    /// </summary>
    public class GhostStorey
    {
        public ChangeSet<StoreyReference> storeys = new ChangeSet<StoreyReference>();
        public ChangeSet<WallReference> walls = new ChangeSet<WallReference>();
        public List<WallReference> updatedWalls = new List<WallReference>();

        readonly Dictionary<Wall, WallReference> wallReferences = new Dictionary<Wall, WallReference>();
        readonly List<StoreyReference> shown = new List<StoreyReference>();

        public void AddStorey(Storey storey)
        {
            // There is no duplicate check, so adding a storey twice shows two references.
            StoreyReference reference = new StoreyReference(storey);
            shown.Add(reference);
            storeys.addedItems.Add(reference);
        }

        public void AddWall(Wall wall)
        {
            // A wall already tracked adds nothing, so each wall has one reference.
            if (wallReferences.ContainsKey(wall))
                return;
            WallReference reference = WallReference.Create(wall);
            wallReferences[wall] = reference;
            walls.addedItems.Add(reference);
        }

        public void RemoveWall(Wall wall)
        {
            WallReference reference;
            if (!wallReferences.TryGetValue(wall, out reference))
                return;
            // The wall is forgotten at once. If it was added since the last ClearState, its
            // reference is now in both the added and removed lists.
            wallReferences.Remove(wall);
            walls.removedItems.Add(reference);
        }

        public void ClearState()
        {
            // Only the pending changes go; tracked walls and shown storeys remain, and Clean
            // forgets those too.
            storeys.Clear();
            walls.Clear();
            updatedWalls.Clear();
        }

        /// <summary>
        /// Queues every shown storey to go.
        /// </summary>
        public void RemoveCurrentStorey()
        {
            // Shown references move to the removed list so the next handler takes them away.
            storeys.removedItems.AddRange(shown);
            shown.Clear();
        }

        public void Clean()
        {
            ClearState();
            wallReferences.Clear();
            shown.Clear();
        }
    }
}
