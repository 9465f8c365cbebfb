using System.Collections.Generic;

namespace Walkthrough2D.AreaModule
{
    public static class CollectionExtensions
    {
        public static T[] ToArray<T>(this HashSet<T> set)
        {
            T[] result = new T[set.Count];
            set.CopyTo(result);
            return result;
        }

        /// <summary>
        /// The items, and the set emptied.
        /// </summary>
        public static T[] ToCleanArray<T>(this HashSet<T> set)
        {
            T[] result = set.ToArray();
            set.Clear();
            return result;
        }

        /// <summary>
        /// Drops nulls, and objects of the engine that are destroyed.
        /// </summary>
        public static void RemoveNull<T>(this HashSet<T> set)
        {
            set.RemoveWhere(item => item == null || item is UnityEngine.Object obj && obj == null);
        }

        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
        {
            set.UnionWith(items);
        }
    }
}
