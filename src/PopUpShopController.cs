/*
 * Runs an in-game shop popup: Start calls prepareShop to read the event and new-button flags,
 * consume one pending store purchase, and fill scroll grids 0 to 2 with landmark, decoration and
 * special items from the LandmarkDecoInfo JSON. Start then picks the opening tab from
 * fromGuagePopupOpen and the current scene, and createPlanetPetObject fills grids 3 and 4 with
 * pets and backgrounds from PetBGInfo. Tab buttons call showUpMenu and the showLeftMenu variants,
 * which switch panels on and off by index. Buy handlers check prices against ShopItemInfo or
 * LandmarkDecoInfo, then open confirmation popups under "UI Root" or start ServerDataManager
 * coroutines, while ShopModal and ShopModalIndicator block input in the meantime. The public
 * show...PopUp methods report results, and closeShopWindow slides the shop away, restores the GUI
 * of the current scene and destroys the object after 0.9 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Holoville.HOTween;

/// <summary>
/// Shop popup controller. The opener sets fromGuagePopupOpen (and fromOutOfHeart, friend gift
/// fields) after instantiating and before Start runs, since Start and closeShopWindow branch on it;
/// prepareShop, called from Start, skips the planet item list only for values 4, 5 and 6.
/// </summary>
public class PopUpShopController : MonoBehaviour
{
	/// <summary>
	/// Top tab highlights; showUpMenu walks this array's length and indexes ShopInnerPanel with the
	/// same index, so ShopInnerPanel needs at least as many entries.
	/// </summary>
	public GameObject[] ShopMenuUpA;
	/// <summary>
	/// Each left-menu highlight array here is paired index for index with the matching
	/// ShopPlanetPanel array below (Left1A with ShopPlanetPanel, PuzzleA with
	/// ShopPlanetPanelPuzzle, and so on), so each pair must be the same length.
	/// </summary>
	public GameObject[] ShopMenuLeft1A;
	public GameObject[] ShopMenuLeftPuzzleA;
	public GameObject[] ShopMenuLeftChargeA;
	public GameObject[] ShopMenuLeftGiftA;
	public GameObject[] ShopPlanetPanel;
	public GameObject[] ShopPlanetPanelPuzzle;
	public GameObject[] ShopPlanetPanelCharge;
	public GameObject[] ShopPlanetPanelGift;

	public GameObject[] ShopInnerPanel;
	/// <summary>
	/// Label i shows getMyPuzzleItem(i); it is rewritten in prepareShop, refreshCouponReward and
	/// showBuyCompletePopUp.
	/// </summary>
	public UILabel[] 	LB_PuzzleItemCount;

	/// <summary>
	/// Scroll views and grids share one index: 0 holds ST, DC and plain TL items, 1 holds LM, 2
	/// holds SP and TL_SPE, 3 holds PE and 4 holds BG, as set up by prepareShop and
	/// createPlanetPetObject.
	/// </summary>
	public UIScrollView[] ShopPlanetScrollView;
	public UIGrid[] ShopPlanetGrid; 
	/// <summary>
	/// Enabled only for the moment showNewItem centres on SONewItem, then disabled again.
	/// </summary>
	public UICenterOnChild 	MyCenterOnChildObject;
	public Transform CenterOnChildObject;

	/// <summary>
	/// Three heart-slot markers that setHeartSlotInfo lights one, two or three of, for maximum
	/// heart counts of 6, 7 or 8.
	/// </summary>
	public GameObject[] ShopHeartSlot;
	public GameObject BTN_HeartSlotBuy;
	public GameObject LB_HeartSlotFull;

	public GameObject BTN_Coupon;

	public GameObject[] ShopCashDC;
	public UILabel[] 	LB_ShopCashDC;
	public GameObject[] ShopPackageDC;
	public UILabel[] 	LB_ShopPackageDC;

	/// <summary>
	/// Each label and its "2" twin get the same localized string in setLangauge.
	/// </summary>
	public UILabel LB_Shop;
	public UILabel LB_Shop2;
	public UILabel LB_MPlanet;
	public UILabel LB_MPlanet2;
	public UILabel LB_MPuzzle;
	public UILabel LB_MPuzzle2;
	public UILabel LB_MCharge;
	public UILabel LB_MCharge2;
	public UILabel LB_MGift;
	public UILabel LB_MGift2;
	public UILabel LB_LDeco;
	public UILabel LB_LDeco2;
	public UILabel LB_LLandmark;
	public UILabel LB_LLandmark2;
	public UILabel LB_LSpecial;
	public UILabel LB_LSpecial2;
	public UILabel LB_LMyPet;
	public UILabel LB_LMyPet2;
	public UILabel LB_LBackground;
	public UILabel LB_LBackground2;
	public UILabel LB_LBooster;
	public UILabel LB_LBooster2;
	public UILabel LB_LPowerup;
	public UILabel LB_LPowerup2;
	public UILabel LB_LCash;
	public UILabel LB_LCash2;
	public UILabel LB_LCoin;
	public UILabel LB_LCoin2;
	public UILabel LB_LHeart;
	public UILabel LB_LHeart2;
	public UILabel LB_LGem;
	public UILabel LB_LGem2;
	public UILabel LB_LCoupon;
	public UILabel LB_LCoupon2;
	public UILabel LB_LPackage;
	public UILabel LB_LPackage2;
	public UILabel LB_CouponTitle;
	public UILabel LB_CouponInput;
	public UILabel LB_CouponConfirm;

	public UIInput Input_Coupon;
	public GameObject ShopLandmarkScrollObject;
	public GameObject ShopDecoScrollObject;
	public GameObject ShopSpecialScrollObject;
	public GameObject ShopPetScrollObject;
	public GameObject ShopBGScrollObject;

	/// <summary>
	/// Input-blocking overlay; most buy handlers turn it on and finishCompletePopUp turns it off,
	/// while ShopModalIndicator is shown only while a request is pending.
	/// </summary>
	public GameObject ShopModal;
	public GameObject ShopModalIndicator;
	/// <summary>
	/// Popup prefabs; every show method instantiates one under "UI Root" at scale zero and tweens
	/// it to full size.
	/// </summary>
	public GameObject PopupBuyConfirm;
	public GameObject PopupBuyComplete;
	public GameObject PopupApplyComplete;
	public GameObject PopupNoEmptySector;
	public GameObject PopupNoEoughMoney;
	public GameObject PopupBuyDeploy;
	public GameObject PopupPuzzleOnly;
	public GameObject PopupHeartFull;
	public GameObject PopupFriendGift;

	/// <summary>
	/// True while Start runs so that the tab calls made there skip the click sound; Start sets it
	/// back to false before it returns.
	/// </summary>
	private bool fromStartSound = true;
	/// <summary>
	/// Parsed LandmarkUnitInfo keyed by product id; element 0 of an entry gives the footprint size
	/// that prepareShop shows.
	/// </summary>
	private JSONNode NodeShopUnit;
	/// <summary>
	/// Set by buyCashItemArrage, buyPackItemArrage and buyHeartTicketArrage just before they call
	/// buyCashItem, which reads it.
	/// </summary>
	private string billingCashID = string.Empty;
	/// <summary>
	/// friendNameGift is passed to the buy-confirm popup by buyCashItem; friendIDGift is sent as
	/// the recipient in purchaseCashHandle for the gift-pack SKUs.
	/// </summary>
	internal string friendNameGift = string.Empty;
	internal string friendIDGift = string.Empty;

	public GameObject UI_EventBubble;
	public GameObject UI_EventLeft;
	public GameObject[] UI_NewBTN;
	public UILabel LB_EventDate;
	public UILabel LB_Event1n1;
	
	/// <summary>
	/// Last grid-0 item whose unlock level equals the player's puzzle level; it stays null when no
	/// such item is built, and showNewItem centres on it.
	/// </summary>
	internal GameObject SONewItem;
	/// <summary>
	/// Opening mode: 0 picks tabs by scene, 1 to 3 open charge tabs 0 to 2, 4 and 5 open puzzle
	/// tabs 0 and 1, 6 opens the charge top tab with puzzle tab 0, 7 opens the planet top tab and
	/// centres the new item, 8 opens charge tab 3, 9 opens gift tab 1; other values select no tab.
	/// </summary>
	internal int fromGuagePopupOpen;
	/// <summary>
	/// Read only in the PUZZLE branch of closeShopWindow, where it reopens the puzzle-starting
	/// popup and is then cleared.
	/// </summary>
	internal bool fromOutOfHeart;
	internal Dictionary<string, string[]> DCProdInfo;

	/// <summary>
	/// Builds grids 0 to 2 from LandmarkDecoInfo entries laid out as [0] id, [1] name, [2] unlock
	/// level, [3] [price type, amount], [5] and [6] upgrade lists, [7] rate; it also sets
	/// NodeShopUnit, which later code reads.
	/// </summary>
	void prepareShop()
	{
		// A nonzero value is read as digits sliced 4-2-2 into a date label, e.g. 12345678 becomes
		// "(~1234.56.78)"; a value with fewer than eight digits makes Substring throw.
		if(GameStateManager.instance.getOperationProperty(2) != 0) {
			UI_EventBubble.SetActive(true);
			UI_EventLeft.SetActive(true);
			string dateString = GameStateManager.instance.getOperationProperty(2).ToString();
			LB_EventDate.text = "(~" + dateString.Substring(0,4) + "." + dateString.Substring(4,2) + "." + dateString.Substring(6,2) + ")";
		}
		else {
			UI_EventBubble.SetActive(false);
			UI_EventLeft.SetActive(false);
		}

		if(GameStateManager.instance.getOperationProperty(7) != 0) {
			UI_NewBTN[0].SetActive(true);
			UI_NewBTN[1].SetActive(true);
		}
		else {
			UI_NewBTN[0].SetActive(false);
			UI_NewBTN[1].SetActive(false);
		}
		
		// Only when the payment manager is ready: the first inventory entry reported as purchased
		// is consumed, and the break means at most one purchase is consumed each time the shop
		// opens.
		if(GPaymnetManager.isInited) {
			int cnt = AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count;
			for(int i = 0; i < cnt; i++) {
				if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(AndroidInAppPurchaseManager.Client.Inventory.Purchases[i].SKU)) {
					GPaymnetManager.Consume(AndroidInAppPurchaseManager.Client.Inventory.Purchases[i].SKU);
					break;
				}
			}
		}

		int myPuzzleLevel = GameStateManager.instance.getMyPuzzleLevel(); 
		TextAsset NodeUI_L1 = (TextAsset)Resources.Load("GameInfo/LandmarkDecoInfo", typeof(TextAsset)); 
		JSONNode NodeUI_Data = JSONNode.Parse(NodeUI_L1.text);
		TextAsset shopUnitText = (TextAsset)Resources.Load("GameInfo/LandmarkUnitInfo", typeof(TextAsset));
		NodeShopUnit = JSONNode.Parse(shopUnitText.text);
		// Each pair keeps the RingUp and RingDown objects of the last item built in its grid, so
		// that after the loop those two rings can be hidden.
		GameObject[] RingUp = new GameObject[2];
		GameObject[] RingDown_1 = new GameObject[2];
		GameObject[] RingDown_2 = new GameObject[2];
		
		if(this.fromGuagePopupOpen != 4 && this.fromGuagePopupOpen != 5 && this.fromGuagePopupOpen != 6) {
			for(int i = 0; i < NodeUI_Data.Count; i++) {
				// Items unlocking on a later map than the player's current one are skipped, except
				// SP items, which are listed regardless of map.
				if(GameStateManager.instance.getMyMapLevel(myPuzzleLevel) < GameStateManager.instance.getMyMapLevel(NodeUI_Data[i][2].AsInt - 1) && 
				   NodeUI_Data[i][0].Value.Substring(0, 2) != "SP") 
					continue;
				
				GameObject ShopPlanetScrollObject = null;
				if(NodeUI_Data[i][0].Value.Substring(0, 2) == "LM") {
					// Landmarks show at most five levels ahead: at puzzle level 10 an item
					// unlocking at 15 is listed, since 15 is not above 10 + 5, but one unlocking
					// at 16 is skipped.
					if(myPuzzleLevel + 5 < NodeUI_Data[i][2].AsInt)
						continue;
					ShopPlanetScrollObject = GameObject.Instantiate(ShopLandmarkScrollObject) as GameObject;
					ShopPlanetScrollObject.transform.parent = ShopPlanetGrid[1].gameObject.transform;
					ShopPlanetScrollObject.GetComponent<UIDragScrollView>().scrollView = ShopPlanetScrollView[1];
					ShopPlanetScrollObject.name = "ShopPlanet_LM" + i.ToString("D2");
					RingUp[0] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingUp;
					RingUp[1] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingDown;					
				}
				else if(NodeUI_Data[i][0].Value.Substring(0, 2) == "ST" || NodeUI_Data[i][0].Value.Substring(0, 2) == "DC" || (NodeUI_Data[i][0].Value.Substring(0, 2) == "TL" && NodeUI_Data[i][0].Value.Substring(0, 6) != "TL_SPE")) {
					ShopPlanetScrollObject = GameObject.Instantiate(ShopDecoScrollObject) as GameObject;
					ShopPlanetScrollObject.transform.parent = ShopPlanetGrid[0].gameObject.transform;
					ShopPlanetScrollObject.GetComponent<UIDragScrollView>().scrollView = ShopPlanetScrollView[0];
					if(NodeUI_Data[i][0].Value.Substring(0, 2) == "ST") {
						// The three-digit index prefix makes the names compare in data order as
						// strings, e.g. i = 7 gives "007ShopPlanet_ST07".
						ShopPlanetScrollObject.name = i.ToString("D3") +"ShopPlanet_ST" + i.ToString("D2");
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ShopDecoRateGroup.SetActive(true);
						// ST and DC entries show the first element of [7] as a percentage, while
						// TL entries below show the whole [7] value with a plus sign.
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemDecoRate.text = NodeUI_Data[i][7][0].Value + "%";
					}
					else if(NodeUI_Data[i][0].Value.Substring(0, 2) == "DC") {
						ShopPlanetScrollObject.name = i.ToString("D3") + "ShopPlanet_DC" + i.ToString("D2");
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ShopDecoRateGroup.SetActive(true);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemDecoRate.text = NodeUI_Data[i][7][0].Value + "%";
					}
					else if(NodeUI_Data[i][0].Value.Substring(0, 2) == "TL") {
						ShopPlanetScrollObject.name = i.ToString("D3") + "ShopPlanet_TL" + i.ToString("D2");
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_House.SetActive(false);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_GemIncrease.SetActive(true);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemDecoRate.text = "+" + NodeUI_Data[i][7].Value;
					}
					// An empty [5] list hides the upgrade badge; otherwise the badge reads "Upgr."
					// plus the size of [6], e.g. three entries give "Upgr.3".
					if(NodeUI_Data[i][5].Count == 0) {
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_Upgrade.SetActive(false);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemUpgrade.gameObject.SetActive(false);
					}
					else {
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_Upgrade.SetActive(true);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemUpgrade.text = "Upgr." + NodeUI_Data[i][6].Count;
					}
					// An item unlocking exactly at the current puzzle level is flagged New and
					// stored as SONewItem; when several match, the last one wins.
					if(NodeUI_Data[i][2].AsInt == GameStateManager.instance.getMyPuzzleLevel()) { 
						GameStateManager.instance.setShopNewItemLevel(GameStateManager.instance.getMyPuzzleLevel());
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_New.SetActive(true); 
						SONewItem = ShopPlanetScrollObject;
					}
					RingDown_1[0] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingUp;
					RingDown_1[1] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingDown;
				}
				else if(NodeUI_Data[i][0].Value.Substring(0, 2) == "SP" || NodeUI_Data[i][0].Value.Substring(0, 6) == "TL_SPE") {
					ShopPlanetScrollObject = GameObject.Instantiate(ShopSpecialScrollObject) as GameObject;
					ShopPlanetScrollObject.transform.parent = ShopPlanetGrid[2].gameObject.transform;
					ShopPlanetScrollObject.GetComponent<UIDragScrollView>().scrollView = ShopPlanetScrollView[2];
					ShopPlanetScrollObject.name = "ShopPlanet_SP" + i.ToString("D3");
					if(NodeUI_Data[i][0].Value.Substring(0, 2) == "SP") {
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_Upgrade.SetActive(true);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ShopDecoRateGroup.SetActive(true);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemDecoRate.text = NodeUI_Data[i][7][0].Value + "%";
					}
					else if(NodeUI_Data[i][0].Value.Substring(0, 6) == "TL_SPE") {
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_Upgrade.SetActive(false);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_House.SetActive(false);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().UI_GemIncrease.SetActive(true);
						ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemDecoRate.text = "+" + NodeUI_Data[i][7].Value;
					}

					RingDown_2[0] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingUp;
					RingDown_2[1] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingDown;
				}
				
				// Locked items hide the buy button, and the lock label shows the unlock level
				// minus one, e.g. unlock 12 shows "11"; the unlocked branch does not touch
				// BTN_Buy, which keeps its prefab state.
				if(myPuzzleLevel < NodeUI_Data[i][2].AsInt) {
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().BTN_Buy.SetActive(false);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ObjectLock.SetActive(true);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().LB_Lock.text = (NodeUI_Data[i][2].AsInt - 1).ToString();
				}
				else {
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ObjectLock.SetActive(false);
				}
				
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().product_id = NodeUI_Data[i][0].Value;
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ObjectUI.spriteName = NodeUI_Data[i][0].Value;
				// The footprint from NodeShopUnit must be 1, 2 or 3, and any other value falls
				// back to 2; that many leading ObjectSize markers are switched on, so ObjectSize
				// needs at least three entries.
				int objectSize = 2;
				if(NodeShopUnit[NodeUI_Data[i][0].Value][0].AsInt == 1) { objectSize = 1; }
				else if(NodeShopUnit[NodeUI_Data[i][0].Value][0].AsInt == 2) { objectSize = 2; }
				else if(NodeShopUnit[NodeUI_Data[i][0].Value][0].AsInt == 3) { objectSize = 3; }
				else { objectSize = 2; }
				for(int j = 0; j < objectSize; j++) {
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ObjectSize[j].SetActive(true);
				}			
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemName.text = NodeUI_Data[i][1].Value;
				// The price amount is formatted with "N0", which groups thousands by the current
				// culture and shows no decimals.
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemPrice.text = NodeUI_Data[i][3][1].AsInt.ToString("N0");
				// PriceType[type - 1] becomes the only visible currency icon, matching
				// buyPlanetItem's 1 coin, 2 cash, 3 gem; any other type leaves the icons as the
				// prefab set them.
				if(NodeUI_Data[i][3][0].AsInt == 1) {
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[0].SetActive(true);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[1].SetActive(false);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[2].SetActive(false);
				}
				else if(NodeUI_Data[i][3][0].AsInt == 2) {
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[0].SetActive(false);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[1].SetActive(true);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[2].SetActive(false);
				}
				else if(NodeUI_Data[i][3][0].AsInt == 3) {
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[0].SetActive(false);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[1].SetActive(false);
					ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[2].SetActive(true);
				}
			} // end NodeUI_Data
		}
		
		// Only the rings of the last item in each grid are hidden; a grid that got no items leaves
		// its pair null and is skipped.
		if(RingUp[0] != null) { RingUp[0].SetActive(false); RingUp[1].SetActive(false); }	
		if(RingDown_1[0] != null) { RingDown_1[0].SetActive(false); RingDown_1[1].SetActive(false); }			
		if(RingDown_2[0] != null) { RingDown_2[0].SetActive(false); RingDown_2[1].SetActive(false); }

		for(int i = 0; i < LB_PuzzleItemCount.Length; i++) {
			LB_PuzzleItemCount[i].text = GameStateManager.instance.getMyPuzzleItem(i).ToString();
		}
	}

	/// <summary>
	/// prepareShop must run first because it creates SONewItem and NodeShopUnit, which the tab
	/// branches below and later code depend on; fromStartSound stays true through the tab calls so
	/// they stay silent.
	/// </summary>
	void Start()
	{
		prepareShop();
		setLangauge();
		fromStartSound = true;

		// Mode 0 picks the tab by scene; in PLANET, showUpMenu(0) already selects left tab 0, so
		// the next call repeats it without effect.
		if(this.fromGuagePopupOpen == 0) {
			if(GameStateManager.instance.getCurrentScene() == "PLANET") {
				showUpMenu(0);
				showLeftMenu(0);

				if(PlanetGUIControl.instance.isTutorial) {
					StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial16());
				}
			}
			else if(GameStateManager.instance.getCurrentScene() == "MAP") {
				// The puzzle tab is used in MAP and PUZZLE because showUpMenu in PUZZLE accepts
				// only tabs 1 and 2.
				showUpMenu(1);
				showLeftMenuPuzzle(0);
			}
			else if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
				showUpMenu(1);
				showLeftMenuPuzzle(0);
			}
		}
		else if(this.fromGuagePopupOpen == 1) {
			// showUpMenu(2) already selects charge tab 0 and starts ProductRetreving, so the
			// following call only switches to the wanted charge tab.
			showUpMenu(2);
			showLeftMenuCharge(0);
		}
		else if(this.fromGuagePopupOpen == 2) {
			showUpMenu(2);
			showLeftMenuCharge(1);
		}
		else if(this.fromGuagePopupOpen == 3) {
			showUpMenu(2);
			showLeftMenuCharge(2);			
		}
		else if(this.fromGuagePopupOpen == 4) {
			showUpMenu(1);
			showLeftMenuPuzzle(0);			
		}
		else if(this.fromGuagePopupOpen == 5) {
			showUpMenu(1);
			showLeftMenuPuzzle(1);		
		}
		else if(this.fromGuagePopupOpen == 6) {
			showUpMenu(2);
			showLeftMenuPuzzle(0);		
		}
		else if(this.fromGuagePopupOpen == 7) {
			showUpMenu(0);
			showLeftMenuPuzzle(0);		
			// The new-item level is stored again here because prepareShop sets it only inside its item
			// loop.
			if(SONewItem != null) { 
				GameStateManager.instance.setShopNewItemLevel(GameStateManager.instance.getMyPuzzleLevel());
				StartCoroutine(showNewItem());	
			}
		}
		else if(this.fromGuagePopupOpen == 8) {
			showUpMenu(2);
			showLeftMenuCharge(3);
		}
		else if(this.fromGuagePopupOpen == 9) {
			// showUpMenu(3) selects no left tab of its own, so the gift tab is chosen here.
			showUpMenu(3);
			showLeftMenuGift(1);
		}

		setHeartSlotInfo();

		// GameObject.Find sees only active objects, so this locks the puzzle-starting popup only
		// if it is currently showing; closeShopWindow unlocks it again.
		if(GameObject.Find("PuzzleStartingUI")) {
			GameObject.Find("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(true);
		}
		fromStartSound = false;

		// Pet and background items are built after the tab setup, so they are added to grids 3 and
		// 4 even when those panels start hidden.
		createPlanetPetObject();
	}
	/// <summary>
	/// Builds grid 3 from PE entries and grid 4 from BG entries of PetBGInfo, laid out as [0] id,
	/// [1] unlock level, [2] [price type, amount]; local position and scale are reset after
	/// parenting so the grid can place the items.
	/// </summary>
	private void createPlanetPetObject() {
		TextAsset NodeUI_L2 = (TextAsset)Resources.Load("GameInfo/PetBGInfo", typeof(TextAsset));
		JSONNode NodePetBG = JSONNode.Parse(NodeUI_L2.text);
		GameObject[] RingDown_3 = new GameObject[2];
		GameObject[] RingDown_4 = new GameObject[2];
		
		for(int i = 0; i < NodePetBG.Count; i++) {
			GameObject ShopPlanetScrollObject = null;		
			if(NodePetBG[i][0].Value.Substring(0, 2) == "PE") {
				ShopPlanetScrollObject = GameObject.Instantiate(ShopPetScrollObject) as GameObject;
				ShopPlanetScrollObject.transform.parent = ShopPlanetGrid[3].gameObject.transform;
				ShopPlanetScrollObject.transform.localPosition = Vector3.zero;
				ShopPlanetScrollObject.transform.localScale = Vector3.one;
				ShopPlanetScrollObject.GetComponent<UIDragScrollView>().scrollView = ShopPlanetScrollView[3];
				ShopPlanetScrollObject.name = "ShopPlanet_PE" + i.ToString("D2");
				RingDown_3[0] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingUp;
				RingDown_3[1] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingDown;
			}
			else if(NodePetBG[i][0].Value.Substring(0, 2) == "BG") {
				ShopPlanetScrollObject = GameObject.Instantiate(ShopBGScrollObject) as GameObject;
				ShopPlanetScrollObject.transform.parent = ShopPlanetGrid[4].gameObject.transform;
				ShopPlanetScrollObject.transform.localPosition = Vector3.zero;
				ShopPlanetScrollObject.transform.localScale = Vector3.one;
				ShopPlanetScrollObject.GetComponent<UIDragScrollView>().scrollView = ShopPlanetScrollView[4];
				ShopPlanetScrollObject.name = "ShopPlanet_BG" + i.ToString("D2");
				RingDown_4[0] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingUp;
				RingDown_4[1] = ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().RingDown;
			}

			ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().product_id = NodePetBG[i][0].Value;
			ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ObjectUI.spriteName = NodePetBG[i][0].Value;
			// The same currency-icon choice as in prepareShop, but the price text below is the raw
			// JSON value without "N0" grouping.
			if(NodePetBG[i][2][0].AsInt == 1) {
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[0].SetActive(true);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[1].SetActive(false);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[2].SetActive(false);
			}
			else if(NodePetBG[i][2][0].AsInt == 2) {
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[0].SetActive(false);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[1].SetActive(true);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[2].SetActive(false);
			}
			else if(NodePetBG[i][2][0].AsInt == 3) {
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[0].SetActive(false);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[1].SetActive(false);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().PriceType[2].SetActive(true);
			}
			ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ItemPrice.text = NodePetBG[i][2][1].Value;

			// Same lock rule as the planet items: the buy button is hidden and the lock label
			// shows the unlock level minus one.
			if(GameStateManager.instance.getMyPuzzleLevel() < NodePetBG[i][1].AsInt) {
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().BTN_Buy.SetActive(false);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ObjectLock.SetActive(true);
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().LB_Lock.text = (NodePetBG[i][1].AsInt - 1).ToString();
			}
			else {
				ShopPlanetScrollObject.GetComponent<ScrollObjectShopPlanet>().ObjectLock.SetActive(false);
			}
		}

		// As in prepareShop, only the last pet and the last background have their rings hidden.
		if(RingDown_3[0] != null) { RingDown_3[0].SetActive(false); RingDown_3[1].SetActive(false); }			
		if(RingDown_4[0] != null) { RingDown_4[0].SetActive(false); RingDown_4[1].SetActive(false); }	
	}

	/// <summary>
	/// Fills every menu label and its twin from the "Sheet1" language table; it runs once in Start,
	/// after prepareShop.
	/// </summary>
	private void setLangauge()
	{
		LB_Shop.text = Language.Get("T_SHOP", "Sheet1");
		LB_Shop2.text = Language.Get("T_SHOP", "Sheet1");
		LB_MPlanet.text = Language.Get("PLANET", "Sheet1");
		LB_MPlanet2.text = Language.Get("PLANET", "Sheet1");
		LB_MPuzzle.text = Language.Get("PUZZLE", "Sheet1");
		LB_MPuzzle2.text = Language.Get("PUZZLE", "Sheet1");
		LB_MCharge.text = Language.Get("T_CHARGE", "Sheet1");
		LB_MCharge2.text = Language.Get("T_CHARGE", "Sheet1");
		LB_MGift.text = Language.Get("T_MGIFT", "Sheet1");
		LB_MGift2.text = Language.Get("T_MGIFT", "Sheet1");
		LB_LDeco.text = Language.Get("T_DECO", "Sheet1");
		LB_LDeco2.text = Language.Get("T_DECO", "Sheet1");
		LB_LLandmark.text = Language.Get("T_LANDMARK", "Sheet1");
		LB_LLandmark2.text = Language.Get("T_LANDMARK", "Sheet1");
		LB_LSpecial.text = Language.Get("T_SPECIAL", "Sheet1");
		LB_LSpecial2.text = Language.Get("T_SPECIAL", "Sheet1");
		LB_LMyPet.text = Language.Get("T_MYPET", "Sheet1");
		LB_LMyPet2.text = Language.Get("T_MYPET", "Sheet1");
		LB_LBackground.text = Language.Get("T_BACKGROUND", "Sheet1");
		LB_LBackground2.text = Language.Get("T_BACKGROUND", "Sheet1");
		LB_LBooster.text = Language.Get("T_BOOSTER", "Sheet1");
		LB_LBooster2.text = Language.Get("T_BOOSTER", "Sheet1");
		LB_LPowerup.text = Language.Get("T_POWERUP", "Sheet1");
		LB_LPowerup2.text = Language.Get("T_POWERUP", "Sheet1");
		LB_LCash.text = Language.Get("T_CASH", "Sheet1");
		LB_LCash2.text = Language.Get("T_CASH", "Sheet1");
		LB_LCoin.text = Language.Get("T_COIN", "Sheet1");
		LB_LCoin2.text = Language.Get("T_COIN", "Sheet1");
		LB_LHeart.text = Language.Get("T_HEART", "Sheet1");
		LB_LHeart2.text = Language.Get("T_HEART", "Sheet1");
		LB_LGem.text = Language.Get("T_GEM", "Sheet1");
		LB_LGem2.text = Language.Get("T_GEM", "Sheet1");
		LB_LCoupon.text = Language.Get("T_COUPON", "Sheet1");
		LB_LCoupon2.text = Language.Get("T_COUPON", "Sheet1");
		LB_LPackage.text = Language.Get("T_PACKAGE", "Sheet1");
		LB_LPackage2.text = Language.Get("T_PACKAGE", "Sheet1");
		LB_CouponTitle.text= Language.Get("T_COUPONTITLE", "Sheet1");
		LB_CouponInput.text= Language.Get("T_COUPONINPUT", "Sheet1");
		LB_CouponConfirm.text= Language.Get("T_CONFIRM", "Sheet1");
		LB_Event1n1.text = Language.Get("EVENT_1n1", "Sheet1");
	}

	/// <summary>
	/// Waits 0.25 seconds, enables the centering component, waits 0.05 seconds more, centres on
	/// SONewItem, clears the shop-new icon of PLANET or MAP, then disables centering again so it
	/// does not keep recentering later drags.
	/// </summary>
	private IEnumerator showNewItem()
	{
		yield return new WaitForSeconds(0.25f);
		MyCenterOnChildObject.enabled = true;
		yield return new WaitForSeconds(0.05f);
		MyCenterOnChildObject.CenterOn(SONewItem.transform);
		if(GameStateManager.instance.getCurrentScene() == "PLANET")
			PlanetGUIControl.instance.Icon_ShopNew.SetActive(false);
		else if(GameStateManager.instance.getCurrentScene() == "MAP")
			MapGUIControl.instance.Icon_ShopNew.SetActive(false);

		MyCenterOnChildObject.enabled = false;
	}

	/// <summary>
	/// When the payment manager is not ready, it blocks the shop with the modal and indicator and
	/// polls every 0.5 seconds until it is ready, then hides both; when it is already ready,
	/// nothing is shown.
	/// </summary>
	public IEnumerator ProductRetreving()
	{
		if(!GPaymnetManager.isInited) {
			ShopModal.SetActive(true);
			ShopModalIndicator.SetActive(true);
		}

		yield return new WaitForSeconds(0.1f);
		while(!GPaymnetManager.isInited)
		{
			yield return new WaitForSeconds(0.5f);
		
			if(GPaymnetManager.isInited) {
				ShopModal.SetActive(false);
				ShopModalIndicator.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// In PUZZLE only top tabs 1 and 2 open; any other index blocks the shop and shows the
	/// puzzle-only popup. Otherwise the matching inner panel and highlight are shown, all others
	/// hidden, and an index out of range hides them all.
	/// </summary>
	public void showUpMenu(int index)
	{
		if(GameStateManager.instance.getCurrentScene() == "PUZZLE" && index != 1 && index != 2) {
			ShopModal.SetActive(true);
			showPuzzleOnlyPopUp();
		}
		else {
			for(int i = 0; i < ShopMenuUpA.Length; i++) {
				if(index == i) {
					ShopInnerPanel[i].SetActive(true);
					if(i == 0) {
						showLeftMenu(0);
					}
					else if(i == 1) {
						showLeftMenuPuzzle(0);
					}
					else if(i == 2) {
						// Charge and gift tabs wait for the payment manager before their products
						// can be bought.
						StartCoroutine(ProductRetreving());
						showLeftMenuCharge(0);
					}
					else if(i == 3) {
						StartCoroutine(ProductRetreving());
						// The gift tab plays the click sound here because, unlike the other tabs,
						// it calls no left-menu method that would play it.
						SoundManager.instance.playCommonSound(1);			
					}
				}
				else {
					ShopInnerPanel[i].SetActive(false);
				}
				
				if(i == index) { ShopMenuUpA[i].SetActive(true); }
				else { ShopMenuUpA[i].SetActive(false); }
			}
		}
	}

	/// <summary>
	/// Shows left tab and panel at index and hides the rest; an index past the end hides all of
	/// them.
	/// </summary>
	public void showLeftMenu(int index)
	{
		if(!fromStartSound) { SoundManager.instance.playCommonSound(1); }

		for(int i = 0; i < ShopMenuLeft1A.Length; i++) {
			if(i == index) { 
				ShopMenuLeft1A[i].SetActive(true); 
				ShopPlanetPanel[i].SetActive(true);
			}
			else { 
				ShopMenuLeft1A[i].SetActive(false); 
				ShopPlanetPanel[i].SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Same exclusive toggle for the puzzle-item tabs.
	/// </summary>
	public void showLeftMenuPuzzle(int index)
	{
		if(!fromStartSound) { SoundManager.instance.playCommonSound(1); }

		for(int i = 0; i < ShopMenuLeftPuzzleA.Length; i++) {
			if(i == index) { 
				ShopMenuLeftPuzzleA[i].SetActive(true); 
				ShopPlanetPanelPuzzle[i].SetActive(true);
			}
			else { 
				ShopMenuLeftPuzzleA[i].SetActive(false); 
				ShopPlanetPanelPuzzle[i].SetActive(false);
			}
		}	
	}

	/// <summary>
	/// Same exclusive toggle for the charge tabs.
	/// </summary>
	public void showLeftMenuCharge(int index)
	{
		if(!fromStartSound) {SoundManager.instance.playCommonSound(1); }

		for(int i = 0; i < ShopMenuLeftChargeA.Length; i++) {
			if(i == index) { 
				ShopMenuLeftChargeA[i].SetActive(true); 
				ShopPlanetPanelCharge[i].SetActive(true);
			}
			else { 
				ShopMenuLeftChargeA[i].SetActive(false); 
				ShopPlanetPanelCharge[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same exclusive toggle for the gift tabs.
	/// </summary>
	public void showLeftMenuGift(int index)
	{
		if(!fromStartSound) { SoundManager.instance.playCommonSound(1); }
		
		for(int i = 0; i < ShopMenuLeftGiftA.Length; i++) {
			if(i == index) { 
				ShopMenuLeftGiftA[i].SetActive(true); 
				ShopPlanetPanelGift[i].SetActive(true);
			}
			else { 
				ShopMenuLeftGiftA[i].SetActive(false); 
				ShopPlanetPanelGift[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Clears the IAB-open flag, slides the shop up to y = 1100 over 0.4 seconds, restores whatever
	/// the current scene had covered, and destroys the shop after 0.9 seconds so the slide ends
	/// first.
	/// </summary>
	public void closeShopWindow()
	{
		GameStateManager.instance.setIABOpen(false);

		HOTween.To(transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0.0f, 1100.0f, 0.0f)).Ease(EaseType.EaseInBack));
		GameObject puzzleStartUI = GameObject.Find("PuzzleStartingUI");
		// In PLANET an open puzzle-starting popup has priority: it is unlocked and refreshed;
		// else, if a bonus container is open, only its sub-modal is hidden; else the full planet
		// GUI returns after 0.3 seconds.
		if(GameStateManager.instance.getCurrentScene() == "PLANET") {
			PlanetGUIControl.instance.popUpContainerOpen = false; 
			PlanetGUIControl.instance.UI_Processing.SetActive(false); 
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			if(puzzleStartUI) {
				puzzleStartUI.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
				puzzleStartUI.GetComponent<PuzzleStartUIManager>().updateStartingItems();
			}
			else if(GameObject.Find("Container_BonusQ")) {
				PlanetGUIControl.instance.Container_Modal_Sub.SetActive(false);
			}
			else {
				StartCoroutine(showPlanetGUI());
			}

			if(PlanetGUIControl.instance.isTutorial) {
				StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial17());
			}
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP") {
			// When a ticket request popup is open on the map, only that popup's modal is released
			// and the map GUI flags are left alone.
			if(GameObject.Find("PopUp_TicketRequest")) {
				PopUpTicketManager.instance.popupModal.SetActive(false); 
			}
			else {
				MapGUIControl.instance.popUpContainerOpen = false; 
				MapGUIControl.instance.UI_Processing.SetActive(false); 
				MapGUIControl.instance.Container_Guage.SetActive(true);
				
				if(puzzleStartUI) {
					puzzleStartUI.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
					puzzleStartUI.GetComponent<PuzzleStartUIManager>().updateStartingItems();
				}
				else if(GameObject.Find("Container_BonusQ")) {
					MapGUIControl.instance.Container_Modal_Sub.SetActive(false);
				}
				else {
					StartCoroutine(showMapGUI());

					// If any rolling map view is active, the gauge turned on above is hidden
					// again.
					int rollingMapsCnt = MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().rollingMapList.Count;
					for(int i = 0; i < rollingMapsCnt; i++) {
						if(MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().rollingMapList[i].activeSelf) {
							MapGUIControl.instance.Container_Guage.SetActive(false);
							break;
						}
					}
				}
			}
		}
		else if(GameStateManager.instance.getCurrentScene() == "PUZZLE") {
			PuzzleGUIControl.instance.popUpContainerOpen = false; 
			PuzzleGUIControl.instance.UI_Processing.SetActive(false);

			// Mode 5 resumes the countdown for quest type 2 and refreshes in-game items, while
			// mode 6 unlocks the out-of-turn popup and refreshes its cash label.
			if(fromGuagePopupOpen == 5) {
				if(LevelStructure.instance.questType == 2) { PuzzleUIManager.instance.resumeTimeCountDown(); }
				PuzzleGUIControl.instance.Container_Modal.SetActive(false);
				PuzzleGUIControl.instance.Container_Guage.SetActive(false);
				PuzzleGUIControl.instance.updateInGameItems();
			}
			else if(fromGuagePopupOpen == 6) {
				PuzzleGUIControl.instance.Container_Guage.SetActive(false);
				GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().BTN_Modal.SetActive(false);
				GameObject.Find("PopUp_OutOfTurn").GetComponent<PuzzlePreResultManager>().resetCashLabel();
			}

			if(puzzleStartUI) {
				puzzleStartUI.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);
				puzzleStartUI.GetComponent<PuzzleStartUIManager>().updateStartingItems();
			}
			else if(fromOutOfHeart) {
				StartCoroutine(PuzzleGUIControl.instance.openPuzzleStarting(0.3F));
				fromOutOfHeart = false;
			}

			// The game modal is released only when neither the out-of-turn popup nor the
			// puzzle-starting popup is still active.
			if(!GameObject.Find("PopUp_OutOfTurn") && !GameObject.Find("PuzzleStartingUI")) {
				PuzzleGUIControl.instance.Game_Modal.SetActive(false);
			}
		}
		if(fromGuagePopupOpen == 4) {
			puzzleStartUI.GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false); 
		}
		// Destruction is delayed 0.9 seconds so that the 0.4-second slide above can finish.
		SoundManager.instance.playCommonSound(0);
		Destroy(this.gameObject, 0.9F);
	}

	/// <summary>
	/// Cancels any pending Invoke of closeShopModal, so a scheduled call cannot hide the modal
	/// after it has been shown again here.
	/// </summary>
	public void showShopModal()
	{
		CancelInvoke("closeShopModal");

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(true);
	}

	/// <summary>
	/// Hides the modal and indicator and reports popup ID 72 through the billing popup.
	/// </summary>
	public void closeShopModal()
	{
		ShopModal.SetActive(false);
		ShopModalIndicator.SetActive(false);

		showBillingCompletePopUp(72, 0);
	}

// SERVER TRANSACTION BUTTON
	public void buyServerTransaction(GameObject window, string product_id, int building_unit = 0)
	{
		ShopModalIndicator.SetActive(true);
		string type = product_id.Substring(0, 2);
		if(type == "PU") { 
			StartCoroutine(ServerDataManager.instance.buyPuzzleItem(product_id)); 
		}
		else if(type == "CO") { 
			StartCoroutine(ServerDataManager.instance.buyCoinItem(product_id)); 
		}
		else if(type == "HA") { 
			StartCoroutine(ServerDataManager.instance.buyHeartItem(product_id)); 
		}
		else if(type == "GE") { 
			StartCoroutine(ServerDataManager.instance.buyGemItem(product_id)); 
		}
		else if(type == "LM" || type == "ST" || type == "DC" || type == "SP") { 
			StartCoroutine(ServerDataManager.instance.getMyLandmarkPositionData(product_id, building_unit));
		}
		else if (type == "TL") {
			
		}
		else if(type == "PE" || type == "BG") {
			StartCoroutine(ServerDataManager.instance.buyPetBGItem(product_id));
		}
		
		Destroy(window, 0.1F);
	}

	/// <summary>
	/// Starts the server request to apply an owned pet or background and removes the confirm
	/// window.
	/// </summary>
	public void useServerPetBGItem(GameObject window, string product_id)
	{
		ShopModalIndicator.SetActive(true);
		StartCoroutine(ServerDataManager.instance.usePetBGItem(product_id));
		Destroy(window, 0.1F);
	}

	/// <summary>
	/// The three gift-pack SKUs are processed with friendIDGift as the recipient. Other SKUs are
	/// processed with "0" only when purchaseData is present; otherwise popup 74 is shown and no
	/// request is made.
	/// </summary>
	public void purchaseCashHandle(string SKU, string payload, string purchaseData, string dataSignature) {
		Debug.Log("==============purchaseCashHandle: " + SKU + ", purchaseData : " + purchaseData);
		if(SKU == "joyplanet.pack.giftstarter" || SKU == "joyplanet.pack.giftsuper" || SKU == "joyplanet.pack.giftmega") {
			string friend_id = this.friendIDGift;
			StartCoroutine(ServerDataManager.instance.processPurchase(SKU, payload, purchaseData, dataSignature, friend_id));
		}
		else {
			if(purchaseData != null && purchaseData != string.Empty)
				StartCoroutine(ServerDataManager.instance.processPurchase(SKU, payload, purchaseData, dataSignature, "0"));
			else
				showBillingCompletePopUp(74, 0);
		}
	}

	/// <summary>
	/// Marks the store as open and takes the transaction code from element 3 of the ShopItemInfo
	/// entry; for OS type 1 it requests a purchase payload with that code.
	/// </summary>
	public void purchaseCashItem(GameObject window, string product_id)
	{
		GameStateManager.instance.setIABOpen(true);

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		string TCODE = ProdNode[product_id][3].Value;
		
		if(AppConfig.OSType == 1) {
			StartCoroutine(ServerDataManager.instance.setPayloadPurchase(TCODE));
		}
		else if(AppConfig.OSType == 3) {
		}
		
		Destroy(window, 0.1F);
	}

	/// <summary>
	/// Blocks the shop with the indicator, stores product_id in billingCashID and opens the
	/// confirmation through buyCashItem on both handled OS types.
	/// </summary>
	public void buyCashItemArrage(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(true);

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		string TCODE = ProdNode[product_id][3].Value;
		billingCashID = product_id;

		if(AppConfig.OSType == 1) {
			buyCashItem();
		}
		else if(AppConfig.OSType == 3) {
			string ID = ProdNode[product_id][5].Value;
			buyCashItem();
		}
	}

	/// <summary>
	/// Opens the confirm popup for billingCashID and friendNameGift, so a caller must set
	/// billingCashID first. Its name "Popup_ShopBuyConfirm" differs from the "Popup_BuyConfirm"
	/// that showPopupBuyDeploy looks for.
	/// </summary>
	public void buyCashItem()
	{
		GameObject prizeWindow = GameObject.Instantiate(PopupBuyConfirm) as GameObject;
		prizeWindow.name = "Popup_ShopBuyConfirm";
		prizeWindow.GetComponent<PopUpBuyConfirmManager>().setBuyInfo(billingCashID, this.friendNameGift);
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Same as buyCashItemArrage, except that for the three listed GI_PACK ids the modal is shown
	/// without the indicator.
	/// </summary>
	public void buyPackItemArrage(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		if(product_id == "GI_PACK1G" || product_id == "GI_PACK2G" || product_id == "GI_PACK3G") {
			ShopModal.SetActive(true);
			ShopModalIndicator.SetActive(false);
		}
		else {
			ShopModal.SetActive(true);
			ShopModalIndicator.SetActive(true);
		}

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		string TCODE = ProdNode[product_id][3].Value;
		billingCashID = product_id;
		
		if(AppConfig.OSType == 1) { 
			buyCashItem();
		}
		else if(AppConfig.OSType == 3) { 
			string ID = ProdNode[product_id][6].Value;
			buyCashItem();
		}
	}

	/// <summary>
	/// When getHeartDayTicket returns 1, 2, 24 or 48, popup 8 is shown instead of a purchase;
	/// otherwise it follows the buyCashItemArrage path.
	/// </summary>
	public void buyHeartTicketArrage(string product_id)
	{
		SoundManager.instance.playCommonSound(8);
		ShopModal.SetActive(true);
		int heartTicketRemainHour = GameStateManager.instance.getHeartDayTicket();
		if(heartTicketRemainHour == 1 || heartTicketRemainHour == 2 || heartTicketRemainHour == 24 || heartTicketRemainHour == 48) {
			ShopModalIndicator.SetActive(false);
			showHeartFullPopUp(8);
		}
		else {
			ShopModalIndicator.SetActive(true);
			TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
			JSONNode ProdNode = JSONNode.Parse(NodeData.text);
			string TCODE = ProdNode[product_id][3].Value;
			billingCashID = product_id;
			
			if(AppConfig.OSType == 1) {
				buyCashItem();
			}
			else if(AppConfig.OSType == 3) {
				string type = product_id.Substring(0, 2);
				string ID = ProdNode[product_id][5].Value;
				if(type == "HA") { ID = ProdNode[product_id][6].Value; }
				buyCashItem();
			}
		}
	}

	/// <summary>
	/// Same ticket check as buyHeartTicketArrage, but it opens the confirm popup directly with
	/// product_id and neither reads nor sets billingCashID.
	/// </summary>
	public void buyHeartTicketByCash(string product_id)
	{
		SoundManager.instance.playCommonSound(8);
		ShopModal.SetActive(true);
		int heartTicketRemainHour = GameStateManager.instance.getHeartDayTicket();
		if(heartTicketRemainHour == 1 || heartTicketRemainHour == 2 || heartTicketRemainHour == 24 || heartTicketRemainHour == 48) {
			ShopModalIndicator.SetActive(false);
			showHeartFullPopUp(8);
		}
		else {
			ShopModalIndicator.SetActive(true);

			GameObject prizeWindow = GameObject.Instantiate(PopupBuyConfirm) as GameObject;
			prizeWindow.name = "Popup_ShopBuyConfirm";
			prizeWindow.GetComponent<PopUpBuyConfirmManager>().setBuyInfo(product_id);
			prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
			prizeWindow.transform.localScale = Vector3.zero;
			prizeWindow.transform.localPosition = Vector3.zero;
			HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
		}
	}

	/// <summary>
	/// Compares the cash balance with element 1 of the ShopItemInfo entry; a balance equal to the
	/// price passes, e.g. cash 100 against price 100 opens the confirm popup, while 99 shows the
	/// type 2 shortage popup.
	/// </summary>
	public void buyCoinItem(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		if(GameStateManager.instance.getCash() < ProdNode[product_id][1].AsInt) 
		{ 
			showNotEnoughMoneyPopUp(2);	
		}
		else 
		{
			GameObject prizeWindow = GameObject.Instantiate(PopupBuyConfirm) as GameObject;
			prizeWindow.name = "Popup_ShopBuyConfirm";
			prizeWindow.GetComponent<PopUpBuyConfirmManager>().setBuyInfo(product_id);
			prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
			prizeWindow.transform.localScale = Vector3.zero;
			prizeWindow.transform.localPosition = Vector3.zero;
			HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
		}
	}

	/// <summary>
	/// Gems are bought with cash here: the same balance check and confirm popup as buyCoinItem.
	/// </summary>
	public void buyGemItem(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		if(GameStateManager.instance.getCash() < ProdNode[product_id][1].AsInt) { 
			showNotEnoughMoneyPopUp(2);	
		}
		else {
			GameObject prizeWindow = GameObject.Instantiate(PopupBuyConfirm) as GameObject;
			prizeWindow.name = "Popup_ShopBuyConfirm";
			prizeWindow.GetComponent<PopUpBuyConfirmManager>().setBuyInfo(product_id);
			prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
			prizeWindow.transform.localScale = Vector3.zero;
			prizeWindow.transform.localPosition = Vector3.zero;
			HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
		}
	}

	/// <summary>
	/// After the cash check, HA_ITEM1 and HA_ITEM2 are refused with popup 8 when the ticket value
	/// is 1, 2, 24 or 48, and with popup 4 when hearts are already at their maximum; the ticket
	/// check runs first.
	/// </summary>
	public void buyHeartItem(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		if(GameStateManager.instance.getCash() < ProdNode[product_id][1].AsInt) { 
			showNotEnoughMoneyPopUp(2);	
		}
		else {
			if(product_id == "HA_ITEM1" || product_id == "HA_ITEM2") {
				if(GameStateManager.instance.getHeartDayTicket() == 1 || GameStateManager.instance.getHeartDayTicket() == 2 || GameStateManager.instance.getHeartDayTicket() == 24 || GameStateManager.instance.getHeartDayTicket() == 48) {
					showHeartFullPopUp(8);
					return;
				}
			}
			if(product_id == "HA_ITEM1" || product_id == "HA_ITEM2") {
				if(GameStateManager.instance.getHeartNowCount() == GameStateManager.instance.getHeartMaxCount()) {
					showHeartFullPopUp(4);
					return;
				}
			}
			
			GameObject prizeWindow = GameObject.Instantiate(PopupBuyConfirm) as GameObject;
			prizeWindow.name = "Popup_ShopBuyConfirm";
			prizeWindow.GetComponent<PopUpBuyConfirmManager>().setBuyInfo(product_id);
			prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
			prizeWindow.transform.localScale = Vector3.zero;
			prizeWindow.transform.localPosition = Vector3.zero;
			HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
		}
	}

	/// <summary>
	/// Same cash check and confirm popup as buyCoinItem, applied to puzzle items.
	/// </summary>
	public void buyPuzzleItem(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		if(GameStateManager.instance.getCash() < ProdNode[product_id][1].AsInt) { 
			showNotEnoughMoneyPopUp(2);	
		}
		else {
			GameObject prizeWindow = GameObject.Instantiate(PopupBuyConfirm) as GameObject;
			prizeWindow.name = "Popup_ShopBuyConfirm";
			prizeWindow.GetComponent<PopUpBuyConfirmManager>().setBuyInfo(product_id);
			prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
			prizeWindow.transform.localScale = Vector3.zero;
			prizeWindow.transform.localPosition = Vector3.zero;
			HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
		}
	}

	/// <summary>
	/// Price type at [3][0] picks the balance, 1 coin, 2 cash, 3 gem, compared with [3][1] from
	/// LandmarkDecoInfo. PE and BG items are priced from [2] of PetBGInfo instead, and TL items
	/// outside PLANET get the tile-limit popup instead of a confirmation.
	/// </summary>
	public void buyPlanetItem(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);

		TextAsset NodeData = (TextAsset)Resources.Load("GameInfo/LandmarkDecoInfo", typeof(TextAsset)); 
		JSONNode ProdNode = JSONNode.Parse(NodeData.text);
		string type = product_id.Substring(0, 2);
		if(ProdNode[product_id][3][0].AsInt == 1 && GameStateManager.instance.getCoin() < ProdNode[product_id][3][1].AsInt) { 
			showNotEnoughMoneyPopUp(1);
		}
		else if(ProdNode[product_id][3][0].AsInt == 2 && GameStateManager.instance.getCash() < ProdNode[product_id][3][1].AsInt) { 
			showNotEnoughMoneyPopUp(2);
		}
		else if(ProdNode[product_id][3][0].AsInt == 3 && GameStateManager.instance.getGem() < ProdNode[product_id][3][1].AsInt) {
			showNotEnoughMoneyPopUp(3);
		}
		else if(type == "PE" || type == "BG") {
			TextAsset NodeData2 = (TextAsset)Resources.Load("GameInfo/PetBGInfo", typeof(TextAsset)); 
			JSONNode ProdNode2 = JSONNode.Parse(NodeData2.text);
			int petPriceType = ProdNode2[product_id][2][0].AsInt;
			int petPrice = ProdNode2[product_id][2][1].AsInt;
			if(petPriceType == 1 && GameStateManager.instance.getCoin() < petPrice) {
				showNotEnoughMoneyPopUp(1);
			}
			else if(petPriceType == 2 && GameStateManager.instance.getCash() < petPrice) { 
				showNotEnoughMoneyPopUp(2);	
			}
			else if(petPriceType == 3 && GameStateManager.instance.getGem() < petPrice) {
				showNotEnoughMoneyPopUp(3);
			}
			else {
				showBuyConfirmPopUp(product_id);
			}
		}
		else if(type == "TL" && GameStateManager.instance.getCurrentScene() != "PLANET") {
			showTileLmitPopUp();
		}
		else {
			showBuyConfirmPopUp(product_id);
		}
	}
	/// <summary>
	/// Reads the trimmed coupon label text; anything other than exactly 16 characters shows popup
	/// 62, otherwise the server checks the code.
	/// </summary>
	public void checkCouponNo()
	{
		SoundManager.instance.playCommonSound(8);
		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(true);
		
		string coupon_no = LB_CouponInput.text.Trim();
		if(coupon_no.Length != 16) {
			showCouponAlarmPopUp(62);
		}
		else {
			StartCoroutine(ServerDataManager.instance.checkCouponNo(coupon_no));
		}
	}

	/// <summary>
	/// Re-reads puzzle item counts into their labels so that coupon rewards show up.
	/// </summary>
	public void refreshCouponReward()
	{
		for(int i = 0; i < LB_PuzzleItemCount.Length; i++) {
			LB_PuzzleItemCount[i].text = GameStateManager.instance.getMyPuzzleItem(i).ToString();
		}
	}

	/// <summary>
	/// Uses the apply-complete prefab to show the coupon message chosen by popupID.
	/// </summary>
	public void showCouponAlarmPopUp(int popupID)
	{
		GameObject PrizeWindow = GameObject.Instantiate(PopupApplyComplete) as GameObject;
		PrizeWindow.name = "Popup_CouponAlarm";
		PrizeWindow.GetComponent<PopUpCommon>().popupID = popupID;
		PrizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		PrizeWindow.transform.localScale = Vector3.zero;
		PrizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(PrizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Opens the friend gift popup for product_id, with its grow tween delayed by 0.1 seconds.
	/// </summary>
	public void showFriendGiftPopup(string product_id)
	{
		SoundManager.instance.playCommonSound(8);
		
		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);
		
		GameObject prizeWindow = GameObject.Instantiate(PopupFriendGift) as GameObject;
		prizeWindow.name = "PopUp_FriendGift";
		prizeWindow.GetComponent<PopUpFriendGiftController>().itemID = product_id;
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack).Delay(0.1F));
	}

	/// <summary>
	/// Opens the confirm popup in apply mode, which calls setApplyInfo instead of setBuyInfo.
	/// </summary>
	public void usePetBGItem(string product_id)
	{
		SoundManager.instance.playCommonSound(8);

		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);

		showBuyConfirmPopUp(product_id, true);
	}

	/// <summary>
	/// Blocks the shop with the indicator while the server restores the background.
	/// </summary>
	public void retoreBGItem()
	{	
		SoundManager.instance.playCommonSound(8);
		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(true);

		StartCoroutine(ServerDataManager.instance.retoreBGItem());
	}

	/// <summary>
	/// Named "Popup_BuyConfirm" so that showPopupBuyDeploy can find and destroy it by name after a
	/// landmark is placed.
	/// </summary>
	public void showBuyConfirmPopUp(string product_id, bool isApply = false)
	{
		GameObject prizeWindow = GameObject.Instantiate(PopupBuyConfirm) as GameObject;
		prizeWindow.name = "Popup_BuyConfirm";
		if(isApply)
			prizeWindow.GetComponent<PopUpBuyConfirmManager>().setApplyInfo(product_id);
		else
			prizeWindow.GetComponent<PopUpBuyConfirmManager>().setBuyInfo(product_id);
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Opens the heart-full popup with openFrom 1; callers pass 4 when hearts are at maximum and 8
	/// for the ticket case.
	/// </summary>
	public void showHeartFullPopUp(int popupID = 4)
	{
		ShopModalIndicator.SetActive(false);

		GameObject prizeWindow = GameObject.Instantiate(PopupHeartFull) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().openFrom = 1;
		prizeWindow.GetComponent<PopUpCommon>().popupID = popupID;
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Shown by showUpMenu when a tab other than 1 or 2 is chosen in PUZZLE.
	/// </summary>
	public void showPuzzleOnlyPopUp()
	{
		ShopModalIndicator.SetActive(false);

		GameObject prizeWindow = GameObject.Instantiate(PopupPuzzleOnly) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().openFrom = 1;
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// type selects the shortage message; callers pass 1 for coin, 2 for cash and 3 for gem.
	/// </summary>
	public void showNotEnoughMoneyPopUp(int type = 1)
	{
		ShopModalIndicator.SetActive(false);

		GameObject prizeWindow = GameObject.Instantiate(PopupNoEoughMoney) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().openFrom = 1;
		prizeWindow.GetComponent<PopUpCommon>().setContentNotEnough(type);
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// This overload without parameters opens the no-empty-sector prefab with the same content as
	/// showNoEmptySectorPopUp, but it leaves the indicator as it is and has no tween delay.
	/// </summary>
	public void showBuyConfirmPopUp()
	{
		GameObject prizeWindow = GameObject.Instantiate(PopupNoEmptySector) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().openFrom = 1;
		prizeWindow.GetComponent<PopUpCommon>().setContentNoEmptySector(1);
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Hides the indicator and shows the no-empty-sector message after a 0.2-second delay.
	/// </summary>
	public void showNoEmptySectorPopUp()
	{
		ShopModalIndicator.SetActive(false);

		GameObject prizeWindow = GameObject.Instantiate(PopupNoEmptySector) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().openFrom = 1;
		prizeWindow.GetComponent<PopUpCommon>().setContentNoEmptySector(1);
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}

	/// <summary>
	/// Reuses the no-empty-sector prefab with popupID 7 and tile-limit content; buyPlanetItem calls
	/// it for TL items outside PLANET.
	/// </summary>
	public void showTileLmitPopUp()
	{
		ShopModalIndicator.SetActive(false);

		GameObject prizeWindow = GameObject.Instantiate(PopupNoEmptySector) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().openFrom = 1;
		prizeWindow.GetComponent<PopUpCommon>().popupID = 7;
		prizeWindow.GetComponent<PopUpCommon>().setContentTileLimit();
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = Vector3.zero;
		prizeWindow.transform.localPosition = Vector3.zero;
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Hands the help popup to the PLANET or MAP GUI; in other scenes only the modal is shown.
	/// </summary>
	public void showRoyTip()
	{
		SoundManager.instance.playCommonSound(0);
		ShopModal.SetActive(true);
		ShopModalIndicator.SetActive(false);

		if(GameStateManager.instance.getCurrentScene() == "PLANET") {
			PlanetGUIControl.instance.openPopUpHowToPlayRoy();
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP") {
			MapGUIControl.instance.openPopUpHowToPlayRoy();
		}
	}

	/// <summary>
	/// In PLANET the landmark is placed at once, the confirm popup is destroyed and the shop
	/// closes; in MAP a deploy popup opens instead; other scenes only hide the indicator.
	/// </summary>
	public void showPopupBuyDeploy(string product_id, int lm_key, float position = 0.0F)
	{
		ShopModalIndicator.SetActive(false);

		if(GameStateManager.instance.getCurrentScene() == "PLANET") {
			LandmarkManager.instance.assignSingleLandmark(product_id, lm_key, position, 0, true);
			Destroy(GameObject.Find("Popup_BuyConfirm"));
			closeShopWindow();
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP") {
			GameObject prizeWindow = GameObject.Instantiate(PopupBuyDeploy) as GameObject;
			prizeWindow.name = "Popup_BuyInfo";
			prizeWindow.GetComponent<PopUpBuyDeployManager>().setDeployInfo(product_id, lm_key);
			prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
			prizeWindow.transform.localScale = Vector3.zero;
			prizeWindow.transform.localPosition = Vector3.zero;
			HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
		}
	}

	/// <summary>
	/// popUpID 75 also sets openFrom to 3; responseCode is passed to the popup unchanged.
	/// </summary>
	public void showBillingCompletePopUp(int popUpID, int responseCode = 0)
	{
		SoundManager.instance.playCommonSound(11);
		ShopModalIndicator.SetActive(false);
		GameObject prizeWindow = GameObject.Instantiate(PopupBuyComplete) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().popupID = popUpID;
		prizeWindow.GetComponent<PopUpCommon>().responseCode = responseCode;
		if(popUpID == 75) { prizeWindow.GetComponent<PopUpCommon>().openFrom = 3; }
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		prizeWindow.transform.localPosition = Vector3.zero;
		
		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}

	/// <summary>
	/// Refreshes item counts and the pet or background grid for item_id. In PLANET a non-empty id
	/// must be at least six characters because of Substring(0, 6): PE_001 updates pet slot 1,
	/// PE_002 slot 2, and BG reassigns the shop background.
	/// </summary>
	public void showBuyCompletePopUp(string item_id = "")
	{
		SoundManager.instance.playCommonSound(11);
		ShopModalIndicator.SetActive(false);

		for(int i = 0; i < LB_PuzzleItemCount.Length; i++) {
			LB_PuzzleItemCount[i].text = GameStateManager.instance.getMyPuzzleItem(i).ToString();
		}

		GameObject prizeWindow = GameObject.Instantiate(PopupBuyComplete) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		prizeWindow.transform.localPosition = Vector3.zero;

		if(item_id != string.Empty && item_id.Substring(0, 2) == "PE") {
			for(int i = 0; i < ShopPlanetGrid[3].transform.childCount; i++) {
				ShopPlanetGrid[3].transform.GetChild(i).GetComponent<ScrollObjectShopPlanet>().setPlanetPetBGInfo();
			}
		}
		else if(item_id != string.Empty && item_id.Substring(0, 2) == "BG") {
			for(int i = 0; i < ShopPlanetGrid[4].transform.childCount; i++) {
				ShopPlanetGrid[4].transform.GetChild(i).GetComponent<ScrollObjectShopPlanet>().setPlanetPetBGInfo();
			}
		}

		if(GameStateManager.instance.getCurrentScene() == "PLANET" && item_id != string.Empty) {
			if(item_id.Substring(0, 6) == "PE_001") {
				GameObject.Find("CharacterManager").GetComponent<CharacterManager>().changePetByShop(GameStateManager.instance.getMyPet(), 1);
			}
			else if(item_id.Substring(0, 6) == "PE_002") {
				GameObject.Find("CharacterManager").GetComponent<CharacterManager>().changePetByShop(GameStateManager.instance.getMyPet2(), 2);
			}
			else if(item_id.Substring(0, 2) == "BG") {
				BackgroundManager.instance.assignShopBGObjects(false);
			}
		}

		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}

	/// <summary>
	/// Like showBuyCompletePopUp, but popupID 22 refreshes the background grid even with an empty
	/// item_id, and for a BG item it assigns the default background instead of the shop one.
	/// </summary>
	public void showApplyCompletePopUp(int popupID = 21, string item_id = "")
	{
		SoundManager.instance.playCommonSound(11);
		ShopModalIndicator.SetActive(false);

		GameObject prizeWindow = GameObject.Instantiate(PopupApplyComplete) as GameObject;
		prizeWindow.name = "Popup_BuyInfo";
		prizeWindow.GetComponent<PopUpCommon>().popupID = popupID;
		prizeWindow.transform.parent = GameObject.Find("UI Root").transform;
		prizeWindow.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		prizeWindow.transform.localPosition = Vector3.zero;
		if(item_id != string.Empty && item_id.Substring(0, 2) == "PE") {
			for(int i = 0; i < ShopPlanetGrid[3].transform.childCount; i++) {
				ShopPlanetGrid[3].transform.GetChild(i).GetComponent<ScrollObjectShopPlanet>().setPlanetPetBGInfo();
			}
		}
		else if(item_id != string.Empty && item_id.Substring(0, 2) == "BG") {
			for(int i = 0; i < ShopPlanetGrid[4].transform.childCount; i++) {
				ShopPlanetGrid[4].transform.GetChild(i).GetComponent<ScrollObjectShopPlanet>().setPlanetPetBGInfo();
			}
		}
		else if(item_id == string.Empty && popupID == 22) {
			for(int i = 0; i < ShopPlanetGrid[4].transform.childCount; i++) {
				ShopPlanetGrid[4].transform.GetChild(i).GetComponent<ScrollObjectShopPlanet>().setPlanetPetBGInfo();
			}
		}
		
		if(GameStateManager.instance.getCurrentScene() == "PLANET" && item_id != string.Empty) {
			if(item_id.Substring(0, 6) == "PE_001") {
				GameObject.Find("CharacterManager").GetComponent<CharacterManager>().changePetByShop(GameStateManager.instance.getMyPet(), 1);
			}
			else if(item_id.Substring(0, 6) == "PE_002") {
				GameObject.Find("CharacterManager").GetComponent<CharacterManager>().changePetByShop(GameStateManager.instance.getMyPet2(), 2);
			}
			else if(item_id.Substring(0, 2) == "BG") {
				if(popupID == 22) {
					BackgroundManager.instance.assignDefaultBGObjects(false);
				}
				else {
					BackgroundManager.instance.assignShopBGObjects(false);
				}
			}
		}

		HOTween.To(prizeWindow.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBack).Delay(0.2f));
	}

	/// <summary>
	/// Releases the shop modal once a result popup is done.
	/// </summary>
	public void finishCompletePopUp()
	{
		ShopModal.SetActive(false);
	}

	/// <summary>
	/// A maximum of 6 lights one slot, 7 two and 8 all three, and 8 also swaps the buy button for
	/// the full label; any other maximum leaves all slots off.
	/// </summary>
	public void setHeartSlotInfo()
	{
		ShopHeartSlot[0].SetActive(false);
		ShopHeartSlot[1].SetActive(false);
		ShopHeartSlot[2].SetActive(false);

		if(GameStateManager.instance.getHeartMaxCount() == 6) 
			ShopHeartSlot[0].SetActive(true);
		else if(GameStateManager.instance.getHeartMaxCount() == 7) {
			ShopHeartSlot[0].SetActive(true);
			ShopHeartSlot[1].SetActive(true);
		}
		else if(GameStateManager.instance.getHeartMaxCount() == 8) {
			ShopHeartSlot[0].SetActive(true);
			ShopHeartSlot[1].SetActive(true);
			ShopHeartSlot[2].SetActive(true);
			BTN_HeartSlotBuy.SetActive(false);
			LB_HeartSlotFull.SetActive(true);
		}
	}

	/// <summary>
	/// After 0.3 seconds, clears the planet modals and restores the HUD buttons and camera
	/// rotate-zoom control.
	/// </summary>
	private IEnumerator showPlanetGUI()
	{
		yield return new WaitForSeconds(0.3F);
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false); 
		PlanetGUIControl.instance.UI_Processing.SetActive(false); 
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
		PlanetGUIControl.instance.Container_Guage.SetActive(true);
		PlanetGUIControl.instance.BTN_MainMap.SetActive(true);
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);
		PlanetGUIControl.instance.BTN_Mileage.SetActive(true);
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
	}
	
	/// <summary>
	/// After 0.3 seconds, clears the map modal and re-enables the map gallery.
	/// </summary>
	private IEnumerator showMapGUI()
	{
		yield return new WaitForSeconds(0.3F);
		MapGUIControl.instance.Container_Modal.SetActive(false);
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false); 
	}
}
