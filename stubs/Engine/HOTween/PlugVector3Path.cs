// Stand-in for HOTween's path plug-in (Holoville.HOTween.Plugins): a Vector3 property follows the
// given points, straight from point to point (Linear) or along a smooth curve through them (Curved).
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin { }
}

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path : Holoville.HOTween.Plugins.Core.ABSTweenPlugin
	{
		readonly Vector3[] points;
		readonly PathType pathType;

		public PlugVector3Path(Vector3[] p_path, PathType p_type)
		{
			points = p_path ?? new Vector3[0];
			pathType = p_type;
		}

		// The point at fraction t of the path's length.
		internal Vector3 At(float t)
		{
			if (points.Length == 0) return Vector3.zero;
			if (points.Length == 1 || t <= 0f) return points[0];
			if (t >= 1f) return points[points.Length - 1];
			float total = 0f;
			for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
			float want = t * total;
			for (int i = 1; i < points.Length; i++)
			{
				float len = Vector3.Distance(points[i - 1], points[i]);
				if (want > len && i < points.Length - 1) { want -= len; continue; }
				float u = len <= 0f ? 1f : Math.Min(1f, want / len);
				if (pathType == PathType.Linear) return Vector3.Lerp(points[i - 1], points[i], u);
				Vector3 p0 = points[Math.Max(0, i - 2)], p1 = points[i - 1], p2 = points[i], p3 = points[Math.Min(points.Length - 1, i + 1)];
				return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
			}
			return points[points.Length - 1];
		}
	}
}
