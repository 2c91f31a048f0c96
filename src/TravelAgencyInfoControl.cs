/*
 * Fills the travel agency info panel and runs its ticket countdown. Start sets localized labels
 * and, based on operation property 4, shows the coupon group and moves the buttons to a different
 * height. setTravelAgencyInfo reads the ticket count and status from GameStateManager and shows at
 * most one matching button with its description. Update ticks the timer while the status is 2;
 * when it reaches zero it stores status 3 and rebuilds the panel. The buy and finish handlers
 * compare coins or cash with prices in ShopItemInfo before opening a confirm popup.
 */
using UnityEngine;
using Holoville.HOTween;

using SimpleJSON;


public class TravelAgencyInfoControl : MonoBehaviour {
	
	public GameObject Ticket_Get;
	public GameObject Ticket_Timer;
	
	public UILabel LB_Agent;
	public UILabel LB_Explain;
	public UILabel LB_TicketTile;
	public UILabel LB_BTNUse;
	public UILabel LB_BTNBuy;
	public UILabel LB_BTNBuyD;
	public UILabel LB_BTNComplete;
	
	public UILabel LB_Timer;
	public UILabel LB_TicketCount;
	
	public UILabel LB_StatusDesc;
	
	public GameObject[] BTN_Ticket;
	
	
	public GameObject GroupBTN;
	
	public GameObject GroupCalreLio;
	public GameObject CalreLioCoupon;
	public UILabel LB_CouponNo;
	
	internal int remainedTime;
	
	/// <summary>
	/// A realtimeSinceStartup mark copied from GameStateManager; 0 means time is counted from
	/// startup.
	/// </summary>
	internal float resetTime;
	private float timeNow;
	
	private int ticketingStatus;
	
	void Start(){
		LB_Agent.text = Language.Get ("AGENCY_TITLE", "Sheet1");
		LB_Explain.text = Language.Get ("AGENCY_EXPLAIN", "Sheet1");
		LB_TicketTile.text = Language.Get ("AGENCY_TICKET", "Sheet1");
		LB_BTNUse.text = Language.Get ("AGENCY_TICKETUSE", "Sheet1");
		LB_BTNBuy.text = Language.Get ("AGENCY_TICKETBUY", "Sheet1");
		LB_BTNBuyD.text = Language.Get ("AGENCY_TICKETBUY", "Sheet1");
		LB_BTNComplete.text = Language.Get ("INFO_FINISH", "Sheet1");
		
		if(GameStateManager.instance.getOperationProperty(4) != 0){
			GroupBTN.transform.localPosition = new Vector3(0f, -233, 0f);
			GroupCalreLio.SetActive(true);
			// The coupon is shown only when the stored value is neither empty nor the literal text
			// "null".
			if(GameStateManager.instance.getCalreLioCoupon() != string.Empty && GameStateManager.instance.getCalreLioCoupon() != "null"){
				CalreLioCoupon.SetActive(true);
				LB_CouponNo.text = GameStateManager.instance.getCalreLioCoupon();
			}else{
				CalreLioCoupon.SetActive(false);
			}
		}else{
			GroupCalreLio.SetActive(false);
			GroupBTN.transform.localPosition = new Vector3(0f, -345f, 0f);
		}
	}
	
	void OnEnable(){
		// Copies only a nonzero stored value, so an earlier resetTime survives when the store
		// holds 0.
		if(GameStateManager.instance.getTicketResetTime() != 0){
			resetTime = GameStateManager.instance.getTicketResetTime();
		}
	}
	
	public void setTravelAgencyInfo(){
		// Hides every piece first, so only the ones for the current status end up visible.
		Ticket_Timer.SetActive(false);
		Ticket_Get.SetActive(false);
		
		ticketingStatus = GameStateManager.instance.getTravelTicketStatus();
		int ticketCount = GameStateManager.instance.getTicketCount();
		
		for(int i = 0; i < BTN_Ticket.Length; i++){
			BTN_Ticket[i].SetActive( false);
		}
		
		// Three or more tickets override the status and show button 3, so BTN_Ticket needs at
		// least four entries.
		if(ticketCount >= 3){
			LB_StatusDesc.text = Language.Get ("TICKET_STATUS_DESC5", "Sheet1");
			BTN_Ticket[3].SetActive(true);
		}else{
			// Statuses 0 to 2 show buttons 0 to 2, status 3 shows none, and any other value leaves
			// the description as it was.
			if(ticketingStatus == 0){
				LB_StatusDesc.text = Language.Get ("TICKET_STATUS_DESC1", "Sheet1");
				BTN_Ticket[0].SetActive( true );
			}else if(ticketingStatus == 1){
				Ticket_Get.SetActive(true);
				LB_TicketCount.text = ticketCount.ToString();
				
				LB_StatusDesc.text = Language.Get ("TICKET_STATUS_DESC2", "Sheet1");
				BTN_Ticket[1].SetActive( true );
			}else if(ticketingStatus == 2){
				LB_StatusDesc.text = Language.Get ("TICKET_STATUS_DESC3", "Sheet1");
				Ticket_Timer.SetActive(true);
				Ticket_Get.SetActive(true);
				LB_TicketCount.text = ticketCount.ToString();
				BTN_Ticket[2].SetActive( true );
			}else if(ticketingStatus == 3){
				LB_StatusDesc.text = Language.Get ("TICKET_STATUS_DESC4", "Sheet1");
				Ticket_Get.SetActive(true);
				LB_TicketCount.text = ticketCount.ToString();
			}
			
			// Above level 100 the description is replaced whatever the status, but the buttons
			// stay as set.
			if(GameStateManager.instance.getMyPuzzleLevel() > 100){
				LB_StatusDesc.text = Language.Get ("TICKET_MAXLEVEL_DESC", "Sheet1");
			}
		}
	}
	
	void Update(){
		if(ticketingStatus == 2){
			if(resetTime == 0){
				timeNow = Time.realtimeSinceStartup;
			}else{
				timeNow = Time.realtimeSinceStartup - resetTime;
			}
			// The countdown runs for 28800 s, which is 8 hours, minus the stored time difference
			// and the seconds since the reset mark. For example, a difference of 1000 and a
			// timeNow of 800 leave 27000, shown as 07:30:00.
			remainedTime = 28800 - GameStateManager.instance.getTicketTimeDiff() - (int)timeNow;
			
			
			if(remainedTime <= 0){
				LB_Timer.text = "00:00:00";
				// This happens only once, because Update stops counting after the status leaves 2.
				ticketingStatus = 3;
				GameStateManager.instance.setTravelTicketStatus(ticketingStatus);
				setTravelAgencyInfo();
			}else{
				LB_Timer.text = FormatSeconds(remainedTime);
			}
		}
	}
	
	/// <summary>
	/// For example, 3725 s gives 01:02:05; hours are not wrapped at 24.
	/// </summary>
	private string FormatSeconds(int timeLimit){
		int hour = timeLimit / 3600;
		int min = (timeLimit % 3600) / 60;
		int sec = timeLimit % 60;
	
		return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
	}
		
	public void startAgencyTicketing(){
		SoundManager.instance.playCommonSound(0);
		TextAsset itemInfoText               = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode NData = JSONNode.Parse(itemInfoText.text);
		
		// Compares coins with element 0 of BUY_TICKET_TAGENCY and opens popup 1;
		// finishAgencyTicketing uses cash, BUY_TICKET_FINISH and popup 2.
		if(GameStateManager.instance.getCoin() < NData["BUY_TICKET_TAGENCY"][0].AsInt){
			PlanetGUIControl.instance.showNotEnoughAlarm(1);
		}else{
			PlanetGUIControl.instance.openPopUpTicketingConfirm(1);
		}
	}
	
	public void finishAgencyTicketing(){
		SoundManager.instance.playCommonSound(8);
		TextAsset itemInfoText               = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode NData = JSONNode.Parse(itemInfoText.text);
		
		if(GameStateManager.instance.getCash() < NData["BUY_TICKET_FINISH"][0].AsInt){
			PlanetGUIControl.instance.showNotEnoughAlarm(2);
		}else{
			PlanetGUIControl.instance.openPopUpTicketingConfirm(2);
		}
	}
	
	public void goMapForTicketUse(){
		SoundManager.instance.playCommonSound(0);
		GameStateManager.instance.setOpenTicketFromAgency(true);
		PlanetGUIControl.instance.LoadMainMapSelect();
	}
}
