using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wall's model: its centre line in storey space, heights, thickness and curve, its two sides
/// and openings, and the meshes and colliders that show them.
/// </summary>
public partial class Wall
{
    const int CURVE_SEGMENTS = 8;
    const float SIDE_COLLIDER_DEPTH = 0.01f;

    public WallVec[] wallVecs;
    public Wall nextWall;
    public Vector3 offsetStartPt;
    public Vector3 offsetEndPt;
    public bool isTransformBasedOnWallVecs;
    public float startHeight = 2.4f;
    public float endHeight = 2.4f;
    public float _thickness = 0.1f;
    public bool isThicknessLocked;
    public bool isHeightLocked;
    public bool autoReachCeiling = true;
    public bool reachesCeiling = true;
    public string[] materialRefs = new string[(int)MaterialIndex.Count];
    public List<Opening> openings = new List<Opening>();
    public float beforeHideInternalHeight;
    public float beforeHideThickness;
    public bool isWallShown = true;
    /// <summary>
    /// A wall that only divides spaces and has no body.
    /// </summary>
    public bool isVoid;

    Vector3 radiusCentre;
    bool heightsChanged;

    public float thickness
    {
        get { return _thickness; }
    }

    public float internalHeight
    {
        get { return Mathf.Max(startHeight, endHeight); }
    }

    public float minInternalHeight
    {
        get { return Mathf.Min(startHeight, endHeight); }
    }

    public WallSide firstSide
    {
        get { return wallVecs[0].wallSide; }
    }

    /// <summary>
    /// Makes the wall's object under a storey, with its two wall vectors.
    /// </summary>
    public static Wall CreateWallObject(string name, Transform parent, int id, DefineCurveUsing curveMethod)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        Wall wall = go.AddComponent<Wall>();
        wall.uniqueId = id;
        wall.storey = parent.GetComponent<Storey>();
        wall.wallVecs = new[] { new WallVec(wall, 0), new WallVec(wall, 1) };
        wall.wallVecs[0].curveMethod = wall.wallVecs[1].curveMethod = curveMethod;
        wall.storey.AddWall(wall);
        return wall;
    }

    /// <summary>
    /// Places the wall's centre line and builds its sides.
    /// </summary>
    public void SetLine(Vector3 start, Vector3 end)
    {
        offsetStartPt = start;
        offsetEndPt = end;
        if (isTransformBasedOnWallVecs)
        {
            Vector3 dir = end - start;
            transform.localPosition = start;
            transform.localRotation = Quaternion.Euler(0f, Mathf.Atan2(-dir.z, dir.x) * Mathf.Rad2Deg, 0f);
        }
        UpdateRepresentation();
    }

    public void SetStartHeight(float height, bool update, bool link)
    {
        startHeight = height;
        HeightChanged(offsetStartPt, height, update, link);
    }

    public void SetEndHeight(float height, bool update, bool link)
    {
        endHeight = height;
        HeightChanged(offsetEndPt, height, update, link);
    }

    public void SetInternalHeight(float height, bool update, bool link)
    {
        SetStartHeight(height, update, link);
        SetEndHeight(height, update, link);
    }

    public void SetThickness(float value)
    {
        _thickness = value;
        RequestHeightUpdate();
    }

    /// <summary>
    /// With update, the wall's meshes follow at the end of the frame; with link, the walls that
    /// end at the same point take the same height there.
    /// </summary>
    void HeightChanged(Vector3 at, float height, bool update, bool link)
    {
        if (update)
        {
            RequestHeightUpdate();
        }
        if (!link || storey == null)
        {
            return;
        }
        for (Wall w = storey.firstWall; w != null; w = w.nextWall)
        {
            if (w == this)
            {
                continue;
            }
            if (Utils.AlmostEqual(w.offsetStartPt, at, eps))
            {
                w.SetStartHeight(height, update, false);
            }
            if (Utils.AlmostEqual(w.offsetEndPt, at, eps))
            {
                w.SetEndHeight(height, update, false);
            }
        }
    }

    public void RequestHeightUpdate()
    {
        heightsChanged = true;
    }

    void UpdateHeightRepresentations()
    {
        if (heightsChanged && wallVecs != null)
        {
            heightsChanged = false;
            UpdateRepresentation();
        }
    }

    #region file IO
    /// <summary>
    /// Reads a wall record: Wall.Read, then the wall's centre line. Returns null if no Wall
    /// results.
    /// </summary>
    public static GameObject ReadRecord(ApexFormat io, short ioFlags)
    {
        GameObject go = Read(io, ioFlags);
        if (go != null)
        {
            go.GetComponent<Wall>().SetLine(io.ReadVector3("startPt", true), io.ReadVector3("endPt", true));
        }
        return go;
    }

    /// <summary>
    /// Writes the wall as Wall.Read and ReadRecord read it, then the group of its openings.
    /// </summary>
    public void Write(ApexFormat io)
    {
        io.WriteObjectHeader("wall", ApexFormat.CREATE_NEW, uniqueId, name);
        io.Write("startHeight", startHeight);
        io.Write("endHeight", endHeight);
        io.Write("thickness", _thickness);
        io.Write("isThicknessLocked", isThicknessLocked);
        io.Write("isHeightLocked", isHeightLocked);
        io.Write("autoReachCeiling", autoReachCeiling);
        io.Write("reachesCeiling", reachesCeiling);
        io.Write("arcHeight", GetArcHeight());
        io.Write(materialRefs);
        io.Write("startPt", new List<Vector3> { offsetStartPt });
        io.Write("endPt", new List<Vector3> { offsetEndPt });
        if (openings.Count > 0)
        {
            io.BeginGroup(ApexFormat.Token.Openings);
            foreach (Opening opening in openings)
            {
                opening.Write(io);
            }
            io.EndGroup();
        }
    }
    #endregion file IO

    #region curve
    /// <summary>
    /// The centre of the wall's circle. A wall defined by its radius keeps the centre it is given;
    /// otherwise the centre follows from the arc height, and setting it sets the arc height. A
    /// centre on the line between the ends means a straight wall.
    /// </summary>
    public Vector3 arcCentre
    {
        get
        {
            if (wallVecs[0].curveMethod == DefineCurveUsing.Radius)
            {
                return radiusCentre;
            }
            float h = GetArcHeight();
            Vector3 mid = (offsetStartPt + offsetEndPt) / 2f;
            return Mathf.Abs(h) < eps ? mid : mid + ChordNormal() * (h - Mathf.Sign(h) * wallVecs[0].radius);
        }
        set
        {
            radiusCentre = value;
            if (wallVecs[0].curveMethod == DefineCurveUsing.ArcHeight)
            {
                wallVecs[0].arcHeight = ArcHeightFromCentre(value);
            }
        }
    }

    /// <summary>
    /// Height of the wall's arc over the line between its ends, positive to the left.
    /// </summary>
    public float GetArcHeight()
    {
        return wallVecs[0].curveMethod == DefineCurveUsing.Radius ? ArcHeightFromCentre(radiusCentre) : wallVecs[0].arcHeight;
    }

    float ArcHeightFromCentre(Vector3 centre)
    {
        Vector3 mid = (offsetStartPt + offsetEndPt) / 2f;
        Vector3 offset = centre - mid;
        float s = offset.x * ChordNormal().x + offset.z * ChordNormal().z;
        if (Mathf.Abs(s) < eps)
        {
            return 0f;
        }
        Vector3 toStart = offsetStartPt - centre;
        float r = Mathf.Sqrt(toStart.x * toStart.x + toStart.z * toStart.z);
        return s - Mathf.Sign(s) * r;
    }

    public bool IsCurved()
    {
        return Mathf.Abs(GetArcHeight()) > eps;
    }

    /// <summary>
    /// Whether the wall turns clockwise, seen from above, going from its start to its end.
    /// </summary>
    public bool IsCurvedClockwise()
    {
        return GetArcHeight() > eps;
    }

    Vector3 ChordNormal()
    {
        return LineXZ.Create(offsetStartPt, offsetEndPt).GetNormal(0f);
    }

    /// <summary>
    /// Length of the wall's centre line, along the arc for a curved wall.
    /// </summary>
    public float length
    {
        get
        {
            float chord = (offsetEndPt - offsetStartPt).magnitude;
            if (!IsCurved())
            {
                return chord;
            }
            float r = wallVecs[0].radius;
            float angle = 2f * Mathf.Asin(Mathf.Min(1f, chord / (2f * r)));
            return r * (Mathf.Abs(GetArcHeight()) > r ? 2f * Mathf.PI - angle : angle);
        }
    }

    /// <summary>
    /// The point of the centre line at a distance along it, in storey space.
    /// </summary>
    public Vector3 PointAt(float dist)
    {
        if (!IsCurved())
        {
            return offsetStartPt + (offsetEndPt - offsetStartPt).normalized * dist;
        }
        Vector3 centre = arcCentre;
        Vector3 v = offsetStartPt - centre;
        float phi = -Mathf.Sign(GetArcHeight()) * dist / wallVecs[0].radius;
        float cos = Mathf.Cos(phi), sin = Mathf.Sin(phi);
        return new Vector3(centre.x + v.x * cos - v.z * sin, offsetStartPt.y, centre.z + v.x * sin + v.z * cos);
    }

    /// <summary>
    /// The unit direction of the centre line at a distance along it.
    /// </summary>
    public Vector3 DirectionAt(float dist)
    {
        if (!IsCurved())
        {
            return (offsetEndPt - offsetStartPt).normalized;
        }
        Vector3 radial = (PointAt(dist) - arcCentre).normalized;
        return new Vector3(radial.z, 0f, -radial.x) * Mathf.Sign(GetArcHeight());
    }

    /// <summary>
    /// The point of a side at a distance along the centre line: half the thickness to the left for
    /// side 0, to the right for side 1.
    /// </summary>
    public Vector3 SidePoint(int side, float dist)
    {
        Vector3 dir = DirectionAt(dist);
        Vector3 left = new Vector3(-dir.z, 0f, dir.x);
        return PointAt(dist) + left * (side == 0 ? thickness / 2f : -thickness / 2f);
    }
    #endregion curve

    /// <summary>
    /// Takes the opening into the wall, whose sides open where it is.
    /// </summary>
    public void AddOpening(Opening opening)
    {
        if (!openings.Contains(opening))
            openings.Add(opening);
        RequestHeightUpdate();
    }

    /// <summary>
    /// Makes the leaves of the wall's doors again; the doors themselves stay.
    /// </summary>
    public void CreateDoors()
    {
        foreach (Opening opening in openings)
        {
            if (opening.door != null)
                opening.door.CreatePanels();
        }
    }

    /// <summary>
    /// Distance from a world point to the wall's centre line, seen from above.
    /// </summary>
    public float GetDistanceFromWall(Vector3 worldPt)
    {
        Vector3 p = StoreySpaceToParametric(worldPt);
        Vector3 closest = PointAt(Mathf.Clamp(p.x, 0f, length));
        return (Utils.To2D(closest) - Utils.To2D(storey.transform.InverseTransformPoint(worldPt))).magnitude;
    }

    /// <summary>
    /// Distance along the centre line from the start to where a world point lies beside it.
    /// </summary>
    public float GetDistanceFromWorldPt(Vector3 worldPt)
    {
        return StoreySpaceToParametric(worldPt).x;
    }

    /// <summary>
    /// A point given as (distance along the centre line, height, offset to the left) in storey
    /// space.
    /// </summary>
    public Vector3 ParametricToStoreySpace(Vector3 parametric)
    {
        Vector3 dir = DirectionAt(parametric.x);
        return PointAt(parametric.x) + new Vector3(-dir.z, 0f, dir.x) * parametric.z + new Vector3(0f, parametric.y, 0f);
    }

    /// <summary>
    /// The inverse: a world point as (distance along the centre line, height, offset to the
    /// left).
    /// </summary>
    public Vector3 StoreySpaceToParametric(Vector3 worldPt)
    {
        Vector3 p = storey.transform.InverseTransformPoint(worldPt);
        float dist;
        if (IsCurved())
        {
            Vector3 centre = arcCentre, from = offsetStartPt - centre, to = p - centre;
            float angle = Utils.Angle(from, to, true);
            dist = (IsCurvedClockwise() ? 360f - angle : angle) % 360f * Mathf.Deg2Rad * wallVecs[0].radius;
        }
        else
        {
            dist = Vector3.Dot(p - offsetStartPt, (offsetEndPt - offsetStartPt).normalized);
        }
        Vector3 dir = DirectionAt(dist);
        return new Vector3(dist, p.y - offsetStartPt.y, Vector3.Dot(p - PointAt(dist), new Vector3(-dir.z, 0f, dir.x)));
    }

    /// <summary>
    /// The side of the wall that a world point is on, seen from the wall point beside it.
    /// </summary>
    public WallSide GetSide(Vector3 worldPt, Vector3 wallPt)
    {
        float dist = StoreySpaceToParametric(storey.transform.TransformPoint(wallPt)).x;
        Vector3 dir = DirectionAt(dist);
        Vector3 offset = storey.transform.InverseTransformPoint(worldPt) - wallPt;
        return wallVecs[offset.x * -dir.z + offset.z * dir.x >= 0f ? 0 : 1].wallSide;
    }

    /// <summary>
    /// The joints at the wall's start and end.
    /// </summary>
    public WallJoint[] GetJoints()
    {
        return new[] { new WallJoint(storey, offsetStartPt), new WallJoint(storey, offsetEndPt) };
    }

    public bool AreJointsSetUp()
    {
        return wallVecs[0].wallSide != null && wallVecs[1].wallSide != null;
    }

    public WallSide ForEachWallSide(WallSide prev)
    {
        if (prev == null)
        {
            return wallVecs[0].wallSide;
        }
        return prev == wallVecs[0].wallSide ? wallVecs[1].wallSide : null;
    }

    /// <summary>
    /// A point of the storey in the wall's own space.
    /// </summary>
    Vector3 ToLocal(Vector3 storeyPt)
    {
        return Quaternion.Inverse(transform.localRotation) * (storeyPt - transform.localPosition);
    }

    int Segments()
    {
        return IsCurved() ? CURVE_SEGMENTS : 1;
    }

    /// <summary>
    /// Outline of the wall seen from above, or of half of it (whichSide 0 or 1: between the centre
    /// line and that side). It lies on the floor for the base polygon, at the wall's top for the
    /// top polygon, and otherwise at the cut height when showCut is set and the wall is higher.
    /// A curved wall is taken in segments pieces (CURVE_SEGMENTS when 0). With useMesh the points
    /// are in the wall's own space, the space of its mesh; otherwise in storey space.
    /// </summary>
    public List<List<Vector3>> CreateWallTopPolygons(int segments, bool showCut, bool isBasePolygon, bool isTopPolygon, bool useMesh, int whichSide)
    {
        int n = IsCurved() ? (segments > 0 ? segments : CURVE_SEGMENTS) : 1;
        List<Vector3> left = new List<Vector3>(), right = new List<Vector3>();
        for (int i = 0; i <= n; i++)
        {
            float dist = length * i / n;
            float height = isBasePolygon ? 0f : Mathf.Lerp(startHeight, endHeight, (float)i / n);
            if (!isBasePolygon && !isTopPolygon && showCut)
            {
                height = Mathf.Min(height, cutHeight);
            }
            Vector3 y = new Vector3(0f, height, 0f);
            left.Add((whichSide == 1 ? PointAt(dist) : SidePoint(0, dist)) + y);
            right.Add((whichSide == 0 ? PointAt(dist) : SidePoint(1, dist)) + y);
        }
        right.Reverse();
        left.AddRange(right);
        if (useMesh)
        {
            left = left.ConvertAll(ToLocal);
        }
        return new List<List<Vector3>> { left };
    }

    /// <summary>
    /// Rebuilds the wall's mesh and its sides: each side's face mesh, and colliders on the face
    /// between the openings.
    /// </summary>
    void UpdateRepresentation()
    {
        int n = Segments();
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        for (int i = 0; i <= n; i++)
        {
            float dist = length * i / n;
            Vector3 top = new Vector3(0f, Mathf.Lerp(startHeight, endHeight, (float)i / n), 0f);
            vertices.Add(ToLocal(SidePoint(0, dist)));
            vertices.Add(ToLocal(SidePoint(0, dist)) + top);
            vertices.Add(ToLocal(SidePoint(1, dist)));
            vertices.Add(ToLocal(SidePoint(1, dist)) + top);
            if (i > 0)
            {
                int a = (i - 1) * 4, b = i * 4;
                triangles.AddRange(new[] { a, a + 1, b + 1, a, b + 1, b, a + 2, b + 3, a + 3, a + 2, b + 2, b + 3, a + 1, a + 3, b + 3, a + 1, b + 3, b + 1 });
            }
        }
        SetMesh(gameObject, vertices, triangles);
        for (int side = 0; side < 2; side++)
        {
            UpdateSide(side, n);
        }
    }

    void UpdateSide(int side, int n)
    {
        WallSide ws = wallVecs[side].wallSide;
        if (ws == null)
        {
            GameObject go = new GameObject("Side" + side);
            go.tag = "WallSide";
            go.transform.SetParent(transform, false);
            ws = go.AddComponent<WallSide>();
            ws.wall = this;
            ws.side = side;
            ws.areaMesh.sceneElement = element;
            wallVecs[side].wallSide = ws;
        }
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        for (int i = 0; i <= n; i++)
        {
            Vector3 pt = ToLocal(SidePoint(side, length * i / n));
            vertices.Add(pt);
            vertices.Add(pt + new Vector3(0f, Mathf.Lerp(startHeight, endHeight, (float)i / n), 0f));
            if (i > 0)
            {
                int a = (i - 1) * 2, b = i * 2;
                triangles.AddRange(side == 0 ? new[] { a, b + 1, a + 1, a, b, b + 1 } : new[] { a, a + 1, b + 1, a, b + 1, b });
            }
        }
        SetMesh(ws.gameObject, vertices, triangles);

        foreach (BoxCollider c in ws.GetComponents<BoxCollider>())
        {
            DestroyImmediate(c);
        }
        List<Opening> sorted = new List<Opening>(openings);
        sorted.Sort((a, b) => a.startDist.CompareTo(b.startDist));
        List<Vector3> strip = new List<Vector3>();
        List<int> stripTriangles = new List<int>();
        float from = 0f;
        foreach (Opening o in sorted)
        {
            AddSideCollider(ws, from, o.startDist);
            AddStrip(strip, stripTriangles, side, 0f, from, o.startDist);
            from = Mathf.Max(from, o.endDist);
        }
        AddSideCollider(ws, from, length);
        AddStrip(strip, stripTriangles, side, 0f, from, length);
        ws.areaMesh.mesh = new Mesh { vertices = strip.ToArray(), triangles = stripTriangles.ToArray() };
    }

    /// <summary>
    /// Adds to a mesh the floor strip under the wall between two distances along it, from the
    /// given share of half the thickness off the centre line out to the side's face, in world
    /// space.
    /// </summary>
    internal void AddStrip(List<Vector3> vertices, List<int> triangles, int side, float fromShare, float from, float to)
    {
        if (to - from <= eps)
            return;
        int n = Segments();
        int first = vertices.Count;
        for (int i = 0; i <= n; i++)
        {
            float dist = Mathf.Lerp(from, to, (float)i / n);
            Vector3 centre = PointAt(dist), face = SidePoint(side, dist);
            vertices.Add(storey.transform.TransformPoint(Vector3.Lerp(centre, face, fromShare)));
            vertices.Add(storey.transform.TransformPoint(face));
            if (i > 0)
            {
                int a = first + (i - 1) * 2, b = first + i * 2;
                triangles.AddRange(new[] { a, a + 1, b + 1, a, b + 1, b });
            }
        }
    }

    void AddSideCollider(WallSide ws, float from, float to)
    {
        if (to - from <= eps)
        {
            return;
        }
        Vector3 a = ToLocal(SidePoint(ws.side, from)), b = ToLocal(SidePoint(ws.side, to));
        Vector3 inward = new Vector3(0f, 0f, ws.side == 0 ? -SIDE_COLLIDER_DEPTH / 2f : SIDE_COLLIDER_DEPTH / 2f);
        BoxCollider box = ws.gameObject.AddComponent<BoxCollider>();
        box.center = (a + b) / 2f + inward + new Vector3(0f, internalHeight / 2f, 0f);
        box.size = new Vector3(Mathf.Abs(b.x - a.x), internalHeight, SIDE_COLLIDER_DEPTH);
    }

    static void SetMesh(GameObject go, List<Vector3> vertices, List<int> triangles)
    {
        MeshFilter filter = go.GetComponent<MeshFilter>() ?? go.AddComponent<MeshFilter>();
        if (go.GetComponent<MeshRenderer>() == null)
        {
            go.AddComponent<MeshRenderer>();
        }
        filter.mesh = new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
    }
}
