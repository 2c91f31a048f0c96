/*
 * Fills a toast with localized quest-win text and "x" followed by the level's bonus key count.
 */
using UnityEngine;

public class PuzzleBonusQToastManager : MonoBehaviour {

	public UILabel LB_Desc;
	public UILabel LB_KeyCount;
		
	void Start() {
		LB_Desc.text = Language.Get("T_QUESTWIN2", "Sheet1");
		LB_KeyCount.text = "x" + LevelStructure.instance.bonusQKeyCount;
    }
}
