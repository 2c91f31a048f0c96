/*
 * Update-notice popup whose labels are localized on start, with the cancel label optional because
 * LB_Cancel may be unset. Confirming shrinks the popup and opens openStoreURL after 0.2 seconds.
 * Cancelling shrinks it and starts the game-notice request instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class PopUpGameUpdate : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_Desc;
	public UILabel LB_Update;
	public UILabel LB_Cancel;
	
	public string openStoreURL;
	internal int SETTING_MENU = 1;
	// Use this for initialization
	void Start () {
		LB_Title.text = Language.Get("T_ALARM");
		LB_Desc.text = Language.Get("T_UPDATEDESC");
		LB_Update.text = Language.Get("T_UPDATE");
		if(LB_Cancel != null){
			LB_Cancel.text = Language.Get("T_CANCEL");
		}
	}
	
	public void closeAlarmDialog()
	{
		HOTween.To(transform,0.2f,new TweenParms().Prop("localScale", new Vector3(0,0,0)).Ease(EaseType.EaseInBack));
		StartCoroutine(OpenAppMarket());
		Destroy(this.gameObject, 1);
	}
	
	public void cancelUpdate()
	{
		HOTween.To(transform,0.2f,new TweenParms().Prop("localScale", new Vector3(0,0,0)).Ease(EaseType.EaseInBack));
		// The coroutine runs on ServerDataManager because a coroutine stops when its host object
		// is destroyed, and this popup is destroyed one second later.
		ServerDataManager.instance.StartCoroutine(ServerDataManager.instance.getGameNoticeData());
		Destroy(this.gameObject, 1);
	}

	IEnumerator OpenAppMarket()
	{
		yield return new WaitForSeconds(0.2f);
		Application.OpenURL(openStoreURL);
		yield return new WaitForSeconds(0.5f);
	}
}
