/*
 * Shows the daily check-in reward popup with one reward graphic turned on, and hides the daily
 * check modal when closed.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpCheckComplete : MonoBehaviour {
	
	public GameObject[] UI_Reward;
	
	public UILabel LB_ItemMessage;
	public UILabel LB_ItemName;
	public UILabel LB_Confirm;
	
	public int RewardIndex = 1;

	
	// Use this for initialization
	void Start () {
		LB_ItemName.text 	= Language.Get ("MSG_CONFIRM_GIFTRECEIVE", "Sheet1");
		LB_ItemMessage.text	= Language.Get ("D_DAILYCHECK_POPUP", "Sheet1");
		LB_Confirm.text 	= Language.Get ("T_CONFIRM", "Sheet1");
		
		// RewardIndex defaults to 1 and has to be a valid index into UI_Reward when Start runs.
		// Only that one entry is activated.
		UI_Reward[RewardIndex].SetActive(true);
		
	}
	
	public void closePopUp(){
		SoundManager.instance.playCommonSound(0);
		HOTween.To(this.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
		GameObject.Find ("Container_DailyCheck").GetComponent<PopUpDailyCheckController>().hideModal();
		Destroy(gameObject, 0.25f);
	}
}
