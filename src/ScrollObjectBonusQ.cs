/*
 * A bonus-quest list row for one puzzle level. Play stores that level as the puzzle start level
 * and opens the current scene's starting GUI. The reward button hands the level and this row to
 * the bonus-quest popup.
 */
using UnityEngine;

public class ScrollObjectBonusQ : MonoBehaviour {

	public UILabel puzzleLevel;
	public UILabel questDesc;
	public UILabel keyCount;
	public UILabel LB_Play;
	public UILabel LB_Get;
	
	public UISprite UI_BonusQCollect;
	public UILabel LB_BonusQCollectCount;
	
	public GameObject UI_Pass;
	public GameObject BTN_Play;
	public GameObject BTN_Recieve;
	
	public int puzzeLevelNo;

	public GameObject RingLeft;
	public GameObject RingRight;
	
	void Start() {
		LB_Play.text = Language.Get ("T_PLAY2");
		LB_Get.text = Language.Get ("T_REWARDGET");
	}

	public void goPuzzlePlay()
	{
        SoundManager.instance.playCommonSound(4);
        // The level is stored before the GUI opens, and PuzzleToastMSGManager's start briefing
        // reads it back through getMyPuzzleStartAt. In scenes other than PLANET and MAP, the level
        // is stored but nothing opens.
        GameStateManager.instance.setMyPuzzleStartAt(puzzeLevelNo);
         
	            	
		if(GameStateManager.instance.getCurrentScene() == "PLANET") { // planet
			PlanetGUIControl.instance.Container_Modal_Sub.SetActive(true);
			PlanetGUIControl.instance.openPuzzleStartingGUI(); 
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP") { // map scene
			MapGUIControl.instance.Container_Modal_Sub.SetActive(true);
			MapGUIControl.instance.openPuzzleStartingGUI(); 
		}
	}
	
	public void rewardRecieve()
	{
        SoundManager.instance.playCommonSound(8);
		BTN_Recieve.SetActive(false);
		GameObject.Find("Container_BonusQ").GetComponent<PopUpBonusQController>().rewardPuzzleRecieve(puzzeLevelNo, gameObject);
	}
}
