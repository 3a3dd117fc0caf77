// Stand-in for UnityEngine.Rect, Bounds, Ray, Plane, RaycastHit and Physics (Unity 4.x). There is no
// physics scene here: Physics.RaycastAll hits what lies under the pointer.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }

		internal float xMin { get { return x; } }
		public float yMin { get { return y; } }
		internal float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
		public bool Contains(Vector3 point) { return Contains((Vector2)point); }
	}

	public struct Bounds
	{
		public Vector3 center, extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			float m = inNormal.magnitude;
			normal = m == 0f ? inNormal : inNormal / m;
			distance = -Vector3.Dot(normal, inPoint);
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float d = Vector3.Dot(ray.direction, normal);
			float n = -Vector3.Dot(ray.origin, normal) - distance;
			if (Math.Abs(d) < 1e-6f) { enter = 0f; return false; }
			enter = n / d;
			return enter > 0f;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		// The blank scenes lay nothing out: the pointer's ray hits the enabled colliders of the
		// object under the pointer (UICamera.hoveredObject), as NGUI's camera finds it.
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layermask)
		{
			GameObject over = UICamera.hoveredObject;
			if (over == null || !over.activeInHierarchy) return new RaycastHit[0];
			return Array.ConvertAll(Array.FindAll(over.GetComponents<Collider>(), c => c.enabled), c => new RaycastHit { collider = c, point = ray.origin });
		}
	}
}
