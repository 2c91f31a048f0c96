/*
 * Lets the player pick one of two characters. selectCharacter records and highlights the choice.
 * confirmCharacter either hands the choice to MapGUIControl or, if none was made, opens a warning
 * that closePopup dismisses.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopUpCharacterChoice : MonoBehaviour {

	public GameObject[] BG_Select;
	public GameObject Popup_NoSelect;
	public GameObject BTN_Close;
	public GameObject BTN_Confirm;
	
	public UILabel LB_Title;
	public UILabel LB_DescMain;
	public UILabel LB_DescChoose;
	public UILabel LB_BTNConfirm;

	/// <summary>
	/// Zero means no choice yet, and selectCharacter uses 1 and 2 for the two highlight
	/// backgrounds.
	/// </summary>
	private int CharacterIndex;
	
	// Use this for initialization
	void Start () {
		
		LB_Title.text 			= Language.Get ("T_CHARACTERSELECT", "Sheet2");
		LB_DescMain.text		= Language.Get ("CHARACTERDESC", "Sheet2");
		LB_DescChoose.text		= Language.Get ("CHOOSEFIRST", "Sheet2");
		LB_BTNConfirm.text		= Language.Get ("T_CONFIRM", "Sheet1");
	}
	
	public void confirmCharacter(){
		SoundManager.instance.playCommonSound (0);
		if(CharacterIndex == 0){
			// The close and confirm colliders are disabled so they can't be tapped under the
			// warning; closePopup turns them back on. The warning grows from zero scale to full
			// size.
			BTN_Close.GetComponent<BoxCollider>().enabled = false;
			BTN_Confirm.GetComponent<BoxCollider>().enabled = false;
			Popup_NoSelect.transform.localScale = Vector3.zero;
			Popup_NoSelect.SetActive(true);
			HOTween.To(Popup_NoSelect.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack));
		}else{
			HOTween.To(this.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
			MapGUIControl.instance.selectCharacter(CharacterIndex);
			Destroy(gameObject, 0.45f);
		}
	}
	
	public void closePopup(){
		SoundManager.instance.playCommonSound (0);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
		BTN_Confirm.GetComponent<BoxCollider>().enabled = true;
		Popup_NoSelect.SetActive(false);
	}
	
	public void selectCharacter(int index){
		SoundManager.instance.playCommonSound (1);
		CharacterIndex = index;
		// Any index other than 1 or 2 is still stored but leaves both highlights unchanged.
		// confirmCharacter then passes that index on unless it is 0.
		if(index == 1){
			BG_Select[0].SetActive(true);
			BG_Select[1].SetActive(false);
		}else if(index == 2){
			BG_Select[0].SetActive(false);
			BG_Select[1].SetActive(true);
		}
	}
}
