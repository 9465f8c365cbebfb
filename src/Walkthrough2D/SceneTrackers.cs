/*
 * Static lists shared by the whole program record the selected elements, the destroyed elements
 * and the renamed rooms. The change lists are read during a frame and emptied by EndFrame, while
 * the selection lasts until Deselect or Clear.
 */
using System.Collections.Generic;

namespace Walkthrough2D
{
    /// <summary>
    /// Keeps track of the scene's elements: those selected, and those destroyed or rooms renamed
    /// since the end of the last frame's trackers.
    /// </summary>
    public static class SceneTrackers
    {
        static readonly List<SceneElement> destroyedElements = new List<SceneElement>();
        static readonly List<SceneElement> selectedElements = new List<SceneElement>();
        static readonly List<SceneElement> renamedRooms = new List<SceneElement>();

        /// <summary>
        /// Exposed as a collection so callers can add or remove entries directly; the other two
        /// lists are read through enumerables only.
        /// </summary>
        public static ICollection<SceneElement> destroyed
        {
            get { return destroyedElements; }
        }

        public static IEnumerable<SceneElement> selected
        {
            get { return selectedElements; }
        }

        public static IEnumerable<SceneElement> changedRoomName
        {
            get { return renamedRooms; }
        }

        /// <summary>
        /// Duplicates are kept: an element reported twice appears twice until EndFrame.
        /// </summary>
        public static void OnDestroyed(SceneElement element)
        {
            destroyedElements.Add(element);
        }

        public static void OnRoomRenamed(SceneElement element)
        {
            renamedRooms.Add(element);
        }

        /// <summary>
        /// The selection holds each element at most once.
        /// </summary>
        public static void Select(SceneElement element)
        {
            if (!selectedElements.Contains(element))
                selectedElements.Add(element);
        }

        public static bool IsSelected(SceneElement element)
        {
            return selectedElements.Contains(element);
        }

        public static void Deselect(SceneElement element)
        {
            selectedElements.Remove(element);
        }

        /// <summary>
        /// Must be called once the frame's readers are done, or destroyed and renamed entries carry
        /// over into the next frame.
        /// </summary>
        public static void EndFrame()
        {
            destroyedElements.Clear();
            renamedRooms.Clear();
        }

        public static void Clear()
        {
            EndFrame();
            selectedElements.Clear();
        }
    }
}
