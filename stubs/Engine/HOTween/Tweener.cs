// Stand-in for HOTween's ABSTweenComponent, Tweener and TweenParms (Holoville.HOTween): a tween of
// one or more properties of a target, its easing, delay and callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public abstract class ABSTweenComponent
	{
		internal bool killed, paused, completed;

		public bool isPaused { get { return paused; } }

		public void Play() { paused = false; }
		public abstract void Complete();
		public void Kill() { killed = true; }
	}

	public class TweenParms
	{
		internal sealed class PropSpec
		{
			public string name;
			public object endValue;
			public bool relative;
			public ABSTweenPlugin plugin;
		}

		internal readonly List<PropSpec> props = new List<PropSpec>();
		internal float delay;
		internal EaseType ease = EaseType.EaseOutQuad;
		internal bool autoKill = true;
		internal TweenDelegate.TweenCallback onComplete, onStepComplete;

		public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }

		/// <summary>
		/// This overload is internal in this stub, unlike HOTween, whose TweenParms.Prop taking an
		/// isRelative flag is public. Outside this assembly, a relative tween can be built only
		/// through HOTween.To with p_isRelative.
		/// </summary>
		internal TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add(new PropSpec { name = p_propName, endValue = p_endVal, relative = p_isRelative });
			return this;
		}

		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin)
		{
			props.Add(new PropSpec { name = p_propName, plugin = p_plugin });
			return this;
		}

		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms AutoKill(bool p_active) { autoKill = p_active; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
		public TweenParms OnStepComplete(TweenDelegate.TweenCallback p_function) { onStepComplete = p_function; return this; }
	}

	public class Tweener : ABSTweenComponent
	{
		sealed class Channel
		{
			public PropertyInfo property;
			public FieldInfo field;
			public Type type;
			public object start, end;
			public PlugVector3Path path;
		}

		internal readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly List<Channel> channels = new List<Channel>();
		float elapsed;
		bool started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		bool TargetGone { get { return target == null || (target is UnityEngine.Object && (UnityEngine.Object)target == null); } }

		void Begin()
		{
			started = true;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (TweenParms.PropSpec spec in parms.props)
			{
				Channel c = new Channel();
				c.property = target.GetType().GetProperty(spec.name, flags);
				if (c.property == null) c.field = target.GetType().GetField(spec.name, flags);
				if (c.property == null && c.field == null)
				{
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property " + spec.name);
					continue;
				}
				c.type = c.property != null ? c.property.PropertyType : c.field.FieldType;
				c.start = Get(c);
				c.path = spec.plugin as PlugVector3Path;
				if (c.path == null)
				{
					c.end = Convert(spec.endValue, c.type);
					if (spec.relative) c.end = Mix(c.type, c.start, c.end, 1f, true);
				}
				channels.Add(c);
			}
		}

		object Get(Channel c) { return c.property != null ? c.property.GetValue(target) : c.field.GetValue(target); }

		void Set(Channel c, object value)
		{
			if (c.property != null) c.property.SetValue(target, value);
			else c.field.SetValue(target, value);
		}

		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is IConvertible && (type.IsPrimitive)) return System.Convert.ChangeType(value, type);
			if (type == typeof(Vector3) && value is Vector2) return (Vector3)(Vector2)value;
			if (type == typeof(Vector2) && value is Vector3) return (Vector2)(Vector3)value;
			return value;
		}

		// start + (end - start) * t; with add, start + end.
		static object Mix(Type type, object a, object b, float t, bool add)
		{
			if (type == typeof(float)) { float x = (float)a, y = (float)b; return add ? x + y : x + (y - x) * t; }
			if (type == typeof(int)) { int x = (int)a, y = (int)b; return add ? x + y : (int)Math.Round(x + (y - x) * t); }
			if (type == typeof(Vector3)) { Vector3 x = (Vector3)a, y = (Vector3)b; return add ? x + y : x + (y - x) * t; }
			if (type == typeof(Vector2)) { Vector2 x = (Vector2)a, y = (Vector2)b; return add ? x + y : x + (y - x) * t; }
			if (type == typeof(Color))
			{
				Color x = (Color)a, y = (Color)b;
				return add ? new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a) : Color.Lerp(x, y, t);
			}
			if (type == typeof(Quaternion)) { Quaternion x = (Quaternion)a, y = (Quaternion)b; return add ? x * y : Quaternion.Lerp(x, y, t); }
			return t >= 1f ? b : a;
		}

		void Apply(float t)
		{
			foreach (Channel c in channels)
			{
				if (c.path != null) Set(c, c.path.At(t));
				else if (c.end != null) Set(c, Mix(c.type, c.start, c.end, t, false));
			}
		}

		internal void Advance(float dt)
		{
			if (killed || paused || completed) return;
			if (TargetGone) { killed = true; return; }
			elapsed += dt;
			if (elapsed < parms.delay) return;
			try
			{
				if (!started) Begin();
				float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - parms.delay) / duration);
				Apply(Ease(parms.ease, t));
				if (t >= 1f) Finish();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				killed = true;
			}
		}

		void Finish()
		{
			completed = true;
			if (parms.autoKill) killed = true;
			if (parms.onStepComplete != null) parms.onStepComplete();
			if (parms.onComplete != null) parms.onComplete();
		}

		public override void Complete()
		{
			if (killed || completed) return;
			if (TargetGone) { killed = true; return; }
			try
			{
				if (!started) Begin();
				Apply(1f);
				Finish();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				killed = true;
			}
		}

		static float Ease(EaseType ease, float t)
		{
			string name = ease.ToString();
			if (ease == EaseType.Linear) return t;
			Func<float, float> easeIn;
			if (name.EndsWith("Sine")) easeIn = x => 1f - (float)Math.Cos(x * Math.PI / 2);
			else if (name.EndsWith("Circ")) easeIn = x => 1f - (float)Math.Sqrt(1f - x * x);
			else if (name.EndsWith("Expo")) easeIn = x => x == 0f ? 0f : (float)Math.Pow(2, 10 * (x - 1));
			else
			{
				int power = name.EndsWith("Cubic") ? 3 : name.EndsWith("Quart") ? 4 : name.EndsWith("Quint") ? 5 : 2;
				easeIn = x => (float)Math.Pow(x, power);
			}
			if (name.StartsWith("EaseInOut")) return t < 0.5f ? easeIn(t * 2f) / 2f : 1f - easeIn((1f - t) * 2f) / 2f;
			if (name.StartsWith("EaseOut")) return 1f - easeIn(1f - t);
			return easeIn(t);
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
