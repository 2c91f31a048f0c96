// Working replacement for gkInterpolate: the ease types UniflowGallery names and their ease function (shared formulas).
using System;
using StubTweening;

public class gkInterpolate
{
	public enum EaseType { Linear, EaseOutSine, EaseOutCirc }

	/// <summary>The eased progress for a progress t from 0 to 1.</summary>
	public static float Ease(EaseType easing, float t) { return Easing.Get(easing.ToString())(t); }
}
