/*
 * Result popup after a guest play. is_success, which defaults to 1 and is read only in Start,
 * chooses which of the two UI_Finish objects is shown and whether the success or fail message
 * appears. Both buttons shrink the popup and load a scene through SceneCallManager: cancel returns
 * to postLoading and confirm replays puzzleGuestPlay.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpGuestFinish : MonoBehaviour {

	public GameObject[] UI_Finish;
	public UILabel LB_Desc;
	public UILabel LB_BTNConfirm;
	public UILabel LB_BTNCancel;
	
	internal int is_success = 1;
	// Use this for initialization
	void Start () {
		// Any value other than 1 is treated as a failure.
		if(is_success == 1)
		{
			UI_Finish[0].SetActive(true);
			UI_Finish[1].SetActive(false);
			
			LB_Desc.text = Language.Get("MSG_GUESTSUCCESS");
		}
		else
		{
			UI_Finish[0].SetActive(false);
			UI_Finish[1].SetActive(true);
			
			LB_Desc.text = Language.Get("MSG_GUESTFAIL");
		}
		LB_BTNConfirm.text = Language.Get("T_PLAY2");
		LB_BTNCancel.text = Language.Get("T_CANCEL");
	}

	public void cancelToLoadingScence()
	{
		HOTween.To(transform,0.2f,new TweenParms().Prop("localScale", new Vector3(0,0,0)).Ease(EaseType.EaseInBack));
		StartCoroutine(SceneCallManager.instance.LoadALevel("postLoading",true));
		Destroy(this.gameObject, 0.4f);
	}

	public void replayStage()
	{
		HOTween.To(transform,0.2f,new TweenParms().Prop("localScale", new Vector3(0,0,0)).Ease(EaseType.EaseInBack));
		StartCoroutine(SceneCallManager.instance.LoadALevel("puzzleGuestPlay",true));
		Destroy(this.gameObject, 0.4f);
	}
}
