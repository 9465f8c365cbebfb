/*
 * Turns a click in the area view into a toggle of one area mesh for the selected group. It first
 * raycasts against area colliders; with no usable hit, it falls back to the nearest wall on the
 * current storey within a small radius and takes the wall face or opening face on the clicked
 * side. Before toggling, a mesh whose paired plaster mesh the group already holds is swapped for
 * it. A mesh held by a conflicting group only raises a warning. Clicking a mesh that belongs to a
 * room selects that room's related areas instead.
 */
using UnityEngine;

namespace Walkthrough2D.AreaModule
{
    public class FindNearestSelection : IUpdateWalkthrough2D
    {
        void IUpdateWalkthrough2D.Update(W2DStructure structure)
        {
            InputState inputState = structure.input;
            // Acts only when clickEnd is set. Clicks over UI, with no storey, during a transition,
            // with no side-bar entry chosen, or after a drag are ignored.
            if (!inputState.clickEnd)
            {
                return;
            }
            if (inputState.clickCycleOverUI)
            {
                return;
            }

            CameraController cameraController = MainSystem.shared;
            Storey currentStorey = cameraController.currentStorey;
            if (currentStorey == null)
            {
                return;
            }

            AreaModuleStructure areaStructure = structure as AreaModuleStructure;
            if(areaStructure.isTransitioning)
            {
                return;
            }
            if (areaStructure.sideBar.selectedEntry == null)
            {
                return;
            }
            if(inputState.didDrag)
            {
                return;
            }

            Wall nearestWall = null;
            Wall wall = null;
            float nearestDist = float.PositiveInfinity;
            Ray ray = structure.camera.unityCamera.ScreenPointToRay(inputState.clickCurrentScreenPosition);
            RaycastHit[] raycastHits = new RaycastHit[1];

            ObjectInfo objectInfo = null;

            Area2DElements elements = areaStructure.elements;

            bool hasRaycast = false;
            AreaMesh hitMesh = null; 
            OpeningSide openingSide = null;
            // Only one hit is stored, and it counts only if its collider is registered as a
            // raycastable area mesh. An opening-side collider also yields its OpeningSide for the
            // plaster swap.
            if(Physics.Raycast(ray, out raycastHits[0], float.PositiveInfinity, cameraController.AreaLayerMask))
            {
                AreaMesh areaMeshHit = null;
                foreach(RaycastHit hit in raycastHits)
                {
                    if(areaStructure.raycastableMeshColliders.TryGetValue(hit.collider, out areaMeshHit))
                    {
                        areaStructure.openingSideColliders.TryGetValue(hit.collider, out openingSide);
                        hitMesh = areaMeshHit;
                        hasRaycast = true;
                        break;
                    }
                }
            }

            AreaGroup selectedGroup = MainSystem.areaGroups.selected;
            TrySwitchToPlaster(openingSide, selectedGroup, ref hitMesh);
            if(hitMesh != null && HasPreviousSelection(hitMesh, selectedGroup))
            {
                return;
            }

            if(!hasRaycast)
            {
                // The radius comes from converting 0.5 through the camera. Walls on other storeys
                // and void walls are skipped. A wall wins only if it is closer than the best so
                // far and inside the radius; with no wall in range, nearestWall stays null and the
                // click does nothing.
                float radius = ScalarConversion.CentimeterToUnityDistance(areaStructure.camera, 0.5f);
                while ((wall = CameraController.self.ForEachWall(wall)) != null)
                {
                    if (wall.storey != currentStorey)
                        continue;
                    if (wall.isVoid)
                    {
                        continue;
                    }
                    float dist = wall.GetDistanceFromWall(inputState.clickCurrentWorldPosition);
                    if (dist < nearestDist && dist < radius)
                    {
                        nearestWall = wall;
                        nearestDist = dist;
                    }
                }
            }

            if(objectInfo != null)
            {
                AreaMesh objMesh = objectInfo.GetColumn().areaMesh;
                bool newHighlightStatus = !elements.IsMeshHighlighted(objMesh);
                elements.OnClickArea(objMesh, newHighlightStatus, selectedGroup, true);
                return;
            }
            
            if(hitMesh != null)
            {
                ArchRoom hitedRoom;
                // A mesh owned by a room selects the room's related areas rather than toggling the
                // single mesh.
                if (hitMesh.TryGetRoom(out hitedRoom))
                {
                    hitedRoom.SelectRelatedAreas(selectedGroup, false, true, false);
                    return;
                }

                // The new status is the inverse of the mesh's current highlight.
                bool newHighlighStatus = !elements.IsMeshHighlighted(hitMesh);
                elements.OnClickArea(hitMesh, newHighlighStatus, selectedGroup, true);
                return;
            }

            if (nearestWall != null)
            {
                Vector3 mousePosition = inputState.clickCurrentWorldPosition;
                // The click is projected onto the wall to find which face it lies on. It is then
                // converted to wall-parametric coordinates, so x is a distance along the wall.
                float distFromStart = nearestWall.GetDistanceFromWorldPt(mousePosition);
                Vector3 nearestWallPoint = nearestWall.ParametricToStoreySpace(new Vector3(distFromStart, 0, 0));
                WallSide side = nearestWall.GetSide(mousePosition, nearestWallPoint);

                Vector3 parametricCoord = nearestWall.StoreySpaceToParametric(mousePosition);

                Opening opening = null;
                // The first opening whose start and end distances include x, inclusive at both
                // ends, is taken. For example, x = 1.2 falls in an opening spanning 0.9 to 1.8.
                foreach (Opening test in nearestWall.openings)
                {
                    if (parametricCoord.x >= test.startDist && parametricCoord.x <= test.endDist)
                    {
                        opening = test;
                        break;
                    }
                }
                if(opening != null && side != null)
                {
                    openingSide = opening.GetOpeningSide(side);
                }
                
                // An opening face on the clicked side takes precedence over the wall face.
                AreaMesh targetMesh = null;
                if (openingSide != null)
                {
                    targetMesh = openingSide.areaMesh;
                }
                else if(side != null)
                {
                    targetMesh = side.areaMesh;
                }

                TrySwitchToPlaster(openingSide, selectedGroup, ref targetMesh);
                if (targetMesh != null && HasPreviousSelection(targetMesh, selectedGroup))
                {
                    return;
                }


                bool newStatus = !elements.IsMeshHighlighted(targetMesh);
                elements.OnClickArea(targetMesh, newStatus, selectedGroup, true);
            }
        }

        /// <summary>
        /// Replaces the mesh with the opening side's plaster mesh only when the group already
        /// contains that plaster mesh, so the toggle acts on the mesh the group holds. A null side
        /// leaves the mesh unchanged.
        /// </summary>
        private void TrySwitchToPlaster(OpeningSide side, AreaGroup area, ref AreaMesh mesh)
        {
            if(side == null)
            {
                return;
            }

            if (area.IsContain(side.plasterMesh))
            {
                mesh = side.plasterMesh;
            }
        }

        /// <summary>
        /// When the mesh is already assigned to a group that conflicts with the selected one, this
        /// shows a red warning naming that group and returns true. Callers then stop without
        /// toggling.
        /// </summary>
        private bool HasPreviousSelection(AreaMesh areaMesh, AreaGroup selectedGroup)
        {
            AreaGroup prevGroup = areaMesh.GetConfictGroup(selectedGroup);
            if (prevGroup != null)
            {
                ShowSelectionOverride(prevGroup.areaName);
                return true;
            }

            return false;
        }

        private void ShowSelectionOverride(string groupName)
        {
            NotificationController.ShowNonPersistent("Element is already assigned on " + groupName, "warning", Color.red);
        }

    }
} 
