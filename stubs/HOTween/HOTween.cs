// Working replacement for HOTween (Holoville.HOTween): tweens fields and properties of any object over the
// engine clock, from one hidden driver object, with eases, delay, loops and OnComplete callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using StubTweening;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc, EaseInElastic, EaseOutElastic, EaseInOutElastic, EaseInBack, EaseOutBack, EaseInOutBack,
		EaseInBounce, EaseOutBounce, EaseInOutBounce
	}

	public enum LoopType { Restart, Yoyo, Incremental }

	public class TweenEvent
	{
		public readonly object[] parms;
		internal TweenEvent(object[] parms) { this.parms = parms; }
	}

	/// <summary>
	/// This stub carries only property, ease, delay, loop and OnComplete settings. HOTween's
	/// TweenParms also offers settings such as update type, time scale and other callbacks like
	/// OnStart and OnUpdate.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal readonly List<bool> relative = new List<bool>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }
		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			relative.Add(p_isRelative);
			return this;
		}
		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}

	/// <summary>One running tween: its target, members with start and end values, and its clock.</summary>
	public class Tweener
	{
		class Member { public Func<object> get; public Action<object> set; public object start, end, value; public bool relative; }

		internal readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly Func<float, float> ease;
		readonly List<Member> members = new List<Member>();
		float elapsed;
		bool started;
		internal bool paused, killed;

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			ease = Easing.Get(parms.ease.ToString());
			for (int i = 0; i < parms.props.Count; i++)
			{
				Member m = Bind(parms.props[i].Key, parms.props[i].Value);
				if (m == null) { Debug.LogWarning("HOTween: " + target + " has no tweenable member " + parms.props[i].Key); continue; }
				m.relative = parms.relative[i];
				members.Add(m);
				if (!isFrom) continue;
				m.end = m.get();
				m.start = m.relative ? Easing.Add(m.end, m.value) : m.value;
				m.set(m.start);
			}
			started = isFrom;
		}

		Member Bind(string name, object value)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = target.GetType().GetProperty(name, all);
			FieldInfo f = p == null ? target.GetType().GetField(name, all) : null;
			if (p == null && f == null || p != null && (!p.CanRead || !p.CanWrite)) return null;
			Type type = p != null ? p.PropertyType : f.FieldType;
			var m = new Member { value = Easing.As(value, type) };
			m.get = () => p != null ? p.GetValue(target, null) : f.GetValue(target);
			m.set = v => { if (p != null) p.SetValue(target, v, null); else f.SetValue(target, v); };
			// A Quaternion member is tweened here only when its end value is a Vector3 of Euler
			// angles, and any other end value skips the member with the warning above. HOTween
			// itself also tweens Quaternion members toward Quaternion end values.
			if (type == typeof(Quaternion) && value is Vector3)
			{
				Func<object> getQ = m.get; Action<object> setQ = m.set;
				m.get = () => ((Quaternion)getQ()).eulerAngles;
				m.set = v => setQ(Quaternion.Euler((Vector3)v));
			}
			else if (type == typeof(Quaternion)) return null;
			return m;
		}

		/// <summary>Advances the clock; true once the tween has finished (or its target is gone).</summary>
		internal bool Step(float dt)
		{
			if (killed || target is UnityEngine.Object && (UnityEngine.Object)target == null) return true;
			if (paused) return false;
			elapsed += dt;
			float t = elapsed - parms.delay;
			if (t < 0f) return false;
			if (!started)
			{
				started = true;
				foreach (Member m in members) { m.start = m.get(); m.end = m.relative ? Easing.Add(m.start, m.value) : m.value; }
			}
			int cycle = duration > 0f ? (int)Math.Min(t / duration, int.MaxValue - 1) : int.MaxValue - 1;
			bool finished = parms.loops >= 0 && cycle >= Math.Max(1, parms.loops);
			float local = duration > 0f ? t / duration - cycle : 1f;
			if (finished) { cycle = Math.Max(1, parms.loops) - 1; local = 1f; }
			if (parms.loopType == LoopType.Yoyo && cycle % 2 == 1) local = 1f - local;
			float e = ease(local);
			foreach (Member m in members)
			{
				object v = Easing.Lerp(m.start, m.end, e);
				if (parms.loopType == LoopType.Incremental && cycle > 0) v = Easing.Add(v, Easing.Mix(m.end, cycle, m.start, -cycle));
				m.set(v);
			}
			return finished;
		}

		internal void Complete()
		{
			if (parms.onComplete != null) parms.onComplete();
			if (parms.onCompleteWParms != null) parms.onCompleteWParms(new TweenEvent(parms.onCompleteParms));
		}
	}

	public static class HOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();
		static HOTweenDriver driver;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) { return Add(new Tweener(p_target, p_duration, p_parms, false)); }
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms) { return Add(new Tweener(p_target, p_duration, p_parms, true)); }

		static Tweener Add(Tweener t)
		{
			if (driver == null)
			{
				tweens.Clear();
				var go = new GameObject("HOTween");
				go.hideFlags = HideFlags.HideAndDontSave;
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTweenDriver>();
			}
			tweens.Add(t);
			return t;
		}

		/// <summary>The tweens of that target, or that Tweener itself.</summary>
		static List<Tweener> Of(object p)
		{
			return tweens.FindAll(t => !t.killed && p != null && (ReferenceEquals(t, p) || ReferenceEquals(t.target, p)));
		}

		public static int Kill(object p_target) { var l = Of(p_target); foreach (Tweener t in l) t.killed = true; tweens.RemoveAll(t => t.killed); return l.Count; }
		public static int Pause(object p_target) { var l = Of(p_target); foreach (Tweener t in l) t.paused = true; return l.Count; }
		public static int Play(object p_target) { var l = Of(p_target); foreach (Tweener t in l) t.paused = false; return l.Count; }
		public static bool IsTweening(object p_target) { return Of(p_target).Exists(t => !t.paused); }

		internal static void Update(float dt)
		{
			foreach (Tweener t in tweens.ToArray())
			{
				if (t.killed) continue;
				try
				{
					if (!t.Step(dt)) continue;
					bool wasKilled = t.killed;
					t.killed = true;
					tweens.Remove(t);
					if (!wasKilled && !(t.target is UnityEngine.Object && (UnityEngine.Object)t.target == null)) t.Complete();
				}
				catch (Exception e)
				{
					Host.Errors.Add(e);
					Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				}
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	/// <summary>The hidden object whose Update runs every tween once a frame.</summary>
	internal class HOTweenDriver : MonoBehaviour
	{
		void Update() { HOTween.Update(Time.deltaTime); }
	}
}
