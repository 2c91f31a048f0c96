using UnityEngine;

/// <summary>
/// Pointing finger of the map and planet tutorials (Guage_Finger1..4), with a gauge name label and
/// a hint text the tutorial switches on.
/// </summary>
public class TutorialGuageFinger : MonoBehaviour
{
	public UILabel LB_GugageName;
	public EasyFontTextMesh LB_Text;
}
