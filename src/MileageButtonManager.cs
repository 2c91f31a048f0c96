/*
 * Handles a tap on a landmark's mileage reward button. It plays a trail and squash effect, credits
 * coins and mileage, and resets the parent landmark's SnappingObjects timers. It then spawns a
 * coin effect and a score popup, and finally hides and destroys the button. The public fields are
 * set from outside and supply the landmark key and the reward amounts.
 */
using UnityEngine;
using SmoothMoves;
using Holoville.HOTween;

public class MileageButtonManager : MonoBehaviour {
	
	public int SELECTED_LM_KEY;
	public int REWARD_COIN;
	public int REWARD_MILEAGE;
	public int IS_VISITOR_FULL;
	
	public void fillMileageGauge(){
		Vector3 worldPosition =  Camera.main.ScreenToWorldPoint(Input.mousePosition);
		PlanetGUIControl.instance.showMileageTrailEffect(Input.mousePosition.x,Input.mousePosition.y);
		// One landmark squashes a separate body that is looked up by name, not its own parent
		// transform.
		if(this.transform.parent.gameObject.name == "LM_006_03B"){
			Transform londonEye = GameObject.Find("LodonEyeBody").transform;
			HOTween.From(londonEye,0.5f, new TweenParms().Prop("localScale", new Vector3(0.9f,0.9f,1.0f)).Ease(EaseType.EaseOutBack));
		} else {
			HOTween.From(this.transform.parent.transform,0.5f, new TweenParms().Prop("localScale", new Vector3(0.9f,0.9f,1.0f)).Ease(EaseType.EaseOutBack));
		}

		// This is read before setMileageAdd runs, so the gauge below receives the mileage from
		// before this reward.
		int cur_mileage = GameStateManager.instance.getMileage();
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_VisitTimeDiff = 0;
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().LM_ResetMileageTime = (int)(LandmarkManager.instance.timeSincePlanetStart);

		GameStateManager.instance.addCoin(REWARD_COIN);				
		GameStateManager.instance.setMileageAdd(REWARD_MILEAGE);
		
		PlanetGUIControl.instance.setMileageGauge(cur_mileage);
		// mileageBTN is cleared before invokeMileageBTN runs, so that call sees no current button.
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().mileageBTN = null;
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().invokeMileageBTN();
		this.transform.parent.gameObject.GetComponent<SnappingObjects>().getUpgradeInfoAndShowButton();
		
		PlanetGUIControl.instance.updateMemberMileage(SELECTED_LM_KEY,REWARD_MILEAGE,REWARD_COIN);
		GameObject mCoinEffect = (GameObject)Instantiate(LandmarkManager.instance.MileageCoinEffect, transform.position,Quaternion.identity);
		mCoinEffect.transform.parent = this.transform.parent.transform;
		mCoinEffect.transform.localPosition -= new Vector3(1.5f,0.0f,0.0f);
		mCoinEffect.transform.localEulerAngles = new Vector3(0.0f,90.0f,0.0f);
		
		LandmarkManager.instance.showMileagePoint(REWARD_COIN,transform.position,transform,true);
		
		SoundManager.instance.playPlanetSound(0);
		// SetActive(false) hides the button at once. The object itself is destroyed 1.5 seconds
		// later.
		Destroy (gameObject,1.5f);
		gameObject.SetActive(false);
	}
	
}
