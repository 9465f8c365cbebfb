/*
 * Reads one wall record from an ApexFormat stream into a new or existing Wall, fits a proposed
 * door or window into the space left by the wall's other openings, draws debug views of the wall,
 * and hides or restores wall height and thickness. Read expects to run inside a storey group
 * (io.storey set) so that it can parent new walls and refresh the storey's ceiling and object
 * heights afterwards. ShrinkOpeningToBestFit shrinks the opening against each other opening,
 * clamps it to the side and ceiling, then uses IsInAnyOpening for a final overlap test. Static
 * lists and flags hold walls waiting for side, mesh and curve updates, shared by every wall.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Wall : BaseObject, Directable
{
    public enum MaterialIndex { WallTop, Count, Default = -1 }; //Default-----use material settings in wall config
    public enum RenderMethod { UseCurrent, AllUp, FrontDown, AllDown };
    public static bool needEndWallUndo = false;

    #region file IO
    /// <summary>
    /// Reads one wall record. With CREATE_NEW a new wall is created under io.storey; otherwise the
    /// header's existing object is reused. Returns null if no Wall results.
    /// </summary>
    public static GameObject Read(ApexFormat io, short ioFlags = ApexFormat.CREATE_NEW)
    {
        // A missing storey is only logged; the creation branch below then fails its own storey
        // check, so the header's existing object, if any, is used instead.
        if (Utils.HasBit(ioFlags, ApexFormat.CREATE_NEW) && io.storey == null)
            Utils.LogError("Wall.Read(): not called within a Token.CurrentStorey group");
        string name;
        int uniqueId;
        GameObject ret = io.ReadObjectHeader(ioFlags, out name, out uniqueId);
        if (Utils.HasBit(ioFlags, ApexFormat.SKIP_NEXT_GROUP))
            io.skipNextGroup = true;
        DefineCurveUsing defineCurveUsingValue;

		// Files before version 12 define a curve by a stored arcCentre (radius), and later files
		// by arcHeight; the same choice is applied to wallVecs[0] whether the wall is created or
		// reused.
		if (io.version < 12)
			defineCurveUsingValue = DefineCurveUsing.Radius;
		else
			defineCurveUsingValue = DefineCurveUsing.ArcHeight;
        Wall wall = null;
        if (Utils.HasBit(ioFlags, ApexFormat.CREATE_NEW) && io.storey != null)
        {
            wall = CreateWallObject(name, io.storey.transform, uniqueId, defineCurveUsingValue);
            ret = wall.gameObject;
            // newWalls lets the caller collect every wall created during this read.
            if (io.newWalls != null)
                io.newWalls.Add(wall);
        }
        else if (ret != null)
        {
            wall = ret.GetComponent<Wall>();
            if (wall != null)
                wall.wallVecs[0].curveMethod = defineCurveUsingValue;
        }
        // Reached when the header gave no object or the object has no Wall; the wall's fields are
        // then not read from the stream.
        if (wall == null)
        {
            if (io.debug > 0)
                io.Log(" Wall.Read, flags " + ApexFormat.FlagNames(ioFlags) + ": null, id " + uniqueId);
            return null;
        }
        if (io.debug > 0)
            io.Log(" Wall.Read, flags " + ApexFormat.FlagNames(ioFlags) + ", before: " + wall.description);

        wall.isTransformBasedOnWallVecs = true; //Do not change this!
        // Taken before the new heights are set so the ceiling check at the end can compare old and
        // new heights.
        float prevHeight = wall.internalHeight;
        float ceilingHeight = 0f;
        if (io.storey != null)
            ceilingHeight = io.storey.CalcCeilingHeight(false);

        // Fields are read in a fixed order (heights, thickness, locks, ceiling flags, curve data,
        // materials), which must match the order the stream was written in.
        wall.SetStartHeight(io.ReadFloat("startHeight"), false, false);
        wall.SetEndHeight(io.ReadFloat("endHeight"), false, false);

        //dims
        wall._thickness = io.ReadFloat("thickness");
        wall.isThicknessLocked = io.ReadBool("isThicknessLocked");
        // isHeightLocked exists only from version 27; older records leave the wall's current
        // value.
        if (io.version >= 27)
            wall.isHeightLocked = io.ReadBool("isHeightLocked");
        wall.autoReachCeiling = io.ReadBool("autoReachCeiling");
        wall.reachesCeiling = io.ReadBool("reachesCeiling");

        // The old absolute arcCentre is shifted by readOffset in the same way as other read
        // positions.
        if (io.version < 12) 
            wall.arcCentre = io.ReadVector3("arcCentre", true) + io.readOffset;
		else
            wall.wallVecs[0].arcHeight = io.ReadFloat("arcHeight");

        // Skipped for ReadType.Load. Otherwise the storey's ceiling is recalculated if the wall
        // was at or above the ceiling before (ceiling 2.4, old height 2.4) or now rises above it.
        // The object heights are refreshed in both cases.
        if (io.storey != null && io.readType != ApexFormat.ReadType.Load) { //update & link
            if (prevHeight >= ceilingHeight || wall.internalHeight > ceilingHeight)
                io.storey.OnCeilingHeightChanged();
            io.storey.RequestUpdateObjectHeights();
        }

        io.Read(ref wall.materialRefs, false); 
        return ret;
    }
    #endregion file IO

    public static void DrawWallIds()
    {
    }

    //@one wall, offset and direction
    public bool ShrinkOpeningToBestFit(ref Opening newOpening, Vector2 pt, WallSide side)
    {
        // Gap kept between openings and from wall edges: 0.2 for doors, 0.4 for windows, replaced
        // by 0.25 below when bottom is positive.
        float clearance = newOpening.isDoor ? 0.2f : 0.4f; //for doors and windows respectively
        int sideIndex = side.GetSideIndex();
        float width = newOpening.ArcWidth();
        float height = newOpening.Height();//window or door h

        //parametric distance
        float sDist = pt.x - width / 2;
        float eDist = pt.x + width / 2;

        //new openings
        if (newOpening.bottom > 0)
        {
            clearance = 0.25f; //maybe door shrink isn't as important as as for window
            sDist = pt.x - width / 2;
            eDist = pt.x + width / 2;
            newOpening.top = pt.y + height / 2;
            newOpening.bottom = pt.y - height / 2;
        }

        bool ignoreEnclosed = false;
        for (int i = 0; i < openings.Count; i++)
        {
            if (openings[i] == newOpening)
                continue;

            Rect openingRect = openings[i].GetOpeningParametricRect(sideIndex, true);
            bool findDist = false; // about parametric distance
            bool findHeight = false; // about opening height chart

            if (ignoreEnclosed && openings[i].IsDistanceInOpening(sDist, sideIndex)) {
                newOpening.SetStart(sDist);
                newOpening.SetEnd(eDist);
                return false;
            }
            // Each end, pushed out by clearance, is tested against the other opening on this side.
            if (openings[i].IsDistanceInOpening(sDist - clearance, sideIndex) || openings[i].IsDistanceInOpening(eDist + clearance, sideIndex))
                findDist = true;
            if (openings[i].isHeightInOpening(newOpening.bottom, sideIndex) || openings[i].isHeightInOpening(newOpening.top, sideIndex))
                findHeight = true;

            // Re-centres on pt.x with half-width equal to the gap to the other opening's near edge
            // minus clearance. Example: pt.x 5, xMax 4, clearance 0.4 give dis 1 and a range of
            // 4.4 to 5.6. If pt.x lies inside the rect, neither branch changes anything. Later
            // openings in the loop can overwrite earlier results.
            if (findDist) 
            {
                if (pt.x > openingRect.xMax)
                {
                    float dis = pt.x - openingRect.xMax;
                    sDist = pt.x - (dis - clearance);
                    eDist = pt.x + (dis - clearance);
                }

                if (pt.x < openingRect.xMin)
                {
                    float dis = openingRect.xMin - pt.x;
                    sDist = pt.x - (dis - clearance);
                    eDist = pt.x + (dis - clearance);
                }
            }

            // A door keeps its bottom and drops its top to clearance below the other opening. A
            // window is re-centred on pt.y instead: pt.y 1, yMin 1.5, clearance 0.4 give 0.9 to
            // 1.1.
            if (findHeight) 
            {
                if (pt.y < openingRect.yMin) // bottom
                {
                    float dis = openingRect.yMin - pt.y;
                    if (newOpening.isDoor) {
                        newOpening.top = openingRect.yMin - clearance;
                    } else {
                        newOpening.bottom = pt.y - (dis - clearance);
                        newOpening.top = pt.y + (dis - clearance);
                    }
                }

                if (pt.y > openingRect.yMax && !newOpening.isDoor) // top of window
                {
                    float dis = pt.y - openingRect.yMax;
                    newOpening.top = pt.y + (dis - clearance);
                    newOpening.bottom = pt.y - (dis - clearance);
                }
            }
        }

        // Limits the range to the side's extent along the wall, after the camera controller's
        // WallStartEndSwap has been applied to the two ends.
        float wallS, wallE;
        side.GetDistancesAlongWall(out wallS, out wallE);
        CameraController.self.WallStartEndSwap(ref wallS, ref wallE);

        if (sDist <= wallS + clearance) //if it's out of the side 
            sDist = wallS + clearance;
        if (eDist >= wallE - clearance)
            eDist = wallE - clearance;
        
        // Top is capped at clearance below the wall's minimum internal height raised by the storey
        // elevation. A negative bottom becomes twice the clearance.
        if (newOpening.top > side.wall.minInternalHeight + side.wall.storey.GetElevation())
            newOpening.top = side.wall.minInternalHeight + side.wall.storey.GetElevation() - clearance;
        if (newOpening.bottom < 0) 
            newOpening.bottom = clearance * 2;

        newOpening.SetStart(sDist);
        newOpening.SetEnd(eDist);


        // Fails if the result is narrower or lower than the Opening minimums; otherwise it
        // succeeds only if no other opening still overlaps.
        if (newOpening.ArcWidth() < Opening.MINIMUM_WIDTH || newOpening.GetArchHeight(side.GetIndexWithinWall()) < Opening.MINIMUM_HEIGHT)
            return false;
        return !IsInAnyOpening(newOpening, sideIndex);
    }


    /// <summary>
    /// Counts a hit only when one horizontal end of op is inside another opening and one of op's
    /// vertical ends is also inside it. The default sideIndex of -1 is passed through to the
    /// Opening tests.
    /// </summary>
    private bool IsInAnyOpening(Opening op, int sideIndex = -1)
    {
        for (int i = 0; i < openings.Count; i++)
        {
            if (openings[i] == op)
                continue;
            if (openings[i].IsDistanceInOpening(op.startDist, sideIndex) ||
                openings[i].IsDistanceInOpening(op.endDist, sideIndex))
            {
                if (openings[i].isHeightInOpening(op.bottom, sideIndex) ||
                    openings[i].isHeightInOpening(op.top, sideIndex))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws the outline of each wall-top polygon for the given side (cut shown, mesh used) as
    /// debug lines relative to this transform.
    /// </summary>
    public void DrawHalfWall(int whichSide)
    {
        bool showCut = true;
        bool isBasePolygon = false;
        bool isTopPolygon = false;
        bool useMesh = true;

        var polyList = CreateWallTopPolygons(0, showCut, isBasePolygon, isTopPolygon, useMesh, whichSide);
        for (int i = 0; i < polyList.Count; i++) {
            Utils.DebugDrawPoly(polyList[i].ToArray(), new Color(0.17f, 0.57f, 1f), 0f, transform, false);
        }
    }

    /// <summary>
    /// With joints set up, draws the offset arrow. A curved wall also gets its arc, and when
    /// selected, its centre and the radius circles of the wall and each side. Stable side points
    /// are marked on curved or selected walls. Without joints, a red arrow is drawn along firstSide
    /// if it exists.
    /// </summary>
    public void DrawArrow(float duration = 0f)
    {
        float offArrow = 0.2f;
        float headLength = 0.8f;
        if (AreJointsSetUp()) {
            Utils.DebugDrawArrow(offsetStartPt, offsetEndPt, offArrow, headLength, Color.magenta, duration, storey.transform);

            if (IsCurved()) {
				Utils.DebugDrawArrow(wallVecs[0].offsetStartPt, wallVecs[0].offsetEndPt, offArrow, headLength, new Color(1f, 0.5f, 1f), duration, storey.transform, wallVecs[0].curve.arcHeight);
                if (CameraController.self.GetSelectedWall() == this) {
					Utils.DebugDrawCube(arcCentre, Color.blue, duration, null, 0.1f);
                    Utils.DebugDrawCircle(arcCentre, wallVecs[0].radius, Color.blue, duration);
                    for (int i = 0; i < 2; i++) {
                        if (wallVecs[i].wallSide != null) {
                            Utils.DebugDrawCircle(arcCentre, wallVecs[i].wallSide.radius, Color.grey, duration);  
                        }
                    }
                }
            }

            if (IsCurved() || CameraController.self.GetSelectedWall() == this) { // front and end sidePt
                Utils.DebugDrawCube(wallVecs[0].stableSidePt, Color.green, duration, storey.transform, 0.05f);
                Utils.DebugDrawCube(wallVecs[0].stableSideEndPt, Color.red, duration, storey.transform, 0.05f);

                if (CameraController.self.showJointPts && CameraController.self.GetSelectedWall() == this) {
                    Vector3 pt = wallVecs[0].stableSidePt;
                    string s = "S " + Utils.To2D(pt).ToString("f3");
                    Utils.DebugDrawText(pt, s, duration: duration, transform: storey.transform);

                    pt = wallVecs[0].stableSideEndPt;
                    s = "E " + Utils.To2D(pt).ToString("f3");
                    Utils.DebugDrawText(pt, s, duration: duration, transform: storey.transform);
                }
            }

            if (CameraController.self.showJointHeights) {
                Utils.DebugDrawText((offsetStartPt + offsetEndPt) / 2f, (reachesCeiling ? "Reaches ceiling" : "Doesn't reach ceiling") + (autoReachCeiling ? " (auto)" : ""), duration: duration, transform: storey.transform);
            }
        } else if (firstSide != null) {     
            Utils.DebugDrawArrow(firstSide.start, firstSide.end, offArrow, headLength, Color.red, duration, storey.transform);
        }
    }

    /// <summary>
    /// Returns [height, thickness] for the caller to apply. A visible wall (height &gt; 0) saves
    /// its current values and gets zeros. Otherwise the saved values come back and the wall is
    /// marked shown.
    /// </summary>
    public float[] HideShowWall() {
        float[] heightAndThickness = new float[2];
        if (internalHeight > 0f) {
            beforeHideInternalHeight = internalHeight;
            beforeHideThickness = thickness;
            heightAndThickness[0] = 0f;
            heightAndThickness[1] = 0f;
            isWallShown = false;
        } else {
            heightAndThickness[0] = beforeHideInternalHeight;
            heightAndThickness[1] = beforeHideThickness;
            isWallShown = true;
        }
        return heightAndThickness;    
    }

    /// <summary>
    /// ForEachWall returns the wall after w, starting from null, and null at the end. A saved value
    /// near zero falls back to 2.40 high or 0.1 thick before it is applied.
    /// </summary>
    public static void ShowAllWalls() {
        Wall w = null;
        while ((w = CameraController.self.ForEachWall(w)) != null) {
            if (!w.isWallShown || !(w.internalHeight > 0)) {
                if (w.beforeHideInternalHeight <= eps) 
                    w.beforeHideInternalHeight = 2.40f;
                if (w.beforeHideThickness <= eps)
                    w.beforeHideThickness = 0.1f;
                w.SetInternalHeight(w.beforeHideInternalHeight, false, false);
                w.SetThickness(w.beforeHideThickness);
                w.isWallShown = true;
            }
        }
    }


    /// <summary>
    /// Runs after all Update calls in each frame, so height representations are rebuilt once after
    /// that frame's changes.
    /// </summary>
    void LateUpdate() {
        UpdateHeightRepresentations(); //just once per frame
    }
    #region needing defrag
    /// <summary>
    /// Shared queues of walls waiting for each kind of update, common to every Wall instance.
    /// </summary>
    static List<Wall> toUpdateSidesFromWallVecs = new List<Wall>(); //no side joints yet
    static List<Wall> toUpdateOpeningOrder = new List<Wall>();
    static List<Wall> toUpdateMeshes = new List<Wall>();
    static List<Wall> toUpdateCutMeshes = new List<Wall>();
    static List<Wall> toUpdateObjects = new List<Wall>();

    /// <summary>
    /// Default wall rendering uses AllUp, with a cut height of 0.4.
    /// </summary>
    static RenderMethod renderMethod = RenderMethod.AllUp;
    static float cutHeight = 0.4f;

    static List<Wall> movedWalls = null;
    static List<float> movedWallStartDots = null;
    static List<ObjectInfo> snappedObjs = null;
    static bool allNeedCutGeometry = true;
    static bool allNeedCutDisplayUpdate = false;
    static List<Wall> changedHeightList = new List<Wall>();
    #endregion needing defrag

	#region convexity
    /// <summary>
    /// Flags shared by all walls for curve updates driven from wallVecs.
    /// </summary>
    static bool needCurveUpdateBusy = false;
    public static bool needUpdateCurvesFromWallVecs = false;
    #endregion
    /// <summary>
    /// Starts Off; holds the stable-side lock used while scaling and moving walls.
    /// </summary>
    private static LockStableSide _lockStableCurveSides = LockStableSide.Off; //wall scaling and moving
}
