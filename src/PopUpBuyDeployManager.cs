/*
 * Shows a notice for a landmark or decoration that offers either to load the myPlanet scene or to
 * return to the shop. setDeployInfo stores the key that goToPlanet hands to GameStateManager
 * before the scene load starts.
 */
using UnityEngine;
using SimpleJSON;
using Holoville.HOTween;

public class PopUpBuyDeployManager : MonoBehaviour {

	public UILabel LB_Title;
	public UILabel LB_BTNConfirm;
	public UILabel LB_BTNCancel;
	public UILabel LB_DescSub;
	public UILabel LB_Title1;

	public int LM_Key;

	// Use this for initialization
	void Start () {

		LB_Title.text 	= Language.Get ("T_ALARM", "Sheet1");
		LB_BTNConfirm.text 	= Language.Get ("T_CONFIRM", "Sheet1");	
		LB_BTNCancel.text 	= Language.Get ("T_CANCEL", "Sheet1");	
		LB_DescSub.text	= Language.Get ("LANDMARK_DEPLOY2", "Sheet1");

	}

	/// <summary>
	/// LM gets the landmark title, and ST, DC, TL and SP get the decoration title. Any other
	/// category leaves LB_Title1 unchanged, but LM_Key is still stored.
	/// </summary>
	public void setDeployInfo(string product_id, int lm_key){

		string Category = product_id.Substring (0, 2);
		LM_Key	= lm_key;

		/** landmark **/
		if(Category == "LM") {
			LB_Title1.text	= Language.Get ("SHOP_DELPLOY_LANDMARK", "Sheet1");
		}
		/** deco **/
		else if(Category == "ST" || Category == "DC" || Category == "TL" || Category == "SP"){
			LB_Title1.text	= Language.Get ("SHOP_DELPLOY_DECO", "Sheet1");
		}
	}

	public void goToPlanet(){
		SoundManager.instance.playCommonSound (0);
		HOTween.To(this.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
		GameStateManager.instance.setNewLMKey (LM_Key);
		StartCoroutine(SceneCallManager.instance.LoadALevel("myPlanet", false));
		// Destroying at 0.25 s lets the 0.2 s shrink tween finish first.
		Destroy(gameObject, 0.25f);
	}

	public void closeWindow(){
		SoundManager.instance.playCommonSound (0);
		HOTween.To(this.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
		GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().finishCompletePopUp();
		Destroy(gameObject, 0.4f);
	}
}
