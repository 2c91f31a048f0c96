/*
 * Sets up one main map screen of the puzzle progression when it starts. Start reads the player's
 * level and lock status from GameStateManager and, from them, picks the title for the current
 * language, the map lock, where the carrier marker sits, whether the ticket popup shows, and which
 * of the four landmarks are revealed. It then lays out friend frames for the friends whose levels
 * fall in this map. Other code can call showCarrier, hideCarrier and showTicketUse later to change
 * the carrier and ticket buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MainMapControl : MonoBehaviour 
{
	/// <summary>
	/// Levels per main map: map N covers levels 20*(N-1)+1 through 20*N.
	/// </summary>
	private int puzzleMapRange = 20;
	/// <summary>
	/// Levels per landmark step; a map's 20 levels split into four 5-level segments, one per
	/// carrierPosition index.
	/// </summary>
	private int puzzleLandMarkRange = 5;

	/// <summary>
	/// Set by Start from the level and status, and cleared by showCarrier.
	/// </summary>
	internal bool isLocked = true;
	public int mainMapID;

	public GameObject mapLock;
	public GameObject landmark01;
	public GameObject landmark02;
	public GameObject landmark03;
	public GameObject landmark04;

	public GameObject[] mapTitleUI;

	// TICKET
	public GameObject popupTicketRequest;
	public GameObject BTN_TicketRequest;
	public GameObject BTN_TicketUse;
	public GameObject UI_Ticket;
	public GameObject UI_UpdatePlane;
	public GameObject[] Title_Update;
	public GameObject[] Title_TicketDone;	
	public GameObject[] Title_TicketReq;

	// CARRIER
	public EasyFontTextMesh carrierLevelNo;
	public EasyFontTextMesh LB_BTNTicketUse;
	public EasyFontTextMesh LB_BTNTicketReq;

	public GameObject Carrier;
	public GameObject[] carrierPosition;

	// FRIEND FRAME
	public GameObject friendFrameContainer;

	/// <summary>
	/// Keyed the same way as friendInfo, whose arrays give the profile image URL at index 1.
	/// </summary>
	Dictionary<string, int> friendLevel = new Dictionary<string, int>();
	Dictionary<string, string[]> friendInfo = new Dictionary<string, string[]>();

	void Start()
	{
		// Last level on this map, e.g. 40 for mainMapID 2.
		int maxMapLv = puzzleMapRange * mainMapID;
		int myMapLv = GameStateManager.instance.getMyPuzzleLevel();
		int tmpMapLv = myMapLv;

		// LANGUAGE
		for(int langCode = 0; langCode < mapTitleUI.Length; langCode++)
		{
			if(GameStateManager.instance.getLang() == langCode)
			{
				mapTitleUI[langCode].SetActive(true);
			}
			else
			{
				mapTitleUI[langCode].SetActive(false);
			}
		}

		// MAP 1 ~ 5
		if (mainMapID > 5)
			return;

		// MAP LOCK
		LB_BTNTicketUse.Text = Language.Get("T_TICKETUSE","Sheet1");
		LB_BTNTicketReq.Text = Language.Get("T_TICKETREQ","Sheet1");

		// True once the player has reached this map's range or gone past it; every map still ahead
		// stays locked.
		if (myMapLv + puzzleMapRange > maxMapLv)
		{
			// Stays locked only when the player sits on this map's first level (e.g. 21 for map 2)
			// and that level equals the puzzle status; level 1 never locks.
			if(myMapLv != 1 && myMapLv == maxMapLv - (puzzleMapRange - 1) && myMapLv == GameStateManager.instance.getMyPuzzleStatus())
			{
				mapLock.SetActive(true);
				isLocked = true;
			}
			else
			{
				mapLock.SetActive(false);
				isLocked = false;
			}
		}
		else
		{
			mapLock.SetActive(true);
			isLocked = true;
		}

		// MY LEVEL IS LOCK
		if (myMapLv == GameStateManager.instance.getMyPuzzleStatus())
		{
			// When the level equals the status, the carrier is drawn one level back, on the last
			// level already passed.
			tmpMapLv = myMapLv - 1;
		}

		// CARRIER
		if (((tmpMapLv - 1) / puzzleMapRange) == mainMapID - 1)
		{
			Carrier.SetActive(true);
			carrierLevelNo.Text = tmpMapLv.ToString();

			int coordinateNo = (tmpMapLv - 1 - puzzleMapRange * (mainMapID - 1)) / puzzleLandMarkRange;

			Carrier.transform.localPosition = carrierPosition[coordinateNo].transform.localPosition;
			Carrier.transform.rotation = carrierPosition[coordinateNo].transform.rotation;

			// On a map's first level (21, 41, …) with a nonzero status, the ticket popup opens on
			// the previous map, where the carrier is.
			if(myMapLv != 1 && myMapLv % puzzleMapRange == 1 && GameStateManager.instance.getMyPuzzleStatus() != 0)
			{
				popupTicketRequest.SetActive(true);

				// Above level 100, the update panel replaces all ticket UI.
				if(myMapLv > 100)
				{
					UI_UpdatePlane.SetActive(true);

					UI_Ticket.SetActive(false);
					BTN_TicketRequest.SetActive(false);
					BTN_TicketUse.SetActive(false);

					// LANGUAGE
					for(int langCode = 0; langCode < Title_Update.Length; langCode++)
					{
						if(GameStateManager.instance.getLang() == langCode)
						{
							Title_Update[langCode].SetActive(true);
						}
						else
						{
							Title_Update[langCode].SetActive(false);
						}
					}
				}
				else
				{
					if(UI_Ticket != null)
					{
						UI_Ticket.SetActive(true);
						UI_UpdatePlane.SetActive(false);
					}

					// Three or more tickets show the use button in place of the request button.
					if(GameStateManager.instance.getTicketCount() >= 3)
					{
						BTN_TicketRequest.SetActive(false);
						BTN_TicketUse.SetActive(true);

						// LANGUAGE
						for(int langCode = 0; langCode < Title_TicketDone.Length; langCode++)
						{
							if(GameStateManager.instance.getLang() == langCode)
							{
								Title_TicketDone[langCode].SetActive(true);
							}
							else
							{
								Title_TicketDone[langCode].SetActive(false);
							}
						}
					}
					else
					{
						BTN_TicketRequest.SetActive(true);
						BTN_TicketUse.SetActive(false);

						// LANGUAGE
						for(int langCode = 0; langCode < Title_TicketReq.Length; langCode++)
						{
							if(GameStateManager.instance.getLang() == langCode)
							{
								Title_TicketReq[langCode].SetActive(true);
							}
							else
							{
								Title_TicketReq[langCode].SetActive(false);
							}
						}
					}
				}
			}
			else
			{
				popupTicketRequest.SetActive(false);
			}
		}
		else
		{
			Carrier.SetActive(false);
			popupTicketRequest.SetActive(false);
		}

		// LANDMARK
		if (myMapLv > puzzleLandMarkRange + puzzleMapRange * (mainMapID - 1))
		{
			landmark01.SetActive(true);
		}
		else
		{
			landmark01.SetActive(false);
		}

		if (myMapLv > puzzleLandMarkRange * 2 + puzzleMapRange * (mainMapID - 1))
		{
			landmark02.SetActive(true);
		}
		else
		{
			landmark02.SetActive(false);
		}

		if (myMapLv > puzzleLandMarkRange * 3 + puzzleMapRange * (mainMapID - 1))
		{
			landmark03.SetActive(true);
		}
		else
		{
			landmark03.SetActive(false);
		}

		if (myMapLv > puzzleLandMarkRange * 4 + puzzleMapRange * (mainMapID - 1))
		{
			landmark04.SetActive(true);
		}
		else
		{
			landmark04.SetActive(false);
		}

		// FRIEND
		showFriendLevel();
	}

	public void showTicketUse()
	{
		BTN_TicketRequest.SetActive(false);
		BTN_TicketUse.SetActive(true);

		// LANGUAGE
		for(int langCode = 0; langCode < Title_TicketDone.Length; langCode++)
		{
			if(GameStateManager.instance.getLang() == langCode)
			{
				Title_TicketDone[langCode].SetActive(true);
			}
			else
			{
				Title_TicketDone[langCode].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Unlike Start, this uses the level with no status step-back. Example: level 21 on map 2 gives
	/// position (21-1-20)/5 = 0.
	/// </summary>
	public void showCarrier()
	{
		isLocked = false;
		int myMapLv = GameStateManager.instance.getMyPuzzleLevel();

		Carrier.SetActive(true);
		carrierLevelNo.Text = myMapLv.ToString();

		int coordinateNo = (myMapLv - 1 - puzzleMapRange * (mainMapID - 1)) / puzzleLandMarkRange;

		Carrier.transform.localPosition = carrierPosition[coordinateNo].transform.localPosition;
		Carrier.transform.rotation = carrierPosition[coordinateNo].transform.rotation;
	}

	public void hideCarrier()
	{
		Carrier.SetActive(false);
	}

	/// <summary>
	/// Adds one frame per friend on this map, highest level first.
	/// </summary>
	public void showFriendLevel()
	{
		friendLevel = GameStateManager.instance.getFriendLevel();
		friendInfo = GameStateManager.instance.getFriendInfo();

		// SELECT ORDER BY DESC!
		List<KeyValuePair<string, int>> sortedFriendList = friendLevel.OrderByDescending ( kv => kv.Value ).ToList ();

		int fraimCnt = 0;
		int mapListNo = mainMapID - 1;

		foreach(KeyValuePair<string, int> kvp in sortedFriendList)
		{
			int friendLevel = kvp.Value;

			// WHEN PLAYER IS TEST VERSION AND HIS LV IS OVER 100
			if(friendLevel > 100)
				friendLevel = 100;

			// SET FRIEND LEVEL WITHIN PLAYING MAP LEVEL
			if((friendLevel <= mapListNo * puzzleMapRange) || friendLevel > (mainMapID) * puzzleMapRange || fraimCnt >= 10)
			{
				continue;
			}

			GameObject friendFrame = (GameObject)Instantiate(MapGUIControl.instance.friendFrameTk2dPrefab);
			friendFrame.name = "mapFriendFrame" + fraimCnt;
			friendFrame.transform.parent = friendFrameContainer.transform;
			friendFrame.transform.localScale = Vector3.one;
			friendFrame.transform.localEulerAngles = Vector3.zero;
			// Frames sit 0.38 apart along x, starting at 0.
			friendFrame.transform.localPosition = new Vector3(fraimCnt * 0.38f, 0, 0);

			friendFrame.GetComponent<FriendFrameManager>().friendLevelNo.Text = friendLevel.ToString();
			friendFrame.GetComponent<FriendFrameManager>().friendProfileImg.imgURL = friendInfo[kvp.Key][1];
			friendFrame.GetComponent<FriendFrameManager>().friendProfileImg.setProfileImg();
			fraimCnt++;
		}

		if(fraimCnt > 0)
		{
			fraimCnt--;
			// Moves the row left by half its span so it is centered: with 3 frames the last is at
			// 0.76, so the container shifts to -0.38.
			friendFrameContainer.transform.localPosition = new Vector3(fraimCnt * -0.19f, -1.0f, 0);
		}
	}

	/// <summary>
	/// Plays the common sound, then starts MapGUIControl's openPopupTicketRequest coroutine with
	/// 0.0f.
	/// </summary>
	public void openPopupTicketManager()
	{
		SoundManager.instance.playCommonSound((int)COMMON_SOUND.GENERAL);

		StartCoroutine(MapGUIControl.instance.openPopupTicketRequest(0.0f));
	}
}
