/*
 * Cleans up after each element listed in SceneTrackers.destroyed: an opening loses its sides and
 * any float bay registered for it, and every such element is removed from the selection.
 */
using UnityEngine;

using Walkthrough2D;
using Walkthrough2D.AreaModule;

public class SceneTrackerController
{
    AreaGroupController areaGroups => MainSystem.areaGroups;

    public void OnPreLate()
    {
        foreach (SceneElement sceneElement in SceneTrackers.destroyed)
        {
            if(sceneElement.IsOpening)
                CleanupOpening(sceneElement.opening);

            if (SceneTrackers.IsSelected(sceneElement))
                SceneTrackers.Deselect(sceneElement);
        }
    }

    void CleanupOpening(Opening opening)
    {
        opening.DestroySides();

        if (areaGroups.HasFloatBay(opening))
            areaGroups.RemoveFloatBay(opening);
    }
}
