// Plain stand-in for SmoothMoves' BoneAnimation: records the clip played (by index or name).
using UnityEngine;

namespace SmoothMoves
{
	public class BoneAnimation : MonoBehaviour
	{
		public string[] clipNames = new string[0];
		string mPlaying;

		/// <summary>The clip playing now (its name, or its index when it has no name), null when stopped.</summary>
		public string playingClip { get { return mPlaying; } }
		public int GetClipCount() { return clipNames.Length; }
		public void Play(string clipName) { mPlaying = clipName; }
		public void Play(int index) { mPlaying = index >= 0 && index < clipNames.Length ? clipNames[index] : index.ToString(); }
		public void Stop() { mPlaying = null; }
	}
}
