// Stand-in for UnityEngine.Renderer, LineRenderer, Camera, ParticleSystem and Animator (Unity 4.x):
// nothing is drawn or animated; they keep simple state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		/// <summary>
		/// Here sharedMaterial is the very object material returns; in Unity, reading material
		/// gives the renderer its own copy, so edits through it no longer reach sharedMaterial.
		/// </summary>
		public Material sharedMaterial { get { return material; } }
		public Material[] materials { get { return new Material[] { material }; } }
	}

	public sealed class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();

		public void SetVertexCount(int count)
		{
			while (points.Count < count) points.Add(Vector3.zero);
			if (points.Count > count) points.RemoveRange(count, points.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Count) points[index] = position; }
	}

	public sealed class Camera : Behaviour
	{
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
		public int cullingMask { get; set; } = -1;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;

		/// <summary>
		/// Any active camera counts here, whatever its tag or enabled state; Unity's Camera.main is
		/// the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Scene.FindObjects(typeof(Camera))) return (Camera)o;
				return null;
			}
		}

		// An orthographic view of one world unit per pixel, centred on the camera; the ray starts on
		// the near plane.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 local = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, nearClipPlane);
			return new Ray(transform.TransformPoint(local), transform.rotation * new Vector3(0f, 0f, 1f));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			return new Vector3(local.x + Screen.width / 2f, local.y + Screen.height / 2f, local.z);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public float playbackSpeed { get; set; } = 1f;
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, int> integers = new Dictionary<string, int>();

		public float speed { get; set; } = 1f;
		public void Play(string stateName) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void SetInteger(string name, int value) { integers[name] = value; }
		public int GetInteger(string name) { int v; return integers.TryGetValue(name, out v) ? v : 0; }
	}
}
