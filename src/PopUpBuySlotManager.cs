/*
 * Confirms buying an extra bag slot for in-game cash, then forwards the result to the bag popup
 * found under Container_Bag.
 */
using UnityEngine;
using SimpleJSON;
using Holoville.HOTween;

public class PopUpBuySlotManager : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_BTNConfirm;
	public UILabel LB_BTNCancel;
	
	public UILabel LB_Desc;
	
	// Use this for initialization
	void Start () {
		
		LB_Title.text 		= Language.Get ("T_CONFIRM", "Sheet1");
		LB_BTNConfirm.text 	= Language.Get ("T_BUY", "Sheet1");	//버튼 텍스트 처리
		LB_BTNCancel.text 	= Language.Get ("T_CANCEL", "Sheet1");	//버튼 텍스트 처리

		LB_Desc.text		= Language.Get ("PLANET_SLOTADD", "Sheet1");
	}

	/// <summary>
	/// The price is column 1 of the BAG_SLOT row in ShopItemInfo. The check is strictly less-than,
	/// so with a price of 10, a balance of 9 opens the not-enough-money popup and a balance of 10
	/// goes on to the bag controller's purchase. Either way, the popup is destroyed after its
	/// shrink.
	/// </summary>
	public void buyBagSlot(){
		TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
		JSONNode itemInfo = JSONNode.Parse (textAsset.text);

		SoundManager.instance.playCommonSound (0);
		HOTween.To(this.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));

		if(GameStateManager.instance.getCash() < itemInfo["BAG_SLOT"][1].AsInt){
			GameObject.Find("Container_Bag").GetComponent<PopUpBagController>().showNotEnoughMoneyPopUp(2);

		}else{
			GameObject.Find("Container_Bag").GetComponent<PopUpBagController>().buyBagSlot();
		}

		Destroy(gameObject, 0.4f);
	}

	public void closeWindow(){
		SoundManager.instance.playCommonSound (0);
		HOTween.To(this.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
		// No bag call is made on cancel, so the bag's modal and indicator are hidden here.
		GameObject.Find("Container_Bag").GetComponent<PopUpBagController>().BagModal.SetActive(false);
		GameObject.Find("Container_Bag").GetComponent<PopUpBagController>().BagModalIndicator.SetActive(false);

		Destroy(gameObject, 0.4f);
	}
}
