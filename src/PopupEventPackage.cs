/*
 * Shows an event package offer. Start reads which of four packages is active, sets its art, title
 * and product ID, then either replaces the offer with an out-of-date popup or slides it in. In the
 * slide-in case, ProductRetreving waits for the payment manager to supply the store price. Buying
 * passes through buyPackageItemArrange to a PopUpBuyConfirmManager window, and purchasePackageItem
 * then starts the server payload for the confirmed product. Results come back through
 * purchaseCashHandle and are shown as PopUpCommon popups under UI Root, while ShopModal blocks
 * input and showMapGUI restores the map on close.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using Holoville.HOTween;

public class PopupEventPackage : MonoBehaviour 
{
	public	GameObject	PopupPackage;
	public	GameObject	CharacterBubble;
	
	public	GameObject[]	UI_Package;
	public	GameObject[]	UI_EventTitle;
	
	public	UILabel		LB_PriceOri;
	public	UILabel		LB_PriceBuy;
	public	UILabel		LB_EventTitle;
	public	UILabel		LB_EventDesc1;
	public	UILabel		LB_EventDesc2;
	public	UILabel		LB_EventDesc3;	
	
	public	GameObject	BTN_Buy;
	
	public	GameObject	PopupBuyConfirm;
	public	GameObject	PopupBuyComplete;
	
	public	GameObject	ShopModal;
	public	GameObject	ShopModalIndicator;

	/// <summary>
	/// Product key into ShopItemInfo; Start overwrites it for package indexes 1 to 4, otherwise the
	/// Inspector value stays.
	/// </summary>
	public	string		product_id;
	/// <summary>
	/// Trimmed first event-package attribute, compared as the strings "1" to "4".
	/// </summary>
	string		packageIndex;
	
	#region INIT
	void	Start () 
	{
		packageIndex			= GameStateManager.instance.getEventPackageAttr (0).Trim ();
		LB_EventDesc1.text		= GameStateManager.instance.getEventPackageAttr (1);
		LB_EventDesc2.text		= Language.Get ("DC_EVENT_DESC1", "Sheet1");
		LB_EventDesc3.text		= Language.Get ("MSG_PACKHEART","Sheet1");
		if (packageIndex == "1")
		{
			UI_Package[0].SetActive (true);
			LB_EventDesc3.gameObject.SetActive (false);
			LB_EventTitle.text		= Language.Get ("PACK_READY4","Sheet1");
			product_id				= "EV_PACK1";
		}
		else if (packageIndex == "2")
		{
			UI_Package[1].SetActive (true);
			LB_EventDesc3.gameObject.SetActive (false);
			LB_EventTitle.text		= Language.Get ("PACK_BESTITEM","Sheet1");
			product_id				= "EV_PACK2";
		}
		else if (packageIndex == "3")
		{
			UI_Package[2].SetActive (true);
			LB_EventDesc3.gameObject.SetActive (true);
			LB_EventTitle.text		= Language.Get ("PACK_ENJOY","Sheet1");
			product_id				= "EV_PACK3";
		}
		else if (packageIndex == "4")
		{
			UI_Package[3].SetActive (true);
			LB_EventDesc3.gameObject.SetActive (true);
			LB_EventTitle.text		= Language.Get ("PACK_333","Sheet1");
			product_id				= "EV_PACK4";
		}
		
		// Placeholder until ProductRetreving writes the store price.
		LB_PriceBuy.text	= "-";
		
		UI_EventTitle[0].SetActive (false);
		UI_EventTitle[1].SetActive (false);
		UI_EventTitle[2].SetActive (false);
		UI_EventTitle[3].SetActive (false);
		UI_EventTitle[4].SetActive (false);
		
		// Shows the title art for language codes 0 to 4; unknown codes fall back to index 0.
		if (GameStateManager.instance.getLang () == 0)
		{
			UI_EventTitle[0].SetActive (true);
		}
		else if (GameStateManager.instance.getLang () == 1)
		{
			UI_EventTitle[1].SetActive (true);
		}
		else if (GameStateManager.instance.getLang () == 2)
		{
			UI_EventTitle[2].SetActive (true);
		}
		else if (GameStateManager.instance.getLang () == 3)
		{
			UI_EventTitle[3].SetActive (true);
		}
		else if (GameStateManager.instance.getLang () == 4)
		{
			UI_EventTitle[4].SetActive (true);
		}
		else
		{
			UI_EventTitle[0].SetActive (true);
		}
		
		
		// The buy button stays untappable until ProductRetreving finishes its price lookup.
		BTN_Buy.GetComponent<BoxCollider> ().enabled	= false;
		
		// Both values are compared as plain integers, and int.Parse throws if getNowDate returns
		// non-digits. When the start property is below today's value, the panels are destroyed and
		// only popup 80 shows, so the slide-in tweens must stay in the else branch.
		int		StartDate	= GameStateManager.instance.getOperationProperty (3);
		int		NowDate		= int.Parse (GameStateManager.instance.getNowDate ());
		if (StartDate < NowDate)
		{
			Destroy (PopupPackage);
			Destroy (CharacterBubble);
			showOutOfDate ();
		}
		else
		{
			// Consumes at most one owned purchase, the first the inventory reports as purchased,
			// before the price lookup starts.
			if(GPaymnetManager.isInited)
			{
				int	iPackCount = AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count;
				for(int i = 0; i < iPackCount; ++i)
				{
					if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(AndroidInAppPurchaseManager.Client.Inventory.Purchases [i].SKU))
					{
						GPaymnetManager.Consume(AndroidInAppPurchaseManager.Client.Inventory.Purchases [i].SKU);
						break;
					}
				}
			}
			
			StartCoroutine (ProductRetreving ());
			// Slides the package panel in over 0.3 s and, after 0.2 s, bounces the character
			// bubble in.
			Holoville.HOTween.HOTween.To (PopupPackage.transform, .3f, new TweenParms().Prop ("localPosition", new Vector3(70, -50, 0), false).Ease (EaseType.EaseOutBack));
			Holoville.HOTween.HOTween.To (CharacterBubble.transform, .5f, new TweenParms().Prop ("localPosition", new Vector3(-645, -340, 0), false).Ease (EaseType.EaseOutBounce).Delay (0.2f));
		}
	}
	
	/// <summary>
	/// Reads the store item code at index 3 of the product's ShopItemInfo entry. It animates dots
	/// in the price label every 0.3 s until GPaymnetManager is initialized, then shows the price
	/// for that code if prodInfo exists. The buy button is enabled either way.
	/// </summary>
	public	IEnumerator	ProductRetreving ()
	{
		TextAsset 	shopItemsText 	= (TextAsset) Resources.Load ("GameInfo/ShopItemInfo", typeof (TextAsset));
		JSONNode 	NodeShopInfo 	= JSONNode.Parse (shopItemsText.text);
		
		string		itemCD = NodeShopInfo[product_id][3].Value;
		// Show In-App Message
		string[]	dotProcess	= {string.Empty, ".", "..", "...", "....", "....."};
		int			i			= 0;
		while(!GPaymnetManager.isInited)
		{
			// i % 6 cycles through the six frames; for example, i = 7 shows a single dot.
			LB_PriceBuy.text = string.Empty + dotProcess [i % 6];
			++i;
			yield return new WaitForSeconds (0.3f);
			
			if (GPaymnetManager.isInited)
				break;
		}
		
		// After Product Retreving
		if (GPaymnetManager.prodInfo != null)
		{
			LB_PriceBuy.text			= GPaymnetManager.prodInfo [itemCD];
		}
		
		BTN_Buy.GetComponent<BoxCollider> ().enabled	= true;
	}
	#endregion
	
	#region popUp Close
	/// <summary>
	/// For EV_PACK4, while getHeartDayTicket is nonzero, the purchase is replaced by popup 81.
	/// Otherwise OS types 1 and 3 open the confirmation window, and other types do nothing further.
	/// </summary>
	public void buyPackageItemArrange()
	{
		SoundManager.instance.playCommonSound (8);
		ShopModal.SetActive (true);
		ShopModalIndicator.SetActive (true);
		
		if(product_id == "EV_PACK4" && GameStateManager.instance.getHeartDayTicket () != 0)
		{
			showHeartFreeUsingPopUp ();
		}
		else
		{
			TextAsset 	shopItemsText 	= (TextAsset) Resources.Load ("GameInfo/ShopItemInfo", typeof (TextAsset));
			JSONNode 	NodeShopInfo 	= JSONNode.Parse (shopItemsText.text);
			
			string		itemCD = NodeShopInfo[product_id][3].Value;
			
			if (AppConfig.OSType == 1)
			{
				buyPackageItem ();
			}
			else if (AppConfig.OSType == 3)
			{
				buyPackageItem ();
			}
		}
	}
	
	public void buyPackageItem () 
	{
		// Spawns the confirmation window under UI Root, passes it this product with an empty
		// second argument, and scales it in from zero over 0.3 s.
		GameObject	window = Instantiate (PopupBuyConfirm) as GameObject;
		
		window.GetComponent<PopUpBuyConfirmManager> ().setBuyInfo (product_id, string.Empty);
		window.transform.parent			= GameObject.Find ("UI Root").transform;
		window.transform.localScale		= Vector3.zero;
		window.transform.localPosition	= new Vector3 (65, 60, 0);
		
		HOTween.To (window.transform, .3f, new TweenParms().Prop ("localScale", new Vector3 (1, 1, 1), false).Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// The product_id parameter hides the field, so the confirmed window's product is used. The IAB
	/// open flag is set, and OS type 1 starts the server payload request for the store code. Type 3
	/// does nothing here, and the window is destroyed after 0.1 s.
	/// </summary>
	public void purchasePackageItem (GameObject window, string product_id) 
	{
		ShopModal.SetActive (true);
		SoundManager.instance.playCommonSound (8);
		
		GameStateManager.instance.setIABOpen (true);
		
		TextAsset 	shopItemsText 	= (TextAsset) Resources.Load ("GameInfo/ShopItemInfo", typeof (TextAsset));
		JSONNode 	NodeShopInfo 	= JSONNode.Parse (shopItemsText.text);
		
		string		itemCD = NodeShopInfo[product_id][3].Value;
		
		if (AppConfig.OSType == 1)
		{
			StartCoroutine (ServerDataManager.instance.setPayloadPurchase (itemCD));
		}
		else if (AppConfig.OSType == 3)
		{
		}
		
		Destroy (window, 0.1f);
	}
	
	/// <summary>
	/// A non-empty purchaseData is sent to the server for processing; null or empty data shows
	/// result popup 74.
	/// </summary>
	public void purchaseCashHandle (string SKU, string payload, string purchaseData, string dataSignature)
	{
		Debug.Log ("==============purchaseCashHandle: " + SKU);
		if (purchaseData != null && purchaseData != string.Empty)
		{
			StartCoroutine (ServerDataManager.instance.processPurchase (SKU, payload, purchaseData, dataSignature, "0"));
		}
		else
		{
			showBillingCompletePopUp (74);
		}
	}

	/// <summary>
	/// Lowers the shop modal and reports through result popup 72.
	/// </summary>
	public void closeShopModal () 
	{
		ShopModal.SetActive (false);
		ShopModalIndicator.SetActive (false);
		showBillingCompletePopUp (72);
	}
	
	public	void	showShopModal ()
	{
		// Cancels any pending Invoke of closeShopModal on this component, so it cannot close the
		// modal being raised here.
		CancelInvoke ("closeShopModal");
		ShopModal.SetActive (true);
		ShopModalIndicator.SetActive (true);
	}
	
	/// <summary>
	/// Spawns a PopUpCommon result popup with the given ID and response code, marks it openFrom 5,
	/// and scales it in after 0.2 s.
	/// </summary>
	public void showBillingCompletePopUp (int popUpID, int responseCode = 0)
	{
		SoundManager.instance.playCommonSound (11);
		ShopModalIndicator.SetActive (false);
		
		GameObject	window1 = Instantiate (PopupBuyComplete) as GameObject;
		
		window1.GetComponent<PopUpCommon> ().popupID		= popUpID;
		window1.GetComponent<PopUpCommon> ().responseCode	= responseCode;
		window1.GetComponent<PopUpCommon> ().openFrom		= 5;
		
		window1.transform.parent			= GameObject.Find ("UI Root").transform;
		window1.transform.localScale		= new Vector3 (0, 0, 0);
		window1.transform.localPosition	= Vector3.zero;
		
		HOTween.To (window1.transform, .3f, new TweenParms().Prop ("localScale", new Vector3 (1, 1, 1), false).Ease (EaseType.EaseOutBack).Delay (0.2f));
	}
	
	/// <summary>
	/// Uses the same prefab with ID 80 and openFrom 6, placed 80 units up.
	/// </summary>
	public void showOutOfDate ()
	{
		SoundManager.instance.playCommonSound (0);
		ShopModalIndicator.SetActive (false);
		
		GameObject	window1 = Instantiate (PopupBuyComplete) as GameObject;
		
		window1.GetComponent<PopUpCommon> ().popupID		= 80;
		window1.GetComponent<PopUpCommon> ().openFrom		= 6;
		
		window1.transform.parent			= GameObject.Find ("UI Root").transform;
		window1.transform.localScale		= new Vector3 (0, 0, 0);
		window1.transform.localPosition	= new Vector3 (0, 80, 0);
		
		HOTween.To (window1.transform, .3f, new TweenParms().Prop ("localScale", new Vector3 (1, 1, 1), false).Ease (EaseType.EaseOutBack).Delay (0.1f));
	}
	
	/// <summary>
	/// Popup 81, shown in place of buying EV_PACK4 while getHeartDayTicket is nonzero.
	/// </summary>
	public void showHeartFreeUsingPopUp ()
	{
		SoundManager.instance.playCommonSound (0);
		ShopModalIndicator.SetActive (false);
		
		GameObject	window1 = Instantiate (PopupBuyComplete) as GameObject;
		
		window1.GetComponent<PopUpCommon> ().popupID		= 81;
		window1.GetComponent<PopUpCommon> ().openFrom		= 6;
		
		window1.transform.parent			= GameObject.Find ("UI Root").transform;
		window1.transform.localScale		= new Vector3 (0, 0, 0);
		window1.transform.localPosition	= new Vector3 (0, 80, 0);
		
		HOTween.To (window1.transform, .3f, new TweenParms().Prop ("localScale", new Vector3 (1, 1, 1), false).Ease (EaseType.EaseOutBack).Delay (0.1f));
	}
	
	/// <summary>
	/// Slides the panel up out of view over 0.3 s, and the bubble over 0.2 s after a 0.3 s delay,
	/// so both are gone when showMapGUI runs at 0.5 s.
	/// </summary>
	public	void	closePopUp ()
	{
		SoundManager.instance.playCommonSound (0);
		
		HOTween.To (PopupPackage.transform, .3f, new TweenParms ().Prop ("localPosition", new Vector3(70, 1000, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To (CharacterBubble.transform, .2f, new TweenParms ().Prop ("localPosition", new Vector3(-645, -1000, 0), false).Ease(EaseType.EaseInBack).Delay (.3f));
		StartCoroutine (showMapGUI (.5f));
	}
	
	public void closePopUp2 ()
	{
		// Restores the map after 0.2 s, without the slide-out tweens.
		StartCoroutine (showMapGUI (.2f));
	}
	
	/// <summary>
	/// After the delay it clears the popup flag, shows the gauge container, hides the modal
	/// container, re-enables the gallery and hides its modal, then destroys this popup 0.7 s later.
	/// </summary>
	IEnumerator		showMapGUI (float delay = 0f)
	{
		yield return new WaitForSeconds (delay);
		
		MapGUIControl.instance.popUpContainerOpen = false;
		MapGUIControl.instance.Container_Guage.SetActive (true);
		MapGUIControl.instance.Container_Modal.SetActive (false);
		
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive (false);
		Destroy (gameObject, .7f);
	}
	#endregion
}
