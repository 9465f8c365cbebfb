/*
 * Splits a polygon into triangles by ear clipping and, in the other direction, merges a set of
 * polygons into outline polygons. The constructors copy the points, let Utils.FixDegeneracies
 * adjust them and hand the adjusted arrays back through ref, so the caller's points match the
 * indices Triangulate returns. Triangulate walks the vertex ring; Snip tests each candidate ear
 * and InsideTriangle decides whether another vertex blocks it. Untriangulate is static and uses
 * only its argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class Triangulator {

   /// <summary>
   /// A half-edge in a closed loop. end is read from next, so it is valid only once next is set.
   /// otherWay links the same segment running the opposite way, and done marks edges already
   /// traced.
   /// </summary>
   public class Edge {
        public Vector3 start;
        public Vector3 end { get { return next.start; } }
        public Edge otherWay;
        public Edge next;
        public Edge prev;
        public bool done;
        public string desc(List<Edge> edges) {
            return edges.IndexOf(this) + " " 
                + start.ToString( "f3" ) + "-" + end.ToString( "f3" );
        }
    }

    const float defaultEps = 0.001f;

    float eps = defaultEps;
    List<Vector2> mPoints = new List<Vector2>();

	public int[] mMapNewToOld;

	public Triangulator( ref Vector2[] pts, float customEps = defaultEps ) {

		eps = customEps;
        mPoints = new List<Vector2>( pts );
        List<Vector3> v3Points = null;

		mMapNewToOld = Utils.FixDegeneracies( ref mPoints, ref v3Points, eps );
        pts = mPoints.ToArray();

	}

	public Triangulator( ref Vector2[] pts, ref Vector3[] pts3D, float customEps = defaultEps ) {

		eps = customEps;
        mPoints = new List<Vector2>( pts );

        List<Vector3> v3Points = null;
		if( pts3D != null ) {
			v3Points = new List<Vector3>( pts3D );
		}

		mMapNewToOld = Utils.FixDegeneracies( ref mPoints, ref v3Points, eps );
		pts = mPoints.ToArray();
		if( v3Points != null ) {
			pts3D = v3Points.ToArray();
		}

	}

    public int[] Triangulate() {

        int n = mPoints.Count;
		bool log = CameraController.self.logTriangulation != ApexDebugLevel.Off && 
			n >= CameraController.self.minPolygonSizeToLogTriangulation;

		if( log ) Utils.LogPolygon( mPoints.ToArray(), "Triangulate", "f4" );
        
		List<int> triangles = new List<int>();

        if( n < 3 )
            return triangles.ToArray();

        int[] V = new int[n];
        // Area is positive for counter-clockwise order, so V is reversed for other input and the
        // ear tests always see counter-clockwise order. The triangle indices refer to mPoints.
        if ( 0.0f < Area() ) {
            for ( int v = 0; v < n; v++ ) 
                V[v] = v;
        } else {
            for ( int v = 0; v < n; v++ ) 
                V[v] = ( n - 1 ) - v;
        }


        int nv = n;
        // This is a failure budget. Each rejected ear spends one, and each clipped ear resets it
        // to 2 × the remaining vertices. Running out ends the loop, which then returns the
        // triangles found so far.
        int count = 2 * nv;   

        int triIndex = 0;

        int m = nv - 1;
        while ( nv > 2 ) {

            if ( ( count-- ) <= 0 ) {
                break;
            }

            // u, m and w are three consecutive ring slots, wrapping past nv. With nv = 4 and m
            // starting at 3, the first try is u = 3, m = 0, w = 1.
            int u = m;
            if ( nv <= u ) u = 0;
            m = u + 1;
            if ( nv <= m ) m = 0;
            int w = m + 1;
            if ( nv <= w ) 
                w = 0;

            if ( Snip( u, m, w, nv, ref V ) ) {
                int iu, im, iw;
                iu = V[u]; im = V[m]; iw = V[w];

                triangles.Add( iu );
                triangles.Add( im );
                triangles.Add( iw );

                triIndex++;

                int s,t;
                // Removes the ear tip V[m] by shifting later slots down one, so the next pass
                // starts at the vertex that followed the tip.
                for ( s = m + 1, t = m; t < nv - 1; s++, t++ ) 
                    V[t] = V[s];

                nv--;
                count = 2 * nv;
            }
        }

        if(log) {
            Utils.Log( " " + (triangles.Count/3) + " Triangles:" );
            for( int k=0; k < triangles.Count; k += 3 ) {
                Utils.Log( " " + k + ": " + triangles[k] + ", " + triangles[k+1] + ", " + triangles[k+2] );
            }
        }

        return triangles.ToArray();
    }


    float Area() {
        int n = mPoints.Count;
        float A = 0;
        // Shoelace sum over edges p→q, starting with the closing edge (n-1)→0. The unit square
        // (0,0),(1,0),(1,1),(0,1) gives 1.
        for ( int p = (n-1), q = 0; q < n; p = q++ ) {
            Vector2 pval = mPoints[p];
            Vector2 qval = mPoints[q];
            A += pval.x*qval.y - qval.x*pval.y;
        }
        return ( A*0.5f );
    }


    bool Snip( int u, int v, int w, int n, ref int[] V ) {
		
		bool log = CameraController.self.logTriangulation == ApexDebugLevel.Full && mPoints.Count >= CameraController.self.minPolygonSizeToLogTriangulation; 

        int p;
        Vector2 A = mPoints[V[u]];
        Vector2 B = mPoints[V[v]];
        Vector2 C = mPoints[V[w]];

		if( Utils.AlmostColinear( A, B, C, eps ) ) {
			if(log) Utils.Log( " Snip " + V[u] + ", " + V[v] + ", " + V[w] + ": failed AlmostColinear" );
			return false;

		}

        // Cross product of AB and AC. A zero or negative value is a reflex or flat corner in
        // counter-clockwise order, so it can't be an ear.
        if ( ( ( B.x - A.x )*( C.y - A.y ) - ( B.y - A.y )*( C.x - A.x ) ) < Mathf.Epsilon ) {
            if(log) Utils.Log( " Snip " + V[u] + ", " + V[v] + ", " + V[w] + ": failed < eps" );
            return false;
        }


        for ( p = 0; p < n; p++ ) {
            if ( p == u || p == v || p == w ) 
                continue;
            Vector2 P = mPoints[V[p]];
            if ( InsideTriangle( A, B, C, P, mPoints[V[Utils.IncMod(p, n)]], mPoints[V[Utils.DecMod(p, n)]] ) ) {
                if(log) Utils.Log( " Snip " + V[u] + ", " + V[v] + ", " + V[w] + ": failed InsideTriangle p " + V[p] + ", p2 " + Utils.IncMod(p, n))
;                return false;
            }
        }
        if(log) Utils.Log( " Snip " + V[u] + ", " + V[v] + ", " + V[w] + ": success" );
        return true;
    }


    Vector2 RoughlyNormalise( Vector2 vec ) {
        // Divides by |x| + |y|, so (3, -1) becomes (0.75, -0.25). Lengths land between about 0.71
        // and 1, which is close enough for eps comparisons without a square root.
        return vec/(Mathf.Abs(vec.x) + Mathf.Abs(vec.y) );
    }


    bool InsideTriangle( Vector2 A, Vector2 B, Vector2 C, Vector2 P, Vector2 nextP, Vector2 prevP ) {

        // Each dot product is P's roughly scaled signed distance from one triangle edge: this one
        // from line C–A, the next from A–B and the last from B–C. A value below -eps on any edge
        // puts P outside.
        Vector2 outAB = RoughlyNormalise( Utils.CounterClock90( A-C ) );
        float dotAB = Vector2.Dot( P-C, outAB );
        if( dotAB < -eps ) {
            return false;
        }

        Vector2 outBC = RoughlyNormalise( Utils.CounterClock90( B-A ) );
        float dotBC = Vector2.Dot( P-A, outBC );
        if( dotBC < -eps ) {
            return false;
        }

        Vector2 outCA = RoughlyNormalise( Utils.CounterClock90( C-B ) );
        float dotCA = Vector2.Dot( P-B, outCA );
        if( dotCA < -eps ) {
            return false;
        }

        // Being clearly inside relative to A–B and B–C blocks the ear, even if P lies on C–A.
        if( dotBC > eps && dotCA > eps)
            return true;

        // P lies within eps of A–B (or, below, B–C). If both neighbours stay on or outside that
        // edge, or also outside C–A when P touches it, P's edges don't enter the triangle and P
        // doesn't block.
        if( dotBC <= eps ) {
            if( Vector2.Dot( nextP-A, outBC ) <= eps && Vector2.Dot( prevP-A, outBC ) <= eps ||
                dotAB <= eps && Vector2.Dot( nextP-A, outAB ) <= eps && Vector2.Dot( prevP-A, outAB ) <= eps )
                return false;
        } 
        if( dotCA <= eps ) {
            if( Vector2.Dot( nextP-C, outCA ) <= eps && Vector2.Dot( prevP-C, outCA ) <= eps ||
                dotAB <= eps && Vector2.Dot( nextP-C, outAB ) <= eps && Vector2.Dot( prevP-C, outAB ) <= eps )
                return false;
        }
        return true;
    }
    
    public static List< List<Vector3>> Untriangulate( List< List<Vector3>> polygons ) {

        // Each polygon becomes a closed loop of Edge objects. Near-equal consecutive points make
        // no edge, and loops with fewer than 3 edges are removed again.
        List<Edge> edges = new List<Edge>();

		for(int p=0; p<polygons.Count; p++ ) {

            List<Vector3> poly = polygons[p];
			
			int polyStart = edges.Count;

            Edge first = null;
			Edge prev = null;

			for( int i=0; i<poly.Count; i++ ) {
				int j = Utils.IncMod( i, poly.Count );
				if( !Utils.AlmostEqual( poly[i], poly[j], defaultEps ) ){
					Edge e = new Edge();
					e.start = poly[i];
					e.done = false;
					e.otherWay = null;
					e.prev = prev;
					e.next = null;
					if( first == null )
						first = e;
					else
						prev.next = e;
					edges.Add(e);
					prev = e;
				}
			}

			if( first != null ) {

                if (edges.Count - polyStart < 3) {
                    for (int i = edges.Count - 1; i >= polyStart; i--) {
                        edges.RemoveAt(i);
					}
                }
                else {
                    prev.next = first;
                    first.prev = prev;

                    Edge cur = first;

                    do {
                        // Pairs cur with the first edge that runs the opposite way and has no
                        // partner yet, searching every edge built so far, including those of
                        // earlier polygons.
                        for (int i = 0; i < edges.Count; i++) {
                            Edge opposite = edges[i];
                            if (Utils.AlmostEqual(opposite.start, cur.end, defaultEps) &&
                                Utils.AlmostEqual(opposite.end, cur.start, defaultEps) &&
                                opposite.otherWay == null) {
                                cur.otherWay = opposite;
                                opposite.otherWay = cur;
                                break;
                            }
                        }

                        cur = cur.next;
                    } while (cur != first);
                }
			}
		}

		// Unpaired edges form the outlines. After each edge the walk steps to next, and while that
		// edge is paired it crosses to its partner, turning around the shared vertex. Two
		// triangles sharing a→b and b→a thus yield one quad.
		List< List<Vector3>> polygons2 = new List< List<Vector3>>();

		for (int i = 0; i < edges.Count; i++) {
            Edge edge = edges[i];
            if (!edge.done && edge.otherWay == null) {

                List<Vector3> outerVs = new List<Vector3>();

                Edge first = edge;
                do {
                    // Meeting a traced edge before getting back to first means the walk can't
                    // close, so the gathered vertices are dropped.
                    if (edge.done) {
                        Utils.LogError("Untriangulate: edge already done");
                        outerVs.Clear();
						break;
                    }
					
                    outerVs.Add(edge.start);
                    edge.done = true;

                    Edge edgeStart = edge;
                    do {
                        edge = edge.next;
                        if (edge.otherWay == null) break;
                        edge = edge.otherWay;
                    } while (edge != edgeStart);

                } while (edge != first);

                if (outerVs.Count >= 3)
                    polygons2.Add(outerVs);
            }
        }

        return polygons2;
	}

}
