// Stand-in for HOTween (Holoville.HOTween): tweens that animate a named property or field of their
// target by reflection over scaled time, advanced once a frame by EngineRuntime.Step, with their
// OnStepComplete and OnComplete callbacks. A tween whose target was destroyed is killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic, EaseInQuart, EaseOutQuart, EaseInOutQuart,
		EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc
	}

	public enum PathType { Linear, Curved }

	public class HOTween : MonoBehaviour
	{
		static readonly List<Tweener> tweens = new List<Tweener>();

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener t = new Tweener(p_target, p_duration, p_parms);
			tweens.Add(t);
			return t;
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative, EaseType p_easeType, float p_delay)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal, p_isRelative).Ease(p_easeType).Delay(p_delay));
		}

		public static List<Tweener> GetTweenersByTarget(object p_target, bool p_includeNestedTweens)
		{
			return tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, p_target));
		}

		public static int Complete(object p_target)
		{
			List<Tweener> list = GetTweenersByTarget(p_target, true);
			foreach (Tweener t in list) t.Complete();
			return list.Count;
		}

		public static int Kill(object p_target)
		{
			List<Tweener> list = GetTweenersByTarget(p_target, true);
			foreach (Tweener t in list) t.Kill();
			return list.Count;
		}

		internal static void Advance(float deltaTime)
		{
			foreach (Tweener t in tweens.ToArray()) t.Advance(deltaTime);
			tweens.RemoveAll(t => t.killed);
		}

		internal static void Reset() { tweens.Clear(); }
	}
}
