// Plain stand-in for 2D Toolkit (tk2d): sprites, clipped sprite, text mesh, sprite animator and camera keep what is set or played.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public bool FlipX { get { return scale.x < 0f; } set { if (FlipX != value) scale = new Vector3(-scale.x, scale.y, scale.z); } }
	public bool SetSprite(string name) { spriteName = name; return true; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dTextMesh : MonoBehaviour
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	bool mPlaying;
	public bool Playing { get { return mPlaying; } }
	public void Play() { mPlaying = true; }
	public void PlayFromFrame(int frame) { mPlaying = true; }
	public void Stop() { mPlaying = false; }
}

public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1f;
}
