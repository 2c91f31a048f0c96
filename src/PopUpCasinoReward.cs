/*
 * Shows and grants one fortune-wheel reward chosen by popupID, which has to be set before Start
 * runs. The reward is added to GameStateManager in Start, as soon as the popup appears. Closing
 * the popup only tells the wheel controller to finish.
 */
using UnityEngine;
using SimpleJSON;
using Holoville.HOTween;

public class PopUpCasinoReward : MonoBehaviour {

	public GameObject[] UI_Sprite;

	public UILabel LB_Title;
	public UILabel LB_Desc;

	public int popupID; // 포인트에 따른 리워드 번호를 저장한다. 

	public GameObject effectHalo;
	// Use this for initialization
	void Start () {	

		LB_Title.text 			= Language.Get ("T_CASINOREWARD", "Sheet1");
		LB_Desc.text			= Language.Get ("D_CASINOREWARD", "Sheet1");


		// popupID picks both the grant and the sprite, so UI_Sprite needs twelve entries for IDs 0
		// to 11. ID 0 shows its sprite and grants nothing, and an ID outside 0 to 11 does neither.
		// For example, ID 4 adds 1000 coins and shows UI_Sprite[4].
		if(popupID == 0){
			UI_Sprite[popupID].SetActive(true);


		}else if(popupID == 1){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_SITEM2_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 2){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_GITEM3_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 3){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_SITEM3_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 4){
			GameStateManager.instance.addCoin(1000);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 5){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_GITEM2_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 6){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_SITEM4_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 7){
			GameStateManager.instance.addCash(3);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 8){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_GITEM1_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 9){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_GITEM4_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 10){
			GameStateManager.instance.addCoin(500);
			UI_Sprite[popupID].SetActive(true);
			
		}else if(popupID == 11){
			GameStateManager.instance.addMyPuzzleItemByPID ("PU_GITEM5_S", 1);
			UI_Sprite[popupID].SetActive(true);
			
		}
	}

	public void closePopUp() {
		SoundManager.instance.playCommonSound (0);

		// The wheel is told to finish before the shrink starts. Destroying at 0.25 s lets the 0.2
		// s tween complete.
		GameObject.Find("Container_FortuneWheel").GetComponent<FortuneWheelController>().btnFinish2();
		HOTween.To(this.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
		Destroy(gameObject, 0.25f);
	}
}
