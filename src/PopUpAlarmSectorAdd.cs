/*
 * Offers to expand the planet by one sector for coins or cash, or explains why it can't. Start
 * compares the number of sectors already added with the player's map index and the cap of 5. If
 * expansion is allowed, it loads the next price from the shop table into needCoin and needCash.
 * addPlanetSector checks the chosen currency against that price, then either starts the server
 * update or shows the not-enough alarm. closeAlarmDialog restores the planet HUD.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using Holoville.HOTween;

public class PopUpAlarmSectorAdd : MonoBehaviour {
	
	public UILabel LB_Title, LB_Desc;
	public UILabel LB_PriceCoin, LB_PriceCash;
	public GameObject BTN_Coin, BTN_Cash;
	
	private int needCoin;
	private int needCash;
	
	private void Start(){
		
		LB_Title.text = Language.Get("T_EXPAND", "Sheet1");
		
		int currentMyLevel = GameStateManager.instance.getMyPuzzleLevel();
		// Levels 1 to 20 give map 0, and levels 21 to 40 give map 1.
		int currentLevelMap = (currentMyLevel - 1) / 20;
		int sectorAddedCount = GameStateManager.instance.getPlanetSectorAddedCount();
		// Expansion is blocked when more sectors are added than the map index or the cap is
		// reached. Example: level 15 (map 0) with 1 sector is blocked, while level 25 (map 1) with
		// 1 sector may buy "PLANET_SECTOR_ADD2".
		int maximumSectorNum = 5;
		
		//==============
		// If you have no right to expand
		//==============
		if (currentLevelMap < sectorAddedCount || sectorAddedCount >= maximumSectorNum) {
			
			BTN_Coin.SetActive(false);
			BTN_Cash.SetActive(false);
			
			//==============
			// an already got it up to maximum
			//==============			
			if (sectorAddedCount >= maximumSectorNum) {
				
				LB_Desc.text = "\n"+Language.Get("PLANET_SECTOR_MAX", "Sheet1");
				
			} else {
				
				// Names the level needed to unlock the next sector: at level 15 the map is 0, so
				// {x} becomes "20".
				LB_Desc.text = "\n"+Language.Get("PLANET_SECTOR_LIMIT", "Sheet1").Replace("{x}", ((currentLevelMap+1)*20).ToString());
				
			}
			
		} else {
			
			TextAsset shopInfoJsonFile = (TextAsset)Resources.Load ("GameInfo/ShopItemInfo", typeof(TextAsset));
			JSONNode shopInfoJson = JSONNode.Parse(shopInfoJsonFile.text);
			
			LB_Desc.text = Language.Get("PLANET_SECTOR_ADD", "Sheet1");
			
			// The shop entry for the next sector holds the coin price in element 0 and the cash
			// price in element 1.
			LB_PriceCoin.text = shopInfoJson["PLANET_SECTOR_ADD" + (sectorAddedCount+1)][0].AsInt.ToString("N0");
			// The cash price is shown as the raw JSON text, while the coin price is formatted with
			// separators.
			LB_PriceCash.text = shopInfoJson["PLANET_SECTOR_ADD" + (sectorAddedCount+1)][1].Value;
			needCoin = shopInfoJson["PLANET_SECTOR_ADD" + (sectorAddedCount+1)][0].AsInt;
			needCash = shopInfoJson["PLANET_SECTOR_ADD" + (sectorAddedCount+1)][1].AsInt;

		}
		
	}
	
	/// <summary>
	/// costType 1 checks coins and 2 checks cash; any other value leaves booleanResult false and
	/// leads to the not-enough alarm. needCoin and needCash stay 0 when Start takes the blocked
	/// branch, but that branch also hides both buttons.
	/// </summary>
	public void addPlanetSector(int costType = 1){
		
		SoundManager.instance.playCommonSound (0);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		bool booleanResult = false;
		
		//==============
		// check his coin number first
		//==============
		if (costType == 1) {
			int currentCoin = GameStateManager.instance.getCoin();
			if (currentCoin >= needCoin) {
				booleanResult = true;
			}
		} else if (costType == 2) {
			int currentCash = GameStateManager.instance.getCash();
			if (currentCash >= needCash) {
				booleanResult = true;
			}
		}
		
		// These HUD changes happen in both outcomes, before the branch below.
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(true);
		PlanetGUIControl.instance.Container_Guage.SetActive(false);
		PlanetGUIControl.instance.Container_HideGroup.SetActive(false);
		
		if (booleanResult) {
			
			PlanetGUIControl.instance.UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
			PlanetGUIControl.instance.UI_Processing.SetActive(true);
			StartCoroutine(ServerDataManager.instance.updateMemberSector(costType));
			
			// Kept alive 1.5 s so the server coroutine started on this component can run for that
			// long.
			Destroy(this.gameObject, 1.5f);
			
		} else {
			
			//==============
			//  If not enough, show the alarm and dismiss this modal
			//==============
			PlanetGUIControl.instance.showNotEnoughAlarm(costType);
			// Shows the alarm for the same cost type that failed, then destroys this popup after
			// 0.5 s.
			Destroy(this.gameObject, 0.5f);
			
		}
		
	}
	
	public void closeAlarmDialog(){
		
		SoundManager.instance.playCommonSound (0);
		
		//==============
		// Animation Here
		//==============
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
		
		StartCoroutine(hideMapModal());
		
		Destroy(this.gameObject, 0.6f);
		
	}
	
	/// <summary>
	/// Restores the planet HUD, buttons and camera control 0.2 s after the shrink starts.
	/// </summary>
	IEnumerator hideMapModal() {
		
		yield return new WaitForSeconds(0.2f);
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive (false);
		PlanetGUIControl.instance.Container_HideGroup.SetActive (true);
		PlanetGUIControl.instance.Container_Guage.SetActive (true);
		PlanetGUIControl.instance.BTN_MainMap.SetActive (true);
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive (true);
		PlanetGUIControl.instance.BTN_Mileage.SetActive (true);
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
		
	}
	
}
