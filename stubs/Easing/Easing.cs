// Shared working code for the tweening replacements (HOTween, iTween, gkInterpolate): the standard easing
// formulas by name and the interpolation of tweened values (float, int, Vector2/3, Color).
using System;
using UnityEngine;

namespace StubTweening
{
	internal static class Easing
	{
		/// <summary>The ease of that name, in any case: "linear", "spring", "punch" or easeIn/easeOut/easeInOut + Quad, Cubic, Quart, Quint, Sine, Expo, Circ, Back, Elastic, Bounce.</summary>
		public static Func<float, float> Get(string name)
		{
			string n = name.ToLowerInvariant();
			if (n == "spring") return t => 1f - Mathf.Cos(4.5f * Mathf.PI * t) * Mathf.Exp(-6f * t);
			if (n == "punch") return Punch;
			Func<float, float> f = In(n.Replace("easeinout", "").Replace("easein", "").Replace("easeout", ""));
			if (f == null) return t => t;
			if (n.StartsWith("easeinout")) return t => t < 0.5f ? f(2f * t) * 0.5f : 1f - f(2f - 2f * t) * 0.5f;
			if (n.StartsWith("easeout")) return t => 1f - f(1f - t);
			return f;
		}

		static Func<float, float> In(string family)
		{
			switch (family)
			{
				case "quad": return t => t * t;
				case "cubic": return t => t * t * t;
				case "quart": return t => t * t * t * t;
				case "quint": return t => t * t * t * t * t;
				case "sine": return t => 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
				case "expo": return t => t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
				case "circ": return t => 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
				case "back": return t => t * t * (2.70158f * t - 1.70158f);
				case "elastic": return t => t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
				case "bounce": return t => 1f - BounceOut(1f - t);
			}
			return null;
		}

		static float BounceOut(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		/// <summary>A decaying wobble that starts and ends at 0 and first swings towards +1.</summary>
		public static float Punch(float t) { return t <= 0f || t >= 1f ? 0f : Mathf.Sin(t * 6f * Mathf.PI) * (1f - t); }

		public static bool IsNumber(object v) { return v is float || v is int || v is double || v is long || v is short || v is byte; }

		/// <summary>a * ka + b * kb for floats, ints (rounded), Vector2, Vector3 and Color; a mixed float/int pair counts as float.</summary>
		public static object Mix(object a, float ka, object b, float kb)
		{
			if (a is Vector3 || b is Vector3) { Vector3 x = (Vector3)a, y = (Vector3)b; return x * ka + y * kb; }
			if (a is Vector2) { Vector2 x = (Vector2)a, y = (Vector2)b; return x * ka + y * kb; }
			if (a is Color) { Color x = (Color)a, y = (Color)b; return x * ka + y * kb; }
			float r = Convert.ToSingle(a) * ka + Convert.ToSingle(b) * kb;
			return a is int && b is int ? (object)Mathf.RoundToInt(r) : r;
		}

		public static object Lerp(object a, object b, float t) { return Mix(a, 1f - t, b, t); }
		public static object Add(object a, object b) { return Mix(a, 1f, b, 1f); }
		public static object Sub(object a, object b) { return Mix(a, 1f, b, -1f); }

		/// <summary>The value as the member type wants it (numbers to float or int).</summary>
		public static object As(object v, Type type)
		{
			if (type == typeof(float) && IsNumber(v)) return Convert.ToSingle(v);
			if (type == typeof(int) && IsNumber(v)) return (int)Math.Round(Convert.ToDouble(v));
			if (type == typeof(double) && IsNumber(v)) return Convert.ToDouble(v);
			return v;
		}
	}
}
