/*
 * A bonus-quest row for a planet quest. Its reward button passes plantQuestID and this row to the
 * bonus-quest popup. Its play button loads the player's own planet scene after a short pause.
 */
using UnityEngine;
using System.Collections;

public class ScrollObjectBonusQPlanet : MonoBehaviour {

	public UILabel questDesc;
	public UILabel questComplete;
	public UILabel RewardCount;
	public UILabel LB_Play;
	public UILabel LB_Get;
	public GameObject UI_Pass;
	public GameObject BTN_Play;
	public GameObject BTN_Recieve;
	
	internal int plantQuestID;
	
	public GameObject RingLeft;
	public GameObject RingRight;
	
	void Start() {
		LB_Play.text = Language.Get ("T_GOPLANET");
		LB_Get.text = Language.Get ("T_REWARDGET");
	}
	
	public void rewardRecieve()
	{
        SoundManager.instance.playCommonSound(8);
		// The button is hidden before the popup call, so the row cannot be tapped again while the
		// reward is handled.
		BTN_Recieve.SetActive(false);
		GameObject.Find("Container_BonusQ").GetComponent<PopUpBonusQController>().rewardPlanetRecieve(plantQuestID, gameObject);
		
		if(GameStateManager.instance.getCurrentScene() == "PLANET") { // planet
			if(PlanetGUIControl.instance.isTutorial) {
				// During the planet tutorial, the tutorial's Temp_Object is hidden once the reward
				// is taken.
				GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().Temp_Object.SetActive(false);
			}
		}
	}
	
	public void goPlanet()
	{
        SoundManager.instance.playCommonSound(8);
		StartCoroutine(goPlanetDelay());
	}
	IEnumerator goPlanetDelay()
	{
		// The 0.1 second wait comes between the tap sound and the start of the scene load.
		yield return new WaitForSeconds(.1f);
		StartCoroutine(SceneCallManager.instance.LoadALevel("myPlanet",false));
	}

}
