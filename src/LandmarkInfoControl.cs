/*
 * Fills an info panel for a placed object. It reads the object's SnappingObjects data and loads a
 * JSON file from Resources that matches the current language. It then shows either landmark
 * details with an animated visitor gauge or decoration details with an increase rate. Next it
 * reads the upgrade table to show stars, the cost and the puzzle-stage condition, and copies the
 * selection into fields for the button handlers. For landmarks a repeating invoke refreshes the
 * visitor count every 3 seconds until the gauge is full. The handlers forward the stored selection
 * to PlanetGUIControl or LandmarkManager.
 */
using UnityEngine;
using SimpleJSON;

public class LandmarkInfoControl : MonoBehaviour
{
	/// <summary>
	/// Read by updateLMInfoControl and set to null by the close and button handlers. The parameter
	/// of the same name in getLandmarkInfo hides this field, so that method does not assign it.
	/// </summary>
	public GameObject LM_Obj;

	//번역지원
	public UILabel LB_BTNUpgrade;
	public UILabel LB_BTNFinish;
	public UILabel LB_Construction;
	public UILabel LB_UgradeCondition;
	public UILabel LB_PuzzleStage;
	public UILabel LB_TouristRate;
	public UILabel LB_TouristNo;
	public UILabel LB_Reward;

	public UILabel LB_LandmarkName;
	public UILabel LB_DecoName;
	public UILabel LB_CountryName;
	public UILabel LB_LMInfo;
	public UILabel LB_DecoInfo;
	public tk2dSprite UI_Flag;

	public GameObject UI_ArrowLM1;
	public GameObject UI_ArrowLM2;
	public GameObject UI_ArrowDC;

	public GameObject Upgrade_Group;
	public GameObject LMVisitorGauge_Group;
	public GameObject DecoIncrease_Group;

	public UISprite UI_VisitorGauge;//fillAmount
	public UILabel LB_IncreaseDescDCST;
	public UILabel LB_IncreaseRateDCST;
	public UILabel LB_IncreaseRateLM;
	public UILabel LB_VisitRewardCoin;
	public UILabel LB_VisitRewardMileage;
	public UILabel LB_FillCount;

	public GameObject BTN_Upgrade;
	public GameObject BTN_Remove;
	public GameObject BTN_ToBag;

	public GameObject UI_UpgradeStarGroup;
	public GameObject UI_UpgradeStarArrow;
	public GameObject UI_UpgradeCondition;
	public GameObject UI_UpgradeHammer;
	public GameObject HammerSpriteAni;

	public GameObject[] UI_UpgradeStarA;
	public GameObject[] UI_UpgradeStarB;
	public UILabel LB_UpgradeCondition;
	public UILabel LB_UpgradeCash;

	/// <summary>
	/// Snapshot of the selection taken in getLandmarkInfo, so the button handlers can pass it on
	/// after the panel was opened.
	/// </summary>
	int SELECTED_LM_KEY;
	string SELECTED_LM_ID;
	string SELECTED_LM_NAME;
	int SELECTED_GRADE;
	int SELECTED_UPGRADE_STATE;
	int SELECTED_LM_UNIT;
	int UPGRADE_COSTYPE;
	int UPGRADE_COST;
	int UPGRADE_REWARDYPE;
	int UPGRADE_REWARD;
	int RESELL_COST;
	int CURRENT_VISITOR;
	int REWARD_COIN;
	int REWARD_MILEAGE;
	int COMPLETE_CASH;
	/// <summary>
	/// visitCapaity is the capacity raised by increaseRate. visitMileageCapacity keeps the unraised
	/// value and feeds only the mileage reward.
	/// </summary>
	int visitCapaity;
	int visitMileageCapacity;
	int visitTimeDiff;
	int increaseRate;
	int elapsedTime;
	int resetMileageTime;
	/// <summary>
	/// The object last passed to getLandmarkInfo. The handlers pass it on, and completeConstruction
	/// checks its name length.
	/// </summary>
	GameObject LMSelfObj;

	/// <summary>
	/// Sets the fixed captions from Sheet1 once, when the component starts.
	/// </summary>
	void Start()
	{
		//번역지원
		LB_BTNUpgrade.text = Language.Get("INFO_UPGRADE", "Sheet1");
		LB_BTNFinish.text = Language.Get("INFO_FINISH", "Sheet1");
		LB_Construction.text = Language.Get("INFO_CONSTRUCTION", "Sheet1");
		LB_UgradeCondition.text = Language.Get("INFO_UPGRADECONDITION", "Sheet1");
		LB_PuzzleStage.text = Language.Get("INFO_PUZZLESTAGE", "Sheet1");
		LB_TouristRate.text = Language.Get("INFO_TOURISTRATE", "Sheet1");
		LB_TouristNo.text = Language.Get("INFO_TOURISTNO", "Sheet1");
		LB_Reward.text = Language.Get("T_REWARD", "Sheet1");
	}

	/// <summary>
	/// Only a name prefix of LM, ST, DC or SP gets past the branch below. Any other prefix returns
	/// before the upgrade section, so the snapshot fields keep the previous selection.
	/// </summary>
	public void getLandmarkInfo(GameObject LM_Obj)
	{


		LMSelfObj = LM_Obj;
		string LM_ID = LM_Obj.name;
		int LM_GRADE = LM_Obj.GetComponent<SnappingObjects>().LM_Upgrade;
		int LM_UNIT = LM_Obj.GetComponent<SnappingObjects>().unitWidth;
		int LM_KEY = (int)LM_Obj.GetComponent<SnappingObjects>().LM_Key;

		int LM_VISIT_CAPACITY = LM_Obj.GetComponent<SnappingObjects>().LM_VisitCapacity;

		int LM_UPGRADE_STATE = LM_Obj.GetComponent<SnappingObjects>().LM_Upgrade_State;
		// The first two characters choose the branch. A name length of 12 marks an object still
		// under construction. Names shorter than 2 characters make Substring throw.
		string ID_2 = LM_ID.Substring(0,2);
		int ID_LENGTH = LM_ID.Length;





		TextAsset infoFile = null;

		// Maps language index 0–4 to a file suffix. Any other index falls back to EN.
		string lang = "EN";
		if(GameStateManager.instance.getLang() == 0)
		{
			lang = "EN";
		}
		else if(GameStateManager.instance.getLang() == 1)
		{
			lang = "KO";
		}
		else if(GameStateManager.instance.getLang() == 2)
		{
			lang = "ZS";
		}
		else if(GameStateManager.instance.getLang() == 3)
		{
			lang = "ZT";
		}
		else if(GameStateManager.instance.getLang() == 4)
		{
			lang = "JA";
		}	
		else
		{
			lang = "EN";
		}	
		
		//공통 아이템
		if(ID_2 == "LM")
		{
			infoFile = (TextAsset)Resources.Load("LandmarkInfo/landmarkInfo001_" + lang, typeof(TextAsset));
			
			JSONNode landmarkInfoJSON = JSONNode.Parse(infoFile.text);

			
			LB_LandmarkName.gameObject.SetActive (true);
			LB_CountryName.gameObject.SetActive (true);
			LB_LMInfo.gameObject.SetActive(true);
			UI_Flag.gameObject.SetActive(true);
			
			UI_ArrowLM1.gameObject.SetActive (true);
			UI_ArrowLM2.gameObject.SetActive (true);
			UI_ArrowDC.gameObject.SetActive (false);
			
			LB_DecoName.gameObject.SetActive (false);
			LB_DecoInfo.gameObject.SetActive (false);
			
			// The JSON key is the first nine characters of the name, so a 12-character
			// construction name finds the same entry as the finished object. Entry fields: 0 name,
			// 1 and 2 joined by a space for the country line, 3 flag sprite, 4 description.
			LM_ID = LM_ID.Substring(0,9);
			
			LB_LandmarkName.text = landmarkInfoJSON[LM_ID][0];
			LB_CountryName.text = landmarkInfoJSON[LM_ID][1] + " " + landmarkInfoJSON[LM_ID][2];
			LB_LMInfo.text = landmarkInfoJSON[LM_ID][4];
			string LM_FLAG = landmarkInfoJSON[LM_ID][3];
			
			UI_Flag.SetSprite(LM_FLAG);
			
			//조각으로 수집할 수 있는 마일리지 관련
			LMVisitorGauge_Group.SetActive (true);
			DecoIncrease_Group.SetActive (false);

			int rewardIncrease = 0;
			float rewardIncreaseRate = 1;
			float increaseRateForTotal = 1;
			// The visitor count comes from the planet clock, not from a stored counter, so it can
			// be recomputed at any time.
			elapsedTime = (int)LandmarkManager.instance.timeSincePlanetStart;

			
			increaseRate = LM_Obj.GetComponent<SnappingObjects>().LM_IncreaseRate;
			
			
			visitCapaity = LM_Obj.GetComponent<SnappingObjects>().LM_VisitCapacity;
			visitMileageCapacity =LM_Obj.GetComponent<SnappingObjects>().LM_VisitCapacity;
			visitTimeDiff = LM_Obj.GetComponent<SnappingObjects>().LM_VisitTimeDiff;
			resetMileageTime = LM_Obj.GetComponent<SnappingObjects>().LM_ResetMileageTime;
			//질의 승급에 따른 연산
			if (LM_GRADE >= 1) {
				rewardIncreaseRate = 1.2f;
				rewardIncrease = (10 * 2);
			}
			if (increaseRate > 0) {
				// Integer math: capacity 50 at rate 30 gives 50 + 1500/100 = 65.
				visitCapaity = visitCapaity + ((visitCapaity * increaseRate) / 100);
				increaseRateForTotal = 1 + (increaseRate / 100f);
			}
			// One visitor per 360 time units since the last mileage reset, using integer division
			// and capped at capacity. Example: diff 0, elapsed 7200, reset 0 gives 20 visitors.
			CURRENT_VISITOR = (visitTimeDiff + elapsedTime - LM_Obj.GetComponent<SnappingObjects>().LM_ResetMileageTime) / 360;
			if (CURRENT_VISITOR > visitCapaity) {
				//최대 방문자수를 넘어선 상태에서 마일리지를 요청했은 경우
				CURRENT_VISITOR = visitCapaity;
				
			}
			
			LB_FillCount.text = CURRENT_VISITOR + "/" + visitCapaity; 
			
			LB_IncreaseRateLM.text = increaseRate + "%";
			// Example: raised capacity 65 at grade 1 gives coin (int)(65*1.2) = 78. Unraised
			// capacity 50 gives mileage (50+20)/10 = 7.
			LB_VisitRewardCoin.text = ((int)(visitCapaity * rewardIncreaseRate)).ToString ();
			LB_VisitRewardMileage.text = ((visitMileageCapacity + rewardIncrease) / 10).ToString ();
			REWARD_COIN = (int)(visitCapaity * rewardIncreaseRate);
			REWARD_MILEAGE = (visitMileageCapacity + rewardIncrease) / 10;
			// Float division, so a capacity of 0 with 0 visitors yields NaN rather than throwing.
			float gaugeAmount = (float)CURRENT_VISITOR / (float)visitCapaity;
			
			
			//촛점이 맞춰진 LM이라면 마일리지 정보가 바뀌는 3초만다 LM정보도 갱신해준다.
			gaugeFill (gaugeAmount);
			// Runs at once and then every 3 seconds. Each call adds another repeat, and
			// CancelInvoke by this name stops all of them.
			InvokeRepeating ("updateLMInfoControl", 0f, 3f);
			
			
		}
		//데코레이션 아이템
		else if(ID_2 == "ST" || ID_2 == "DC" || ID_2 == "SP")
		{
			
			// Decoration entries hold 0 name and 1 description.
			infoFile = (TextAsset)Resources.Load("LandmarkInfo/decoInfo001_" + lang, typeof(TextAsset));
			JSONNode landmarkInfoJSON = JSONNode.Parse(infoFile.text);


			LB_LandmarkName.gameObject.SetActive (false);
			LB_CountryName.gameObject.SetActive (false);
			LB_LMInfo.gameObject.SetActive(false);
			UI_Flag.gameObject.SetActive(false);
			
			UI_ArrowLM1.gameObject.SetActive (false);
			UI_ArrowLM2.gameObject.SetActive (false);
			UI_ArrowDC.gameObject.SetActive (true);
			
			LB_DecoName.gameObject.SetActive (true);
			LB_DecoInfo.gameObject.SetActive (true);
			
			LM_ID = LM_ID.Substring(0,9);
			LB_DecoName.text = landmarkInfoJSON[LM_ID][0];
			LB_DecoInfo.text = landmarkInfoJSON[LM_ID][1];
			
			LMVisitorGauge_Group.SetActive (false);
			DecoIncrease_Group.SetActive (true);
			
			// For decorations LM_VisitCapacity is shown as a percentage and is also put in place
			// of {x} in the description.
			LB_IncreaseRateDCST.text = LM_VISIT_CAPACITY + "%";
			LB_IncreaseDescDCST.text = Language.Get("PLANET_INCREASE_RATE", "Sheet1").Replace("{x}",LM_VISIT_CAPACITY.ToString());
			
			
		}

		else
		{
			return;
		}

		//건설중단에 대한 예외처리
		if(ID_LENGTH == 12)
		{
			// Under construction the action buttons and both info groups are hidden, and only the
			// hammer completion UI is shown.
			BTN_Upgrade.SetActive(false);
			BTN_Remove.SetActive(false);
			BTN_ToBag.SetActive(false);
			//방문자정보 항목을 사라지게 한다.
			LMVisitorGauge_Group.SetActive (false);
			DecoIncrease_Group.SetActive (false);
			UI_UpgradeHammer.SetActive(true);

			int remainSeconds = LM_Obj.GetComponent<ConstructionManager>().remainedTime;
			// Completion cost is whole hours with a floor of 1: 1800 s and 5400 s both cost 1,
			// 7300 s costs 2. COMPLETE_CASH feeds completeConstruction.
			int remainHours = (remainSeconds / 3600)<1 ? 1 : (remainSeconds / 3600);
			
			COMPLETE_CASH = remainHours;
			LB_UpgradeCash.text = remainHours.ToString();

			// Stops any running tween and resets the angle first, so reopening the panel restarts
			// one clean rocking loop.
			iTween.Stop(HammerSpriteAni);
			HammerSpriteAni.transform.eulerAngles = new Vector3(0f,0f,-30f);
			iTween.RotateBy(HammerSpriteAni, iTween.Hash("z", 0.25f , "time", 0.8f,"delay",0.4f,"easetype",iTween.EaseType.easeOutBounce,"looptype",iTween.LoopType.loop));
		}
		else
		{

			UI_UpgradeHammer.SetActive(false);
			BTN_Remove.SetActive(true);
			BTN_ToBag.SetActive(true);
		}


		//다음 랜드마크를 언락하기 위한 업그레이드 정보 및 조건을 찾는다.

		TextAsset upgradeConditionFile = (TextAsset)Resources.Load("GameInfo/LandmarkDecoInfo", typeof(TextAsset));
		TextAsset landmarkNameFile = (TextAsset)Resources.Load("GameInfo/LandmarkDecoName", typeof(TextAsset));
		JSONNode landmarkNameJSON = JSONNode.Parse(landmarkNameFile.text);

		// Column of LandmarkDecoName per language: KO 0, EN 1, JA 2, ZS 3, ZT 4, otherwise 1.
		int showIndex = 1;
		if(GameStateManager.instance.getLang() == 0)
		{
			showIndex = 1;
		}
		else if(GameStateManager.instance.getLang() == 1)
		{
			showIndex = 0;
		}
		else if(GameStateManager.instance.getLang() == 2)
		{
			showIndex = 3;
		}
		else if(GameStateManager.instance.getLang() == 3)
		{
			showIndex = 4;
		}
		else if(GameStateManager.instance.getLang() == 4)
		{
			showIndex = 2;
		}	
		else
		{
			showIndex = 1;
		}	

		// LM_ID here is already the nine-character key from either branch above.
		SELECTED_LM_NAME = landmarkNameJSON[LM_ID][showIndex].Value;

		JSONNode landmarkDecoInfoJSON = JSONNode.Parse(upgradeConditionFile.text);
		JSONNode playerLandmarkDataJSON = JSONNode.Parse(GameStateManager.instance.getLandmarkData());

		// Index 5 lists one entry per available upgrade, so its count is the highest grade. Index
		// 6 holds the resale cost for each grade.
		int maxUpgradeLevel = landmarkDecoInfoJSON[LM_ID][5].Count;
		
		//버튼으로 인해 정보가 변경 될수 있으므로 미리 저장해 둔다.
		SELECTED_LM_KEY = LM_KEY;
		SELECTED_LM_ID = LM_ID;
		RESELL_COST = landmarkDecoInfoJSON[LM_ID][6][LM_GRADE].AsInt;
		SELECTED_LM_UNIT = LM_UNIT;
		SELECTED_GRADE = LM_GRADE;
		SELECTED_UPGRADE_STATE = LM_UPGRADE_STATE;

		// No upgrades available: one outline star, no condition and no upgrade button.
		if (maxUpgradeLevel == 0) {
			Upgrade_Group.SetActive (true);
			UI_UpgradeCondition.SetActive (false);
			UI_UpgradeStarB [0].SetActive (true);
			UI_UpgradeStarB [1].SetActive (false);
			UI_UpgradeStarB [2].SetActive (false);
			
			BTN_Upgrade.SetActive (false);
		}
		//업그레이드가 가능한 경우 = 배열의 길이를 통해 알수 있다.
		else {
			Upgrade_Group.SetActive (true);
			UI_UpgradeStarB [0].SetActive (true);
			UI_UpgradeStarB [1].SetActive (true);
			// Outline stars and group position are set only for 1 or 2 upgrade levels. The
			// filled-star loop needs UI_UpgradeStarA to have maxUpgradeLevel+1 elements.
			if (maxUpgradeLevel == 1) {
				UI_UpgradeStarGroup.transform.localPosition = new Vector3 (-28, -1.5f, 0);
				UI_UpgradeStarB [2].SetActive (false);
			} else if (maxUpgradeLevel == 2) {
				UI_UpgradeStarGroup.transform.localPosition = new Vector3 (-43, -1.5f, 0);
				UI_UpgradeStarB [2].SetActive (true);
			}
			//레벨에 맞는 업그레이드 스타뷰를 보여주기
			for (int i=0; i<=maxUpgradeLevel; i++) {
				// Stars up to the current grade are filled. Example: grade 1 of max 2 shows
				// StarA[0] and [1] and hides [2].
				if (i <= LM_GRADE) {
					UI_UpgradeStarA [i].SetActive (true);
				} else {
					UI_UpgradeStarA [i].SetActive (false);
				}
			}

			if (maxUpgradeLevel == LM_GRADE) {
				//최대 업그레이드 레벨에 다다른 경우
				UI_UpgradeCondition.SetActive (false);
				BTN_Upgrade.SetActive (false);
				UI_UpgradeStarGroup.transform.localPosition = new Vector3 (-38, -1.5f, 0);

			} else {
				// Entry [5][grade] holds [0] the required puzzle stage, [2] the cost type and
				// amount, and [3] the reward type and amount for the next grade.
				UPGRADE_COSTYPE = landmarkDecoInfoJSON [LM_ID] [5] [LM_GRADE] [2] [0].AsInt;
				UPGRADE_COST = landmarkDecoInfoJSON [LM_ID] [5] [LM_GRADE] [2] [1].AsInt;
				UPGRADE_REWARDYPE = landmarkDecoInfoJSON [LM_ID] [5] [LM_GRADE] [3] [0].AsInt;
				UPGRADE_REWARD = landmarkDecoInfoJSON [LM_ID] [5] [LM_GRADE] [3] [1].AsInt;

				// Locked while required stage minus 1 is at least the player's puzzle level.
				// Example: required 10 at level 9 gives 9 >= 9, so it is locked and shows 9. At
				// level 10 the button appears. Grades above 1 leave the condition and button
				// unchanged.
				if (LM_GRADE == 0) {
					//조건이 맞는가? 즉 picnic에서 현재까지 진행한 퍼즐 단계수가 더 큰가?
					if (landmarkDecoInfoJSON [LM_ID] [5] [0] [0].AsInt - 1
						>= GameStateManager.instance.getMyPuzzleLevel ()) {
						//조건에 도달하지 못했기 때문에 잠긴 모습의 화살표와 퍼즐 단계를 보여준다. 
						UI_UpgradeCondition.SetActive (true);
						UI_UpgradeCondition.transform.localPosition = new Vector3 (45, 0, 0);
						LB_UpgradeCondition.text = (landmarkDecoInfoJSON [LM_ID] [5] [0] [0].AsInt - 1).ToString ();
						BTN_Upgrade.SetActive (false);
					} else {
						//조건에 도달 하였기 때문에 구매버튼
						UI_UpgradeCondition.SetActive (false);
						BTN_Upgrade.SetActive (true);
					}
				} else if (LM_GRADE == 1) {
					if (LM_GRADE < 2 && landmarkDecoInfoJSON [LM_ID] [5] [LM_GRADE] [0].AsInt - 1
						>= GameStateManager.instance.getMyPuzzleLevel ()) {
						//조건에 도달하지 못했기 때문에 잠긴 모습의 화살표와 퍼즐 단계를 보여준다. 
						UI_UpgradeCondition.SetActive (true);
						UI_UpgradeCondition.transform.localPosition = new Vector3 (55, 0, 0);
						LB_UpgradeCondition.text = (landmarkDecoInfoJSON [LM_ID] [5] [LM_GRADE] [0].AsInt - 1).ToString ();
						BTN_Upgrade.SetActive (false);
					} else {
						//조건에 도달 하였기 때문에 구매버튼
						UI_UpgradeCondition.SetActive (false);
						BTN_Upgrade.SetActive (true);
					}
				}
			}
		}
		
		// Runs after the upgrade section, which may have enabled the button and condition, so
		// construction always hides them.
		if(ID_LENGTH == 12)
		{
			BTN_Upgrade.SetActive(false);
			UI_UpgradeCondition.SetActive (false);
		}
	}
	
	//촛점된 랜드마크의 마일리지 정보와 연동시킨다.
	void updateLMInfoControl()
	{
		// Checks the field, not the object given to getLandmarkInfo. The recompute below still
		// runs on this tick after cancelling.
		if (LM_Obj == null) {
			CancelInvoke ("updateLMInfoControl");
		}
		elapsedTime = (int)LandmarkManager.instance.timeSincePlanetStart; 	
		
		// Same formula as in getLandmarkInfo, using the values cached there.
		CURRENT_VISITOR = (visitTimeDiff + elapsedTime - resetMileageTime) / 360;
		if (CURRENT_VISITOR > visitCapaity) {
			//최대 방문자수를 넘어선 상태에서 마일리지를 요청했은 경우
			CURRENT_VISITOR = visitCapaity;
			
		}
		
		LB_FillCount.text = CURRENT_VISITOR + "/" + visitCapaity;
		float gaugeAmount = (float)CURRENT_VISITOR / (float)visitCapaity;
		UI_VisitorGauge.fillAmount = gaugeAmount;
		
		//최대 방문자수에 도달 했을 경우 마일리지 버튼이 유저 터치할 수 있도록 표시
		//건설중일때는 마일리지 갱신 중단
		if (LM_Obj != null && CURRENT_VISITOR == visitCapaity && SELECTED_UPGRADE_STATE == 0) {
			LandmarkManager.instance.getMileageInfoAndShowButton (SELECTED_LM_KEY, visitCapaity, visitTimeDiff, REWARD_COIN, REWARD_MILEAGE, LM_Obj);
			CancelInvoke ("updateLMInfoControl");
		}
	}
	
	/// <summary>
	/// Resets the gauge and tweens it from 0 to the target over 0.8 s after a 0.1 s delay. iTween
	/// calls setFillAmount by name on each update.
	/// </summary>
	void gaugeFill(float fillAmount)
	{
		UI_VisitorGauge.fillAmount = 0;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", fillAmount, "time", 0.8f , "easetype", iTween.EaseType.easeOutCirc, "onupdate", "setFillAmount", "delay", 0.1f));
	}
	
	void setFillAmount(float fillAmount)
	{
		UI_VisitorGauge.fillAmount = fillAmount;
	}
	
	//정보 창 닫기
	public void CloseLandmarkInfoBTN()
	{
		
		SoundManager.instance.playCommonSound(0);
		CloseLandmarkInfo ();
	}

	/// <summary>
	/// Hides every planet info panel and the modal, not just this one, and restores the main map,
	/// puzzle and mileage buttons.
	/// </summary>
	public void CloseLandmarkInfo()
	{
		UI_VisitorGauge.fillAmount = 0;
		
		LM_Obj = null;
		PlanetGUIControl.instance.LandmarkInfo.SetActive(false);
		PlanetGUIControl.instance.TourAgencyInfo.SetActive(false);
		PlanetGUIControl.instance.CasinoInfo.SetActive(false);
		PlanetGUIControl.instance.PlanetStatInfo.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);

		PlanetGUIControl.instance.BTN_MainMap.SetActive(true);
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);
		PlanetGUIControl.instance.BTN_Mileage.SetActive(true);	
	}
	
	/// <summary>
	/// Each alarm handler plays the click sound, clears the field and forwards the snapshot, not
	/// the live object values.
	/// </summary>
	public void showUpgradeAlarm()
	{
		SoundManager.instance.playCommonSound(0);
		
		LM_Obj = null;
		PlanetGUIControl.instance.showUpgradeAlarm(SELECTED_LM_ID,SELECTED_LM_NAME,UPGRADE_COSTYPE,UPGRADE_COST,UPGRADE_REWARDYPE,UPGRADE_REWARD,SELECTED_LM_UNIT,SELECTED_GRADE,SELECTED_LM_KEY);
	
	}
	
	public void showToBagAlarm()
	{
		SoundManager.instance.playCommonSound(0);
		
		LM_Obj = null;
		PlanetGUIControl.instance.showToBagAlarm( SELECTED_LM_ID,SELECTED_LM_NAME,SELECTED_GRADE, LMSelfObj);
	}
	
	public void showResellAlarm()
	{
		SoundManager.instance.playCommonSound(0);
		
		LM_Obj = null;
		PlanetGUIControl.instance.showResellAlarm(SELECTED_LM_ID,SELECTED_LM_NAME,RESELL_COST, LMSelfObj);
	}
	
	public void completeConstruction()
	{
		// Sends completion only if the selected object's name still has construction length;
		// otherwise the panel just closes.
		if(LMSelfObj.name.Length == 12)
		{
		SoundManager.instance.playCommonSound(0);
		LM_Obj = null;
		//서버에 전달을 시키기 위한 액션
		LandmarkManager.instance.completeConstruction(SELECTED_LM_ID,SELECTED_GRADE,SELECTED_LM_KEY,COMPLETE_CASH,LMSelfObj);
		}
		else
		{
			CloseLandmarkInfo();
		}
	}
}
