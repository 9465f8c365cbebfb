using System.Collections.Generic;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Items added and removed since the changes were last handled.
    /// </summary>
    public class ChangeSet<T>
    {
        public List<T> addedItems = new List<T>();
        public List<T> removedItems = new List<T>();

        public void Clear()
        {
            addedItems.Clear();
            removedItems.Clear();
        }
    }
}
