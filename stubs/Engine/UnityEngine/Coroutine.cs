// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame and
// AsyncOperation (Unity 4.x), with the scheduler that steps the coroutines once a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// This stub always reports done, so a yield on one resumes at the next frame; in Unity,
		/// isDone turns true only when the load ends.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		static bool inEndOfFrame;

		MonoBehaviour owner;
		IEnumerator routine;
		internal bool done;
		int resumeFrame;
		float resumeTime;
		bool endOfFrame;
		object waitFor;

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			running.Add(co);
			co.MoveNext();
			return co;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running)
				if (co.owner == (object)owner) co.done = true;
		}

		void MoveNext()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more) { done = true; return; }
			object y = routine.Current;
			int frame = Time.frameCount;
			resumeFrame = frame + 1;
			resumeTime = 0f;
			endOfFrame = false;
			waitFor = null;
			if (y is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) { endOfFrame = true; if (!inEndOfFrame) resumeFrame = frame; }
			else if (y is WWW || y is Coroutine || y is AsyncOperation) waitFor = y;
		}

		bool Ready()
		{
			if (Time.frameCount < resumeFrame || Time.time < resumeTime) return false;
			if (waitFor is WWW) return ((WWW)waitFor).isDone;
			if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
			if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
			return true;
		}

		internal static void RunAll(bool endOfFramePhase)
		{
			inEndOfFrame = endOfFramePhase;
			try
			{
				foreach (Coroutine co in running.ToArray())
				{
					if (co.done) continue;
					if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
					if (co.endOfFrame == endOfFramePhase && co.Ready()) co.MoveNext();
				}
				running.RemoveAll(c => c.done);
			}
			finally
			{
				inEndOfFrame = false;
			}
		}

		internal static void Reset() { running.Clear(); }
	}
}
