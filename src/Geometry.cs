/*
 * Models walls as straight edges on the XZ plane joined at junction nodes, and works out where the
 * thickened sides of neighbouring walls meet. In Start, WallGraph builds a sample edge set.
 * GenerateGraphData then runs three passes in order: pair edge endpoints into junctions, merge
 * straight two-edge junctions into single edges, and intersect the offset wall sides around each
 * junction. EdgeXZLine and NodeLineJunction keep links both ways, and RemoveFromJunctions undoes
 * them before an edge is dropped. A cutter line follows two cube transforms every frame; it can
 * split the edges it crosses and join the split points. CircularArcXZLine gives points and normals
 * along an arc of fixed radius.
 */
using UnityEngine;

public sealed class CircularArcXZLine : LineBase
{
	/// <summary>
	/// This is the midpoint of the chord, not the circle centre that GetPoint and GetNormal use.
	/// Start (0,0,0) and end (2,0,0) give (1,0,0).
	/// </summary>
	public Vector3 arcCentre
	{
		get
		{
			//assume start and end are flat
			return (startPt + endPt) / 2f;
		}
	}
	public bool arcClockwise { get; internal set; }
	public float radius { get; internal set; }
	public CircularArcXZLine(float radius, bool arcClockwise)
	{
		this.radius = radius;
		this.arcClockwise = arcClockwise;
	}
	/// <summary>
	/// Places the centre at distance sqrt(R² − (L/2)²) from the chord midpoint, along the chord's
	/// perpendicular (z1−z2, x2−x1)/L. It always uses the same side, whatever arcClockwise is.
	/// Start (0,0,0), end (2,0,0) and R=√2 give L=2 and offset 1, so the centre is (1,0,1). The
	/// endpoints must differ, and the radius must be at least half the chord; otherwise the square
	/// root gets a negative argument and returns NaN.
	/// </summary>
	private Vector3 GetCircleCenter()
	{
		float R2 = radius * radius;
		float x1 = startPt.x;
		float x2 = endPt.x;
		float z1 = startPt.z;
		float z2 = endPt.z;
		float LineLength = Mathf.Sqrt((x2 - x1) * (x2 - x1) + (z2 - z1) * (z2 - z1));
		float cx = ((x1 + x2) / 2) + Mathf.Sqrt(R2 - LineLength / 2 * (LineLength / 2)) * ((z1 - z2) / LineLength);
		float cz = ((z1 + z2) / 2) + Mathf.Sqrt(R2 - LineLength / 2 * (LineLength / 2)) * ((x2 - x1) / LineLength);
		return new Vector3(cx, 0f, cz);
	}

	public override Vector3 GetPoint(float ratio)
	{
		Vector3 cPt = GetCircleCenter();
		Vector3 v0 = startPt - cPt;
		Vector3 v1 = endPt - cPt;
		float aDeg0 = Utils.Angle(Vector3.right, v0, true), aDeg1 = Utils.Angle(Vector3.right, v1, true);
		// Sweeps from the start's angle by the shorter signed difference to the end's, in degrees,
		// then converts to radians for the point on the circle.
		float sweep = aDeg1 - aDeg0;
		// The sweep is wrapped into −180..180 so the arc takes the short way round. For example, a
		// start at 170° and an end at −170° give −340, which becomes +20.
		if (sweep > 180f)
			sweep -= 360f;
		else if (sweep < -180f)
			sweep += 360f;
		// Cos goes to x and sin to z, so angles run from +X toward +Z; the point is radius away
		// from the centre at height 0. Ratio 0 gives the start angle and ratio 1 the end angle.
		float aRad = (aDeg0 + sweep * ratio) * Mathf.Deg2Rad;
		cPt.x += Mathf.Cos(aRad) * radius;
		cPt.z += Mathf.Sin(aRad) * radius;
		return cPt;
	}
	private bool IsCurvedConvex()
	{
		return !arcClockwise;
	}
	/// <summary>
	/// Points outward from the circle's centre, or inward when arcClockwise is set; y is flattened so only
	/// the XZ direction counts.
	/// </summary>
	public override Vector3 GetNormal(float ratio)
	{
		Vector3 pt = GetPoint(ratio);
		Vector3 vfrom = pt - GetCircleCenter();
		vfrom.y = 0f;
		vfrom.Normalize();
		if (!IsCurvedConvex())
		{
			vfrom = -vfrom;
		}
		return vfrom;
	}
}



/// <summary>
/// Pairs a straight XZ line with a name and the junctions that touch it. Only Create fills in the
/// junction list.
/// </summary>
public class EdgeXZLine
{
	public LineXZ line { get; private set; }
	public string name;
	private System.Collections.Generic.List<NodeLineJunction> junctions;

	public static EdgeXZLine Create(Vector3 start, Vector3 end, string name)
	{
		EdgeXZLine edge = new EdgeXZLine()
		{
			line = new LineXZ()
		};
		edge.line.startPt = start;
		edge.line.endPt = end;
		edge.name = name;
		edge.junctions = new System.Collections.Generic.List<NodeLineJunction>();
		return edge;
	}

	/// <summary>
	/// A unit vector from start to end; a zero-length edge gives Unity's zero vector.
	/// </summary>
	public Vector3 GetDirection()
	{
		return (line.endPt - line.startPt).normalized;
	}

	/// <summary>
	/// Builds two new edges that meet at the line's point for ratio, with "_1" and "_2" added to
	/// the name. The original edge and its junction links are not changed.
	/// </summary>
	public static void SplitLine(EdgeXZLine edge, out EdgeXZLine a, out EdgeXZLine b, float ratio)
	{
		a = b = null;

		Vector3 splitPoint = edge.line.GetPoint(ratio);

		a = Create(edge.line.startPt, splitPoint, edge.name + "_1");
		b = Create(splitPoint, edge.line.endPt, edge.name + "_2");
	}

	/// <summary>
	/// Keeps the far end of each edge: an end of a that touches either end of b (within 0.001) is
	/// dropped, and likewise for b. For a=(0,0,0)→(1,0,0) and b=(1,0,0)→(3,0,0), the result is
	/// (0,0,0)→(3,0,0), named a's name followed by b's.
	/// </summary>
	public static EdgeXZLine MergeLine(EdgeXZLine a, EdgeXZLine b)
	{
		Vector3 mergeStart = Utils.AlmostEqual(a.line.startPt, b.line.endPt, 0.001f) || Utils.AlmostEqual(a.line.startPt, b.line.startPt, 0.001f) ? a.line.endPt : a.line.startPt;
		Vector3 mergeEnd = Utils.AlmostEqual(b.line.startPt, a.line.endPt, 0.001f) || Utils.AlmostEqual(b.line.startPt, a.line.startPt, 0.001f) ? b.line.endPt : b.line.startPt;

		return Create(mergeStart, mergeEnd, a.name + b.name);
	}

	public void AddJunction(NodeLineJunction junction)
	{
		if (!junctions.Contains(junction))
			junctions.Add(junction);
	}

	/// <summary>
	/// Each junction drops this edge from its own list, and then this edge forgets all its
	/// junctions, so no link is left in either direction.
	/// </summary>
	public void RemoveFromJunctions()
	{
		for (int i = junctions.Count - 1; i >= 0; --i)
			junctions[i].RemoveLine(this);

		junctions.Clear();
	}
}

/// <summary>
/// A point where edge endpoints meet, together with the edges that share it.
/// </summary>
public class NodeLineJunction
{
	public Vector3 position;

	public System.Collections.Generic.List<NodeLineJunction> adjacentJunction
	{
		get;
		private set;
	}

	public System.Collections.Generic.List<EdgeXZLine> edges
	{
		get;
		private set;
	}

	public NodeLineJunction()
	{
		adjacentJunction = new System.Collections.Generic.List<NodeLineJunction>();
		edges = new System.Collections.Generic.List<EdgeXZLine>();
	}

	/// <summary>
	/// Each edge not yet listed is also told about this junction, keeping links both ways; an edge
	/// already listed is skipped on both sides.
	/// </summary>
	public void AddLines(EdgeXZLine a, EdgeXZLine b)
	{
		if (!edges.Contains(a))
		{
			edges.Add(a);
			a.AddJunction(this);
		}

		if (!edges.Contains(b))
		{
			edges.Add(b);
			b.AddJunction(this);
		}
	}

	/// <summary>
	/// Only neighbouring entries in list order are compared. An absolute dot product above 0.98
	/// counts as straight, which is within about 11.5° of parallel in either direction. A junction
	/// with one edge logs and returns false; with no edges the loop never runs and the result is
	/// also false.
	/// </summary>
	public bool IsCollinear()
	{
		bool collinear = false;
		int edgeCount = edges.Count;
		if (edgeCount == 1)
		{
			Debug.Log("Junction Has only one line");
			return false;
		}

		for (int i = 0; i < edgeCount - 1; ++i)
		{
			EdgeXZLine edgeA = edges[i];
			EdgeXZLine edgeB = edges[i + 1];

			Vector3 dirA = edgeA.GetDirection();
			Vector3 dirB = edgeB.GetDirection();

			if (Mathf.Abs(Vector3.Dot(dirA, dirB)) > 0.98f)
			{
				collinear = true;
				break;
			}
		}

		return collinear;
	}

	public void RemoveLine(EdgeXZLine l)
	{
		if (edges.Contains(l))
			edges.Remove(l);
	}

	/// <summary>
	/// Compares squared distances; on a tie the result is End.
	/// </summary>
	public static WhichEnd GetClosestEndWithJunction(NodeLineJunction junction, LineBase line)
	{
		var startDst = (junction.position - line.startPt).sqrMagnitude;
		var endDst = (junction.position - line.endPt).sqrMagnitude;

		return startDst < endDst ? WhichEnd.Start : WhichEnd.End;
	}

	/// <summary>
	/// Uses whichever endpoint is farther from the junction, so the angle is the direction leaving
	/// the junction however the edge is stored. Atan2 is mapped to 0..360: an edge to (0,0,−1) from
	/// a junction at the origin gives −90, which becomes 270.
	/// </summary>
	public static float GetAngle(NodeLineJunction junction, EdgeXZLine edge)
	{
		Vector3 from = junction.position;
		Vector3 v0 = edge.line.startPt - from;
		Vector3 v1 = edge.line.endPt - from;
		Vector3 v = Vector3.SqrMagnitude(v0) > Vector3.SqrMagnitude(v1) ? v0 : v1;

		float angle = Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg;
		if (angle < 0f) angle += 360f;

		return angle;
	}
}

public class WallGraph : MonoBehaviour
{
	/// <summary>
	/// Treats an edge as a thin rectangle; FIRST and OPPOSITE index its two long sides.
	/// </summary>
	public class WallLine
	{
		public const int FIRST = 0;
		public const int OPPOSITE = 2;
		public const float TMP_THICKNESS = 0.05f;

		public EdgeXZLine edge { get; private set; }
		/// <summary>
		/// lineSide rebuilds all four lines on every read into this one array. A caller holding the
		/// array sees it change on the next read.
		/// </summary>
		private LineBase[] m_CachedLine = new LineBase[4];

		private WallLine() { }

		public static WallLine Create(EdgeXZLine edge)
		{
			return new WallLine()
			{
				edge = edge,
			};
		}

		/// <summary>
		/// With unit normal n at ratio 0, side 0 runs from start+0.05n to end+0.05n. Side 1 crosses
		/// the far end, side 2 runs back from end−0.05n to start−0.05n, and side 3 closes the
		/// start. Sides 0 and 2 therefore point in opposite directions.
		/// </summary>
		public LineBase[] lineSide
		{
			get
			{
				// randomly assigned 0.05f as a thickness of a wall line
				Vector3 p0 = edge.line.startPt;
				Vector3 p1 = edge.line.endPt;

				Vector3 edgePerp = edge.line.GetNormal(0f) * TMP_THICKNESS;

				Vector3 sideAP0 = p0 + edgePerp;
				Vector3 sideAP1 = p1 + edgePerp;

				Vector3 sideBP0 = p0 - edgePerp;
				Vector3 sideBP1 = p1 - edgePerp;

				m_CachedLine[0] = LineXZ.Create(sideAP0, sideAP1);
				m_CachedLine[1] = LineXZ.Create(sideAP1, sideBP1);
				m_CachedLine[2] = LineXZ.Create(sideBP1, sideBP0);
				m_CachedLine[3] = LineXZ.Create(sideBP0, sideAP0);

				return m_CachedLine;
			}
		}
	}

	/// <summary>
	/// Junction points closer than 0.2 to an existing node join that node. The same value sizes the
	/// cutter cubes.
	/// </summary>
	private const float JUNCTION_THRESHOLD = 0.2f;

	private System.Collections.Generic.List<NodeLineJunction> nodes = new System.Collections.Generic.List<NodeLineJunction>();
	private System.Collections.Generic.List<EdgeXZLine> edges = new System.Collections.Generic.List<EdgeXZLine>();
	/// <summary>
	/// Filled in pairs, one point for each wall side matched at a junction.
	/// </summary>
	private System.Collections.Generic.List<Vector3> wallSideJoints = new System.Collections.Generic.List<Vector3>();

	/// <summary>
	/// A cutter line whose endpoints Update copies each frame from the start and end cube
	/// transforms.
	/// </summary>
	private LineBase edgeCutter;
	private Transform start, end;

	/// <summary>
	/// Builds a fixed sample layout. The cubes at b and f set the cutter's ends, and the graph is
	/// built once all edges exist.
	/// </summary>
	void Start()
	{
		edgeCutter = new LineXZ();

		Vector3 a = new Vector3(-1, 0, 1);
		Vector3 b = new Vector3(-1, 0, 0);
		Vector3 c = new Vector3(-1, 0, -1);
		Vector3 d = new Vector3(1, 0, -1);
		Vector3 e = new Vector3(0.25f, 0, 0.25f);
		Vector3 f = new Vector3(1, 0, 0);
		Vector3 g = new Vector3(1, 0, 1);

		start = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
		start.position = b;
		start.localScale = Vector3.one * JUNCTION_THRESHOLD;

		end = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
		end.position = f;
		end.localScale = Vector3.one * JUNCTION_THRESHOLD;

		CreateEdge(b, a, "ba");
		CreateEdge(b, c, "bc");
		CreateEdge(e, c, "ec");
		CreateEdge(e, d, "ed");
		CreateEdge(d, c, "dc");
		CreateEdge(f, d, "fd");
		CreateEdge(f, g, "fg");
		CreateEdge(a, g, "ag");

		GenerateGraphData();

		Debug.Log("Total Nodes: " + nodes.Count);
	}

	/// <summary>
	/// The order matters: merging needs junctions to find straight pairs and rebuilds them
	/// afterwards, and the joint pass reads the final junctions.
	/// </summary>
	private void GenerateGraphData()
	{
		GenerateJunctionData();
		ResolveDegenerateJunction();
		FindWallSideJoints();
	}

	/// <summary>
	/// For each unordered pair of edges, the first of the four endpoint pairings that lies within
	/// 0.001 gives a junction at their midpoint. Because ?? stops at the first non-null result,
	/// isClose comes from the last call evaluated, so it is true exactly when pt has a value.
	/// </summary>
	private void GenerateJunctionData()
	{
		nodes.Clear();
		int edgeCount = edges.Count;
		for (int i = 0; i < edgeCount; ++i)
		{
			EdgeXZLine edgeLine1 = edges[i];
			Vector3 l1start = edgeLine1.line.startPt;
			Vector3 l1end = edgeLine1.line.endPt;
			for (int j = i + 1; j < edgeCount; ++j)
			{
				EdgeXZLine edgeLine2 = edges[j];
				Vector3 l2start = edgeLine2.line.startPt;
				Vector3 l2end = edgeLine2.line.endPt;

				bool isClose = false;

				Vector3? pt = GetJunctionPoint(l1start, l2start, out isClose) ??
					GetJunctionPoint(l1start, l2end, out isClose) ??
					GetJunctionPoint(l1end, l2start, out isClose) ??
					GetJunctionPoint(l1end, l2end, out isClose);

				if (isClose)
				{
					NodeLineJunction RefJunction = null;
					// The first node within JUNCTION_THRESHOLD is reused, so separate edge pairs
					// meeting at the same spot share one junction.
					foreach (NodeLineJunction junction in nodes)
					{
						if (Vector3.Distance(junction.position, pt.Value) < JUNCTION_THRESHOLD)
						{
							RefJunction = junction;
							break;
						}
					}

					if (RefJunction == null)
					{
						RefJunction = new NodeLineJunction();
						RefJunction.position = pt.Value;
						nodes.Add(RefJunction);
					}

					RefJunction.AddLines(edges[i], edges[j]);
				}
			}
		}
	}

	/// <summary>
	/// Intersects the cutter's ray with each edge's ray. A hit is kept only when Utils.Ratio places
	/// it between 0 and 1 on both the edge and the cutter, and the edge's ratio is stored for
	/// splitting. A null argument checks every edge.
	/// </summary>
	private System.Collections.Generic.List<EdgeSplitData> GetCollidingLine(System.Collections.Generic.List<EdgeXZLine> edgesToCheck = null)
	{
		System.Collections.Generic.List<EdgeSplitData> splitEdges = new System.Collections.Generic.List<EdgeSplitData>();

		Vector3 cutterDir = (edgeCutter.endPt - edgeCutter.startPt).normalized;
		edgesToCheck = edgesToCheck ?? edges;
		foreach (EdgeXZLine edge in edgesToCheck)
		{
			Vector2 hitPt;
			if (Utils.IsectRays(out hitPt, Utils.To2D(edgeCutter.startPt), Utils.To2D(cutterDir), Utils.To2D(edge.line.startPt), Utils.To2D(edge.GetDirection()), 0.001f))
			{
				Vector3 hit3D = Utils.To3D(hitPt, 0f);
				float cutRatio = Utils.Ratio(hit3D, edgeCutter.startPt, edgeCutter.endPt);
				float edgeCutRatio = Utils.Ratio(hit3D, edge.line.startPt, edge.line.endPt);

				if (edgeCutRatio >= 0f && edgeCutRatio <= 1f)
				{
					if (cutRatio >= 0f && cutRatio <= 1f)
					{
						EdgeSplitData splitData = new EdgeSplitData();
						splitData.edge = edge;
						splitData.ratio = edgeCutRatio;
						splitEdges.Add(splitData);
					}
				}
			}
		}

		return splitEdges;
	}

	private static Vector3 LineIntersectionPoint(LineBase line1, LineBase line2)
	{
		return Utils.To3D(LineIntersectionPoint(Utils.To2D(line1.startPt),
			Utils.To2D(line1.endPt),
			Utils.To2D(line2.startPt),
			Utils.To2D(line2.endPt)), 0f);
	}

	/// <summary>
	/// Writes each line as Ax + By = C and solves with Cramer's rule, treating both as infinite
	/// lines. For (0,0)–(2,2) and (0,2)–(2,0), delta is −8 and the result is (1,1). A delta of
	/// exactly zero throws.
	/// </summary>
	private static Vector2 LineIntersectionPoint(Vector2 ps1, Vector2 pe1, Vector2 ps2, Vector2 pe2)
	{
		// Get A,B,C of first line - points : ps1 to pe1
		float A1 = pe1.y - ps1.y;
		float B1 = ps1.x - pe1.x;
		float C1 = A1 * ps1.x + B1 * ps1.y;

		// Get A,B,C of second line - points : ps2 to pe2
		float A2 = pe2.y - ps2.y;
		float B2 = ps2.x - pe2.x;
		float C2 = A2 * ps2.x + B2 * ps2.y;

		// Get delta and check if the lines are parallel
		float delta = A1 * B2 - A2 * B1;
		if (delta == 0)
			throw new System.Exception("Lines are parallel");

		// now return the Vector2 intersection point
		return new Vector2(
			(B2 * C1 - B1 * C2) / delta,
			(A1 * C2 - A2 * C1) / delta
		);
	}

	/// <summary>
	/// Picks, for each wall's two long sides, the end nearer the junction. Since sides 0 and 2 run
	/// in opposite directions, those ends normally differ; when wall2's are the same, no match is
	/// made.
	/// </summary>
	private bool FindMatchingWallLineSide(out Vector3 pt1, out Vector3 pt2, WallLine wall1, WallLine wall2, NodeLineJunction junction)
	{
		LineBase w1Side = wall1.lineSide[WallLine.FIRST];
		LineBase w1Side2 = wall1.lineSide[WallLine.OPPOSITE];
		LineBase w2Side = wall2.lineSide[WallLine.FIRST];
		LineBase w2Side2 = wall2.lineSide[WallLine.OPPOSITE];

		pt1 = Vector3.zero;
		pt2 = Vector3.zero;

		// sort line to find which side of the line closest to junction
		WhichEnd endOfW1Side = NodeLineJunction.GetClosestEndWithJunction(junction, w1Side);
		WhichEnd endOfW1OppSide = NodeLineJunction.GetClosestEndWithJunction(junction, w1Side2);
		WhichEnd endOfW2Side = NodeLineJunction.GetClosestEndWithJunction(junction, w2Side);
		WhichEnd endOfW2OppSide = NodeLineJunction.GetClosestEndWithJunction(junction, w2Side2);

		if (endOfW2Side == endOfW2OppSide)
		{
			return false;
		}

		Vector3 w1SideJoinPt = w1Side.GetPoint(endOfW1Side);
		Vector3 w1SideJoinDir = w1Side.GetDirection(endOfW1Side);

		Vector3 w1OppSideJoinPt = w1Side2.GetPoint(endOfW1OppSide);
		Vector3 w1OppSideJoinDir = w1Side2.GetDirection(endOfW1OppSide);

		// Walls in one line have parallel sides, which meet where wall1's sides end.
		if (Mathf.Abs(Vector3.Dot(wall1.edge.GetDirection(), wall2.edge.GetDirection())) > 0.9999f)
		{
			pt1 = w1SideJoinPt;
			pt2 = w1OppSideJoinPt;
			return true;
		}

		// When side 0 of each wall ends at opposite ends near the junction, side 0 meets side 0
		// and side 2 meets side 2. Otherwise each side meets the other wall's opposite side, so
		// the crossing points fall on the same outline.
		if (endOfW1Side != endOfW2Side)
		{
			Debug.Log(string.Format("{0}/{1}: {2}/{3}", wall1.edge.name, wall2.edge.name, endOfW1Side, endOfW2Side));
			pt1 = LineIntersectionPoint(w1Side, w2Side);
			pt2 = LineIntersectionPoint(w1Side2, w2Side2);
			return true;
		}
		else if (endOfW1Side != endOfW2OppSide)
		{
			Debug.Log(string.Format("{0}/{1}: {2}/{3}", wall1.edge.name, wall2.edge.name, endOfW1Side, endOfW2OppSide));
			pt1 = LineIntersectionPoint(w1Side, w2Side2);
			pt2 = LineIntersectionPoint(w1Side2, w2Side);
			return true;
		}

		return false;
	}

	/// <summary>
	/// A junction with two edges joins them directly and logs an error if that fails. Other
	/// junctions sort their edges by angle and join each edge with the next one around.
	/// </summary>
	private void FindWallSideJoints()
	{
		wallSideJoints.Clear();
		int count = nodes.Count;

		for (int i = 0; i < count; ++i)
		{
			NodeLineJunction junction = nodes[i];

			Vector3 pt0, pt1;
			if (junction.edges.Count == 2)
			{
				if (FindMatchingWallLineSide(out pt0, out pt1, WallLine.Create(junction.edges[0]), WallLine.Create(junction.edges[1]), junction))
				{
					wallSideJoints.Add(pt0);
					wallSideJoints.Add(pt1);
				}
				else
				{
					Debug.LogError("WallSide can't be joined together");
				}
			}
			else
			{
				System.Collections.Generic.List<EdgeXZLine> myEdges = junction.edges;
				// This sort reorders the junction's own edges list, not a copy.
				myEdges.Sort((e1, e2) =>
				{
					float x1 = NodeLineJunction.GetAngle(junction, e1);
					float x2 = NodeLineJunction.GetAngle(junction, e2);
					return x1.CompareTo(x2);
				});

				string str = "";
				foreach (EdgeXZLine e in myEdges)
				{
					str += "-" + NodeLineJunction.GetAngle(junction, e).ToString();
				}

				Debug.Log("Check Junction Comparison: " + str);

				int len = myEdges.Count;
				for (int edgeCnt = 0; edgeCnt < len; ++edgeCnt)
				{
					int j = edgeCnt + 1;
					// The last edge wraps to the first: three edges give the pairs (0,1), (1,2)
					// and (2,0).
					j %= len;

					if (FindMatchingWallLineSide(out pt0, out pt1, WallLine.Create(myEdges[edgeCnt]), WallLine.Create(myEdges[j]), junction))
					{
						wallSideJoints.Add(pt0);
						wallSideJoints.Add(pt1);
						Debug.Log("Matching Lines at: " + (myEdges[edgeCnt].name + " - " + myEdges[j].name));
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs at least two crossings. Each crossed edge is split at its hit, and its split point is
	/// joined to the next crossing's point by a new edge, so n crossings give n−1 connectors. The
	/// connectors follow the order of the edges list. The original edge is unlinked and replaced by
	/// its halves, then the graph is rebuilt.
	/// </summary>
	private void SliceThrough()
	{
		System.Collections.Generic.List<EdgeSplitData> splitEdges = GetCollidingLine();

		if (splitEdges.Count < 2)
		{
			#region <CheckSplit>
			Debug.LogError("Invalid Split Count: " + splitEdges.Count + "Split Must Always be 2");
			#endregion
			return;
		}

		int splitCount = splitEdges.Count;

		for (int i = 0; i < splitCount; ++i)
		{
			EdgeSplitData sData = splitEdges[i];

			Debug.Log("SPLITTING: " + sData.edge.name);

			EdgeXZLine splitA, splitB;
			EdgeXZLine.SplitLine(sData.edge, out splitA, out splitB, sData.ratio);

			if (i + 1 < splitCount)
			{
				Vector3 ptA = sData.edge.line.GetPoint(sData.ratio);
				EdgeSplitData nextSData = splitEdges[i + 1];
				Vector3 ptB = nextSData.edge.line.GetPoint(nextSData.ratio);
				CreateEdge(ptA, ptB, sData.edge.name + "_" + nextSData.edge.name);
			}

			sData.edge.RemoveFromJunctions();
			edges.Remove(sData.edge);
			edges.Add(splitA);
			edges.Add(splitB);
		}

		GenerateGraphData();

	}

	/// <summary>
	/// Each junction is tested as a circle of radius 0.1.
	/// </summary>
	private System.Collections.Generic.List<NodeLineJunction> GetHitJunction(Vector3 start, Vector3 end)
	{
		System.Collections.Generic.List<NodeLineJunction> hitJunctions = new System.Collections.Generic.List<NodeLineJunction>();
		Debug.Log("Snap Through");
		Vector3 rayStart = start;
		Vector3 rayDir = (end - start).normalized;
		Debug.DrawRay(rayStart, rayDir, Color.black, 3.0f, false);
		for (int i = 0; i < nodes.Count; i++)
		{
			NodeLineJunction compare1 = nodes[i];

			Vector3 p1, p2;
			// A junction counts as hit when the circle test reports at least one intersection; the
			// intersection points themselves are not used.
			if (Utils.CircleIsectLine(out p1, out p2, compare1.position, 0.1f, rayStart, rayDir) > 0)
			{
				Debug.Log("Hit Junction: " + compare1.position);
				hitJunctions.Add(compare1);
			}
		}

		return hitJunctions;
	}

	/// <summary>
	/// A straight two-edge junction becomes one merged edge; the junctions are then rebuilt from
	/// the new edge list and the walk starts again, so a run of straight edges merges into one.
	/// </summary>
	private void ResolveDegenerateJunction()
	{
		for (int i = nodes.Count - 1; i >= 0; --i)
		{
			NodeLineJunction junction = nodes[i];
			if (junction.edges.Count == 2 && junction.IsCollinear())
			{
				string str = "";
				foreach (EdgeXZLine e in junction.edges)
				{
					str += "-" + e.name;
				}

				Debug.Log(string.Format("Degenerate Junction: {0}", str));

				EdgeXZLine merger = EdgeXZLine.MergeLine(junction.edges[0], junction.edges[1]);
				edges.Remove(junction.edges[0]);
				edges.Remove(junction.edges[1]);
				edges.Add(merger);
				GenerateJunctionData();
				// Setting i to the new count restarts the walk from the last node of the rebuilt
				// list after the loop's decrement. The walk ends only when no straight two-edge
				// junction is left.
				i = nodes.Count;
			}
		}

		// This runs even when nothing was merged, so the junction list is always rebuilt from the
		// current edges.
		GenerateJunctionData();
	}

	/// <summary>
	/// Endpoints within 0.001 yield their midpoint and isClose true; otherwise null and false.
	/// </summary>
	private static Vector3? GetJunctionPoint(Vector3 a, Vector3 b, out bool isClose)
	{
		isClose = Utils.AlmostEqual(a, b, 0.001f);
		return !isClose ? null : (Vector3?)Vector3.Lerp(a, b, 0.5f);
	}

	/// <summary>
	/// Only adds the edge; junctions appear on the next GenerateGraphData.
	/// </summary>
	private void CreateEdge(Vector3 start, Vector3 end, string name)
	{
		EdgeXZLine e = EdgeXZLine.Create(start, end, name);
		edges.Add(e);
	}

	void Update()
	{
		edgeCutter.startPt = start.position;
		edgeCutter.endPt = end.position;
	}

	/// <summary>
	/// An edge the cutter crosses and the ratio along that edge where it crosses.
	/// </summary>
	private struct EdgeSplitData
	{
		public EdgeXZLine edge;
		public float ratio;
	}
}
