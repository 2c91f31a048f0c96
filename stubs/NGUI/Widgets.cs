// Plain stand-in for NGUI's widgets, panel, root and input: they hold what is set on them; nothing draws.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100, height = 100;
	public float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }
	public virtual void MakePixelPerfect() { }
	public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public override void MakePixelPerfect() { if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height); }
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;
	public Vector2 clipOffset;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	Vector2 mSoftness = new Vector2(4f, 4f);
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector2 clipSoftness { get { return mSoftness; } set { mSoftness = value; } }
}

// A fixed-size root: its height in UI units is manualHeight whatever the screen.
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int activeHeight { get { return manualHeight; } }
}

// A text box: what is typed into it is its value, shown by its label.
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string value { get { return label != null ? label.text : ""; } set { if (label != null) label.text = value; } }
}
