/*
 * Holds one landmark's upgrade data, filled in from outside, and when shown passes it to
 * PlanetGUIControl's upgrade alarm.
 */
using UnityEngine;

using SimpleJSON;

public class UpgradeButtonManager : MonoBehaviour {
	
	public int SELECTED_LM_KEY;
	public string SELECTED_LM_ID;
	public string SELECTED_LM_NAME;
	public int SELECTED_GRADE;
	public int SELECTED_LM_UNIT;
	
	public int UPGRADE_COSTYPE;
	public int UPGRADE_COST;
	
	public int UPGRADE_REWARDYPE;
	public int UPGRADE_REWARD;
	
	public void showUpgradeAlarm(){
		// Does nothing while a popup is open. Otherwise the parent object is stored as the
		// selected landmark before the alarm opens. The arguments are passed in a different order
		// from the field declarations.
		if(!PlanetGUIControl.instance.popUpContainerOpen){
			SoundManager.instance.playCommonSound(0);
			PlanetGUIControl.instance.selectedLandmark = transform.parent.gameObject;	
			PlanetGUIControl.instance.showUpgradeAlarm(SELECTED_LM_ID
														, SELECTED_LM_NAME
														, UPGRADE_COSTYPE
														, UPGRADE_COST
														, UPGRADE_REWARDYPE
														, UPGRADE_REWARD
														, SELECTED_LM_UNIT
														, SELECTED_GRADE
														, SELECTED_LM_KEY
														);
		}
	}
}
