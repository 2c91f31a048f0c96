/*
 * Fills a purchase-confirmation popup for one product and, when the player confirms, hands the
 * purchase to the shop, event-package or planet code. setBuyInfo (or setApplyInfo) must run first.
 * It stores the product id in P_ID and, for landmark-group items, the unit value in LM_UNIT;
 * buyItem, useItem and closeWindow read these later. The first two characters of the id are the
 * category, which decides which JSON table under Resources/GameInfo is read, which currency icon
 * is shown and which purchase call buyItem makes. buyItem, useItem and closeWindow all shrink the
 * popup with a HOTween scale tween.
 */
using UnityEngine;
using SimpleJSON;
using Holoville.HOTween;

public class PopUpBuyConfirmManager : MonoBehaviour {

	/// <summary>
	/// setBuyInfo turns these three currency icons on or off per category. Branches that show a
	/// store price as text in LB_Amount2 turn all three off.
	/// </summary>
	public GameObject UI_Cash;
	public GameObject UI_Coin;
	public GameObject UI_Gem;
	public GameObject BTN_Buy;
	public GameObject BTN_Apply;
	public UILabel LB_ProductName;
	public UILabel LB_Amount;
	/// <summary>
	/// LB_Amount holds the number shown beside a currency icon, while LB_Amount2 holds a formatted
	/// real-money price string.
	/// </summary>
	public UILabel LB_Amount2;
	public UILabel LB_Title;
	public UILabel LB_Desc;
	public UILabel LB_Desc2;
	public UILabel LB_Cancel;
	public UILabel LB_Buy;
	public UILabel LB_Apply;

	/// <summary>
	/// Set by setBuyInfo or setApplyInfo. buyItem and closeWindow branch on it, so it is null until
	/// one of those has run.
	/// </summary>
	string P_ID;
	/// <summary>
	/// Read from column 0 of LandmarkUnitInfo, but only in the landmark branch of setBuyInfo.
	/// buyItem passes it to checkEmptySector or to the shop transaction. For other categories it
	/// keeps its last value, which starts at zero.
	/// </summary>
	int LM_UNIT;

	// Use this for initialization
	void Start () {
		// Start sets only fixed captions. If a caller instantiates the popup and calls setBuyInfo
		// in the same frame, Start runs after it, so Start must not touch product text.
		LB_Title.text 		= Language.Get ("T_CONFIRM", "Sheet1");
		LB_Desc2.text		= Language.Get ("MSG_APPLYCONFIRM", "Sheet1");
		LB_Cancel.text 		= Language.Get ("T_CANCEL", "Sheet1");
		LB_Buy.text 		= Language.Get ("T_BUY", "Sheet1");
		LB_Apply.text 		= Language.Get ("T_APPLY", "Sheet1");
	}

	/// <summary>
	/// Category is the first two characters of the id, so a null id, or one shorter than two
	/// characters, throws here. friendName is only used by the nine-character GI ids. An id that
	/// matches no category leaves every label except LB_Desc as the prefab had it. Each branch
	/// loads and parses its JSON file again on every call.
	/// </summary>
	public void setBuyInfo(string product_id, string friendName = ""){
		
		string Category = product_id.Substring (0, 2);

		P_ID = product_id;
		LB_Desc.text	= Language.Get ("MSG_BUYCONFIRM", "Sheet1");

		// lang is a column index into LandmarkDecoName rows, remapped from the game's language
		// setting: 0→1, 1→0, 2→3, 3→4, 4→2, and any other value →1. For example, a setting of 3
		// reads column 4. Only the landmark and PE/BG branches use it.
		int lang = 1;

		if (GameStateManager.instance.getLang () == 0) {
			lang = 1;
		} else if (GameStateManager.instance.getLang () == 1) {
			lang = 0;
		} else if (GameStateManager.instance.getLang () == 2) {
			lang = 3;
		} else if (GameStateManager.instance.getLang () == 3) {
			lang = 4;
		} else if (GameStateManager.instance.getLang () == 4) {
			lang = 2;
		} else {
			lang = 1;
		}



		/** puzzle **/
		if(Category == "PU") {
			// Puzzle items use two columns of ShopItemInfo: column 0 is the count shown in the
			// name and column 1 is the price shown with the cash icon. The name key is the first
			// nine characters of the id, so a PU id shorter than nine characters throws.
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
			JSONNode itemInfo = JSONNode.Parse (textAsset.text);

			UI_Cash.SetActive (true);
			UI_Coin.SetActive (false);
			UI_Gem.SetActive (false);
			LB_ProductName.text = "'"+Language.Get(product_id.Substring(0,9), "Sheet1")+"' "+ 
				itemInfo[product_id][0].Value+" "+  Language.Get ("N_COUNT", "Sheet1");
			// N0 adds group separators and drops decimals, so a price of 1500 shows as "1,500"
			// under an English culture.
			LB_Amount.text 	= itemInfo[product_id][1].AsInt.ToString("N0");
		}
		/** event package **/
		else if(Category == "EV"){
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
			JSONNode itemInfo = JSONNode.Parse (textAsset.text);

			// Column 3 is the store product code used as the key into GPaymnetManager.prodInfo.
			// That lookup only happens when OSType is 1 or 3; otherwise LB_Amount2 keeps its
			// prefab text. Only EV_PACK1 to EV_PACK4 get a name.
			string productCode = itemInfo [product_id] [3].Value;
			UI_Cash.SetActive (false);
			UI_Coin.SetActive (false);
			UI_Gem.SetActive (false);
			LB_Amount.gameObject.SetActive (false);

			if(product_id == "EV_PACK1"){
				LB_ProductName.text		= "'"+Language.Get ("PACK_READY4", "Sheet1")+"'";
			}else if(product_id == "EV_PACK2"){
				LB_ProductName.text		= "'"+Language.Get ("PACK_BESTITEM", "Sheet1")+"'";
			}else if(product_id == "EV_PACK3"){
				LB_ProductName.text		= "'"+Language.Get ("PACK_ENJOY", "Sheet1")+"'";
			}else if(product_id == "EV_PACK4"){
				LB_ProductName.text		= "'"+Language.Get ("PACK_333", "Sheet1")+"'";
			}
			if(AppConfig.OSType == 1 || AppConfig.OSType == 3){
				LB_Amount2.text	= GPaymnetManager.prodInfo [productCode];
			}

		}
		/** gift package **/
		else if(Category == "GI"){
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
			JSONNode itemInfo = JSONNode.Parse (textAsset.text);

			UI_Cash.SetActive (false);
			UI_Coin.SetActive (false);
			UI_Gem.SetActive (false);
			LB_Amount.gameObject.SetActive (false);

			// Eight-character ids use the heart-pack message. Nine-character ids ending in G add "
			// to 'friendName'" to the same pack name and use the send-gift message.
			if (product_id.Length == 8) {
				if (product_id == "GI_PACK1") {
					LB_ProductName.text = "'" + Language.Get ("T_PACK1", "Sheet1") + "'";
				} else if (product_id == "GI_PACK2") {
					LB_ProductName.text = "'" + Language.Get ("T_PACK2", "Sheet1") + "'";
				} else if (product_id == "GI_PACK3") {
					LB_ProductName.text = "'" + Language.Get ("T_PACK3", "Sheet1") + "'";
				}
					
				// OSType 1 or 3 shows column 1 as a won amount. OSType 2 shows the column 4 text
				// after a dollar sign. Any other value leaves LB_Amount2 unchanged.
				if (AppConfig.OSType == 1 || AppConfig.OSType == 3) {
					LB_Amount2.text = "₩"+itemInfo[product_id][1].AsInt.ToString("N0");
				} else if (AppConfig.OSType == 2) {
					LB_Amount2.text = "$"+itemInfo[product_id][4].Value;
				}
				LB_Desc.text = Language.Get ("MSG_PACKHEART", "Sheet1");

			} else if (product_id.Length == 9) {
				if (product_id == "GI_PACK1G") {
					LB_ProductName.text = "'" + Language.Get ("T_PACK1", "Sheet1") + "'"+" to " +"'" + friendName + "'";
				} else if (product_id == "GI_PACK2G") {
					LB_ProductName.text = "'" + Language.Get ("T_PACK2", "Sheet1") + "'"+" to " +"'" + friendName + "'";
				} else if (product_id == "GI_PACK3G") {
					LB_ProductName.text = "'" + Language.Get ("T_PACK3", "Sheet1") + "'"+" to " +"'" + friendName + "'";
				}

				if (AppConfig.OSType == 1 || AppConfig.OSType == 3) {
					LB_Amount2.text = "₩"+itemInfo[product_id][1].AsInt.ToString("N0");
				} else if (AppConfig.OSType == 2) {
					LB_Amount2.text = "$"+itemInfo[product_id][4].Value;
				}
				LB_Desc.text = Language.Get ("MSG_SENDGIFT", "Sheet1");

			}

			// Once store prices are loaded, the store's price string for column 3's product code
			// replaces the table price set above, whatever the OSType.
			if (GPaymnetManager.prodInfo != null) {
				string productCode = itemInfo [product_id] [3].Value;
				LB_Amount2.text = GPaymnetManager.prodInfo [productCode];
			}
		}
		/** cash **/
		else if(Category == "CA"){
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
			JSONNode itemInfo = JSONNode.Parse (textAsset.text);
			UI_Cash.SetActive (false);
			UI_Coin.SetActive (false);
			UI_Gem.SetActive (false);
			LB_Amount.gameObject.SetActive (false);
			// Column 0 is the amount of cash sold, so a row value of 100 gives a name of '100'
			// followed by the localized cash word.
			LB_ProductName.text = "'"+itemInfo[product_id][0].AsInt.ToString("N0")+" "+ Language.Get ("T_CASH2", "Sheet1")+"'";
			if (AppConfig.OSType == 1 || AppConfig.OSType == 3) {
				LB_Amount2.text = "₩"+itemInfo[product_id][1].AsInt.ToString("N0");
			} else if (AppConfig.OSType == 2) {
				LB_Amount2.text = "$"+itemInfo[product_id][4].Value;
			}
			if (GPaymnetManager.prodInfo != null) {
				string productCode = itemInfo [product_id] [3].Value;
				LB_Amount2.text = GPaymnetManager.prodInfo [productCode];
			}
		}
		/** coin **/
		else if(Category == "CO"){
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
			JSONNode itemInfo = JSONNode.Parse (textAsset.text);
			// Coins cost cash. Column 0 is the coin amount placed in the name, and column 1 is the
			// cash price placed beside the cash icon.
			UI_Cash.SetActive (true);
			UI_Coin.SetActive (false);
			UI_Gem.SetActive (false);
			LB_ProductName.text = "'"+itemInfo[product_id][0].AsInt.ToString("N0")+" "+ Language.Get ("T_COIN2", "Sheet1")+"'";
			LB_Amount.text 	= itemInfo[product_id][1].AsInt.ToString("N0");
		}
		/** accessory **/
		else if(Category == "HA"){
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
			JSONNode itemInfo = JSONNode.Parse (textAsset.text);
			// UI_Cash is set separately in each path below.
			UI_Coin.SetActive (false);
			UI_Gem.SetActive (false);
			LB_ProductName.text = "'"+Language.Get (product_id, "Sheet1")+"'";

			// Only the character at index 7 is parsed, as a single digit, and a non-digit throws
			// FormatException. If that character is 5, the real-money path runs. If it is 2, the
			// item costs column 1 in cash.
			if (int.Parse (product_id.Substring (7, 1)) >= 4) {	// HA%01%01%04 이상은 진짜돈
				
				if(AppConfig.OSType == 1 || AppConfig.OSType == 3){
					UI_Cash.SetActive (false);
					LB_Amount.gameObject.SetActive (false);
					LB_Amount2.text	= "₩"+itemInfo[product_id][1].AsInt.ToString("N0");
					LB_Desc.text	= Language.Get ("MSG_NOREFUND", "Sheet1");
				}else if(AppConfig.OSType == 2){
					// On OSType 2 the item keeps the cash icon and shows column 5 instead of a won
					// price. The prodInfo override below can still set LB_Amount2.
					UI_Cash.SetActive (true);
					LB_Amount.text	= itemInfo[product_id][5].AsInt.ToString("N0");
				}

				if (GPaymnetManager.prodInfo != null) {
					string productCode = itemInfo [product_id] [3].Value;
					LB_Amount2.text = GPaymnetManager.prodInfo [productCode];
				}
			} else {
				UI_Cash.SetActive (true);
				LB_Amount.text 	= itemInfo[product_id][1].AsInt.ToString("N0");
			}
		}
		/** produce **/
		else if(Category == "GE"){
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo",typeof(TextAsset));
			JSONNode itemInfo = JSONNode.Parse (textAsset.text);
			// Same layout as coins, except that the name is the localized text keyed by the whole
			// product id.
			UI_Cash.SetActive (true);
			UI_Coin.SetActive (false);
			UI_Gem.SetActive (false);
			LB_ProductName.text = "'"+Language.Get (product_id, "Sheet1")+"'";
			LB_Amount.text 	= itemInfo[product_id][1].AsInt.ToString("N0");
		}

		/** landmark **/
		else if(Category == "LM" || Category == "ST" || Category == "DC" || Category == "TL" || Category == "SP"){
			// Column 3 of the LandmarkDecoInfo row is a pair. [0] picks the icon (1 coin, 2 cash,
			// 3 gem) and [1] is the price. A value outside 1 to 3 leaves the icons as they were.
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/LandmarkDecoInfo",typeof(TextAsset));
			TextAsset textAsset2 = (TextAsset)Resources.Load ("GameInfo/LandmarkUnitInfo",typeof(TextAsset));
			JSONNode lmDecoInfo = JSONNode.Parse (textAsset.text);
			JSONNode lmUnitInfo = JSONNode.Parse (textAsset2.text);

			if(lmDecoInfo[product_id][3][0].AsInt == 1){
				UI_Cash.SetActive (false);
				UI_Coin.SetActive (true);
				UI_Gem.SetActive (false);
			}else if(lmDecoInfo[product_id][3][0].AsInt == 2){
				UI_Cash.SetActive (true);
				UI_Coin.SetActive (false);
				UI_Gem.SetActive (false);
			}else if(lmDecoInfo[product_id][3][0].AsInt == 3){
				UI_Cash.SetActive (false);
				UI_Coin.SetActive (false);
				UI_Gem.SetActive (true);
			}

			LM_UNIT = lmUnitInfo [product_id] [0].AsInt;
			
			// This name is replaced below by the localized name.
			LB_ProductName.text = "'"+lmDecoInfo[product_id][1].Value+"'";
			
			LB_Amount.text 	= lmDecoInfo[product_id][3][1].AsInt.ToString("N0");

			// Names come from the LandmarkDecoName column chosen by lang, which gives the
			// localized text.
			TextAsset textAsset3 = (TextAsset)Resources.Load ("GameInfo/LandmarkDecoName",typeof(TextAsset));
			JSONNode itemName = JSONNode.Parse (textAsset3.text);

			LB_ProductName.text = "'"+itemName[product_id][lang].Value+"'";
		}
		/** pet & bg **/
		else if( Category == "PE" || Category == "BG" ){
			// Pets and backgrounds use the landmark scheme, but with column 2 of PetBGInfo as the
			// currency/price pair. Their names share the LandmarkDecoName table.
			TextAsset textAsset = (TextAsset)Resources.Load ("GameInfo/PetBGInfo",typeof(TextAsset));
			TextAsset textAsset3 = (TextAsset)Resources.Load ("GameInfo/LandmarkDecoName",typeof(TextAsset));
			JSONNode ProductInfo = JSONNode.Parse (textAsset.text);
			JSONNode itemName = JSONNode.Parse (textAsset3.text);

			if(ProductInfo [product_id] [2] [0].AsInt == 1){
				UI_Cash.SetActive (false);
				UI_Coin.SetActive (true);
				UI_Gem.SetActive (false);
			}else if(ProductInfo [product_id] [2] [0].AsInt == 2){
				UI_Cash.SetActive (true);
				UI_Coin.SetActive (false);
				UI_Gem.SetActive (false);
			}else if(ProductInfo [product_id] [2] [0].AsInt == 3){
				UI_Cash.SetActive (false);
				UI_Coin.SetActive (false);
				UI_Gem.SetActive (true);
			}

			LB_Amount.text 	= ProductInfo [product_id] [2] [1].AsInt.ToString("N0");
			LB_ProductName.text = "'"+itemName[product_id][lang].Value+"'";
		}
	}

	/// <summary>
	/// Switches the popup to apply mode: the Apply button and LB_Desc2 appear, and the Buy button,
	/// price and currency icons are hidden. Only the name is loaded, with the same language-column
	/// remap as setBuyInfo.
	/// </summary>
	public void setApplyInfo(string product_id){

		P_ID = product_id;
		LB_Desc2.gameObject.SetActive (true);
		BTN_Apply.SetActive (true);
		LB_Desc.gameObject.SetActive (false);
		LB_Amount.gameObject.SetActive (false);
		BTN_Buy.SetActive (false);

		UI_Cash.SetActive (false);
		UI_Coin.SetActive (false);
		UI_Gem.SetActive (false);

		TextAsset textAsset3 = (TextAsset)Resources.Load ("GameInfo/LandmarkDecoName",typeof(TextAsset));
		JSONNode itemName = JSONNode.Parse (textAsset3.text);


		int lang = 1;

		if (GameStateManager.instance.getLang () == 0) {
			lang = 1;
		} else if (GameStateManager.instance.getLang () == 1) {
			lang = 0;
		} else if (GameStateManager.instance.getLang () == 2) {
			lang = 3;
		} else if (GameStateManager.instance.getLang () == 3) {
			lang = 4;
		} else if (GameStateManager.instance.getLang () == 4) {
			lang = 2;
		} else {
			lang = 1;
		}

		LB_ProductName.text = "'"+itemName[product_id][lang].Value+"'";

	}

	/// <summary>
	/// Needs P_ID from setBuyInfo. The route depends on category, on OSType, and for landmarks on
	/// the current scene. The popup's GameObject is passed to the shop and payment calls, and this
	/// method only shrinks the popup. The one exception is the no-empty-sector case, which destroys
	/// it.
	/// </summary>
	public void buyItem(){
		SoundManager.instance.playCommonSound (8);
		string Category = P_ID.Substring (0, 2);

		/** puzzle **/
		if(Category == "PU") {
			GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().buyServerTransaction(gameObject, P_ID, 0);
		}
		/** coin **/
		else if(Category == "CO"){
			GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().buyServerTransaction(gameObject, P_ID, 0);
		}
		/** accessory **/
		else if(Category == "HA"){
			if (int.Parse (P_ID.Substring (7, 1)) >= 4) {	// HA%01%01%04 이상은 진짜돈
				// Real-money accessories go through the store purchase on OSType 1 and 3. On
				// OSType 2 they go through the server transaction, which matches the cash-icon
				// display setBuyInfo uses for OSType 2.
				if (AppConfig.OSType == 1) {
					GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().purchaseCashItem (gameObject,P_ID);
				} else if (AppConfig.OSType == 2) {
					GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().buyServerTransaction (gameObject, P_ID, 0);
				}
				else if (AppConfig.OSType == 3) {
					GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().purchaseCashItem (gameObject,P_ID);
				}
			} else {
				GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().buyServerTransaction(gameObject, P_ID, 0);
			}
		}
		/** produce **/
		else if(Category == "GE"){
			GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().buyServerTransaction(gameObject, P_ID, 0);
		}
		/** landmark **/
		else if(Category == "LM" || Category == "ST" || Category == "DC" || Category == "SP"){
			// TL is left out here because it has its own branch below. On the planet scene a free
			// sector for LM_UNIT is found first. A result of -1 means none, so the shop shows its
			// no-space popup and this popup is destroyed after 0.5 s. On the map scene, LM_UNIT
			// goes to the shop transaction instead of a position.
			if(GameStateManager.instance.getCurrentScene() == "PLANET"){	//행성화면 일때
				float emptyPosition = LandmarkManager.instance.checkEmptySector(LM_UNIT);
				if(emptyPosition == -1){
					GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().showNoEmptySectorPopUp();
					Destroy(gameObject, 0.5f);
				}else{
					StartCoroutine(ServerDataManager.instance.buyPlanetItem(P_ID, emptyPosition, string.Empty));
				}
			}else if(GameStateManager.instance.getCurrentScene() == "MAP"){//맵화면 일때
				GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().buyServerTransaction(gameObject, P_ID, LM_UNIT);
			}
		}
		/** tiles **/
		else if(Category == "TL"){
			//클라에서 처리함
			BackgroundManager.instance.assignSingleTileObject (P_ID, 0);
			GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().finishCompletePopUp();
			GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().closeShopWindow ();
		}
		/** pet & bg **/
		else if( Category == "PE" || Category == "BG" ){
			GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().buyServerTransaction(gameObject, P_ID, 0);
		}
		/** cash **/
		else if(Category == "CA"){
				GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().purchaseCashItem (gameObject, P_ID);
		}
		/** cash gift **/
		else if(Category == "GI"){
			GameObject.Find ("Container_Shop").GetComponent<PopUpShopController> ().purchaseCashItem (gameObject, P_ID);
		}
		/** cash event Package **/
		else if(Category == "EV"){
			// Event packages are bought through the event package popup rather than the shop
			// container, so that object has to be present when this runs.
			GameObject.Find ("Poup_PackageEvent").GetComponent<PopupEventPackage> ().purchasePackageItem (gameObject, P_ID);
		}
		// The shrink runs for every category, including the case where Destroy is already
		// scheduled.
		HOTween.To(this.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
	}

	/// <summary>
	/// There is no category check. P_ID is passed as is to the shop's pet/background use call.
	/// </summary>
	public void useItem(){
		SoundManager.instance.playCommonSound (8);
		GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().useServerPetBGItem(gameObject, P_ID);
		HOTween.To(this.transform, 0.2f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));
	}

	/// <summary>
	/// Control returns to the screen chosen by P_ID. The friend-gift ids go to the friend gift
	/// popup, the four event-pack ids to the event package popup, and every other id, null
	/// included, to the shop. Destroy waits 0.4 s so the 0.3 s tween can finish.
	/// </summary>
	public void closeWindow(){
		SoundManager.instance.playCommonSound (0);
		HOTween.To(this.transform, 0.3f,new TweenParms().Prop("localScale",new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack));

		if (P_ID == "GI_PACK1G" || P_ID == "GI_PACK2G" || P_ID == "GI_PACK3G") {
			GameObject.Find ("PopUp_FriendGift").GetComponent<PopUpFriendGiftController> ().hideModal ();
		} else if (P_ID == "EV_PACK1" || P_ID == "EV_PACK2" || P_ID == "EV_PACK3" || P_ID == "EV_PACK4") {
			GameObject.Find ("Poup_PackageEvent").GetComponent<PopupEventPackage> ().closePopUp2 ();
		} else {
			GameObject.Find("Container_Shop").GetComponent<PopUpShopController>().finishCompletePopUp();
		}

		Destroy(gameObject, 0.4f);
	}
}
