// Plain stand-in for Easy Font's EasyFontTextMesh: keeps its text.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	string mText = "";
	public string Text { get { return mText; } set { mText = value ?? ""; } }
}
