// Working replacement for UIEffectTransformRelativeCoords: moves its object's localPosition from
// startPosition + a start offset to startPosition + finalPositionOffset over the engine clock, with a gkInterpolate ease.
using System;
using UnityEngine;

public class UIEffectTransformRelativeCoords : MonoBehaviour
{
	public float duration = 1f;
	public gkInterpolate.EaseType easing = gkInterpolate.EaseType.Linear;
	public Vector3 startPosition;
	public Quaternion startRotation = Quaternion.identity;
	/// <summary>Called when the effect reaches its end (true: it played forward).</summary>
	public Action<bool> effectEndedDelegate;

	Vector3 startOffset, finalOffset;
	float clock;
	bool playing;

	public bool isPlaying { get { return playing; } }
	public float time { get { return clock; } set { clock = Mathf.Clamp(value, 0f, duration); } }

	/// <summary>The offset the effect ends at. Set while the effect stands at its end, the old end becomes the new start.</summary>
	public Vector3 finalPositionOffset
	{
		get { return finalOffset; }
		set { if (clock >= duration) startOffset = finalOffset; finalOffset = value; }
	}

	/// <summary>Takes the current local position and rotation as the start; the effect stands at its end, not playing.</summary>
	public void Init()
	{
		startPosition = transform.localPosition;
		startRotation = transform.localRotation;
		startOffset = finalOffset = Vector3.zero;
		clock = duration;
		playing = false;
	}

	public void Pause() { playing = false; }
	public void Restart() { clock = 0f; playing = true; }

	void Update()
	{
		if (!playing) return;
		clock = Mathf.Min(clock + Time.deltaTime, duration);
		float p = duration > 0f ? clock / duration : 1f;
		transform.localPosition = startPosition + Vector3.LerpUnclamped(startOffset, finalOffset, gkInterpolate.Ease(easing, p));
		if (clock < duration) return;
		playing = false;
		if (effectEndedDelegate != null) effectEndedDelegate(true);
	}
}
