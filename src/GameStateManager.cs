/*
 * Keeps the game's player and session state behind one long-lived MonoBehaviour, reached through
 * the instance property; Awake destroys any later copy so a single object survives scene loads.
 * Every field except discountInfo and defaultLMData is static, so the in-memory session values
 * (flags, friend tables, puzzle records, gem and ticket slots) are shared process-wide whichever
 * component is called. Persistent values go through PlayerPrefs or ECRPlayerPrefs under fixed
 * string keys, and each getter supplies its own default when a key is absent. The add, spend and
 * use helpers read the current value, adjust it and write it back, clamping only where their code
 * does. deleteAll resets many in-memory fields but no stored key.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameStateManager : MonoBehaviour {

	/// <summary>
	/// Backing field for instance. It is set by the first Awake or by the lazy lookup in the
	/// getter, and Awake compares against it to spot duplicates.
	/// </summary>
	static GameStateManager _instance;

	public enum MEMBER_INFO { MEMBER_SECTOR = 1 }

	// System States
	//
	static bool Kakao_Init = false;
	static bool planetCasinoOpen = false;	
	static bool Billing_OK = false;
	static bool IAP_Open = false;

	static float resetTime = 0.0f;
	static int nowRollingMapID = 0;
	static int opendRollingMapID = 0;
	static int nowStartPuzzleID = 0;
	static int puzzleLoggingID = 0;
	static int messageCount = 0;
	static bool mainMapLoadFromPuzzle = false;
	static bool isCarrierMoveForward = false;
	static bool showNextStartingPopup = false;
	static string newLandmarkID = string.Empty;
	static int newLMKeyFromShop = 0;
	/// <summary>
	/// Its setter writes it only through ObscuredInt.Encrypt and its getter reads it back with
	/// ObscuredInt.Decrypt, so any other write to this field would skip the step the getter pairs
	/// with. heartDayTicketTimeDiff below follows the same pattern.
	/// </summary>
	static ObscuredInt heartDayTicket = 0;
	static ObscuredInt heartDayTicketTimeDiff = 0;
	/// <summary>
	/// Each entry is one notice row appended by setNoticeRecords. The list keeps growing until
	/// setNoticeRecordsNull runs; deleteAll does not clear it.
	/// </summary>
	static List<string[]> noticeRecords = new List<string[]>();
	/// <summary>
	/// Holds one int array per puzzle, indexed by insertion position. changeMyPuzzleOptionQSuccess
	/// writes element 3, so rows used with it need at least four elements.
	/// </summary>
	static List<int[]> puzzleMyRecords = new List<int[]>();
	static Dictionary<int, int> questMyRecords = new Dictionary<int, int>();
	static Dictionary<string, int> questMyPlanetLMDeco = new Dictionary<string, int>();
	static Dictionary<string, string[]> friendStatus = new Dictionary<string, string[]>();
	static Dictionary<string, string[]> myFriendList = new Dictionary<string, string[]>();
	static Dictionary<string, int> friendLevel = new Dictionary<string, int>();
	static Dictionary<string, string[]> friendKakaoInfo = new Dictionary<string, string[]>();
	static Dictionary<string, int> friendTicketStatus = new Dictionary<string, int>();
	static Dictionary<string, bool> friendInvite = new Dictionary<string, bool>();
	/// <summary>
	/// Maps a product ID to discount text and is rebuilt from scratch on every setShopDiscountInfo
	/// call.
	/// </summary>
	static Dictionary<string, string> DCProdInfo = new Dictionary<string, string>();
	/// <summary>
	/// These slot arrays are indexed directly by their accessors, so an index outside the length
	/// given here (3, 3, 3, 7, 7, 8, 2) throws IndexOutOfRangeException. The exceptions are
	/// visitFriendInfo and friendMemberInfo, whose setters can swap in a caller's array of any
	/// length.
	/// </summary>
	static string[] ticketGetInfo = new string[3];
	static string[] visitFriendInfo = new string[3];
	static int[] friendMemberInfo = new int[3];
	static int[] gemGetCount = new int[7];
	static int[] gemGetTimeDiff = new int[7];
	static int[] operationProperty = new int[8];
	static string[] eventPackageAttr = new string[2];
	static bool openTicketFromAgency = false;
	static bool openFriendVisitPopup = false;
	static bool restartApplication = false;
	static bool friendInviteEventCheck = false;
	static bool friendMakeEventCheck = false;
	static bool initialLoading = true;
	static int friendMakeOpenPopupDate = 0;
	/// <summary>
	/// Starts as "-", the same placeholder the stored member-ID getters use when nothing was saved.
	/// </summary>
	static string joyIDTemp = "-";
	static int planetBGInitTime = 0;
	static int planetBGCurrentTime = 0;
	static int adPuzzleLevel = 0;
	/// <summary>
	/// Holds four startup-item flags; getPuzzleStartupItemCount skips slot 0 when counting.
	/// </summary>
	static bool[] puzzleStartupItems = new bool[4];

	/// <summary>
	/// Unlike the static state, this is an instance field, so its value belongs to the surviving
	/// singleton object. It is returned as text by the parameterless getShopDiscountInfo.
	/// </summary>
	public ObscuredString discountInfo;

	/// <summary>
	/// Fallback JSON that getLandmarkData returns when LANDMARK_DATA has never been saved.
	/// </summary>
	string defaultLMData = "{\"lm_id\":\"LM_000_001\",\"lm_position\":\"-1.5\"}";


	/// <summary>
	/// Parses comma-separated "id:rate" pairs into DCProdInfo. For example, "P1:10,P2:20" yields
	/// P1→"10" and P2→"20". Null or empty input leaves no discounts at all, because the previous
	/// table is discarded first.
	/// </summary>
	public void setShopDiscountInfo ( string dcInfo ) {
		DCProdInfo = new Dictionary < string , string >();
		if (dcInfo != null && dcInfo != string.Empty) {
			string[] DCInfos = dcInfo.Split(',');
			for(int DCindex = 0; DCindex < DCInfos.Length; DCindex++){
				string[] DCInfo = DCInfos[DCindex].Split(':');
				// Pieces without a colon are skipped, and any parts after the second are ignored,
				// so "P2:10:x" stores "10". A product ID repeated in the input makes
				// Dictionary.Add throw ArgumentException, which stops the rest of the parse.
				if(DCInfo.Length > 1)
					DCProdInfo.Add(DCInfo[0], DCInfo[1]);
			}
		}
	}
	/// <summary>
	/// Returns the rate text exactly as parsed, or null when the product has no entry.
	/// </summary>
	public string getShopDiscountInfo(string prodID) {
		string dcRate = null;
		if(DCProdInfo != null){
			if(DCProdInfo.ContainsKey(prodID)){
				dcRate = DCProdInfo[prodID];
			}
		}
		return dcRate;
	}
	public string getShopDiscountInfo() {
		return discountInfo.ToString();
	}
	/// <summary>
	/// Lazy accessor used before any Awake has registered an instance. It searches the loaded scene
	/// for an existing component and marks that object to survive scene loads.
	/// </summary>
	public static GameStateManager instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<GameStateManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Keeps the first instance and destroys the game object of any later one, so placing the
	/// component in several scenes leaves one survivor. Because nearly all state is static, the
	/// destroyed copy takes no data with it.
	/// </summary>
	void Awake (){
		if (_instance == null){
			_instance = this;
			DontDestroyOnLoad(this);
		} else {
			
			if(this != _instance){
				Destroy (this.gameObject);
			}
		}
	}

	void Start () {
		// Casting the float range to int truncates, giving 0 to 3; for example, 2.7 becomes 2. The
		// current background time then starts equal to this initial value.
		planetBGInitTime = (int)Random.Range(0.0f , 3.99f);
		setPlanetBGCurrentTime(planetBGInitTime);
	}


	public void setKakaoInitStatus (bool value){
		Kakao_Init = value;
	}
	public bool getKakaoInitStatus (){
		return Kakao_Init;
	}
	public void setBillingStatus (bool value){
		Billing_OK = value;
	}
	public bool getBillingStatus (){
		return Billing_OK;
	}
	public void setIABOpen (bool value){
		IAP_Open = value;
	}
	public bool getIABOpen (){
		return IAP_Open;
	}



	/// <summary>
	/// Returns session fields to their declared starting values. It does not touch any PlayerPrefs
	/// or ECRPlayerPrefs key, noticeRecords, DCProdInfo, operationProperty, eventPackageAttr, the
	/// two ObscuredInt fields, the one-way event flags, joyIDTemp or adPuzzleLevel.
	/// </summary>
	public void deleteAll (){

		resetTime = 0.0f;
		nowRollingMapID = 0;
		opendRollingMapID = 0;
		nowStartPuzzleID = 0;
		puzzleLoggingID = 0;
		messageCount = 0;

		mainMapLoadFromPuzzle = false;
		isCarrierMoveForward = false;
		showNextStartingPopup = false;

		newLandmarkID = string.Empty;
		newLMKeyFromShop = 0;


		// Clear empties the existing collections in place, so references obtained earlier from the
		// getters also see them empty. The reset* methods below instead swap in new objects, which
		// leaves old references holding their old contents.
		puzzleMyRecords.Clear();
		questMyRecords.Clear();
		questMyPlanetLMDeco.Clear();

		friendStatus.Clear();
		myFriendList.Clear();
		friendLevel.Clear();
		friendKakaoInfo.Clear();
		friendTicketStatus.Clear();
		friendInvite.Clear();


		// These arrays are replaced rather than cleared, which also restores the original lengths
		// if setVisitFriendInfo or setFriendMemberInfo had swapped in a different array.
		ticketGetInfo = new string[3];
		visitFriendInfo = new string[3];
		friendMemberInfo = new int[3];
		gemGetCount = new int[7];
		gemGetTimeDiff = new int[7];

		openTicketFromAgency = false;
		openFriendVisitPopup = false;
		restartApplication = false;
		planetBGInitTime = 0;
		planetBGCurrentTime = 0;
		puzzleStartupItems = new bool[4];
		planetCasinoOpen = false;

	}

	public void setCurrentScene (string value){
		ECRPlayerPrefs.SetString("CURRENT_SCENE", value);
	}
	public string getCurrentScene (){
		string value = ECRPlayerPrefs.GetString ("CURRENT_SCENE", string.Empty);
		return value;
	}

	public void setCoin (int value){
		ECRPlayerPrefs.SetInt("MY_COIN", value);
	}
	/// <summary>
	/// Has no upper bound or overflow check; only the spend path clamps.
	/// </summary>
	public void addCoin (int value){
		int newCoin = getCoin() + value;
		ECRPlayerPrefs.SetInt("MY_COIN", newCoin);
	}
	/// <summary>
	/// Clamps at zero instead of refusing the spend: 30 coins minus 50 stores 0. A caller that must
	/// reject an unaffordable spend has to check getCoin first.
	/// </summary>
	public void spendCoin (int value){
		int newCoin = getCoin() - value;
		if (newCoin < 0){
			newCoin = 0;
		}
		ECRPlayerPrefs.SetInt("MY_COIN", newCoin);
	}	
	public int getCoin (){
		int value = ECRPlayerPrefs.GetInt ("MY_COIN", 0);
		return value;
	}

	public void setCash (int value){
		ECRPlayerPrefs.SetInt("MY_CASH", value);
	}	
	public void addCash (int value){
		int newCash = getCash() + value;
		ECRPlayerPrefs.SetInt("MY_CASH", newCash);
	}
	/// <summary>
	/// Uses the same zero clamp as spendCoin, so overspending silently stores 0.
	/// </summary>
	public void spendCash (int value){
		int newCash = getCash() - value;
		if (newCash < 0){
			newCash = 0;
		}
		ECRPlayerPrefs.SetInt("MY_CASH", newCash);
	}
	public int getCash (){
		int value = ECRPlayerPrefs.GetInt ("MY_CASH", 0);
		return value;
	}

	public void setMileage (int value){
		ECRPlayerPrefs.SetInt("MY_MILEAGE", value);
	}
	/// <summary>
	/// Adds to the stored value, including the -1 default, so the first add of 10 on an unset key
	/// stores 9.
	/// </summary>
	public void setMileageAdd (int value){
		ECRPlayerPrefs.SetInt ("MY_MILEAGE", getMileage()+value);
	}
	public int getMileage (){
		// The default of -1 differs from the 0 used for coin and cash, so an unset mileage can be
		// told apart from zero.
		int value = ECRPlayerPrefs.GetInt ("MY_MILEAGE", -1);
		return value;
	}

	/// <summary>
	/// Stored through plain PlayerPrefs, unlike the currencies, which go through ECRPlayerPrefs.
	/// </summary>
	public void setLang (int value){
		PlayerPrefs.SetInt ("MY_LANG", value);
	}
	public int getLang (){
		int value = PlayerPrefs.GetInt ("MY_LANG", -1);
		return value;
	}

	/// <summary>
	/// Replaces the array with seven zeros; every gem accessor's index must be 0 to 6.
	/// </summary>
	public void resetGemGetCount (){
		gemGetCount = new int[7];
	}
	public void setGemGetCount (int index, int val){
		gemGetCount[index] = val;
	}
	/// <summary>
	/// Reads through getGemGetCount, so an index outside 0 to 6 throws before anything is written.
	/// </summary>
	public void addGemGetCount (int index){
		gemGetCount[index] = getGemGetCount (index)+1;
	}
	public int getGemGetCount (int index){
		return gemGetCount[index];
	}
	/// <summary>
	/// Follows the same seven-slot rule as gemGetCount.
	/// </summary>
	public void resetGemGetTimeDiff (){
		gemGetTimeDiff = new int[7];
	}
	public void setGemGetTimeDiff (int index, int val){
		gemGetTimeDiff[index] = val;
	}	
	public int getGemGetTimeDiff (int index){
		return gemGetTimeDiff[index];
	}

	public void setGem (int value){
		ECRPlayerPrefs.SetInt("MY_GEM", value);
	}
	public void addGem (int value){
		int newGem = getGem() + value;
		ECRPlayerPrefs.SetInt("MY_GEM", newGem);
	}
	public void spendGem (int value){
		int newGem = getGem() - value;
		if (newGem < 0){
			newGem = 0;
		}
		ECRPlayerPrefs.SetInt("MY_GEM", newGem);
	}	
	public int getGem (){
		int value = ECRPlayerPrefs.GetInt ("MY_GEM", 0);
		return value;
	}


	public void setRoyHeartGauge (int value){
		ECRPlayerPrefs.SetInt("ROY_HEART", value);
	}
	/// <summary>
	/// The cap of 100 applies only here; setRoyHeartGauge stores any value, and neither path floors
	/// negatives. For example, 95 + 10 stores 100.
	/// </summary>
	public void addRoyHeartGauge (int value){
		int newHeart = getRoyHeartGauge() + value;
		if (newHeart > 100) {
			newHeart = 100;
		}
		ECRPlayerPrefs.SetInt("ROY_HEART", newHeart);
	}
	public int getRoyHeartGauge (){
		int value = ECRPlayerPrefs.GetInt ("ROY_HEART", 0);
		return value;
	}

	public void setCocoItemGauge (int value){
		ECRPlayerPrefs.SetInt("COCO_ITEM", value);
	}
	/// <summary>
	/// Uses the same 100 cap as addRoyHeartGauge, again only on add.
	/// </summary>
	public void addCocoItemGauge (int value){
		int newItem = getCocoItemGauge() + value;
		if (newItem > 100) {
			newItem = 100;
		}
		ECRPlayerPrefs.SetInt("COCO_ITEM", newItem);
	}
	public int getCocoItemGauge (){
		int value = ECRPlayerPrefs.GetInt ("COCO_ITEM", 0);
		return value;
	}

	public void setPlanetCasinoOpen (bool value){
		planetCasinoOpen = value;
	}
	public bool getPlanetCasinoOpen (){
		return planetCasinoOpen;
	}

	public void setCasinoPlayCount (int value){
		ECRPlayerPrefs.SetInt ("CASINO_COUNT1", value);
	}
	public void addCasinoPlayCount (){
		int value = getCasinoPlayCount() + 1;
		ECRPlayerPrefs.SetInt ("CASINO_COUNT1", value);
	}
	public int getCasinoPlayCount (){
		int value = ECRPlayerPrefs.GetInt ("CASINO_COUNT1", 0);
		return value;
	}

	public void setCasinoFreeChip (int value){
		ECRPlayerPrefs.SetInt ("FREE_CHIP", value);
	}
	/// <summary>
	/// Adds exactly one. addCasinoCouponChip adds an arbitrary amount to the same FREE_CHIP key.
	/// </summary>
	public void addCasinoFreeChip (){
		ECRPlayerPrefs.SetInt ("FREE_CHIP", getCasinoFreeChip () + 1);
	}
	public void addCasinoCouponChip ( int amt ){
		ECRPlayerPrefs.SetInt ("FREE_CHIP", getCasinoFreeChip () + amt);
	}
	/// <summary>
	/// Floors at zero, so using a chip on an empty balance keeps 0.
	/// </summary>
	public void useCasinoFreeChip (){
		int value = getCasinoFreeChip ()-1;
		if (value < 0) {
			value = 0;
		}
		ECRPlayerPrefs.SetInt ("FREE_CHIP", value);
	}
	public int getCasinoFreeChip (){
		int value = ECRPlayerPrefs.GetInt ("FREE_CHIP", 0);
		return value;		
	}	

	public void setTutorialStep (int value){
		PlayerPrefs.SetInt ("TUTORIAL_STEP", value);
	}
	public int getTutorialStep (){
		// Returns 99 when no step has been saved.
		int value = PlayerPrefs.GetInt ("TUTORIAL_STEP", 99);
		return value;			
	}

	/// <summary>
	/// Negative counts are raised to 0.
	/// </summary>
	public void setMessageCount(int value){
		if (value < 0) {
			value = 0;
		}
		GameStateManager.messageCount = value;
	}
	/// <summary>
	/// A negative amount is treated as 0 rather than subtracted, so this method can only raise the
	/// count; lowering it needs setMessageCount.
	/// </summary>
	public void addMessageCount(int value){
		if (value < 0) {
			value = 0;
		}
		GameStateManager.messageCount = GameStateManager.messageCount + value;
	}	
	public int getMessageCount(){
		return GameStateManager.messageCount;
	}

	/// <summary>
	/// Returns local device time as an eight-digit year-month-day string, the same format the
	/// no-show setters and ad counters write.
	/// </summary>
	public string getNowDate(){
		System.DateTime systemDateTime = System.DateTime.Now;
		string datestr = systemDateTime.ToString("yyyyMMdd");
		return datestr;
	}
	/// <summary>
	/// One-way flag: initialLoading starts true, this clears it, and nothing in this class sets it
	/// back, deleteAll included.
	/// </summary>
	public void checkInitialLoading(){
		initialLoading = false;
	}
	public bool getInitialLoading(){
		return GameStateManager.initialLoading;
	}

	/// <summary>
	/// Once set, this flag stays true for the life of the process, since deleteAll does not reset
	/// it.
	/// </summary>
	public void checkfriendInviteEvent(){
		GameStateManager.friendInviteEventCheck = true;
	}
	public bool getfriendInviteEvent(){
		return GameStateManager.friendInviteEventCheck;
	}	

	public void checkfriendMakeEvent(){
		GameStateManager.friendMakeEventCheck = true;
	}
	public bool getfriendMakeEvent(){
		return GameStateManager.friendMakeEventCheck;
	}

	/// <summary>
	/// Stores today's local date in yyyyMMdd form. When nothing has been saved, getMakeFriendNoShow
	/// returns its fixed default string instead.
	/// </summary>
	public void setMakeFriendNoShow() {
		System.DateTime systemDateTime = System.DateTime.Now;
		PlayerPrefs.SetString ("FMAKE_NOSHOW", systemDateTime.ToString("yyyyMMdd"));
	}

	public string getMakeFriendNoShow() {
		string value = PlayerPrefs.GetString ("FMAKE_NOSHOW", "20150101");
		return value;
	}

	public void setNoticeNoShow() {
		System.DateTime systemDateTime = System.DateTime.Now;
		PlayerPrefs.SetString ("NOTICE", systemDateTime.ToString("yyyyMMdd"));
	}
	
	public string getNoticeNoShow() {
		string value = PlayerPrefs.GetString ("NOTICE", "20150101");
		return value;
	}


	/// <summary>
	/// Appends rather than replaces, so each call adds one row.
	/// </summary>
	public void setNoticeRecords(string[] value){
		noticeRecords.Add (value);
	}
	public List<string[]> getNoticeRecords(){
		return noticeRecords;
	}
	/// <summary>
	/// Clearing the old list before replacing it empties any list reference previously returned by
	/// getNoticeRecords, and that reference will not receive new rows.
	/// </summary>
	public void setNoticeRecordsNull(){
		noticeRecords.Clear ();
		noticeRecords = new List<string[]>();
	}

	/// <summary>
	/// Has eight slots, so the index must be 0 to 7. setOperationPropertyOff writes 0, which reads
	/// the same as a slot never set.
	/// </summary>
	public void setOperationPropertyOn(int index, int value){
		operationProperty [index] = value;
	}
	public void setOperationPropertyOff(int index){
		operationProperty [index] = 0;
	}
	public int getOperationProperty(int index){
		return operationProperty [index];
	}

	public void setMakeFriendOpenPopupDate(int value){
		GameStateManager.friendMakeOpenPopupDate = value;
	}
	public int getMakeFriendOpenPopupDate(){
		return GameStateManager.friendMakeOpenPopupDate;
	}


	/// <summary>
	/// The key is spelled "DAYILY_CHECK"; renaming it would stop reading counts already saved under
	/// that spelling.
	/// </summary>
	public void setDailyCheckCount(int value){
		ECRPlayerPrefs.SetInt ("DAYILY_CHECK", value);
	}
	public int getDailyCheckCount(){
		int value = ECRPlayerPrefs.GetInt ("DAYILY_CHECK", 0);
		return value;
	}
	public void setDailyCheckToday(string value){
		ECRPlayerPrefs.SetString ("TODAY_CHECK", value);
	}
	public string getDailyCheckToday(){
		// Returns "N" when no value has been stored.
		string value = ECRPlayerPrefs.GetString ("TODAY_CHECK", "N");
		return value;
	}	
	public void setDailyCheckUntilDate(int value){
		ECRPlayerPrefs.SetInt ("DATE_CHECK", value);
	}
	public int getDailyCheckUntilDate(){
		int value = ECRPlayerPrefs.GetInt ("DATE_CHECK", 0);
		return value;
	}	
	/// <summary>
	/// Uses plain PlayerPrefs, while the other daily-check values use ECRPlayerPrefs.
	/// </summary>
	public void setDailyCheckAvailDate(string value){
		PlayerPrefs.SetString ("AVAIL_DATE", value);
	}
	public string getDailyCheckAvailDate(){
		string value = PlayerPrefs.GetString ("AVAIL_DATE", "20160101");
		return value;
	}		

	public void setTourBaksaCoupon(string value){
		PlayerPrefs.SetString ("TB_COUPON", value);
	}
	public string getTourBaksaCoupon(){
		string value = PlayerPrefs.GetString ("TB_COUPON", string.Empty);
		return value;
	}
	/// <summary>
	/// Returns the TB_COUPON value, exactly what getTourBaksaCoupon returns.
	/// </summary>
	public string getCalreLioCoupon(){
		return getTourBaksaCoupon();
	}
	/// <summary>
	/// Has only two slots, so the index must be 0 or 1.
	/// </summary>
	public void setEventPackageAttr(int index, string type){
		eventPackageAttr[index] = type;
	}
	public string getEventPackageAttr(int index){
		return eventPackageAttr[index];
	}

	public void setShopNewItemLevel(int value) {
		PlayerPrefs.SetInt ("SHOP_NEW", value);
	}
	public int getShopNewItemLevel() {
		int value = PlayerPrefs.GetInt ("SHOP_NEW", 0);
		return value;
	}

	public void setRestartApplication (bool value){
		restartApplication = value;
	}
	public bool getRestartApplication(){
		return restartApplication;
	}

	public void setSettingMusic(int value){
		PlayerPrefs.SetInt ("SETTING_MUSIC", value);
	}
	public int getSettingMusic(){
		// The music, sound and alarm settings all read 1 when unset.
		int value = PlayerPrefs.GetInt ("SETTING_MUSIC", 1);
		return value;		
	}
	public void setSettingSound(int value){
		PlayerPrefs.SetInt ("SETTING_SOUND", value);
	}
	public int getSettingSound(){
		int value = PlayerPrefs.GetInt ("SETTING_SOUND", 1);
		return value;		
	}
	public void setSettingAlarm(int value){
		PlayerPrefs.SetInt ("SETTING_ALARM", value);
	}
	public int getSettingAlarm(){
		int value = PlayerPrefs.GetInt ("SETTING_ALARM", 1);
		return value;		
	}

	public void setKakaoUserID(string value){
		// The user ID and hashed ID go through ECRPlayerPrefs, while nickname, image URL and
		// country use plain PlayerPrefs.
		ECRPlayerPrefs.SetString ("kakao_userid", value);
	}
	public string getKakaoUserID(){
		string value = ECRPlayerPrefs.GetString ("kakao_userid", string.Empty);
		return value;
	}
	public void setKakaoNickName (string value){
		PlayerPrefs.SetString ("kakao_nickname", value);
	}
	public string getKakaoNickName (){
		string value = PlayerPrefs.GetString ("kakao_nickname", string.Empty);
		return value;
	}
	public void setKakaoProfileImageUrl (string value){
		PlayerPrefs.SetString ("kakao_pimgurl", value);
	}
	public string getKakaoProfileImageUrl (){
		string value = PlayerPrefs.GetString ("kakao_pimgurl", string.Empty);
		return value;
	}
	public void setKakaoHashedTalkUserId (string value){
		ECRPlayerPrefs.SetString ("kakao_hasheduserid", value);
	}
	public string getKakaoHashedTalkUserId () {
		string value = ECRPlayerPrefs.GetString ("kakao_hasheduserid", string.Empty);
		return value;
	}
	public void setKakaoCountryIso(string value){
		PlayerPrefs.SetString ("kakao_country", value);
	}
	public string getKakaoCountryIso(){
		string value = PlayerPrefs.GetString ("kakao_country", string.Empty);
		return value;
	}
	/// <summary>
	/// Storage is inverted: true stores 0 and false stores 1. getKakaoMessageBlocked returns the
	/// raw int with a default of 1, so an unset key reads the same as
	/// setKakaoMessageBlocked(false).
	/// </summary>
	public void setKakaoMessageBlocked (bool value){
		if (value) {
			PlayerPrefs.SetInt ("kakao_messageblock", 0);
		}
		else {
			PlayerPrefs.SetInt ("kakao_messageblock", 1);
		}
		
	}
	public int getKakaoMessageBlocked (){
		int value = PlayerPrefs.GetInt ("kakao_messageblock", 1);
		return value;
	}

	public void setPuzzleTutorial(int level){
		PlayerPrefs.SetInt ("PUZZLE_TUT_LEVEL", level);
	}
	public int getPuzzleTutorial(){
		int value = PlayerPrefs.GetInt ("PUZZLE_TUT_LEVEL", 0);
		return value;
	}

	public void setResetTime(float value){
		GameStateManager.resetTime = value;
	}
	public float getResetTime(){
		return GameStateManager.resetTime;
	}
	/// <summary>
	/// The value passes through ObscuredInt.Encrypt here and is read back by getHeartDayTicket with
	/// Decrypt.
	/// </summary>
	public void setHeartDayTicket(int value){
		heartDayTicket = ObscuredInt.Encrypt (value);
	}
	public int getHeartDayTicket(){
		return ObscuredInt.Decrypt (heartDayTicket);
	}	
	/// <summary>
	/// The maximum is clamped to 8 on set, add and read, and an unset key reads 5.
	/// </summary>
	public void setHeartMaxCount(int value){
		if(value > 8) value = 8;
		ECRPlayerPrefs.SetInt ("HEART_MAX_COUNT", value);
	}
	public void addHeartMaxCount(){
		int value = getHeartMaxCount ()+1;
		if(value > 8) value = 8;
		ECRPlayerPrefs.SetInt ("HEART_MAX_COUNT", value);
	}	
	public int getHeartMaxCount(){
		int value = ECRPlayerPrefs.GetInt ("HEART_MAX_COUNT", 5);
		// Clamping on read also caps any larger value already stored under the key.
		if(value > 8) value = 8;
		return value;
	}

	/// <summary>
	/// Clamps into the range 0 to the current maximum. With a maximum of 5, setHeartNowCount(7)
	/// stores 5 and setHeartNowCount(-2) stores 0.
	/// </summary>
	public void setHeartNowCount(int value){
		if (value > getHeartMaxCount ()) {
			value = getHeartMaxCount();
		}
		if(value < 0) value = 0;
		ECRPlayerPrefs.SetInt ("HEART_NOW_COUNT", value);
	}
	/// <summary>
	/// Clamps only against the maximum: at 5 of 5 the count stays 5.
	/// </summary>
	public void addHeartNowCount(){
		int value = getHeartNowCount ()+1;
		if (value > getHeartMaxCount ()) {
			value = getHeartMaxCount();
		}

		ECRPlayerPrefs.SetInt ("HEART_NOW_COUNT", value);
	}		
	/// <summary>
	/// Floors negatives at 0 but does not cap to the maximum. A count stored before
	/// setHeartMaxCount lowered the maximum can therefore read above it.
	/// </summary>
	public int getHeartNowCount(){
		int value = ECRPlayerPrefs.GetInt ("HEART_NOW_COUNT", 5);
		if(value < 0) value = 0;

		return value;
	}
	/// <summary>
	/// Uses the same Encrypt/Decrypt pairing as heartDayTicket.
	/// </summary>
	public void setDayTicketTimeDiff(int value){
		heartDayTicketTimeDiff = ObscuredInt.Encrypt (value);
	}
	public int getDayTicketTimeDiff(){
		int value = ObscuredInt.Decrypt (heartDayTicketTimeDiff);
		return value;
	}
	public void setDayTicketRealTime(float value){
		ECRPlayerPrefs.SetFloat ("DAYTICKET_REALTIME", value);
	}
	public float getDayTicketRealTime(){
		float value = ECRPlayerPrefs.GetFloat ("DAYTICKET_REALTIME", 0.0f);
		return value;
	}
	public void setHeartNowTimeDiff(int value){
		ECRPlayerPrefs.SetInt ("HEART_NOW_TIMEDIFF", value);
	}
	public int getHeartNowTimeDiff(){
		int value = ECRPlayerPrefs.GetInt ("HEART_NOW_TIMEDIFF", 1800);
		return value;
	}	
	public void setHeartLastUseTime(string value){
		ECRPlayerPrefs.SetString ("HEART_LAST_USETIME", value);
	}
	public string getHeartLastUseTime(){
		string value = ECRPlayerPrefs.GetString ("HEART_LAST_USETIME", "2014-01-01 00:00:00");
		return value;
	}	

	public void setMyPuzzleLevel(int value){
		ECRPlayerPrefs.SetInt ("PUZZLE_MY_LEVEL", value);
	}
	public int getMyPuzzleLevel(){
		// An unset level reads 1, so getMyMapLevel on a fresh profile gives 0.
		int value = ECRPlayerPrefs.GetInt ("PUZZLE_MY_LEVEL", 1);
		return value;
	}
	/// <summary>
	/// Computes the map index as (level-1)/20 with integer division: levels 1–20 give 0, 21–40 give
	/// 1, and 45 gives 2. Passing 0, the default, uses the stored puzzle level instead.
	/// </summary>
	public int getMyMapLevel(int PuzzleLevel = 0){
		if(PuzzleLevel == 0) PuzzleLevel = getMyPuzzleLevel();
		int value = (PuzzleLevel-1)/20;

		return value;	
	}
	public void setMyPuzzleStatus(int value){
		ECRPlayerPrefs.SetInt ("PUZZLE_LOCK_STATUS", value);
	}
	public int getMyPuzzleStatus(){
		int value = ECRPlayerPrefs.GetInt ("PUZZLE_LOCK_STATUS", 0);
		return value;
	}
	public void setTravelTicketStatus(int value){
		ECRPlayerPrefs.SetInt ("TRAVEL_TICKET_STATUS", value);
	}
	public int getTravelTicketStatus(){
		int value = ECRPlayerPrefs.GetInt ("TRAVEL_TICKET_STATUS", 0);
		return value;
	}		
	public void setTicketTimeDiff(int value){
		ECRPlayerPrefs.SetInt ("TICKETING_TIMEDIFF", value);
	}	
	public int getTicketTimeDiff(){
		int value = ECRPlayerPrefs.GetInt ("TICKETING_TIMEDIFF", 28800);
		return value;
	}
	public void setTicketResetTime(float value){
		ECRPlayerPrefs.SetFloat ("TICKETING_RESETTIME", value);
	}
	public float getTicketResetTime(){
		float value = ECRPlayerPrefs.GetFloat ("TICKETING_RESETTIME", 0.0f);
		return value;
	}	
	public void resetTicketGetInfo(){
		ticketGetInfo = new string[3];
	}		
	/// <summary>
	/// The index must be 0 to 2; resetTicketGetInfo restores the three empty slots.
	/// </summary>
	public void setTicketGetInfo(int index, string ticketID){
		ticketGetInfo[index] = ticketID;
	}
	/// <summary>
	/// Returns the live array, so edits made by the caller change the stored state.
	/// </summary>
	public string[] getTicketGetInfo(){
		return ticketGetInfo;
	}
	/// <summary>
	/// Capped at 3 on both set and read, with no lower floor.
	/// </summary>
	public void setTicketCount(int value){
		if(value > 3) value = 3;
		ECRPlayerPrefs.SetInt ("TICKET_COUNT", value);
	}
	public int getTicketCount(){
		int value = ECRPlayerPrefs.GetInt ("TICKET_COUNT", 0);
		if(value > 3) value = 3;
		return value;
	}

	public void setNowRollingMapID(int value){
		nowRollingMapID = value;
	}
	public int getNowRollingMapID(){
		return nowRollingMapID;
	}
	public void setOpenedRollingMapID(int value){
		opendRollingMapID = value;
	}
	public int getOpenedRollingMapID(){
		return opendRollingMapID;
	}		
	public void setMyPuzzleStartAt(int value){
		nowStartPuzzleID = value;
	}
	public int getMyPuzzleStartAt(){
		return nowStartPuzzleID;
	}
	public void setMapLoadFromPuzzle(bool value){
		mainMapLoadFromPuzzle = value;
	}
	public bool getMapLoadFromPuzzle(){
		return mainMapLoadFromPuzzle;
	}
	public void setCarrierMoveForward(bool value){
		isCarrierMoveForward = value;
	}
	public bool getCarrierMoveForward(){
		return isCarrierMoveForward;
	}
	public void setNextStartingPopup(bool value){
		showNextStartingPopup = value;
	}
	public bool getNextStartingPopup(){
		return showNextStartingPopup;
	}
	public void setNewLandmarkID(string value){
		newLandmarkID = value;
	}
	public string getNewLandmarkID(){
		return newLandmarkID;
	}
	public void setNewLMKey(int value){
		newLMKeyFromShop = value;
	}
	public int getNewLMKey(){
		return newLMKeyFromShop;
	}
	public void setReplayOldStarGap(int value) {
		ECRPlayerPrefs.SetInt ("REPLAY_OLDSTARGAP", value);
	}
	public int getReplayOldStarGap() {
		int value = ECRPlayerPrefs.GetInt ("REPLAY_OLDSTARGAP", 0);
		return value;
	}


	/// <summary>
	/// Appends a row, whose index is its insertion position; changeMyPuzzleRecords later replaces
	/// rows by that same index.
	/// </summary>
	public void setMyPuzzleRecords(int[] value){
		puzzleMyRecords.Add (value);
	}
	public void resetMyPuzzleRecords() {
		puzzleMyRecords.Clear ();
	}
	/// <summary>
	/// Only i is checked against Count. An i past the end returns 0 (with 3 rows, (5, 0) gives 0),
	/// while a negative i or a j outside the row's length throws.
	/// </summary>
	public int getMyPuzzleRecords(int i, int j){
		int value = 0;
		if (i < puzzleMyRecords.Count) {
			value = puzzleMyRecords[i][j];
		}
		else{
			value = 0;
		}
		return value;
	}
	/// <summary>
	/// The index must already exist; otherwise the List indexer throws ArgumentOutOfRangeException.
	/// </summary>
	public void changeMyPuzzleRecords(int i, int[] value){
		puzzleMyRecords[i] = value;
	}
	/// <summary>
	/// Sets element 3 of row i to 1. An i outside the list is caught and logged through print, but
	/// a row shorter than four elements raises IndexOutOfRangeException, which this catch does not
	/// handle.
	/// </summary>
	public void changeMyPuzzleOptionQSuccess(int i){
		try{
			puzzleMyRecords[i][3] = 1;
		}
		catch(System.ArgumentOutOfRangeException e){
			print (i+":changeMyPuzzleOptionQSuccess:"+e.Message);
		}
	}
	public void setPuzzleLoggingID(int value){
		puzzleLoggingID = value;
	}
	public int getPuzzleLoggingID(){
		return puzzleLoggingID;
	}


	/// <summary>
	/// Item counts live under "PUZZLE_ITEM" plus the type number; for example, type 4 uses
	/// "PUZZLE_ITEM4".
	/// </summary>
	public void setMyPuzzleItem(int type, int value){
		ECRPlayerPrefs.SetInt ("PUZZLE_ITEM"+type, value);
	}	
	/// <summary>
	/// Maps shop product IDs ending in _S or _M to item types: SITEM1–4 give 0–3 and GITEM1–5 give
	/// 4–8, so "PU_GITEM2_M" adds to type 5. An ID matching none of them keeps type 0 and credits
	/// that item.
	/// </summary>
	public void addMyPuzzleItemByPID(string product_id, int value){
		int type = 0;
		if(product_id == "PU_SITEM1_S" || product_id == "PU_SITEM1_M"){
			type = 0;
		}
		else if(product_id == "PU_SITEM2_S" || product_id == "PU_SITEM2_M"){
			type = 1;
		}
		else if(product_id == "PU_SITEM3_S" || product_id == "PU_SITEM3_M"){
			type = 2;
		}
		else if(product_id == "PU_SITEM4_S" || product_id == "PU_SITEM4_M"){
			type = 3;
		}
		else if(product_id == "PU_GITEM1_S" || product_id == "PU_GITEM1_M"){
			type = 4;
		}
		else if(product_id == "PU_GITEM2_S" || product_id == "PU_GITEM2_M"){
			type = 5;
		}
		else if(product_id == "PU_GITEM3_S" || product_id == "PU_GITEM3_M"){
			type = 6;
		}
		else if(product_id == "PU_GITEM4_S" || product_id == "PU_GITEM4_M"){
			type = 7;
		}
		else if(product_id == "PU_GITEM5_S" || product_id == "PU_GITEM5_M"){
			type = 8;
		}
		int newValue = getMyPuzzleItem (type) + value;
		ECRPlayerPrefs.SetInt ("PUZZLE_ITEM"+type, newValue);
	}
	public void addMyPuzzleItem(int type, int value = 1){
		int newValue = getMyPuzzleItem (type) + value;
		ECRPlayerPrefs.SetInt ("PUZZLE_ITEM"+type, newValue);
	}		
	/// <summary>
	/// Uses the same mapping as addMyPuzzleItemByPID, but for the bare IDs without the _S/_M
	/// suffix. It decrements by one and floors at 0; an unmatched ID decrements type 0.
	/// </summary>
	public void useMyPuzzleItemByPID(string product_id){
		int type = 0;
		if(product_id == "PU_SITEM1"){
			type = 0;
		}
		else if(product_id == "PU_SITEM2"){
			type = 1;
		}
		else if(product_id == "PU_SITEM3"){
			type = 2;
		}
		else if(product_id == "PU_SITEM4"){
			type = 3;
		}
		else if(product_id == "PU_GITEM1"){
			type = 4;
		}
		else if(product_id == "PU_GITEM2"){
			type = 5;
		}
		else if(product_id == "PU_GITEM3"){
			type = 6;
		}
		else if(product_id == "PU_GITEM4"){
			type = 7;
		}
		else if(product_id == "PU_GITEM5"){
			type = 8;
		}
		int value = getMyPuzzleItem (type) - 1;
		if (value < 0) {
			value = 0;		
		}
		ECRPlayerPrefs.SetInt ("PUZZLE_ITEM"+type, value);
	}	
	public void useMyPuzzleItem(int type){
		int value = getMyPuzzleItem (type) - 1;
		if (value < 0) {
			value = 0;		
		}
		ECRPlayerPrefs.SetInt ("PUZZLE_ITEM"+type, value);
	}	
	public int getMyPuzzleItem(int type){
		int value = ECRPlayerPrefs.GetInt ("PUZZLE_ITEM"+type, 0);
		return value;
	}
	public void setInitPuzzleStartupItems(){
		puzzleStartupItems = new bool[4];
	}	
	public void setPuzzleStartupItems(int index, bool value){
		puzzleStartupItems [index] = value;
	}
	public bool getPuzzleStartupItems(int index){
		return puzzleStartupItems [index];
	}	
	/// <summary>
	/// Counting starts at index 1, so slot 0 is never counted; flags {true, true, false, true} give
	/// 2.
	/// </summary>
	public int getPuzzleStartupItemCount(){
		int itemCount = 0;
		for(int i=1; i<puzzleStartupItems.Length; i++){
			if(puzzleStartupItems [i]) itemCount++;
		}
		return itemCount;
	}

	public int getPlanetBGInitTime(){
		return planetBGInitTime;
	}
	public int getPlanetBGCurrentTime(){
		return planetBGCurrentTime;
	}
	public void setPlanetBGCurrentTime(int value){
		planetBGCurrentTime = value;
	}

	public void setLandmarkDataAssignMode(int value){
		ECRPlayerPrefs.SetInt ("LANDMARK_ASSIGN_STATE", value);
	}
	public int getLandmarkDataAssignMode(){
		int value = ECRPlayerPrefs.GetInt ("LANDMARK_ASSIGN_STATE", 0);
		return value;
	}	
	public void setMileageAssign(int value){
		ECRPlayerPrefs.SetInt ("MILEAGE_ASSIGN_STATE", value);
	}
	public int getMileageAssign(){
		int value = ECRPlayerPrefs.GetInt ("MILEAGE_ASSIGN_STATE", 0);
		return value;
	}	


	public void setTileData(string value){
		ECRPlayerPrefs.SetString ("TILE_DATA", value);
	}
	public string getTileData(){
		string value = ECRPlayerPrefs.GetString ("TILE_DATA", "-");
		return value;
	}

	public void setLandmarkData(string value){
		PlayerPrefs.SetString ("LANDMARK_DATA", value);
	}
	public string getLandmarkData(){
		// Stored in plain PlayerPrefs and falls back to defaultLMData.
		string value = PlayerPrefs.GetString ("LANDMARK_DATA", defaultLMData);
		return value;
	}


	public void setMyBagSlot(int value){
		ECRPlayerPrefs.SetInt ("BAG_SLOT_COUNT", value);
	}
	public void addMyBagSlot(){
		int value = getMyBagSlot() + 1;
		ECRPlayerPrefs.SetInt ("BAG_SLOT_COUNT", value);
	}	
	public int getMyBagSlot(){
		int value = ECRPlayerPrefs.GetInt ("BAG_SLOT_COUNT", 0);
		return value;
	}

	public void setPlanetSectorAddedCount(int value){
		ECRPlayerPrefs.SetInt ("PLANET_SECTOR_ADD", value);
	}
	public int getPlanetSectorAddedCount(){
		int value = ECRPlayerPrefs.GetInt ("PLANET_SECTOR_ADD", 0);
		return value;
	}
	public void setMyPlanetSector(int value){
		ECRPlayerPrefs.SetInt ("PLANET_MY_SECTOR", value);
	}
	public void addMyPlanetSector(int value){
		int amt = getMyPlanetSector() + value;
		ECRPlayerPrefs.SetInt ("PLANET_MY_SECTOR", amt);
	}	
	public int getMyPlanetSector(){
		// An unset sector count reads 10, not 0.
		int value = ECRPlayerPrefs.GetInt ("PLANET_MY_SECTOR", 10);
		return value;
	}
	public void setTravelAgencyOpen(int value){
		ECRPlayerPrefs.SetInt ("TRAVEL_AGENCY_OPEN", value);
	}
	public int getTravelAgencyOpen(){
		int value = ECRPlayerPrefs.GetInt ("TRAVEL_AGENCY_OPEN", 0);
		return value;
	}
	public void setOpenTicketFromAgency(bool value){
		openTicketFromAgency = value;
	}
	public bool getOpenTicketFromAgency(){
		return openTicketFromAgency;
	}
	public void setOpenFriendVisitPopup(bool value){
		openFriendVisitPopup = value;
	}
	public bool getOpenFriendVisitPopup(){
		return openFriendVisitPopup;
	}


	public void setPurchasedPet(string value){
		ECRPlayerPrefs.SetString ("BUY_PET", value);
	}
	/// <summary>
	/// Always prefixes a colon, so adding "A" then "B" to an empty value stores ":A:B". Splitting
	/// that on ':' yields an empty first piece.
	/// </summary>
	public void addPurchasedPet(string value){
		string petIDs = getPurchasedPet ()+":"+value;
		ECRPlayerPrefs.SetString ("BUY_PET", petIDs);
	}	
	public string getPurchasedPet(){
		string value = ECRPlayerPrefs.GetString ("BUY_PET", string.Empty);
		return value;
	}
	public void setPurchasedBG(string value){
		ECRPlayerPrefs.SetString ("BUY_BG", value);
	}
	/// <summary>
	/// Builds the same colon-prefixed list format as addPurchasedPet.
	/// </summary>
	public void addPurchasedBG(string value){
		string bgIDs = getPurchasedBG ()+":"+value;
		ECRPlayerPrefs.SetString ("BUY_BG", bgIDs);
	}	
	public string getPurchasedBG(){
		string value = ECRPlayerPrefs.GetString ("BUY_BG", string.Empty);
		return value;
	}
	public void setMyPet(string value){
		ECRPlayerPrefs.SetString ("MY_PET", value);
	}
	public string getMyPet(){
		string value = ECRPlayerPrefs.GetString ("MY_PET", string.Empty);
		return value;
	}
	public void setMyPet2(string value){

		ECRPlayerPrefs.SetString ("MY_PET2", value);
	}
	public string getMyPet2(){
		string value = ECRPlayerPrefs.GetString ("MY_PET2", string.Empty);
		return value;
	}
	public void setMyBG(string value){
		ECRPlayerPrefs.SetString ("MY_BG", value);
	}
	public string getMyBG(){
		string value = ECRPlayerPrefs.GetString ("MY_BG", string.Empty);
		return value;
	}	
	public void setMyMainCharacters (int value){
		ECRPlayerPrefs.SetInt ("MY_MAIN_CHARACTER", value);
	}
	public int getMyMainCharacters (){
		int value = ECRPlayerPrefs.GetInt ("MY_MAIN_CHARACTER", 1);
		return value;
	}
	public int getLandmarkCount(){
		int value = PlayerPrefs.GetInt ("LANDMARK_COUNT", 0);
		return value;
	}
	public void setLandmarkCount(int value){
		PlayerPrefs.SetInt ("LANDMARK_COUNT", value);
	}
	/// <summary>
	/// Adds value (negative to subtract) to the stored count; with the default 0 it rewrites the
	/// same number.
	/// </summary>
	public void modLandmarkCount(int value = 0){
		PlayerPrefs.SetInt ("LANDMARK_COUNT", getLandmarkCount () + value);
	}
	public int getDecoCount(){
		int value = PlayerPrefs.GetInt ("DECO_COUNT", 0);
		return value;
	}
	public void setDecoCount(int value){
		PlayerPrefs.SetInt ("DECO_COUNT", value);
	}
	public void modDecoCount(int value = 0){
		PlayerPrefs.SetInt ("DECO_COUNT", getDecoCount () + value);
	}
	public void resetVisitFriendInfo(){
		visitFriendInfo = new string[3];
	}		
	/// <summary>
	/// Stores the caller's array itself, not a copy. Later edits to that array show up here, and
	/// its length decides which indexes getVisitFriendInfo accepts.
	/// </summary>
	public void setVisitFriendInfo(string[] friendInfo){
		visitFriendInfo = friendInfo;
	}
	public string getVisitFriendInfo(int index){
		return  visitFriendInfo[index];
	}
	public void resetFriendMemberInfo() {
		friendMemberInfo = new int[3];
	}
	/// <summary>
	/// Stores the caller's array, as setVisitFriendInfo does, so its length sets the valid range
	/// for getFriendMemberInfo.
	/// </summary>
	public void setFriendMemberInfo(int[] friendInfo){
		friendMemberInfo = friendInfo;
	}
	public int getFriendMemberInfo(int index){
		return  friendMemberInfo[index];
	}
	
	/// <summary>
	/// First write wins: a later call with an existing ID is ignored and the old status is kept.
	/// </summary>
	public void setFriendStatus(string friendID, string[] friendStaus) {
		if (!friendStatus.ContainsKey(friendID)) {
			friendStatus.Add (friendID, friendStaus);
		}
	}
	public Dictionary<string, string[]> getFriendStatus() {
		return GameStateManager.friendStatus;
	}
	public void resetFriendStatus() {
		friendStatus = new Dictionary<string, string[]>();
	}
	public void resetMyFriendList() {
		myFriendList = new Dictionary<string, string[]>();
	}	
	public void setMyFriendList(string memID, string[] friendStaus) {
		if (!myFriendList.ContainsKey(memID)) {
			myFriendList.Add (memID, friendStaus);
		}
	}
	public Dictionary<string, string[]> getMyFriendList() {
		return GameStateManager.myFriendList;
	}
	/// <summary>
	/// Uses Add, so repeating an ID before resetFriendInfo throws ArgumentException.
	/// setFriendStatus and setFriendLevel skip duplicates instead.
	/// </summary>
	public void setFriendInfo(string friendID, string[] friendInfo) {
		friendKakaoInfo.Add (friendID, friendInfo);
	}
	public Dictionary<string, string[]> getFriendInfo() {
		return GameStateManager.friendKakaoInfo;
	}
	public void resetFriendInfo() {
		friendKakaoInfo = new Dictionary<string, string[]>();
	}	
	public void setFriendLevel(string friendID, int level) {
		if (!friendLevel.ContainsKey(friendID)) {
			friendLevel.Add (friendID, level);
		}
	}
	public Dictionary<string, int> getFriendLevel() {
		return GameStateManager.friendLevel;
	}
	public void resetFriendLevel() {
		friendLevel = new Dictionary<string, int>();
	}	
	/// <summary>
	/// Works as an upsert: it overwrites an existing ID's value and adds the ID otherwise.
	/// </summary>
	public void setFriendTicketStatus(string friendID, int reqTimeDiff) {
		if (friendTicketStatus.ContainsKey(friendID)) {
			friendTicketStatus[friendID] = reqTimeDiff;
		}
		else {
			friendTicketStatus.Add (friendID, reqTimeDiff);
		}
	}
	public Dictionary<string, int> getFriendTicketStatus() {
		return GameStateManager.friendTicketStatus;
	}
	public void resetFriendTicketStatus() {
		friendTicketStatus = new Dictionary<string, int>();
	}	
	/// <summary>
	/// Add throws on a repeated ID; checkFriendInviteInfo reports whether an ID is already present.
	/// </summary>
	public void setFriendInviteInfo(string friendID, bool isInvited) {
		friendInvite.Add (friendID, isInvited);
	}
	public Dictionary<string, bool> getFriendInviteInfo() {
		return GameStateManager.friendInvite;
	}
	public void resetFriendInviteInfo() {
		friendInvite = new Dictionary<string, bool>();
	}	
	public bool checkFriendInviteInfo(string friendID) {
		return friendInvite.ContainsKey (friendID);
	}


	/// <summary>
	/// A repeated quest_id throws ArgumentException until resetMyQuestRecords or deleteAll clears
	/// the table.
	/// </summary>
	public void setMyQuestRecords(int quest_id, int quest_type){
		questMyRecords.Add (quest_id, quest_type);
	}
	public Dictionary<int, int> getMyQuestRecords(){
		return questMyRecords;
	}
	public void resetMyQuestRecords() {
		questMyRecords.Clear ();
	}
	public void setMyQuestPlanetLMDeco(string LMDECO_ID, int upgrade){
		questMyPlanetLMDeco.Add (LMDECO_ID, upgrade);
	}
	public void resetMyQuestPlanetLMDeco() {
		questMyPlanetLMDeco.Clear ();
	}
	/// <summary>
	/// Assigning through the indexer replaces the upgrade for an existing ID and adds a new entry
	/// otherwise, whereas setMyQuestPlanetLMDeco throws on duplicates.
	/// </summary>
	public void changeMyQuestPlanetLMDeco(string LMDECO_ID, int upgrade){
		questMyPlanetLMDeco [LMDECO_ID] = upgrade;
	}
	public Dictionary<string, int> getMyQuestPlanetLMDeco(){
		return questMyPlanetLMDeco;
	}		

	public void setMyBonusQKeyCount(int value){
		ECRPlayerPrefs.SetInt ("BONUSQKEY_COUNT", value);
	}
	
	public int getMyBonusQKeyCount(){
		int value = ECRPlayerPrefs.GetInt ("BONUSQKEY_COUNT", 0);
		return value;
	}

	public void setGuestMemberID(string value){
		PlayerPrefs.SetString ("GUEST_ID", value);		
	}
	
	public string getGuestMemberID(){
		string value = PlayerPrefs.GetString ("GUEST_ID", "-");
		return value;
	}

	public void setJoyMemberID(string value){
		ECRPlayerPrefs.SetString ("JOY_ID", value);
	}
	
	public string getJoyMemberID(){
		string value = ECRPlayerPrefs.GetString ("JOY_ID", "-");
		return value;
	}

	public void setFBUserID(string value){
		ECRPlayerPrefs.SetString ("FBID", value);
	}
	/// <summary>
	/// Writes "-", the same value getFBUserID returns when no ID was ever stored, so a reset and a
	/// never-set ID read alike.
	/// </summary>
	public void resetFBUserID(){
		ECRPlayerPrefs.SetString ("FBID", "-");
	}
	public string getFBUserID(){
		string value = ECRPlayerPrefs.GetString ("FBID", "-");
		return value;
	}

	public void setFBName(string value){
		PlayerPrefs.SetString ("FB_NAME", value);
	}
	public string getFBName(){
		string value = PlayerPrefs.GetString ("FB_NAME", string.Empty);
		return value;
	}
	

	
	public void setFBProfileImageUrl(string value){
		PlayerPrefs.SetString ("FB_PURL", value);
	}
	public string getFBProfileImageUrl(){
		string value = PlayerPrefs.GetString ("FB_PURL", string.Empty);
		return value;
	}
	
	/// <summary>
	/// Connection state is stored as 100 for connected and -1 for disconnected; an unset key reads
	/// -1.
	/// </summary>
	public void setFBConnected() {
		ECRPlayerPrefs.SetInt ("FB_CONNECT", 100);
	}
	public void setFBDisConnected() {
		ECRPlayerPrefs.SetInt ("FB_CONNECT", -1);
	}
	public int getFBConnected() {
		int value = ECRPlayerPrefs.GetInt ("FB_CONNECT", -1);
		return value;
	}
	
	
	public void setJoyIDTemp(string value){
		joyIDTemp = value;
	}	
	public string getJoyIDTemp(){
		return joyIDTemp;
	}

	
	/// <summary>
	/// Calls getAdHeartCount first, which zeros the stored count on a new day, then stores that
	/// count plus one along with today's date. A count of 3 saved on an earlier day therefore
	/// becomes 0 and then 1.
	/// </summary>
	public void setAdHeartCount(){
		System.DateTime systemDateTime = System.DateTime.Now;
		int today = int.Parse (systemDateTime.ToString ("yyyyMMdd"));
		int cnt = getAdHeartCount ();
		PlayerPrefs.SetInt ("AD_HEART_COUNT", cnt+1);
		PlayerPrefs.SetInt ("AD_HEART_DATE", today);
	}
	/// <summary>
	/// The yyyyMMdd string parsed as an int orders the same way as calendar dates, so a larger
	/// number means a later day. On a new day this getter writes 0 to AD_HEART_COUNT but leaves
	/// AD_HEART_DATE alone; the date only moves forward when setAdHeartCount runs.
	/// </summary>
	public int getAdHeartCount(){
		System.DateTime systemDateTime = System.DateTime.Now;
		int today = int.Parse (systemDateTime.ToString ("yyyyMMdd"));
		int lastDay = PlayerPrefs.GetInt ("AD_HEART_DATE", 20170101);
		if (today > lastDay) {
			PlayerPrefs.SetInt ("AD_HEART_COUNT", 0);		
		}
		int value = PlayerPrefs.GetInt ("AD_HEART_COUNT", 0);
		return value;
	}

	/// <summary>
	/// Follows the same daily-counter steps as setAdHeartCount under the AD_TURN keys. It also
	/// records puzzleLevel in the static adPuzzleLevel, which lasts only for the session and is not
	/// saved.
	/// </summary>
	public void setTurnItemCount(int puzzleLevel){
		System.DateTime systemDateTime = System.DateTime.Now;
		int today = int.Parse (systemDateTime.ToString ("yyyyMMdd"));
		int cnt = getTurnItemCount ();
		PlayerPrefs.SetInt ("AD_TURN_COUNT", cnt+1);
		setAdTurnPuzzleLevel (puzzleLevel);
		PlayerPrefs.SetInt ("AD_TURN_DATE", today);
	}
	/// <summary>
	/// Resets the count on a new day the same way getAdHeartCount does, writing AD_TURN_COUNT as a
	/// side effect of reading.
	/// </summary>
	public int getTurnItemCount(){
		System.DateTime systemDateTime = System.DateTime.Now;
		int today = int.Parse (systemDateTime.ToString ("yyyyMMdd"));
		int lastDay = PlayerPrefs.GetInt ("AD_TURN_DATE", 20170101);
		if (today > lastDay) {
			PlayerPrefs.SetInt ("AD_TURN_COUNT", 0);		
		}
		int value = PlayerPrefs.GetInt ("AD_TURN_COUNT", 0);
		return value;
	}
	public void setAdTurnPuzzleLevel(int puzzleLevel){
		adPuzzleLevel = puzzleLevel;
	}
	public int getAdTurnPuzzleLevel(){
		return adPuzzleLevel;
	}


	/// <summary>
	/// Follows the same daily pattern under the AD_CHIP keys: read with the reset first, then
	/// increment and stamp today's date.
	/// </summary>
	public void setCasinoChipCount(){
		System.DateTime systemDateTime = System.DateTime.Now;
		int today = int.Parse (systemDateTime.ToString ("yyyyMMdd"));
		int cnt = getCasinoChipCount ();
		PlayerPrefs.SetInt ("AD_CHIP_COUNT", cnt+1);
		PlayerPrefs.SetInt ("AD_CHIP_DATE", today);
	}
	public int getCasinoChipCount(){
		System.DateTime systemDateTime = System.DateTime.Now;
		int today = int.Parse (systemDateTime.ToString ("yyyyMMdd"));
		int lastDay = PlayerPrefs.GetInt ("AD_CHIP_DATE", 20170101);
		if (today > lastDay) {
			PlayerPrefs.SetInt ("AD_CHIP_COUNT", 0);		
		}
		int value = PlayerPrefs.GetInt ("AD_CHIP_COUNT", 0);
		return value;
	}
}
