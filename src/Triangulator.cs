/*
 * Triangulates a simple polygon by ear clipping into index triples. Triangulate uses the sign of
 * Area to order the indices counter-clockwise. It then repeatedly asks Snip whether the corner at
 * v is a convex ear with no other remaining vertex inside it, using InsideTriangle. Each accepted
 * ear is recorded and v is removed from the working list. The list is reversed before return,
 * which flips the triangle winding.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private	List<Vector2> m_points = new List<Vector2>();

	public Triangulator (Vector2[] points) {
		m_points = new List<Vector2>(points);
	}

	public int[] Triangulate() {
		List<int> indices = new List<int>();

		int n = m_points.Count;
		// Fewer than three points yields an empty array.
		if (n < 3)
			return indices.ToArray();

		int[] V = new int[n];
		if (Area () > 0) {
			for (int v = 0; v < n; v++)
				V [v] = v;
		}
		else {
			for(int v = 0; v < n; v++)
				V[v] = (n - 1) - v;
		}

		int nv = n;
		// Attempt budget: after 2*nv failed corners in a row, the polygon is treated as degenerate
		// and only the triangles found so far are returned.
		int count = 2*nv;

		int numberOfTriangles = 0;
		int prev = nv - 1;
		while (nv > 2)
		{
			// If we get stuck and can't find an ear it means that the
			// polygon is messed up and we abort.
			if (count-- <= 0)
				return indices.ToArray();

			int u = prev;
			if (u >= nv) u = 0;
			int v = u + 1;
			if (v >= nv) v = 0;
			prev = v;
			int w = v + 1;
			if (w >= nv) w = 0;

			if (Snip(u, v, w, nv, V))
			{
				int a = V[u];
				int b = V[v];
				int c = V[w];

				indices.Add (a);
				indices.Add (b);
				indices.Add (c);

				++numberOfTriangles;

				// Remove vertex
				int dest = v;
				for (int i = v + 1; i < nv; ++i)
				{
					V[dest] = V[i];
					dest++;
				}
				nv--;

				// Reset the timeout, the triangle was accepted
				count = 2 * nv;
			}
		}

		indices.Reverse();
		return indices.ToArray();
	}

	float Area() {
		int n = m_points.Count;
		float A = 0.0f;
		// Shoelace sum; the unit square (0,0),(1,0),(1,1),(0,1) gives 1, which is positive for
		// counter-clockwise order.
		for(int p = n-1, q = 0; q < n; p = q++)
		{	
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			A += pval.x * qval.y - qval.x * pval.y;
		}
		return (A * 0.5f);
	}

	bool Snip(int u, int v, int w, int n, int[] V) {
		int p;
		Vector2 A = m_points[V[u]];
		Vector2 B = m_points[V[v]];
		Vector2 C = m_points[V[w]];
		// Rejects reflex or collinear corners, since the cross product must exceed Mathf.Epsilon.
		if ( Mathf.Epsilon > (((B.x-A.x)*(C.y-A.y)) - ((B.y-A.y)*(C.x-A.x))) )
			return false;
		for (p = 0; p < n; p ++) {
			if ((p == u) || (p == v) || (p == w))
				continue;
			Vector2 P = m_points[V[p]];
			if (InsideTriangle(A,B,C,P))
				return false;
		}
		return true;
	}

	bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
	{
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;
		ax = C.x - B.x; ay = C.y - B.y;
		bx = A.x - C.x; by = A.y - C.y;
		cx = B.x - A.x; cy = B.y - A.y;
		apx= P.x - A.x; apy= P.y - A.y;
		bpx= P.x - B.x; bpy= P.y - B.y;
		cpx= P.x - C.x; cpy= P.y - C.y;
		aCROSSbp = ax*bpy - ay*bpx;
		cCROSSap = cx*apy - cy*apx;
		bCROSScp = bx*cpy - by*cpx;
		// A point on an edge also counts as inside, so it blocks the ear as well.
		return (aCROSSbp >= 0f) && (bCROSScp >= 0f) && (cCROSSap >= 0f);
	}
		
}
