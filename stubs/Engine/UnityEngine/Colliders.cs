// Stand-in for UnityEngine.Collider, BoxCollider and Rigidbody (Unity 4.x): no physics, only state.
// NGUI reaches an object only through an enabled collider (see UICamera.Notify).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}

	public sealed class Rigidbody : Component { }
}
