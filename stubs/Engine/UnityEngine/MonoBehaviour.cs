// Stand-in for UnityEngine.MonoBehaviour (Unity 4.x): coroutines and Invoke by name; the engine
// sends its messages (Awake, Start, Update...) by name.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (destroyed || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		public void Invoke(string methodName, float time) { Messages.AddInvoke(this, methodName, time, 0f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Messages.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { Messages.CancelInvokes(this); }

	}
}
