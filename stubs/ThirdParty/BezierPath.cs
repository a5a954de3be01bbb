// Plain stand-in of the curve utility BezierPath: a smooth curve through the given points
// (src/MapDrawPath.cs draws it).
using System.Collections.Generic;
using UnityEngine;

public class BezierPath
{
	private const int SamplesPerSpan = 10;

	/// <summary>
	/// Catmull-Rom curve through every point, ends clamped: each span between neighbouring points
	/// gives SamplesPerSpan samples starting at its first point, then the last point closes the
	/// list. Fewer than two points come back as a copy.
	/// </summary>
	public List<Vector3> CreateCurve(List<Vector3> points)
	{
		List<Vector3> curve = new List<Vector3>();
		if (points == null)
		{
			return curve;
		}
		if (points.Count < 2)
		{
			curve.AddRange(points);
			return curve;
		}
		int last = points.Count - 1;
		for (int i = 0; i < last; i++)
		{
			Vector3 p0 = points[i == 0 ? 0 : i - 1];
			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			Vector3 p3 = points[i + 1 == last ? last : i + 2];
			for (int s = 0; s < SamplesPerSpan; s++)
			{
				float t = (float)s / SamplesPerSpan;
				float t2 = t * t;
				float t3 = t2 * t;
				curve.Add(p0 * (0.5f * (-t + 2f * t2 - t3))
					+ p1 * (0.5f * (2f - 5f * t2 + 3f * t3))
					+ p2 * (0.5f * (t + 4f * t2 - 3f * t3))
					+ p3 * (0.5f * (t3 - t2)));
			}
		}
		curve.Add(points[last]);
		return curve;
	}
}
