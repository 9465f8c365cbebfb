using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Makes a view of something of the building.
    /// </summary>
    public interface ViewCreator
    {
        GameObject createdView { get; }

        void Create();
    }

    public interface ViewDestroyer
    {
        void Destroy();
    }

    public interface ViewRefresher
    {
        void Refresh();
    }
}
