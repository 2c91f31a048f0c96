/*
 * Fills a bonus quest popup each time it is enabled: the description depends on
 * LevelStructure.instance.bonusType, and the key count comes from a JSON resource keyed by the
 * current puzzle start point. closePanel plays a sound and hides the panel, so the next activation
 * refreshes everything again.
 */
using UnityEngine;
using SimpleJSON;
public class BonusQPanelManager : MonoBehaviour
{
	public UILabel LB_Title;
	public UILabel LB_Desc1;
	public UILabel LB_Desc2;
	public UILabel LB_KeyCount;

    public UILabel LB_BonusQCollectCount;
    public UISprite UI_BonusQCollect;
    public int itemType;
	// Use this for initialization
	void OnEnable () 
	{
		// bonusLimit fills the {x} placeholder in the descriptions of types 1 to 4; type 5 does
		// not use it.
		int count = LevelStructure.instance.bonusLimit;
		LB_Title.text = Language.Get ("T_BONUSQUEST", "Sheet1");
		if (LevelStructure.instance.bonusType == 1) {
            UI_BonusQCollect.gameObject.SetActive(false);
            LB_Desc1.gameObject.SetActive (true);
            LB_Desc2.gameObject.SetActive(false);
            LB_Desc1.text = Language.Get ("PUZZLE_BONUSQ_DESC1", "Sheet1").Replace ("{x}", count.ToString ());

		} else if (LevelStructure.instance.bonusType == 2) {
            UI_BonusQCollect.gameObject.SetActive(false);
            LB_Desc1.gameObject.SetActive (true);
            LB_Desc2.gameObject.SetActive(false);
            LB_Desc1.text = Language.Get ("PUZZLE_BONUSQ_DESC2", "Sheet1").Replace ("{x}", count.ToString ());

		} else if (LevelStructure.instance.bonusType == 3) {
            UI_BonusQCollect.gameObject.SetActive(false);
            LB_Desc1.gameObject.SetActive (true);
            LB_Desc2.gameObject.SetActive(false);
            // Type 3 formats with "N0", which adds group separators for the current culture, e.g.
            // 12000 becomes "12,000" in en-US.
            LB_Desc1.text = Language.Get ("PUZZLE_BONUSQ_DESC3", "Sheet1").Replace ("{x}", count.ToString ("N0"));

		} else if (LevelStructure.instance.bonusType == 4) {
            UI_BonusQCollect.gameObject.SetActive(false);
            LB_Desc1.gameObject.SetActive (true);
            LB_Desc2.gameObject.SetActive(false);
            LB_Desc1.text = Language.Get ("PUZZLE_BONUSQ_DESC4", "Sheet1").Replace ("{x}", count.ToString ());
		} else if (LevelStructure.instance.bonusType == 5) {
            // Type 5 replaces the text description with an item icon and count from row 0 of
            // bonusQCollectRemoveItem: column 0 is the sprite name suffix and column 1 the count.
            // A bonusType outside 1 to 5 leaves all these labels as they were.
            UI_BonusQCollect.gameObject.SetActive(true);
            LB_Desc1.gameObject.SetActive (false);
            LB_Desc2.gameObject.SetActive(true);
            UI_BonusQCollect.spriteName = "UIP_" + LevelStructure.instance.bonusQCollectRemoveItem[0,0];
            LB_BonusQCollectCount.text = LevelStructure.instance.bonusQCollectRemoveItem[0, 1].ToString();
            LB_Desc2.text = Language.Get("PUZZLE_BONUSQ_DESC5", "Sheet1");
        }

		TextAsset puzzleInfo = (TextAsset)Resources.Load ("GameInfo/BonusQPuzzleInfo", typeof(TextAsset));
		JSONNode NodeMyPuzzleInfo = JSON.Parse (puzzleInfo.text);

		// The JSON is keyed by the start point as a string, and element 1 of that entry is shown
		// after an "x", e.g. "x3".
		LB_KeyCount.text = "x" + NodeMyPuzzleInfo [GameStateManager.instance.getMyPuzzleStartAt ().ToString ()] [1].AsInt;
	}

	public void closePanel()
	{
		SoundManager.instance.playCommonSound (0);
		gameObject.SetActive (false);
	}
}
