/*
 * Runs the bag window, which lists the landmarks stored in the bag as scrollable slot objects and
 * deploys a chosen one back onto the planet. Awake builds one slot per owned bag slot from
 * LandmarkManager's bag list and shows the first stored item in the detail view. showDetailView
 * records that item's key, ID and upgrade, and deployToPlanet later uses them to find a free
 * sector and call the server. Slot purchase runs through buyBagSlot, which blocks the window with
 * a modal, and addBagSlot, which appends one empty slot and lifts the modal. closeBagWindow slides
 * the window away and restores either the planet or the map controls, depending on the current
 * scene.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using Holoville.HOTween;

public class PopUpBagController : MonoBehaviour
{
	public GameObject bagObjectPrefab;
	public GameObject bagObjectTable;
	
	public GameObject BTN_Deploy;
	
	public GameObject PopupNoEmptySector;
	public GameObject PopupNoEoughMoney;
	public GameObject PopupBuySlot;
	public GameObject BagModal;
	public GameObject BagModalIndicator;

	public UIScrollView BagScrollView;
	public UISprite UI_BagObject;
	public UILabel LB_ObjectName;
	
	public UILabel LB_Bag;
	public UILabel LB_Bag2;
	public UILabel LB_Place;
	
	/// <summary>
	/// This refers to the same list object as LandmarkManager.instance.bagObjectList. Each row
	/// holds key, ID and upgrade as strings at indexes 0 to 2.
	/// </summary>
	internal List<string[]> bagObjectList;
	/// <summary>
	/// These hold the item last passed to showDetailView, and deployToPlanet sends exactly these
	/// values.
	/// </summary>
	internal int LM_Key;
	internal string LM_ID;
	internal int LM_UPGRADE;
	
	void Awake()
	{
		// Awake hides the detail view before building slots, so it stays hidden only when the bag
		// is empty; initBagSlots shows it again for the first item.
		UI_BagObject.gameObject.SetActive(false);
		BTN_Deploy.SetActive(false);
		LB_ObjectName.text = string.Empty;
		initBagSlots();
	}

	void Start()
	{
		LB_Bag.text = Language.Get("T_BAG", "Sheet1");
		LB_Bag2.text = Language.Get("T_BAG", "Sheet1");
		LB_Place.text = Language.Get("T_PLACE", "Sheet1");
	}
		
	public void buyBagSlot()
	{
		BagModal.SetActive(true);
		BagModalIndicator.SetActive(true);
		// The modal and its indicator stay up during the server call, and addBagSlot turns both
		// off again.
		StartCoroutine(ServerDataManager.instance.buyBagSlotItem());
	}
	
	public void addBagSlot()
	{
		GameObject g = Instantiate(bagObjectPrefab) as GameObject;
		g.transform.parent = bagObjectTable.transform;
		g.transform.localScale = Vector3.one;
		g.transform.localPosition = Vector3.zero;
		g.GetComponent<UIDragScrollView>().scrollView = BagScrollView;
		g.GetComponent<ScrollObjectBagSlot>().LM_Key = -1;
		g.GetComponent<ScrollObjectBagSlot>().setSlotView();
		// The name assumes the slot count already includes the new slot. With 8 slots now owned,
		// the object becomes SO_BagSlot07, the same name initBagSlots would give index 7.
		g.name = "SO_BagSlot" + (GameStateManager.instance.getMyBagSlot() - 1).ToString("D2");

		// Reposition lays out the table again so the new child takes its place.
		bagObjectTable.GetComponent<UITable>().Reposition();
		BagModal.SetActive(false);
		BagModalIndicator.SetActive(false);
	}
	
	
	public void initBagSlots()
	{
		bagObjectList = LandmarkManager.instance.bagObjectList;
		// Slots follow the owned count, not the item count. With 6 slots and 4 items, SO_BagSlot00
		// to 03 are filled and 04 to 05 are empty with key -1; items past the slot count get no
		// slot.
		for(int i=0; i<GameStateManager.instance.getMyBagSlot(); i++)
		{
			GameObject g = Instantiate(bagObjectPrefab) as GameObject;
			g.transform.parent = bagObjectTable.transform;
			g.transform.localScale = Vector3.one;
			g.transform.localPosition = Vector3.zero;
			
			g.GetComponent<UIDragScrollView>().scrollView = BagScrollView;
			g.name = "SO_BagSlot" + i.ToString("D2");
			
			if(i < bagObjectList.Count)
			{
				// int.Parse throws if a stored key or upgrade value is not numeric.
				g.GetComponent<ScrollObjectBagSlot>().LM_Key = int.Parse(bagObjectList[i][0]);
				g.GetComponent<ScrollObjectBagSlot>().LM_ID = bagObjectList[i][1];
				g.GetComponent<ScrollObjectBagSlot>().LM_UPGRADE = int.Parse(bagObjectList[i][2]);
				g.GetComponent<ScrollObjectBagSlot>().setSlotView();
				
				if(i == 0)
				{
					showDetailView(int.Parse(bagObjectList[i][0]), bagObjectList[i][1], int.Parse(bagObjectList[i][2]));
				}
			}
			else
			{
				g.GetComponent<ScrollObjectBagSlot>().LM_Key = -1;
				g.GetComponent<ScrollObjectBagSlot>().setSlotView();
			}
		}
	}

	public void showDetailView(int lm_key, string lm_id, int lm_upgrade)
	{
		UI_BagObject.gameObject.SetActive(true);
		BTN_Deploy.SetActive(true);
		
		TextAsset ItemFile = Resources.Load("GameInfo/LandmarkDecoName", typeof(TextAsset)) as TextAsset;
		JSONNode node = JSONNode.Parse(ItemFile.text);
		// The name file's column order differs from the language code order: language 2 reads
		// column 3 and language 4 reads column 2, and unknown codes fall back to column 1 like
		// English.
		int Column = 1;
		if(GameStateManager.instance.getLang() ==0)		//  English en=0
			Column = 1;
		else if(GameStateManager.instance.getLang() ==1)	//  Korean ko=1
			Column = 0;
		else if(GameStateManager.instance.getLang() ==2)	//  Chinese cn=2
			Column = 3;
		else if(GameStateManager.instance.getLang() ==3)	//  Vietnamese vi=3
			Column = 4;
		else if(GameStateManager.instance.getLang() ==4)	//  Japanese ja=4
			Column = 2;
		else
			Column = 1;
		LB_ObjectName.text = node[lm_id][Column].Value;
		
		// The sprite is looked up by the landmark ID itself.
		UI_BagObject.spriteName = lm_id;
		LM_Key = lm_key;
		LM_ID = lm_id;
		LM_UPGRADE = lm_upgrade;
	}
	
	public void showNullView()
	{
		UI_BagObject.gameObject.SetActive(false);
		BTN_Deploy.SetActive(false);
		LB_ObjectName.text = string.Empty;
	}
	
	public void deployToPlanet()
	{
		SoundManager.instance.playCommonSound(0);
		
		TextAsset ItemFile = Resources.Load("GameInfo/LandmarkUnitInfo", typeof(TextAsset)) as TextAsset;
		JSONNode node = JSONNode.Parse(ItemFile.text);
		
		// The value at index 0 of the landmark's LandmarkUnitInfo entry is passed to the sector
		// search, and a result of -1 means no free sector.
		float emptyPosition = LandmarkManager.instance.checkEmptySector(node[LM_ID][0].AsInt);
		if(emptyPosition == -1)
		{
			showNoEmptySectorPopUp();
		}
		else
		{
			PlanetGUIControl.instance.popUpContainerOpen = false;
			// The window slides up to y = 1100 but is not destroyed here.
			HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, 1100f, 0f), false).Ease(EaseType.EaseInBack));
			
			PlanetGUIControl.instance.UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
			PlanetGUIControl.instance.UI_Processing.SetActive(true);
			
			StartCoroutine(ServerDataManager.instance.deployLandmarkFromBag(LM_Key, LM_ID, LM_UPGRADE, emptyPosition));
		}
	}
	
	public void showNoEmptySectorPopUp()
	{
		BagModal.SetActive(true);
		BagModalIndicator.SetActive(false);
		
		// Each popup here is parented under the object named "UI Root", starts at zero scale and
		// grows to full size over 0.3 s.
		GameObject g = Instantiate(PopupNoEmptySector) as GameObject;
		
		g.name = "Popup_BagEmptySector";
		g.GetComponent<PopUpCommon>().openFrom = 2;
		g.GetComponent<PopUpCommon>().setContentNoEmptySector(2);

		g.transform.parent = GameObject.Find("UI Root").transform;
		g.transform.localScale = Vector3.zero;
		g.transform.localPosition = Vector3.zero;
		HOTween.To(g.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f), false).Ease(EaseType.EaseOutBack));
	}
	
	public void showBuySlotPopUp()
	{
		SoundManager.instance.playCommonSound(0);
		BagModal.SetActive(true);
		BagModalIndicator.SetActive(false);
		
		// Bag slots are capped at 20; at 20 or more the limit popup opens instead of the purchase
		// popup.
		if(GameStateManager.instance.getMyBagSlot() >= 20)
		{
			showBagSlotLimitPopUp();
		}
		else
		{
			GameObject g = Instantiate(PopupBuySlot) as GameObject;
			
			g.name = "Popup_BagBuySlot";
			g.transform.parent = GameObject.Find("UI Root").transform;
			g.transform.localScale = Vector3.zero;
			g.transform.localPosition = Vector3.zero;
			HOTween.To(g.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f), false).Ease(EaseType.EaseOutBack));
		}
	}
	
	public void showBagSlotLimitPopUp()
	{
		// The limit notice reuses the not-enough-money prefab and gives it different content
		// through setContentBagSlotLimit.
		GameObject g = Instantiate(PopupNoEoughMoney) as GameObject;
		
		g.name = "Popup_BagSlotLimit";
		g.GetComponent<PopUpCommon>().openFrom = 2;
		g.GetComponent<PopUpCommon>().setContentBagSlotLimit();

		g.transform.parent = GameObject.Find("UI Root").transform;
		g.transform.localScale = Vector3.zero;
		g.transform.localPosition = Vector3.zero;
		HOTween.To(g.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f), false).Ease(EaseType.EaseOutBack));
	}
	
	public void showNotEnoughMoneyPopUp(int type = 1)
	{
		BagModal.SetActive(true);
		BagModalIndicator.SetActive(false);
		
		GameObject g = Instantiate(PopupNoEoughMoney) as GameObject;
		
		g.name = "Popup_BagNotEnoughMoney";
		g.GetComponent<PopUpCommon>().openFrom = 2;
		g.GetComponent<PopUpCommon>().setContentNotEnough(type);

		g.transform.parent = GameObject.Find("UI Root").transform;
		g.transform.localScale = Vector3.zero;
		g.transform.localPosition = Vector3.zero;
		HOTween.To(g.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f), false).Ease(EaseType.EaseOutBack));
	}
	
	public void closeBagWindow()
	{
		HOTween.To(transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0f, 1100f, 0f), false).Ease(EaseType.EaseInBack));
	
		// The scene name decides which controls come back. For any other scene nothing is
		// restored, but the window is still destroyed.
		if(GameStateManager.instance.getCurrentScene() == "PLANET")
		{
			PlanetGUIControl.instance.popUpContainerOpen = false;
			StartCoroutine(showPlanetGUI());
		}
		else if(GameStateManager.instance.getCurrentScene() == "MAP")
		{
			MapGUIControl.instance.popUpContainerOpen = false;
			StartCoroutine(showMapGUI());
		}
		SoundManager.instance.playCommonSound(0);
		// The 0.9 s delay outlasts both the 0.4 s slide and the 0.3 s wait in the restore
		// coroutines, so they finish before the object goes.
		Destroy(gameObject, 0.9f);
	}

	IEnumerator showPlanetGUI()
	{
		yield return new WaitForSeconds(0.3f);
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
	
	
	IEnumerator showMapGUI()
	{
		yield return new WaitForSeconds(0.3f);
		MapGUIControl.instance.Container_Modal.SetActive(false);
		// The gallery component is re-enabled and its map modal hidden after the slide has mostly
		// played.
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}
}
