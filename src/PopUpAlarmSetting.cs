/*
 * Confirms a logout or account withdrawal from the settings screen. SETTING_MENU picks the message
 * and the action. Confirm calls the settings controller found by name and then closes while
 * keeping its modal on. Cancel also turns that modal off. After 0.2 s either path refreshes the
 * settings view from the Facebook login state.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using Holoville.HOTween;

public class PopUpAlarmSetting : MonoBehaviour {
	
	public UILabel LB_Title, LB_BTNConfirm, LB_BTNCancel;
	
	public UILabel LB_Desc;
	
	/// <summary>
	/// 1 means logout and -100 means withdrawal; the creator sets it before Start, and any other
	/// value leaves the description and the action untouched.
	/// </summary>
	internal int SETTING_MENU = 1;
	
	private void Start(){
		
		LB_Title.text = Language.Get("T_ALARM", "Sheet1");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
		
		if (SETTING_MENU == 1) {
			LB_Desc.text = Language.Get("SETTING_LOGOUT", "Sheet1");
		} else if (SETTING_MENU == -100) {
			LB_Desc.text = Language.Get("SETTING_WITHDRAWAL", "Sheet1");
		}
		
	}
	
	public void LogoutWithdrawalGame(){
		
		SoundManager.instance.playCommonSound (0);
		
		if (SETTING_MENU == 1) {
			// Requires an active object named "Container_Setting"; if it is missing, Find returns
			// null and this call throws.
			GameObject.Find("Container_Setting").GetComponent<PopUpSettingController>().FBLogInout();
		} else if (SETTING_MENU == -100) {
			GameObject.Find("Container_Setting").GetComponent<PopUpSettingController>().memberUnregister();
		}
		
		// Passing true keeps the settings BTN_Modal on after the action; cancel passes nothing and
		// turns it off.
		closeAlarmDialog (true);
		
	}
	
	public void closeAlarmDialog(bool isNeedModal = false){
		
		SoundManager.instance.playCommonSound (0);
		
		if (!isNeedModal) {
			GameObject.Find("Container_Setting").GetComponent<PopUpSettingController>().BTN_Modal.SetActive (false);
		}
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		StartCoroutine(hideMapModal());
		
		Destroy(this.gameObject, 0.6f);
		
	}
	
	IEnumerator hideMapModal() {
		
		yield return new WaitForSeconds(0.2f);
		// FB.IsLoggedIn is read after the 0.2 s wait, so the settings view reflects the state
		// after the logout or withdrawal call.
		if (FB.IsLoggedIn) {
			GameObject.Find("Container_Setting").GetComponent<PopUpSettingController>().onFBLoggedin();
		} else {
			GameObject.Find("Container_Setting").GetComponent<PopUpSettingController>().onFBNeedLogin();
		}
		
	}
	
}
