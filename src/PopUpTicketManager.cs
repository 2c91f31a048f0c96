/*
 * Drives a ticket popup on the map. Start localizes the labels and draws the collected-ticket
 * slots through showTicketBoard. It then chooses the visible action buttons from the heart day
 * ticket value, the ticket count, the puzzle level and whether a rewarded ad is ready. The button
 * handlers hand the real work to coroutines on ServerDataManager, MapGUIControl, SceneCallManager
 * or FGLManager, and raise popupModal to block input while those run. The static instance set in
 * Awake lets other scripts call the public methods, such as the three watch-ad state switches or
 * the closeTicketOwned unlock sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using SimpleJSON;

public class PopUpTicketManager : MonoBehaviour
{
	/// <summary>
	/// Holds the popup whose Awake ran last, so other scripts can reach it without a reference.
	/// </summary>
	public	static	PopUpTicketManager	instance;
	
	public	UILabel				LB_Title;
	public	UILabel				LB_BTNTicketUse;
	public	UILabel				LB_BTNAgency;
	public	UILabel				LB_BTNFriend;
	public	UILabel				LB_BTNBuy;
	public	UILabel				LB_BTNFreePass;
	
	public	UILabel				LB_BTNAD;
	public	UILabel				LB_ADTime;
	public	UILabel				LB_NextUpdate;
	
	/// <summary>
	/// Per-slot objects indexed by collected-ticket position; showTicketBoard reads indexes 0 up to
	/// the ticket count, so each slot array needs at least that many entries.
	/// </summary>
	public	GameObject[]		UI_TicketsGet;
	public	GameObject[]		UI_TicketsFriend;
	
	public	WWWUITextureF[]		profileImg;
	public	GameObject[]		UI_TicketsAgency;
	
	public	GameObject[]		UI_TicketsAD;
	public	GameObject[]		UI_TicketsBG;
	
	/// <summary>
	/// Four request buttons; index 3 is the watch-ad button, whose collider disableWatchAD,
	/// timeRemainWatchAD and enableWatchAD toggle.
	/// </summary>
	public	GameObject[]		BTN_Ticket;
	public	GameObject			BTN_OpenMap;
	public	GameObject			BTN_FreePass;
	
	public	GameObject			UI_TicktBubble;
	public	GameObject			UI_FreeTicket;
	
	public	GameObject			UI_ADIndicator;
	public	GameObject			UI_ADTime;
	public	GameObject			UI_ADTicketPlus;
	public	GameObject			UI_ADDisabled;
	
	public	UILabel				LB_Cash;
	public	UILabel				LB_Desc;
	public	UILabel				LB_FreeTicket1;
	public	UILabel				LB_FreeTicket2;
	
	Dictionary<string, string>	myFriendList = new Dictionary<string, string>();
	public	GameObject	popupModal;
	public	GameObject	Modal_Indicator;
	/// <summary>
	/// Image URL used for a slot whose ticket came from AppConfig.FriendJoyMEMID, in place of a
	/// friend-list lookup.
	/// </summary>
	string	joyProfile = "https://cdn.example/profile_joy.png";
	
	bool	showAd 	= false;
	/// <summary>
	/// Instant-buy price for the next ticket; showTicketBoard sets it and BuyInstant compares cash
	/// against it.
	/// </summary>
	int		ticketBuyPrice = 0;
	
	#region INIT
	void Awake()
	{
		instance = this;
	}
	
	void Start ()
	{
		LB_Title.text				= Language.Get ("T_TICKETREQ","Sheet1");
		LB_BTNTicketUse.text		= Language.Get ("T_TICKETUSE","Sheet1");
		LB_BTNAgency.text			= Language.Get ("T_TICKETAGENCY","Sheet1");
		LB_BTNFriend.text			= Language.Get ("T_TICKETFRIEND","Sheet1");
		LB_BTNBuy.text				= Language.Get ("T_TICKETBUY","Sheet1");
		LB_BTNFreePass.text			= Language.Get ("T_FREEPASS","Sheet1");
		LB_FreeTicket1.text			= Language.Get ("T_TICKEFREE1","Sheet1");
		LB_FreeTicket2.text			= Language.Get ("T_TICKEFREE2","Sheet1");
		LB_NextUpdate.text			= Language.Get ("T_NEXTUPDATE", "Sheet1");
		LB_BTNAD.text				= Language.Get ("T_SHOWAD","Sheet1");
		
		// Only language 4 moves the second free-ticket label to x 100; every other language code,
		// including unknown ones, uses x 81.
		if (GameStateManager.instance.getLang () == 0)
		{
			LB_FreeTicket2.transform.localPosition = new Vector3 ( 81, 19, 0);
		}
		else if (GameStateManager.instance.getLang () == 1)
		{
			LB_FreeTicket2.transform.localPosition = new Vector3 ( 81, 19, 0);
		}
		else if (GameStateManager.instance.getLang () == 2)
		{
			LB_FreeTicket2.transform.localPosition = new Vector3 ( 81, 19, 0);
		}
		else if (GameStateManager.instance.getLang () == 3)
		{
			LB_FreeTicket2.transform.localPosition = new Vector3 ( 81, 19, 0);
		}
		else if (GameStateManager.instance.getLang () == 4)
		{
			LB_FreeTicket2.transform.localPosition = new Vector3 ( 100, 19, 0);
		}
		else
		{
			LB_FreeTicket2.transform.localPosition = new Vector3 ( 81, 19, 0);
		}
		
		
		// The input-blocking modal starts hidden; the action handlers raise it.
		popupModal.SetActive (false);
		
		showTicketBoard ();
		// The ad slot starts in its waiting state; enableWatchAD or timeRemainWatchAD can switch
		// it later.
		disableWatchAD ();
		
		// When getHeartDayTicket returns 48, only the free-pass button is offered, whatever the
		// ticket count.
		if (GameStateManager.instance.getHeartDayTicket () == 48)
		{
			BTN_Ticket[0].SetActive (false);
			BTN_Ticket[1].SetActive (false);
			BTN_Ticket[2].SetActive (false);
			BTN_Ticket[3].SetActive (false);
			
			BTN_OpenMap.SetActive (false);
			BTN_FreePass.SetActive (true);
		}
		else
		{
			// With three or more tickets the request buttons are hidden. Above puzzle level 100
			// only the next-update label shows; otherwise the open-map button shows.
			if (GameStateManager.instance.getTicketCount () >= 3)
			{
				LB_Desc.text				= Language.Get ("TICKET_POPUP_DESC2", "Sheet1");
				
				BTN_Ticket[0].SetActive (false);
				BTN_Ticket[1].SetActive (false);
				BTN_Ticket[2].SetActive (false);
				BTN_Ticket[3].SetActive (false);
				
				BTN_FreePass.SetActive (false);
				if (GameStateManager.instance.getMyPuzzleLevel () > 100)
				{
					LB_NextUpdate.gameObject.SetActive (true);
				}
				else
				{	
					BTN_OpenMap.SetActive (true);
				}
			}
			else
			{
				LB_Desc.text				= Language.Get ("TICKET_POPUP_DESC1", "Sheet1");
				
				BTN_Ticket[0].SetActive (true);
				BTN_Ticket[1].SetActive (true);
				BTN_Ticket[2].SetActive (true);
				BTN_Ticket[3].SetActive (true);
			
				BTN_FreePass.SetActive (false);
				BTN_OpenMap.SetActive (false);
				
				// Travel ticket status 3 shows the ticket speech bubble.
				if (GameStateManager.instance.getTravelTicketStatus () == 3)
				{
					UI_TicktBubble.SetActive (true);
				}
				else
				{
					UI_TicktBubble.SetActive (false);
				}
				
				// The server is asked about the ad ticket reward only in this branch, while
				// tickets are still being requested.
				StartCoroutine ( ServerDataManager.instance.getADTicketReward ());
				
			}
		}
		
		// The free-ticket badge shows at puzzle level 21 unless exactly three tickets are held.
		// For example, level 21 with 1 ticket shows it, and level 21 with 3 tickets hides it.
		if (GameStateManager.instance.getMyPuzzleLevel () == 21 && GameStateManager.instance.getTicketCount () != 3)
		{
			UI_FreeTicket.SetActive (true);
		}
		else
		{
			UI_FreeTicket.SetActive (false);
		}
		
		// This runs after every branch above, so a rewarded ad that is not ready hides the ad
		// button even where a branch has just shown it.
		if (!FGLManager.instance.IsRewardedAdReady ())
		{
			BTN_Ticket[3].SetActive (false);
		}
	}
	#endregion
	
	#region GUI Update
	/// <summary>
	/// Rebuilds the price label and the slot icons from the stored ticket count and ticket sources,
	/// then applies the same full-ticket button layout as Start.
	/// </summary>
	public void	showTicketBoard()
	{
		TextAsset 		shopItemsText 	= (TextAsset) Resources.Load ("GameInfo/ShopItemInfo", typeof (TextAsset));
		JSONNode 	NodeShopInfo 	= JSONNode.Parse (shopItemsText.text);
		// The price key is built from the current count; for example, 2 tickets reads the first
		// value under BUY_INSTANT_TICKET2 in the ShopItemInfo resource.
		int			getTicket		= GameStateManager.instance.getTicketCount ();
		
		// Cash
		ticketBuyPrice 				= NodeShopInfo["BUY_INSTANT_TICKET"+getTicket][0].AsInt;
		LB_Cash.text				= ticketBuyPrice.ToString ();
		
		
		// UI Update
		string[]	tickets	= GameStateManager.instance.getTicketGetInfo ();
		
		// Makes sure showFriendsProfile, which itself walks every slot, runs at most once per
		// refresh.
		bool hasImg	= false;
		for (int i=0; i < getTicket;++i) 
		{
			UI_TicketsGet[i].SetActive (true);
			UI_TicketsBG[i].SetActive (false);
			
			// Each slot's icon follows its recorded source. Null, T_AGENCY, CASH and any
			// unrecognized value show the agency icon, T_AD shows the ad icon, and a 17-character
			// value is treated as a friend member ID.
			if (tickets [i] == null)
			{
				UI_TicketsAgency[i].SetActive (true);
				UI_TicketsFriend[i].SetActive (false);
				UI_TicketsAD[i].SetActive (false);
			}
			else if (tickets [i] == "T_AGENCY" || tickets [i] == "CASH")
			{
				UI_TicketsAgency[i].SetActive (true);
				UI_TicketsFriend[i].SetActive (false);
				UI_TicketsAD[i].SetActive (false);
			}
			else if (tickets [i] == "T_AD")
			{
				UI_TicketsAgency[i].SetActive (false);
				UI_TicketsFriend[i].SetActive (false);
				UI_TicketsAD[i].SetActive (true);
			}
			else if (tickets [i].Length == 17)
			{
				UI_TicketsAgency[i].SetActive (false);
				UI_TicketsFriend[i].SetActive (true);
				UI_TicketsAD[i].SetActive (false);
				
				// The special member ID gets the fixed joyProfile image instead of the friend-list
				// lookup.
				if (tickets [i] == AppConfig.FriendJoyMEMID)
				{
					profileImg [i].url = joyProfile;
					profileImg [i].showImgProfile ();
				}
				else if (!hasImg)
				{
					hasImg = true;
					showFriendsProfile ();	
				}
				
			}
			else
			{
				UI_TicketsAgency[i].SetActive (true);
				UI_TicketsFriend[i].SetActive (false);
				UI_TicketsAD[i].SetActive (false);
			}
			
		}
		
		// Repeats Start's full-ticket layout, so a refresh that reaches three tickets also swaps
		// the buttons.
		if (GameStateManager.instance.getTicketCount () >= 3)
		{
			LB_Desc.text				= Language.Get ("TICKET_POPUP_DESC2", "Sheet1");
			
			BTN_Ticket[0].SetActive (false);
			BTN_Ticket[1].SetActive (false);
			BTN_Ticket[2].SetActive (false);
			BTN_Ticket[3].SetActive (false);
			
			BTN_FreePass.SetActive (false);
			if (GameStateManager.instance.getMyPuzzleLevel () > 100)
			{
				LB_NextUpdate.gameObject.SetActive (true);
			}
			else
			{	
				BTN_OpenMap.SetActive (true);
			}
		}
	}
	
	/// <summary>
	/// Shows the disabled ad slot with its indicator, and turns off the button collider so taps are
	/// ignored.
	/// </summary>
	public	void	disableWatchAD ()
	{
		UI_ADDisabled.SetActive (true);
		UI_ADIndicator.SetActive (true);
		UI_ADTime.SetActive (false);
		UI_ADTicketPlus.SetActive (false);
		
		BTN_Ticket[3].GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// Shows a countdown on the disabled ad slot. Above 3600 seconds it adds one to the whole
	/// hours, so 5400 gives 2hrs and 7200 gives 3hrs. Otherwise it shows whole minutes, so 1800
	/// gives 30min and exactly 3600 gives 60min. Anything under 60 seconds shows 1min instead of
	/// 0min.
	/// </summary>
	public	void	timeRemainWatchAD (int remainedTime = 0)
	{
		UI_ADDisabled.SetActive (true);
		UI_ADTime.SetActive (true);
		UI_ADIndicator.SetActive (false);
		UI_ADTicketPlus.SetActive (false);
		BTN_Ticket[3].GetComponent<BoxCollider>().enabled = false;
		
		string	strTime = string.Empty;
		if(remainedTime > 3600)
		{
			strTime = (1 + remainedTime / 3600).ToString () + "hrs";
		}
		else
		{
			strTime = (remainedTime / 60).ToString () + "min";
			if( remainedTime < 60)
				strTime = "1min";
		}
		LB_ADTime.text = strTime;
	}

	
	/// <summary>
	/// Shows the plus icon and enables the collider so the ad button responds to taps.
	/// </summary>
	public	void	enableWatchAD ()
	{
		UI_ADDisabled.SetActive (false);
		UI_ADIndicator.SetActive (false);
		UI_ADTicketPlus.SetActive (true);
		BTN_Ticket[3].GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// Fills friend ticket slots with profile images from the friend list, whose value array holds
	/// the image URL at index 1; member IDs not in the list keep their current image.
	/// </summary>
	private	void		showFriendsProfile ()
	{
		Dictionary<string, string[]>	friendMEMIDList = GameStateManager.instance.getMyFriendList ();
		int 							friendCount	= friendMEMIDList.Count;
		int								getTicket		= GameStateManager.instance.getTicketCount ();
		
		string[]						tickets	= GameStateManager.instance.getTicketGetInfo ();
		for (int i=0; i < getTicket;++i) 
		{
			if (tickets [i] != null && tickets [i].Length == 17) 
			{
				if (friendMEMIDList.ContainsKey (tickets [i]))
				{
					profileImg [i].url = friendMEMIDList [tickets [i]] [1];
					profileImg [i].showImgProfile ();
				}
			}
		}
	}
	
	protected	void	showAlertErrorMessage (string code, string message)
	{
		string logMsg = string.Empty;
		if (code != null) 
		{
			logMsg += "Error Code : " + code;
		}
		if (message != null) 
		{
			logMsg += "\n";
			logMsg += "Error Message : " + message;
		}
	}
	#endregion
	
	#region Use Ticket
	/// <summary>
	/// Raises the modal, then buys a ticket with cash for the current puzzle level if cash covers
	/// ticketBuyPrice. Otherwise it passes 2 to showNotEnoughAlarm, without the loading indicator.
	/// </summary>
	public	void	BuyInstant ()
	{
		SoundManager.instance.playCommonSound (8);
		
		popupModal .SetActive (true);
		if (GameStateManager.instance.getCash () >= ticketBuyPrice)
		{
			Modal_Indicator.SetActive (true);
			StartCoroutine (ServerDataManager.instance.buyPuzzleUnlockTicketByCash (GameStateManager.instance.getMyPuzzleLevel()));
		}
		else
		{
			MapGUIControl.instance.showNotEnoughAlarm (2);
		}
	}
	
	/// <summary>
	/// Raises the modal and spends the free pass on the current puzzle level through the server.
	/// </summary>
	public	void	useFreePassUnlock ()
	{
		SoundManager.instance.playCommonSound (8);
		
		popupModal.SetActive (true);
		StartCoroutine (ServerDataManager.instance.useFreePassUnlock (GameStateManager.instance.getMyPuzzleLevel()));
	}
	
	/// <summary>
	/// Raises the modal with its loading indicator while the server's useGetTicket coroutine runs.
	/// </summary>
	public	void	useTicket ()
	{
		SoundManager.instance.playCommonSound (8);
		
		popupModal.SetActive (true);
		Modal_Indicator.SetActive (true);
		StartCoroutine (ServerDataManager.instance.useGetTicket ());
	}
	
	/// <summary>
	/// Sets the travel agency open flag to 1 before loading the myPlanet scene, so the flag is in
	/// place when that scene starts.
	/// </summary>
	public	void	requestAgency ()
	{
		SoundManager.instance.playCommonSound (0);
		
		popupModal.SetActive (true);
		
		GameStateManager.instance.setTravelAgencyOpen (1);
		StartCoroutine (SceneCallManager.instance.LoadALevel ("myPlanet", false));
	}
	
	/// <summary>
	/// Shrinks this popup over 0.3 s while the friend-ticket popup opens after 0.25 s; the 1 s
	/// destroy delay lets the shrink finish first.
	/// </summary>
	public	void	requestFriends ()
	{
		SoundManager.instance.playCommonSound (0);
		Holoville.HOTween.HOTween.To(transform, .3f, new TweenParms ().Prop ("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseInBack));
		StartCoroutine (MapGUIControl.instance.openPopupFriendTicket (.25f));
		Destroy (gameObject, 1f);
	}
	#endregion
	
	#region WatchAD
	/// <summary>
	/// Raises the modal and indicator and marks the current scene's GUI as having a popup open, for
	/// the PLANET, MAP and PUZZLE scenes only. It then starts the rewarded ad.
	/// </summary>
	public	void	showRewardAd ()
	{
		showAd = true;
		popupModal.SetActive (true);
		
		Modal_Indicator.SetActive (true);
		if (GameStateManager.instance.getCurrentScene () == "PLANET")
		{
			PlanetGUIControl.instance.popUpContainerOpen = true;
		}
		else if (GameStateManager.instance.getCurrentScene () == "MAP")
		{
			MapGUIControl.instance.popUpContainerOpen = true;
		}
		else if (GameStateManager.instance.getCurrentScene () == "PUZZLE")
		{
			PuzzleGUIControl.instance.popUpContainerOpen = true;
		}
		
		StartCoroutine (FGLManager.instance.ShowRewardedAd (2, 0.5f));
	}
	#endregion
	
	#region popUp Close
	/// <summary>
	/// Lowers both modal layers that the handlers above leave raised.
	/// </summary>
	public	void	hideModal ()
	{
		popupModal.SetActive (false);
		Modal_Indicator.SetActive (false);
	}
	
	/// <summary>
	/// Plays the map-unlock sequence. It shrinks the popup, moves the gallery to the current map
	/// level and moves the carrier from the previous map to the next one, animating that map's
	/// lock. objectSubList is zero-based, so for map level 3, index 2 loses its request popup and
	/// carrier and index 3 gets the lock animation and carrier. The gallery stays disabled and
	/// mapModal stays raised to block map input.
	/// </summary>
	public	IEnumerator		closeTicketOwned ()
	{
		Holoville.HOTween.HOTween.To(transform, .2f, new TweenParms ().Prop ("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseInBack));
		// Change MapTitle
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().moveThumbSelected (GameStateManager.instance.getMyMapLevel (0));
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().objectSubList[GameStateManager.instance.getMyMapLevel (0)-1].GetComponent<MainMapControl>().popupTicketRequest.SetActive (false);
		
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().CloseThumbnailZoom ();
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive (true);
		// Waits add up: the lock animation starts at 0.3 s, the effect at 0.6 s, and the level
		// check at 5.1 s, or the gallery re-enable at 6.6 s.
		yield return new WaitForSeconds (0.3f);
		StartCoroutine (MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().objectSubList[GameStateManager.instance.getMyMapLevel (0)].GetComponent<MainMapControl>().mapLock.GetComponent<MapLockAnimate>().animateMapLock ());
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().objectSubList[GameStateManager.instance.getMyMapLevel (0)].GetComponent<MainMapControl>().showCarrier ();
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().objectSubList[GameStateManager.instance.getMyMapLevel (0)-1].GetComponent<MainMapControl>().hideCarrier ();
		
		
		
		// Open Popup
		MapGUIControl.instance.Container_Modal.SetActive (false);
		yield return new WaitForSeconds (0.3f);
		
		SoundManager.instance.playMapSound (7);
		Instantiate (MapGUIControl.instance.effectNewPlanetOpen, Vector3.zero, Quaternion.identity);
		yield return new WaitForSeconds (4.5f);
		// Puzzle levels 1, 21, 41 and so on (remainder 1 after dividing by 20) open the episode
		// modal, and this coroutine leaves the gallery disabled in that case. Other levels
		// re-enable it after a further 1.5 s.
		if (GameStateManager.instance.getMyPuzzleLevel () % 20 == 1)
		{
			MapGUIControl.instance.showEpisodeModal ();
		}
		else
		{
			yield return new WaitForSeconds (1.5f);
			MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive (false);
			MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		}
		
		MapGUIControl.instance.popUpContainerOpen = false;
		Destroy (gameObject, 6.2f);
	}
	
	/// <summary>
	/// Closes through the map modal coroutine when no rolling map is open (ID 0); otherwise it only
	/// hides Container_Modal. The 0.35 s destroy comes just after the 0.3 s shrink.
	/// </summary>
	public void closePopUp()
	{
		SoundManager.instance.playCommonSound (0);
		
		if(GameStateManager.instance.getOpenedRollingMapID () == 0)
		{
			StartCoroutine (MapGUIControl.instance.closeMapModal (0.2f));
		}
		else
		{
			MapGUIControl.instance.Container_Modal.SetActive (false);
		}
		MapGUIControl.instance.popUpContainerOpen = false;
		
		Holoville.HOTween.HOTween.To(transform, .3f, new TweenParms ().Prop ("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseInBack));
		Destroy (gameObject, .35f);
	}
	#endregion
}
