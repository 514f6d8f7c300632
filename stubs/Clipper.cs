// Stands in for Clipper 6 (namespace ClipperLib) as PolygonClipManager calls it: a thin layer that
// hands the paths to Clipper2's Clipper64 and writes its solution back.
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace ClipperLib
{
	public enum PolyType { ptSubject, ptClip }
	public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
	public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

	public struct IntPoint
	{
		public long X, Y;
		public IntPoint(long x, long y) { X = x; Y = y; }
		public IntPoint(double x, double y) { X = (long)x; Y = (long)y; }
	}

	public class Clipper
	{
		readonly Paths64 subjects = new Paths64();
		readonly Paths64 clips = new Paths64();

		public Clipper(int initOptions = 0) { }

		static Path64 ToPath(List<IntPoint> path) { return new Path64(path.Select(p => new Point64(p.X, p.Y))); }

		/// <summary>
		/// closed is ignored here, so every path is clipped as a polygon; Clipper 6 clips a subject
		/// added with closed false as an open line.
		/// </summary>
		public bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
		{
			(polyType == PolyType.ptSubject ? subjects : clips).Add(ToPath(path));
			return true;
		}

		public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
		{
			paths.ForEach(path => AddPath(path, polyType, closed));
			return true;
		}

		public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType fillType)
		{
			Clipper64 clipper = new Clipper64();
			clipper.AddSubject(subjects);
			clipper.AddClip(clips);
			Paths64 result = new Paths64();
			bool done = clipper.Execute((Clipper2Lib.ClipType)((int)clipType + 1), (FillRule)(int)fillType, result);
			solution.Clear();
			solution.AddRange(result.Select(path => path.Select(p => new IntPoint(p.X, p.Y)).ToList()));
			return done;
		}

		public void Clear()
		{
			subjects.Clear();
			clips.Clear();
		}
	}
}
