/*
 * Runs the daily check-in popup. Start shows the loading modal, marks today as checked, prints the
 * availability date, shows the stamps already earned and starts the server reward check.
 * showRewardAction animates the stamp at RewardIndex through rewardStamping, which then spawns the
 * completion popup. closeWindow slides the popup away, picks the screen that follows and destroys
 * this object.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class PopUpDailyCheckController : MonoBehaviour {
	public GameObject[] Reward_Stamp;
	public GameObject[] Stamp_BG;
	public GameObject Popup_Modal;
	public GameObject Popup_Indicator;
	public GameObject PopUpRewardComplete;
	public GameObject BTN_Close;
	public GameObject BG_CouponNo;
	
	public UILabel LB_EventTitle;
	public UILabel LB_EventDesc;
	public UILabel LB_CouponNo;
	public UILabel LB_EventData;
	public UILabel LB_Day1;
	public UILabel LB_Day2;
	public UILabel LB_Day3;
	public UILabel LB_Day4;
	public UILabel LB_Day5;
	public UILabel LB_Day6;
	public UILabel LB_Day7;
	public UILabel LB_Day8;
	public UILabel LB_Day9;
	public UILabel LB_Day10;

	public int RewardIndex;
	
	internal string Coupon_No = string.Empty;
	
	void Start () {
		setLangauge();
		
		showModal();
		GameStateManager.instance.setDailyCheckToday("Y");

		// The date needs at least eight characters, read as four, two and two: 12345678 becomes
		// (~1234.56.78). A shorter string makes Substring throw.
		string availDate = GameStateManager.instance.getDailyCheckAvailDate();
		LB_EventData.text = "(~" + availDate.Substring(0,4) +"."+ availDate.Substring(4,2) +"."+ availDate.Substring(6,2) + ")";

		// Earlier days show as already stamped. With RewardIndex 3, stamps and backgrounds 0, 1
		// and 2 turn on, so both arrays need at least RewardIndex entries.
		for (int i=0; i<RewardIndex; i++)
		{
			Stamp_BG[i].SetActive (true);
			Reward_Stamp[i].SetActive (true);
		}

		StartCoroutine(ServerDataManager.instance.checkDailyReward (GameStateManager.instance.getOperationProperty (0)));
	}
	
	void setLangauge()
	{
		LB_EventTitle.text = Language.Get("T_DAILYCHECK_EVENT","Sheet1");
		LB_EventDesc.text = Language.Get("D_DAILYCHECK_EVENT","Sheet1");
		LB_Day1.text = Language.Get("PU_SITEM2","Sheet1");
		LB_Day2.text = Language.Get("PU_SITEM3","Sheet1");
		LB_Day3.text = Language.Get("PU_SITEM4","Sheet1");
		// Days 4 and 10 have no key of their own; they put a fixed amount, 5 or 10, in front of
		// the cash word.
		LB_Day4.text = "5 " +  Language.Get("T_CASH","Sheet1");
		LB_Day5.text = Language.Get("PU_GITEM1_1","Sheet1");
		LB_Day6.text = Language.Get("PU_GITEM2","Sheet1");
		LB_Day7.text = Language.Get("PU_GITEM3","Sheet1");
		LB_Day8.text = Language.Get("PU_GITEM4","Sheet1");
		LB_Day9.text = Language.Get("PU_GITEM5","Sheet1");
		LB_Day10.text = "10 " + Language.Get("T_CASH","Sheet1");
	}
	
	public void showRewardAction(string couponNo = null) {

		Popup_Indicator.SetActive(false);
		
		// A negative index skips the animation and leaves the close button usable. Otherwise the
		// close collider stays off until hideModal turns it back on.
		if (RewardIndex >= 0) {
			BTN_Close.GetComponent<BoxCollider>().enabled = false;
			StartCoroutine(rewardStamping(RewardIndex));
		}
	}
	
	public void showCalreLioCoupon(string couponNo) {
		LB_CouponNo.text = couponNo;
		BG_CouponNo.SetActive(true);
	}
	
	/// <summary>
	/// The stamp appears at 3.3 times its size after 0.3 s, then bounces down over 0.35 s. The
	/// sound plays 0.2 s into the bounce, and the completion popup comes 0.5 s later.
	/// </summary>
	public IEnumerator rewardStamping(int index) {
		yield return new WaitForSeconds(0.3f);
		Reward_Stamp[index].SetActive(true);
		Reward_Stamp[index].transform.localScale = new Vector3(3.3f,3.3f,3.3f);
		yield return new WaitForSeconds(0.2f);
		HOTween.To(Reward_Stamp[index].transform, 0.35f, new TweenParms().Prop("localScale", new Vector3(1f,1f,1f), false).Ease(EaseType.EaseOutBounce));
		yield return new WaitForSeconds(0.2f);
		SoundManager.instance.playMapSound(4);
		StartCoroutine(showPopupRewardComplete(index));
	}

	/// <summary>
	/// The prefab must carry PopUpCheckComplete, and a GameObject named UI Root must exist. The
	/// popup grows from zero scale at the root's centre over 0.25 s.
	/// </summary>
	public IEnumerator showPopupRewardComplete(int rewardIndex) {
		yield return new WaitForSeconds(0.5f); 
		GameObject PopUpObject = Instantiate(PopUpRewardComplete) as GameObject;
		PopUpObject.name = "Popup_DailyReward";
		PopUpObject.GetComponent<PopUpCheckComplete>().RewardIndex = rewardIndex;
		PopUpObject.transform.parent = GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale = new Vector3(0f,0f,0f);
		PopUpObject.transform.localPosition = new Vector3(0f,0f,0f);
		HOTween.To(PopUpObject.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1f,1f,1f), false).Ease(EaseType.EaseOutBack));
		SoundManager.instance.playCommonSound(4);
	}

	public void showModal() {
		Popup_Modal.SetActive(true);
		Popup_Indicator.SetActive(true);
	}
	
	public void hideModal() {
		Popup_Indicator.SetActive(false);
		Popup_Modal.SetActive(false);
		BTN_Close.GetComponent<BoxCollider>().enabled = true;
	}

	public void closeWindow() 
	{
		SoundManager.instance.playCommonSound(0);
		
		HOTween.To(this.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0, 1100f, 0f), false).Ease(EaseType.EaseInBack));
		
		// The friend-make menu is chosen when property 5 is non-zero, its event flag is unset and
		// the date check passes. If that check fails, the map comes back; the invite is never
		// tried. The invite branch only runs when the first test fails.
		if (GameStateManager.instance.getOperationProperty(5) != 0 && !GameStateManager.instance.getfriendMakeEvent())
		{
			// Both checks parse the stored strings as integers, so the strings must be digits
			// only. Today must not be past the open date and must be strictly after the no-show
			// value.
			if (GameStateManager.instance.getMakeFriendOpenPopupDate() >= int.Parse(GameStateManager.instance.getNowDate()) && int.Parse(GameStateManager.instance.getNowDate()) > int.Parse(GameStateManager.instance.getMakeFriendNoShow()))
			{
				StartCoroutine(MapGUIControl.instance.creatFriendMakeMenu(0.5f));
			}
			else{
				MapGUIControl.instance.Container_Guage.SetActive(true);
				StartCoroutine(MapGUIControl.instance.closeMapModal(0f));
			}
		}
		else if(GameStateManager.instance.getOperationProperty(1) != 0)
		{
			// When the invite has already been seen, the map is shown again as it is at the end.
			if (!GameStateManager.instance.getfriendInviteEvent())	{
				StartCoroutine(MapGUIControl.instance.ShowFriendInvite(0.5f));
			}
			else{
				MapGUIControl.instance.Container_Guage.SetActive(true);
				StartCoroutine(MapGUIControl.instance.closeMapModal(0f));
			}
			
		}
		else{
			MapGUIControl.instance.Container_Guage.SetActive(true);
			StartCoroutine(MapGUIControl.instance.closeMapModal(0f));
		}
		// The 0.9 s delay lets the 0.4 s slide finish. Coroutines started above run on this
		// component, so they stop when it is destroyed.
		Destroy(this.gameObject, 0.9f);
}
	
	/// <summary>
	/// After 0.3 s, hides the map modal container, shows the gauge and re-enables the gallery with
	/// its own modal hidden.
	/// </summary>
	private IEnumerator showMapGUI()
	{
		yield return new WaitForSeconds(0.3f);
		
		MapGUIControl.instance.Container_Modal.SetActive(false);
		MapGUIControl.instance.Container_Guage.SetActive(true);
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}
	
	/// <summary>
	/// Plays the click sound and opens the community page in the external browser.
	/// </summary>
	public void openCommunity()
	{
		SoundManager.instance.playCommonSound(0);
		
		Application.OpenURL("http://cafe.example/community/55");
	}
}
