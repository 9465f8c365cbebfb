/*
 * Rebuilds the horizontal and vertical dimension lines for every selected room whenever the sketch
 * marks its line widgets dirty. Update decides which existing RoomDimensions survive by clearing
 * their retain flags. DestroyRoomDimensions then drops every entry not retained, and
 * CreateRoomDimensions builds fresh ones for selected objects that carry a RoomReference. Each
 * room's archRoom keeps last-known-good and last-saved start points, so a redrawn dimension reuses
 * the position from its previous build instead of recomputing it.
 */
using System.Xml.Serialization;
using Walkthrough2D;
using Walkthrough2D.Sketch;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Walkthrough2D
{
    /// <summary>
    /// Runs as a per-frame updater; the SketchStructure is held in _sketcher only for the length of
    /// one Update call and is cleared at its end.
    /// </summary>
    public class GenerateRoomDimensions : IUpdateWalkthrough2D
    {
        SketchStructure _sketcher;
        public void Update(W2DStructure structure)
        {
            _sketcher = structure as SketchStructure;
            // Nothing is rebuilt unless the line widget dirty flag is set, and the flag is cleared
            // only after a rebuild.
            if (_sketcher.isLineWidgetDirty == false)
            {
                return;
            }
            //this is to refresh previous entries,
            //during newer multiple room selection,
            //we do not want stale entries to stay
            if (_sketcher.selectedObjects.Count > 1)
            {
                RoomDimensions.Refresh(_sketcher.roomDimensions);
            }

            // If the selection includes any object without a Widget component, every retain flag
            // is also cleared, so only a selection made entirely of widgets keeps retained
            // dimensions alive through the rebuild below.
            foreach (Selectable selectable in _sketcher.selectedObjects)
            {
                if (selectable.entity.GetComponent<Widget>() == null)
                {
                    RoomDimensions.Refresh(_sketcher.roomDimensions);
                }   
            }
                
            // Destroy runs before Create, so afterwards the list holds only retained entries plus
            // one new entry per selected room.
            DestroyRoomDimensions();
            CreateRoomDimensions();
            _sketcher.isLineWidgetDirty = false;
            _sketcher = null;
        }
        
        void CreateRoomDimensions()
        {
            // Objects without a RoomReference, such as widgets, produce no dimensions.
            foreach (Selectable selectable in _sketcher.selectedObjects)
            {
                var roomReference = selectable.entity.GetComponent<RoomReference>();
                if (roomReference == null)
                    continue;

                var placementStartPt = roomReference.archRoom.GetValidStartPtOfDimensions();
                // The first time a room is dimensioned, both lines start from the valid start
                // point; afterwards they start from the positions stored at the end of the
                // previous build.
                var hLineEndPointCheck = roomReference.archRoom.hasLastKnownGoodPoints ? roomReference.archRoom.hLineLastKnownGoodPos : placementStartPt;
                var vLineEndPointCheck = roomReference.archRoom.hasLastKnownGoodPoints ? roomReference.archRoom.vLineLastKnownGoodPos : placementStartPt;
                
                List<Vector3> hPts, vPts;
                List<WallVec> hEndWalls, vEndWalls;
                
                //Get Dimension Lines
                roomReference.archRoom.GetDimensionLineEndPoints(out hPts, out hEndWalls, hLineEndPointCheck, Vector3.right);
                roomReference.archRoom.GetDimensionLineEndPoints(out vPts, out vEndWalls, vLineEndPointCheck, Vector3.forward);
                            
                // On a first build the shorter line is recomputed from the point on the longer
                // line returned by GetLongestPerpendicularIsectPt. For example, with a 6-unit
                // horizontal line and a 4-unit vertical one, the vertical start point moves and
                // vPts and vEndWalls are fetched again. This reads hPts[1] and vPts[1], so each
                // list needs at least two points.
                if(!roomReference.archRoom.hasLastKnownGoodPoints)
                {
                    //Check overlaps for first time dimensions
                    float h_length = (hPts[1] - hPts[0]).magnitude;
                    float v_length = (vPts[1] - vPts[0]).magnitude;

                    //Depending upon which dimension is outside the wall completely, we have to draw the other dimension
                    //from that point. 

                    if (h_length > v_length)
                    {
                        vLineEndPointCheck = roomReference.archRoom.GetLongestPerpendicularIsectPt(hPts, vLineEndPointCheck, Vector3.forward);
                        roomReference.archRoom.GetDimensionLineEndPoints(out vPts, out vEndWalls, vLineEndPointCheck, Vector3.forward);
                    }
                    else
                    {
                        hLineEndPointCheck = roomReference.archRoom.GetLongestPerpendicularIsectPt(vPts, hLineEndPointCheck, Vector3.right);
                        roomReference.archRoom.GetDimensionLineEndPoints(out hPts, out hEndWalls, hLineEndPointCheck, Vector3.right);
                    }
                }
                // Saved positions are written only once per room and then left untouched, while
                // the last-known-good positions below are overwritten on every build.
                if(!roomReference.archRoom.hasLastSavedPoints)
                {
                    //We are keeping track of last used points to save bandwidth.
                    roomReference.archRoom.hLineLastSavedPos = hLineEndPointCheck;
                    roomReference.archRoom.vLineLastSavedPos = vLineEndPointCheck;
                    roomReference.archRoom.hasLastSavedPoints = true;
                }
                roomReference.archRoom.hLineLastKnownGoodPos = hLineEndPointCheck;
                roomReference.archRoom.vLineLastKnownGoodPos = vLineEndPointCheck;
                
                var roomDimensions = RoomDimensions.Create(roomReference, _sketcher, hPts, vPts, hEndWalls, vEndWalls);

                // Set after creation so the next rebuild of this room takes the stored-point
                // branch above.
                roomReference.archRoom.hasLastKnownGoodPoints = true;

                roomDimensions.AddMeasureView(_sketcher);
                
                _sketcher.roomDimensions.Add(roomDimensions);
                // Signals other updaters that the dimensions list changed.
                _sketcher.isDimensionsDirty = true;
            }
        }

        void DestroyRoomDimensions()
        {
            // Iterates over a copy so entries can be removed from the live list inside the loop;
            // Clean then tears down each removed entry's widgets.
            foreach (RoomDimensions roomDimensions in _sketcher.roomDimensions.ToList())
            {
                if(!roomDimensions.retain) {
                    _sketcher.roomDimensions.Remove(roomDimensions);
                    roomDimensions.Clean();
                }
            }
        }
    }
}
