/*
 * Builds and manages the landmark objects placed on a polar grid around a planet, which is either
 * the player's own planet or a visited friend's, as chosen by isMyPlanet. Awake publishes the
 * singleton and shows the loading modal. Start, on the own planet, places four built-in objects
 * and starts a once-a-second elapsed-time counter. assignLandmark then turns server JSON into
 * objects under LandmarkContainer, counts landmarks and decorations, records bag entries, attaches
 * upgrade or friend-help buttons and picks the starting planet angle before the modal fades. Later
 * calls place single objects, find free sectors, swap buildings after upgrades and play mileage,
 * saving and resell effects, all sharing LandmarkContainer, PolarGrid and the upgrade table
 * NodeUpgradeInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using Holoville.HOTween;

public class LandmarkManager : MonoBehaviour{

	/// <summary>
	/// Set in Awake; other scripts and this class's own methods (assignSingleLandmark reads
	/// instance.timeSincePlanetStart) reach the manager through it.
	/// </summary>
	public static LandmarkManager instance;
	
	/// <summary>
	/// IDs of displayed entries whose ID starts with "LM"; cleared and refilled by each
	/// assignLandmark call.
	/// </summary>
	internal List<string> landmarkObjectList = new List<string>();
	/// <summary>
	/// Each entry is {autokey, id, grade}, all as strings; removeBagObjectList matches on element 0
	/// compared as a string.
	/// </summary>
	internal List<string[]> bagObjectList = new List<string[]>();
	/// <summary>
	/// Every friend-help button made by ShowFriendHelpButton, kept so destoryAllFriendHelpObject
	/// can remove them together.
	/// </summary>
	internal List<GameObject> landmarkHelpObject = new List<GameObject>();
	/// <summary>
	/// Chooses the own-planet or friend-planet path in Awake, Start, assignDefaultObjects,
	/// assignLandmark and getUpgradeInfoAndShowButton.
	/// </summary>
	public bool isMyPlanet;
	
	//Polar Grid
	public GameObject PolarGrid;
	
	//Landmark
	public GameObject LandmarkContainer;
	public GameObject LoadingModal;
	public GameObject UI_Loading;
	public GameObject UI_Saving;
	public GameObject UI_ModalBG;
	public GameObject BTN_Upgrade;
	public GameObject BTN_Mileage;
	public GameObject BTN_Help;
	/// <summary>
	/// Overwritten by assignDefaultObjects with the last built-in object, the one placed at
	/// planetSector + 0.5.
	/// </summary>
	public GameObject LimitPostObject;
	public GameObject MileageCoinEffect;
	public GameObject MileageAmountText;
	public GameObject LandmarkShowupEffect1;
	public GameObject LandmarkShowupEffect2;
	
	/// <summary>
	/// Highest lm_position among displayed entries, later used as the starting planet angle;
	/// replaced by mySectorNewDeploy when a newly deployed key is pending.
	/// </summary>
	public float mySectorMax = 1.0f;
	/// <summary>
	/// Position of the entry whose autokey equals GameStateManager's new landmark key.
	/// </summary>
	private float mySectorNewDeploy = 1.0f;
	
	/// <summary>
	/// Parsed LandmarkDecoInfo table; getUpgradeInfoAndShowButton reads it, so assignLandmark or
	/// switchBuildingByID has to load it before any upgrade button is built.
	/// </summary>
	private JSONNode NodeUpgradeInfo;
	
	/// <summary>
	/// Holds only the latest upgrade button; each button is also stored on its object's
	/// SnappingObjects.upgradeBTN.
	/// </summary>
	private GameObject btnUpgradeObject;
	
	/// <summary>
	/// Realtime clock value captured in Start; timeSincePlanetStart is the difference from it.
	/// </summary>
	private float timeStart = 0;
	internal float timeSincePlanetStart = 0;
	
	/// <summary>
	/// Own planet: set in Start; friend planet: set in assignDefaultObjects. Decides where the
	/// limit post goes.
	/// </summary>
	private int planetSector = 0;
	
	/// <summary>
	/// When true, assignLandmark creates no friend-help buttons.
	/// </summary>
	internal bool fromLoadingHelpCheck = false;
	internal bool deployCloseEditTile = false;
	/// <summary>
	/// True from showSavingModal until hideSavingModal begins its fade.
	/// </summary>
	internal bool isLMPositionSaving = false;
	
	//Awake
	void Awake(){
	
		// Assigned first so the coroutine below and other scripts' Start methods can already use
		// the singleton.
		instance = this;
		
		// Stays up until hideLoadingModal fades it out.
		LoadingModal.SetActive(true);
		
		//Planet or Friend Planet (friend info data)
		if(!isMyPlanet)
		{
			// Only the friend path requests the visited friend's member data here.
			StartCoroutine(ServerDataManager.instance.getFriendMemberInfoData(GameStateManager.instance.getVisitFriendInfo(0)));
		}
		
	}
	
	// Use this for initialization
	void Start () {
	
		//My Planet
		if(isMyPlanet){
			
			// Read before assignDefaultObjects because the limit post position depends on it.
			planetSector = GameStateManager.instance.getMyPlanetSector();
			
			//member gem reset
			StartCoroutine(ServerDataManager.instance.getMemberGemReset());
			
			//mileage
			if(GameStateManager.instance.getMileageAssign() == 0){
				
				StartCoroutine(ServerDataManager.instance.getMemberMileage());
				
			}else{
			
				PlanetGUIControl.instance.setMileageGauge(0);
				
			}
			
			//Default Object
			assignDefaultObjects();
			
		}
		
		// The counter restarts at each Start; InvokeRepeating with delay 0 and rate 1 updates it
		// once per second, so it can trail real time by up to a second.
		timeSincePlanetStart = 0;
		timeStart = Time.realtimeSinceStartup;
		InvokeRepeating("setElapsedTime", 0, 1);
	}
	
	/// <summary>
	/// Seconds since Start, read by the mileage check and stored as LM_ResetMileageTime for newly
	/// placed objects.
	/// </summary>
	private void setElapsedTime(){
		timeSincePlanetStart = Time.realtimeSinceStartup - timeStart;
	}
	
	//Assign Default Objects
	public void assignDefaultObjects(){
	
		//get planet sector info
		if(!isMyPlanet){
		
			planetSector = GameStateManager.instance.getFriendMemberInfo((int)GameStateManager.MEMBER_INFO.MEMBER_SECTOR);
			
		}
	
		
		// Four built-in objects; entries 1 and 2 use the same prefab ID at different positions.
		GameObject[] landmarkObject_default = new GameObject[4];
		
		string[] landmarkObject_default_id = new string[4];
		landmarkObject_default_id[0] = "CM_001_01";
		landmarkObject_default_id[1] = "CM_001_02";
		landmarkObject_default_id[2] = "CM_001_02";
		landmarkObject_default_id[3] = "CM_001_03";
		
		// Sector coordinates passed to AlignSectorTransform: three fixed values plus the limit
		// post half a sector past the planet size, e.g. sector 40 gives 40.5.
		float[] landmarkObject_default_position = new float[4];
		landmarkObject_default_position[0] = (float) 208.5;
		landmarkObject_default_position[1] = (float) 206;
		landmarkObject_default_position[2] = (float) 204;
		landmarkObject_default_position[3] = (float) planetSector+0.5f;
		
		for(int i=0;i<landmarkObject_default.Length;i++){

			// Each object is named after its ID, so checkEmptySector can skip these built-ins by
			// their "CM_001" prefix.
			landmarkObject_default[i] = (GameObject)Instantiate(Resources.Load("LandmarkObject/BuiltInObject/"+landmarkObject_default_id[i],typeof(GameObject)));
			landmarkObject_default[i].name = landmarkObject_default_id[i];
			landmarkObject_default[i].transform.rotation = Quaternion.identity;	
			landmarkObject_default[i].transform.parent = LandmarkContainer.transform;
			
			SnappingObjects snapping = landmarkObject_default[i].GetComponent<SnappingObjects>();
			
			GFPolarGrid grid = PolarGrid.GetComponent("GFPolarGrid") as GFPolarGrid;
			snapping.grid = grid;
			grid.AlignSectorTransform(landmarkObject_default[i].transform, landmarkObject_default_position[i]);
			
			// The last built-in becomes LimitPostObject.
			if(i == landmarkObject_default.Length-1)
				LimitPostObject = landmarkObject_default[i];
		
		}
	
	}

	// Assign Landmark
	public void assignLandmark(string JSONData){
	
		//parsing data			
		JSONNode myPlanetJson = JSONNode.Parse(JSONData);
		
		// The upgrade table is reloaded on every call and stored before the loop, where buttons
		// read it.
		TextAsset txti = (TextAsset) Resources.Load("GameInfo/LandmarkDecoInfo",typeof(TextAsset));
		NodeUpgradeInfo = JSONNode.Parse(txti.text);
		
		// Sized to all entries; bag entries leave their slot null, so array indices match JSON
		// indices.
		GameObject[] landmarkObject = new GameObject[myPlanetJson["member_landmark_data"].Count];
		
		string myTempLandmarnkID = string.Empty;
		int myTempLandmarkIndex = 0;
		int myLandmarkCount = 0;
		int myDecoCount = 0;
		
		// Positions of the CM_002_01 and CM_002_02 entries, used to aim the camera when the travel
		// agency or casino flag is set.
		float visitRewardPosition = 0;
		float edenCarPosition = 0;
		
		landmarkObjectList.Clear();
		
		for(int i=0;i<myPlanetJson["member_landmark_data"].Count;i++){
	
			string LM_ID = myPlanetJson["member_landmark_data"][i]["lm_id"].Value;
			
			int LM_Upgrade = myPlanetJson["member_landmark_data"][i]["lm_upgrade"].AsInt;
			
			// Captured whether or not the entry is in the bag.
			if(LM_ID == "CM_002_01"){
				visitRewardPosition = myPlanetJson["member_landmark_data"][i]["lm_position"].AsFloat;
			}else if(LM_ID == "CM_002_02"){
				edenCarPosition = myPlanetJson["member_landmark_data"][i]["lm_position"].AsFloat;
			}
			
			//bag
			if(myPlanetJson["member_landmark_data"][i]["disp_stat"].AsInt != 0){
				
				string[] tempBagObject = { myPlanetJson["member_landmark_data"][i]["lm_autokey"].Value, LM_ID, LM_Upgrade.ToString() };
				bagObjectList.Add (tempBagObject);
				
				// Prefix "LM" counts as a landmark; "ST", "DC" and "SP" count as decorations; any
				// other prefix counts toward neither.
				if(LM_ID.Substring(0,2) == "LM"){
				
					myLandmarkCount++;
					
				}else if(LM_ID.Substring(0,2) == "ST" || LM_ID.Substring(0,2) == "DC" || LM_ID.Substring(0,2) == "SP"){
				
					myDecoCount++;
					
				}
				
			}else{
				//landmark list
				if(myPlanetJson["member_landmark_data"][i]["disp_stat"].AsInt == 0 && LM_ID.Substring(0,2) == "LM"){
					
					landmarkObjectList.Add(LM_ID);
					
				}
			
				int UP_Stat = myPlanetJson["member_landmark_data"][i]["upg_stat"].AsInt;		//Upgrade ! 0 or 1
				int UP_Duration = myPlanetJson["member_landmark_data"][i]["upg_dura"].AsInt;
				int Time_Diff = myPlanetJson["member_landmark_data"][i]["time_diff"].AsInt;
				int LM_Unit = myPlanetJson["member_landmark_data"][i]["lm_unit"].AsInt;
				
				int LM_VisitCapacity = myPlanetJson["member_landmark_data"][i]["visit_cap"].AsInt;
				int LM_VisitTimeDiff = myPlanetJson["member_landmark_data"][i]["time_diff_visit"].AsInt;
				
				//upgrate level
				string upgradeText;
				// Grade 0, 1 and 2 map to suffix A, B and C; any other grade falls back to A, e.g.
				// grade 5 gives "A".
				if(LM_Upgrade == 0){
					upgradeText = "A";
				}else if(LM_Upgrade == 1){
					upgradeText = "B";
				}else if(LM_Upgrade == 2){
					upgradeText = "C";
				}else{
					upgradeText = "A"; //default
				}
				
				// Under construction: a CM_003 placeholder sized by the unit clamped to 1..3 is
				// used (unit 0 gives CM_003_01A, unit 4 gives CM_003_03A), named ID + "_UP".
				if(UP_Stat == 1){ //upgrade

					GameStateManager.instance.setLandmarkDataAssignMode(0);

					landmarkObject[i] = (GameObject)Instantiate(Resources.Load("LandmarkObject/CM_003_0"+Mathf.Clamp(LM_Unit,1,3).ToString()+"A",typeof(GameObject)));	
					landmarkObject[i].name = (string)myPlanetJson["member_landmark_data"][i]["lm_id"]+"_UP";
					landmarkObject[i].GetComponent<SnappingObjects>().LM_Upgrade_State = UP_Stat;
					landmarkObject[i].GetComponent<ConstructionManager>().BuildingID = (string)myPlanetJson["member_landmark_data"][i]["lm_id"];
					landmarkObject[i].GetComponent<ConstructionManager>().Grade = LM_Upgrade;
					// Remaining time is the full duration minus time already elapsed, e.g.
					// upg_dura 600 and time_diff 150 leave 450.
					landmarkObject[i].GetComponent<ConstructionManager>().Duration = UP_Duration - Time_Diff;
					landmarkObject[i].GetComponent<ConstructionManager>().DurationOrigin = UP_Duration;
					
				}else{
				
					string buildingName = (string)myPlanetJson["member_landmark_data"][i]["lm_id"]+upgradeText;
					
					// When no prefab exists for ID + grade, a CM_004 placeholder sized by the
					// clamped unit is used, but the object still gets the ID + grade name.
					if(Resources.Load("LandmarkObject/"+buildingName,typeof(GameObject)) == null){
						
						landmarkObject[i] = (GameObject)Instantiate(Resources.Load("LandmarkObject/CM_004_0"+Mathf.Clamp(LM_Unit,1,3).ToString()+"A",typeof(GameObject)));	
						
					}else{
						
						landmarkObject[i] = (GameObject)Instantiate(Resources.Load("LandmarkObject/"+buildingName,typeof(GameObject)));	
						
					}
					
					landmarkObject[i].name = (string)myPlanetJson["member_landmark_data"][i]["lm_id"]+upgradeText;
					landmarkObject[i].GetComponent<SnappingObjects>().LM_Upgrade_State = UP_Stat;
					
				
					// Own planet may get an upgrade button; a friend's "LM" entries get help
					// buttons while friendHelpCount stays below 3.
					if(isMyPlanet){
					
						getUpgradeInfoAndShowButton(LM_ID, LM_Upgrade, myPlanetJson["member_landmark_data"][i]["lm_unit"].AsInt, myPlanetJson["member_landmark_data"][i]["lm_autokey"].AsInt, landmarkObject[i]);
						
					}else{
						
						if(LM_ID.Substring(0,2) == "LM" && PlanetGUIControl.instance.friendHelpCount < 3 && !fromLoadingHelpCheck){
							ShowFriendHelpButton(myPlanetJson["member_landmark_data"][i]["lm_autokey"].AsInt, landmarkObject[i]);
						}
						
					}
					
				}

				landmarkObject[i].transform.rotation = Quaternion.identity;	
				landmarkObject[i].transform.parent = LandmarkContainer.transform;
				
				// Key, grade, visit capacity and visit time diff are copied onto SnappingObjects,
				// where the mileage and upgrade logic reads them.
				SnappingObjects snapping = landmarkObject[i].GetComponent<SnappingObjects>();
				
				GFPolarGrid grid = PolarGrid.GetComponent("GFPolarGrid") as GFPolarGrid;
				snapping.grid = grid;
				snapping.LM_Key = myPlanetJson["member_landmark_data"][i]["lm_autokey"].AsInt;
				snapping.LM_Upgrade = LM_Upgrade;
				snapping.LM_VisitCapacity = LM_VisitCapacity;
				snapping.LM_VisitTimeDiff = LM_VisitTimeDiff;


				grid.AlignSectorTransform(landmarkObject[i].transform, myPlanetJson["member_landmark_data"][i]["lm_position"].AsFloat);
				
				
				// Entry 0, when displayed, sets the value outright; later entries raise it only
				// when larger, e.g. positions 12, 30, 25 give 30.
				if(i == 0){
					mySectorMax = myPlanetJson["member_landmark_data"][i]["lm_position"].AsFloat;
				}else if(i > 0 && mySectorMax < myPlanetJson["member_landmark_data"][i]["lm_position"].AsFloat){
					mySectorMax = myPlanetJson["member_landmark_data"][i]["lm_position"].AsFloat;
				}
				
				
				// A matching new landmark ID marks the entry for an edit panel opened with true;
				// otherwise a matching new key records its index and position.
				if(GameStateManager.instance.getNewLandmarkID() != string.Empty && LM_ID.Trim() == GameStateManager.instance.getNewLandmarkID().Trim()){
					
					myTempLandmarnkID = LM_ID.Trim();
					myTempLandmarkIndex = i;
					
				}else{
					
					if(myPlanetJson["member_landmark_data"][i]["lm_autokey"].AsInt == GameStateManager.instance.getNewLMKey()){
						
						myTempLandmarkIndex = i;
						mySectorNewDeploy = myPlanetJson["member_landmark_data"][i]["lm_position"].AsFloat;
						
					}
					
				}
				
				
				if(LM_ID.Substring(0,2) == "LM"){
				
					myLandmarkCount++;
					
				}else if(LM_ID.Substring(0,2) == "ST" || LM_ID.Substring(0,2) == "DC" || LM_ID.Substring(0,2) == "SP"){
				
					myDecoCount++;
					
				}
				
			}
	
	    }
		
	    // Both counts include bag entries as well as displayed ones.
	    GameStateManager.instance.setLandmarkCount(myLandmarkCount);
	    GameStateManager.instance.setDecoCount(myDecoCount);
	    
	    // The new-ID case opens the edit panel with true; the new-key case opens it with false and
	    // makes the planet start at that object's position rather than the maximum.
	    if(GameStateManager.instance.getNewLandmarkID() != string.Empty && myTempLandmarnkID == GameStateManager.instance.getNewLandmarkID().Trim())
		{
			
			SnappingObjects snapping = landmarkObject[myTempLandmarkIndex].GetComponent<SnappingObjects>();
			snapping.showEditPanel(true);
			
		}else
		{
			
			if(GameStateManager.instance.getNewLMKey() != 0 )
			{
				
				SnappingObjects snapping = landmarkObject[myTempLandmarkIndex].GetComponent<SnappingObjects>();
				snapping.showEditPanel(false);
				
				mySectorMax = mySectorNewDeploy;
				
			}
		}
		
		if(!isMyPlanet){
			PlanetGUIControl.instance.LB_FriendLandmark.text = GameStateManager.instance.getLandmarkCount().ToString();
		}

		
		//in Planet Save
		if(GameStateManager.instance.getTravelAgencyOpen() == 1){
		
			RotateZoomPlanetAxis.instance.setPlanetInitAngle( (int) visitRewardPosition, true);
			
			PlanetGUIControl.instance.showTravelAgencyInfo();
			
			GameStateManager.instance.setTravelAgencyOpen(0);
			
		}else if(GameStateManager.instance.getPlanetCasinoOpen()){
			
			RotateZoomPlanetAxis.instance.setPlanetInitAngle( (int) edenCarPosition, true);
			
			PlanetGUIControl.instance.showCasinoInfo();
			
			GameStateManager.instance.setPlanetCasinoOpen(false);
			
		}else{
			
			RotateZoomPlanetAxis.instance.setPlanetInitAngle( (int) mySectorMax);
			
		}
		
		
		//my planet
		if(isMyPlanet){
			
			// When the friend visit popup is not open, friend info loads and this method leaves
			// the loading modal up; otherwise the modal is faded here.
			if(!GameStateManager.instance.getOpenFriendVisitPopup()){
				
				PlanetGUIControl.instance.loadFriendInfo();
				
			}else{
				
				//my planet
				StartCoroutine(hideLoadingModal());
				
			}
			
		}else{
			
			//friend planet
			StartCoroutine(hideLoadingModal());
			
		}
	}
		
	//assign Single Landmark
	public void assignSingleLandmark(string LM_ID, int LM_KEY, float position, int upgrade = 0, bool construction = false){
		// Grades beyond 2 keep the default suffix A.
		string upgradeText = "A";
		
		if(upgrade == 0){
			upgradeText = "A";
		}else if(upgrade == 1){
			upgradeText = "B";
		}else if(upgrade == 2){
			upgradeText = "C";
		}
		
		//parsing data			
		TextAsset txti = (TextAsset) Resources.Load("GameInfo/LandmarkUnitInfo",typeof(TextAsset));
		JSONNode nodeUnitInfo = JSONNode.Parse(txti.text);
		
		//parsing data			
		TextAsset txti2 = (TextAsset) Resources.Load("GameInfo/LandmarkDecoInfo",typeof(TextAsset));
		JSONNode nodeDecoInfo = JSONNode.Parse(txti2.text);
			
		GameObject landmarkObject = null;
		
		if(construction){
			
			landmarkObject = (GameObject)Instantiate(Resources.Load("LandmarkObject/CM_003_0"+nodeUnitInfo[LM_ID][0].Value+"A",typeof(GameObject)));	
			landmarkObject.name = LM_ID+"_UP";
			landmarkObject.GetComponent<ConstructionManager>().Duration = nodeDecoInfo[LM_ID][4].AsInt;
			landmarkObject.GetComponent<ConstructionManager>().DurationOrigin = nodeDecoInfo[LM_ID][4].AsInt;
			landmarkObject.GetComponent<ConstructionManager>().BuildingID = LM_ID;
			landmarkObject.GetComponent<ConstructionManager>().Grade = upgrade;
			
		}else{
			
			landmarkObject = (GameObject)Instantiate(Resources.Load("LandmarkObject/"+LM_ID+upgradeText,typeof(GameObject)));	
			landmarkObject.name = LM_ID+upgradeText;
			
		}
	
		landmarkObject.transform.rotation = Quaternion.identity;	
		landmarkObject.transform.parent = LandmarkContainer.transform;
		
		int visitCAP = nodeDecoInfo[LM_ID][7][upgrade].AsInt;
		
		SnappingObjects snapping = landmarkObject.GetComponent<SnappingObjects>();
		
		GFPolarGrid grid = PolarGrid.GetComponent("GFPolarGrid") as GFPolarGrid;
		snapping.grid = grid;
		snapping.LM_Key = LM_KEY;
		snapping.LM_VisitCapacity = visitCAP;
		snapping.LM_VisitTimeDiff =0;
		snapping.LM_Upgrade = upgrade;
		// Whole seconds since planet start, e.g. 125.7 becomes 125.
		snapping.LM_ResetMileageTime = (int)instance.timeSincePlanetStart;
		
		// Finished buildings only; a construction placeholder gets no upgrade button.
		if (!construction)
		{
			
			snapping.getUpgradeInfoAndShowButton();
			
		}
		
		// Shows all edit tiles and the new object's edit panel, then aligns it and turns the
		// planet to its position.
		PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
		
		snapping.showEditPanel(false);
	
		deployCloseEditTile = true;
		
		grid.AlignSectorTransform(landmarkObject.transform, position);
		
		RotateZoomPlanetAxis.instance.setPlanetInitAngle( (int) position, true);
	}
	
	
	//Insert BagObject List
	public void insertBagObjectList(int lm_key, string lm_id, int upgrade){
		
		// Same string layout as the entries built in assignLandmark, so removeBagObjectList can
		// match the key.
		string[] tempBagObject = { lm_key.ToString(), lm_id, upgrade.ToString() };
		bagObjectList.Add (tempBagObject);
	}
	
	//Remove BagObject List
	public void removeBagObjectList(int lm_key){
		
		// Removes only the first entry with a matching key; does nothing when none matches.
		for(int i=0; i<bagObjectList.Count; i++){
			
			if(bagObjectList[i][0] == lm_key.ToString()){
				
				bagObjectList.RemoveAt(i);
				
				break;
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Walks the gaps between occupied positions from the planet's top sector down to 0 and returns
	/// a centre position for a building of the given width, or -1 when no gap fits.
	/// </summary>
	public float checkEmptySector(int buliding_unit)
	{
		
		float deployEmptyPosition = 0;
		
		float tempSectorMax = GameStateManager.instance.getMyPlanetSector();
		
		float tempFirstPosition = 0;
		float tempEndPosition = 0;
		
		int tempFirstUnitWidth = 0;
		int tempEndUnitWidth = 0;
		
		int tempEmptyCount = 0;
		
		float tempInterval = 0;
		
		// Maps each placed object's origin position to its unit width, skipping the CM_001
		// built-ins.
		Dictionary<float, int> unitHashes = new Dictionary<float, int>();
		
		for(int i=0; i<LandmarkContainer.transform.childCount; i++){
		
			if(LandmarkContainer.transform.GetChild(i).name.Substring(0, 6) == "CM_001"){
				
				continue;
				
			}
			
			SnappingObjects iter1st = LandmarkContainer.transform.GetChild(i).GetComponent<SnappingObjects>();
			
			unitHashes.Add(iter1st.LM_SectorPosition_Origin, iter1st.unitWidth); 
				
		}
		
		// A width-0 entry at 0 marks the lower end of the planet, so the lowest gap is checked
		// too.
		unitHashes.Add(0, 0);
		
		int tempCount = 0;
		
		// Highest position first; each step pairs the previous lower edge (first) with the current
		// entry (end). The first step uses the planet's top sector with width 0 as its upper edge.
		foreach(KeyValuePair<float, int> uInfo in unitHashes.OrderByDescending(i => i.Key)){	
			
			if(tempCount == 0){
				
				tempFirstPosition = tempSectorMax;
				tempFirstUnitWidth = 0;
				tempEndPosition = uInfo.Key;
				tempEndUnitWidth = uInfo.Value;
				
			}else if(tempCount == unitHashes.Count - 1){
				
				tempFirstPosition = tempEndPosition;
				tempFirstUnitWidth = tempEndUnitWidth;
				tempEndPosition = uInfo.Key;
				tempEndUnitWidth = uInfo.Value;
				
			}else{
				
				tempFirstPosition = tempEndPosition;
				tempFirstUnitWidth = tempEndUnitWidth;
				tempEndPosition = uInfo.Key;
				tempEndUnitWidth = uInfo.Value;
			}
			
			//calculate
			if((tempFirstUnitWidth == 0 && tempEndUnitWidth == 1) || (tempFirstUnitWidth == 1 && tempEndUnitWidth == 0)){
				
				tempInterval = 0.5f;
				
			}else if((tempFirstUnitWidth == 0 && tempEndUnitWidth == 2) || (tempFirstUnitWidth == 2 && tempEndUnitWidth == 0)){
				
				tempInterval = 1.0f;
				
			}else if((tempFirstUnitWidth == 0 && tempEndUnitWidth == 3) || (tempFirstUnitWidth == 3 && tempEndUnitWidth == 0)){
				
				tempInterval = 1.5f;
			
			}else if((tempFirstUnitWidth == 1 && tempEndUnitWidth == 1)){
				
				tempInterval = 1.0f;
			
			}else if((tempFirstUnitWidth == 1 && tempEndUnitWidth == 2) || (tempFirstUnitWidth == 2 && tempEndUnitWidth == 1)){
				
				tempInterval = 1.5f;
			
			}else if((tempFirstUnitWidth == 1 && tempEndUnitWidth == 3) || (tempFirstUnitWidth == 3 && tempEndUnitWidth == 1)){
				
				tempInterval = 2.0f;
			
			}else if((tempFirstUnitWidth == 2 && tempEndUnitWidth == 2)){
				
				tempInterval = 2.0f;
			
			}else if((tempFirstUnitWidth == 2 && tempEndUnitWidth == 3) || (tempFirstUnitWidth == 3 && tempEndUnitWidth == 2)){
				
				tempInterval = 2.5f;
			
			}else if((tempFirstUnitWidth == 3 && tempEndUnitWidth == 3)){
				
				tempInterval = 3f;
			
			}
				
			// Whole free units in the gap, truncated: top 40 and an object at 30 of width 2 give
			// 40 - 30 - 1.0 = 9.
			tempEmptyCount = (int)(tempFirstPosition - tempEndPosition - tempInterval);
			
			// The first gap with at least as many free units as the building needs is used.
			if(tempEmptyCount - buliding_unit >= 0){
				
				//empty
				break;
				
			}
				
			tempEmptyCount = 0;
			
			tempCount++;
		}
		
		// A count of 0 means the loop ended without a fit.
		if(tempEmptyCount == 0){
			
			//No Space !!
			deployEmptyPosition = -1;
			
		}else{
			
			// Places the building just above the lower neighbour, offset by half the sum of both
			// widths: neighbour at 30 of width 2 and a building of width 3 give 30 + 2.5 = 32.5.
			deployEmptyPosition = tempEndPosition;
			
			if(tempEndUnitWidth == 0){
				
				if(buliding_unit == 1){
					
					deployEmptyPosition += 0.5f;
					
				}else if(buliding_unit == 2){
					
					deployEmptyPosition += 1.0f;
					
				}else if(buliding_unit == 3){
					
					deployEmptyPosition += 1.5f;
				
				}
				
			}else if(tempEndUnitWidth == 1){
				
				if(buliding_unit == 1){
					
					deployEmptyPosition += 1.0f;
					
				}else if(buliding_unit == 2){
					
					deployEmptyPosition += 1.5f;
					
				}else if(buliding_unit == 3){
					
					deployEmptyPosition += 2.0f;
				
				}
				
			}else if(tempEndUnitWidth == 2){
				
				if(buliding_unit == 1){
					
					deployEmptyPosition += 1.5f;
					
				}else if(buliding_unit == 2){
					
					deployEmptyPosition += 2.0f;
					
				}else if(buliding_unit == 3){
					
					deployEmptyPosition += 2.5f;
				
				}
				
			}else if(tempEndUnitWidth == 3){
				
				if(buliding_unit == 1){
					
					deployEmptyPosition += 2.0f;
					
				}else if(buliding_unit == 2){
					
					deployEmptyPosition += 2.5f;
					
				}else if(buliding_unit == 3){
					
					deployEmptyPosition += 3.0f;
				
				}
				
			}
			
		}
		
		return deployEmptyPosition;
	
	}
	
	//Deploy Landmark From Bag
	public void delpoyLandmarkFromBag(int lm_key, string lm_id, int lm_upgrade, float newPosition){
		
		// The object is placed first and only then removed from the bag list by its key.
		assignSingleLandmark(lm_id, lm_key, newPosition, lm_upgrade, false);
		
		removeBagObjectList(lm_key);
	
	}
	
	//Get Upgrade Info
	public void getUpgradeInfoAndShowButton(string LM_ID, int LM_Upgrade, int LM_Unit, int LM_Key, GameObject LM_Obj){
		
		// Shown only on the own planet when the table has an upgrade step for the current grade
		// and that step's required level (element 0) is at most the player's puzzle level, e.g.
		// grade 2 with two steps gets no button.
		if(isMyPlanet && NodeUpgradeInfo[LM_ID][5].Count > LM_Upgrade && NodeUpgradeInfo[LM_ID][5][LM_Upgrade][0].AsInt <= GameStateManager.instance.getMyPuzzleLevel()){
		
			TextAsset txtj = (TextAsset) Resources.Load("GameInfo/LandmarkDecoName",typeof(TextAsset));
			JSONNode NodeLandmarkName = JSONNode.Parse(txtj.text);
			
			string myLandmarkName = string.Empty;
			
			// Language index maps to a name column: 0 to 1, 1 to 0, 2 to 3, 3 to 4, 4 to 2, and
			// anything else to 1.
			if(GameStateManager.instance.getLang() == 0){
				
				myLandmarkName = NodeLandmarkName[LM_ID][1].Value;
				
			}else if(GameStateManager.instance.getLang() == 1){
				
				myLandmarkName = NodeLandmarkName[LM_ID][0].Value;
			
			}else if(GameStateManager.instance.getLang() == 2){
				
				myLandmarkName = NodeLandmarkName[LM_ID][3].Value;
				
			}else if(GameStateManager.instance.getLang() == 3){
				
				myLandmarkName = NodeLandmarkName[LM_ID][4].Value;
			
			}else if(GameStateManager.instance.getLang() == 4){
				
				myLandmarkName = NodeLandmarkName[LM_ID][2].Value;
				
			}else{
				
				myLandmarkName = NodeLandmarkName[LM_ID][1].Value;
				
			}
			
			// Button x offset from collider width: below 8.1 it is half the width (6 gives 3), 8.1
			// to 9.5 gives 5, above 9.5 and below 10.5 gives 6, 10.5 or more gives 6.5.
			float width = LM_Obj.GetComponent<BoxCollider>().size.x;
			
			float buttonPosi = 3;

			if(width < 8.1){

				buttonPosi = 0.5f * width;

			}else if(width >= 8.1 && width <= 9.5){

				buttonPosi = 5.0f;

			}else if(width > 9.5 && width < 10.5){

				buttonPosi = 6.0f;

			}else if(width >= 10.5){

				buttonPosi = 6.5f;

			}
			
			//exception
			if(LM_ID == "LM_008_01"){
				
				buttonPosi = 6.7f;
				
			}
			
			// Parented to the landmark and turned -90 degrees about z; cost comes from step
			// element 2 and reward from element 3, each as {type, amount}.
			btnUpgradeObject = (GameObject) Instantiate(BTN_Upgrade);

			btnUpgradeObject.name = "BTN_Upgrade";
			
			btnUpgradeObject.transform.parent = LM_Obj.transform;
			btnUpgradeObject.transform.localPosition = new Vector3(buttonPosi, 0f, 0f);
			btnUpgradeObject.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().SELECTED_LM_KEY = LM_Key;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().SELECTED_LM_ID = LM_ID;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().SELECTED_LM_NAME = myLandmarkName;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().SELECTED_GRADE = LM_Upgrade;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().SELECTED_LM_UNIT = LM_Unit;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().UPGRADE_COSTYPE = NodeUpgradeInfo[LM_ID][5][LM_Upgrade][2][0].AsInt;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().UPGRADE_COST = NodeUpgradeInfo[LM_ID][5][LM_Upgrade][2][1].AsInt;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().UPGRADE_REWARDYPE = NodeUpgradeInfo[LM_ID][5][LM_Upgrade][3][0].AsInt;
			btnUpgradeObject.GetComponent<UpgradeButtonManager>().UPGRADE_REWARD = NodeUpgradeInfo[LM_ID][5][LM_Upgrade][3][1].AsInt;
			
			// Stored on the object so the mileage logic can hide and reshow it.
			LM_Obj.GetComponent<SnappingObjects>().upgradeBTN = btnUpgradeObject;
			
		}
		
	}
	
	//Get Mileage Info
	public void getMileageInfoAndShowButton(int LM_Key, int LM_VisitCapacity, int LM_VisitTimeDiff, int Reward_Coin, int Reward_Mileage, GameObject LM_Obj){
		
		// Integer division into 360-second units: 500 seconds since start plus a diff of 1000 give
		// 1500 / 360 = 4, so capacity 4 is ready and 5 is not.
		if( LM_VisitCapacity <= ((int)timeSincePlanetStart + LM_VisitTimeDiff) / 360 ){ // 6 min
		
			//BTN_Mileage
			float width = LM_Obj.GetComponent<BoxCollider>().size.x;
			float buttonPosi = 3;
			
			// The first nine name characters serve as the ID for the exception offsets below.
			string tempID = LM_Obj.name.Substring(0,9);
			
			// Same width bands as the upgrade button but with larger offsets: 0.6 times width,
			// then 5.5, 6.0 and 6.8.
			if(width < 8.1){

				buttonPosi = 0.6f * width;

			}else if(width >= 8.1 && width <= 9.5){

				buttonPosi = 5.5f;

			}else if(width > 9.5 && width < 10.5){

				buttonPosi = 6.0f;

			}else if(width >= 10.5){

				buttonPosi = 6.8f;

			}
			
			//exception
			if(tempID == "LM_008_01"){
			
				buttonPosi = 6.7f;
			
			}else if(tempID == "LM_003_03"){
				
				buttonPosi = 6.8f;
				
			}
			
			//mileage icon destroy
			if(LM_Obj.GetComponent<SnappingObjects>().mileageBTN != null){
				
				Destroy(LM_Obj.GetComponent<SnappingObjects>().mileageBTN);

			}
			
			GameObject btnMileageBtn = (GameObject) Instantiate(BTN_Mileage);

			btnMileageBtn.name = "BTN_Mileage";
			
			btnMileageBtn.transform.parent = LM_Obj.transform;
			btnMileageBtn.transform.localPosition = new Vector3(buttonPosi, 0f, 0f);
			btnMileageBtn.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
			btnMileageBtn.GetComponent<MileageButtonManager>().SELECTED_LM_KEY = LM_Key;
			btnMileageBtn.GetComponent<MileageButtonManager>().REWARD_COIN = Reward_Coin;
			btnMileageBtn.GetComponent<MileageButtonManager>().REWARD_MILEAGE = Reward_Mileage;
			
			LM_Obj.GetComponent<SnappingObjects>().mileageBTN = btnMileageBtn;
			
			// Hidden while the object's edit panel is open; the upgrade button is hidden while a
			// mileage button is shown.
			if(LM_Obj.GetComponent<SnappingObjects>().LM_EditPanelOpenSelf){
				
				LM_Obj.GetComponent<SnappingObjects>().mileageBTN.SetActive(false);
				
			}
			
			if(LM_Obj.GetComponent<SnappingObjects>().upgradeBTN != null){
				
				LM_Obj.GetComponent<SnappingObjects>().upgradeBTN.SetActive(false);
				
			}
			
		}else{
			
			// Not ready yet: SnappingObjects is told to retry, the mileage button is removed and
			// the upgrade button returns unless the edit panel is open.
			LM_Obj.GetComponent<SnappingObjects>().invokeMileageBTN();
			
			//mileage icon destroy
			if(LM_Obj.GetComponent<SnappingObjects>().mileageBTN != null){
				
				Destroy(LM_Obj.GetComponent<SnappingObjects>().mileageBTN);
				
			}
			
			//show upgrade icon
			if(LM_Obj.GetComponent<SnappingObjects>().upgradeBTN != null && !LM_Obj.GetComponent<SnappingObjects>().LM_EditPanelOpenSelf){
				
				LM_Obj.GetComponent<SnappingObjects>().upgradeBTN.SetActive(true);
				
			}

		}

	}
	
	//Show Friend Help Button
	public void ShowFriendHelpButton(int LM_Key, GameObject LM_Obj){
		
		// Same offsets as the mileage button, but the bands split at 10.1 instead of 10.5.
		float width = LM_Obj.GetComponent<BoxCollider>().size.x;
		float buttonPosi = 3;

		if(width < 8.1){

			buttonPosi = 0.6f * width;

		}else if(width >= 8.1 && width <= 9.5){

			buttonPosi = 5.5f;

		}else if(width > 9.5 && width < 10.1){

			buttonPosi = 6.0f;

		}else if(width >= 10.1){

			buttonPosi = 6.8f;

		}
			
		GameObject btnHelpBtn = (GameObject) Instantiate(BTN_Help);
		btnHelpBtn.name = "BTN_FriendHelp";
		btnHelpBtn.transform.parent = LM_Obj.transform;
		btnHelpBtn.transform.localPosition = new Vector3(buttonPosi, 0f, 0f);
		btnHelpBtn.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		btnHelpBtn.GetComponent<HelpButtonManager>().SELECTED_LM_KEY = LM_Key;
		
		LM_Obj.GetComponent<SnappingObjects>().helpBTN = btnHelpBtn;
		
		// Tracked so destoryAllFriendHelpObject can remove every help button.
		landmarkHelpObject.Add(btnHelpBtn);
		
	}
	
	public void destoryAllFriendHelpObject()
	{
		// Each button is hidden now and destroyed 2 seconds later; the list keeps its entries,
		// which compare equal to null once destroyed and are skipped.
		for(int i=0; i<landmarkHelpObject.Count; i++){
			if(landmarkHelpObject[i] != null)
			{
				
				landmarkHelpObject[i].SetActive(false);
				Destroy(landmarkHelpObject[i], 2);
	
			}
		}

	}
	
	//Make Construction Building
	public void makeConstructionBuilding(){
	
		// The upgrade popup supplies the landmark key, ID, current grade, unit size and duration.
		PopUpAlarmUpgrade pOP_ALARM_UPGRADE = PlanetGUIControl.instance.popupAlarmUpgrade.GetComponent<PopUpAlarmUpgrade>();
		
		GameObject constructionBuilding  = null;
		
		if(pOP_ALARM_UPGRADE.SELECTED_LM_UNIT == 1){ // 1 x 1
			
			constructionBuilding = (GameObject)Instantiate(Resources.Load("LandmarkObject/CM_003_01A",typeof(GameObject)));	
				
		}else if(pOP_ALARM_UPGRADE.SELECTED_LM_UNIT == 2){ // 2 x 2
		
			constructionBuilding = (GameObject)Instantiate(Resources.Load("LandmarkObject/CM_003_02A",typeof(GameObject)));	
		
		}else if(pOP_ALARM_UPGRADE.SELECTED_LM_UNIT == 3){ // 3 x 3
		
			constructionBuilding = (GameObject)Instantiate(Resources.Load("LandmarkObject/CM_003_03A",typeof(GameObject)));	
		
		}
		
		constructionBuilding.GetComponent<ConstructionManager>().BuildingID = pOP_ALARM_UPGRADE.SELECTED_LM_ID;
		// The placeholder stands for the next grade, so the current grade plus 1 is stored here
		// and on SnappingObjects.
		constructionBuilding.GetComponent<ConstructionManager>().Grade = pOP_ALARM_UPGRADE.SELECTED_GRADE+1;
		constructionBuilding.GetComponent<ConstructionManager>().Duration = pOP_ALARM_UPGRADE.UPGRADE_DURATION;
		constructionBuilding.GetComponent<ConstructionManager>().DurationOrigin = pOP_ALARM_UPGRADE.UPGRADE_DURATION;
		
		
		constructionBuilding.name = pOP_ALARM_UPGRADE.SELECTED_LM_ID+"_UP";
		constructionBuilding.transform.rotation = Quaternion.identity;	
		constructionBuilding.transform.parent = instance.LandmarkContainer.transform;
		
		SnappingObjects snapping = constructionBuilding.GetComponent<SnappingObjects>();
		
		GFPolarGrid grid = instance.PolarGrid.GetComponent("GFPolarGrid") as GFPolarGrid;
		snapping.grid = grid;
		snapping.LM_Upgrade_State = 1;
		snapping.LM_Upgrade = pOP_ALARM_UPGRADE.SELECTED_GRADE + 1;
		snapping.LM_Key = pOP_ALARM_UPGRADE.SELECTED_LM_KEY;
		
		// Takes the selected landmark's sector before it is destroyed at the end.
		float sectorPoint = grid.World2Sector(PlanetGUIControl.instance.selectedLandmark.transform.position);
		
		grid.AlignSectorTransform(constructionBuilding.transform, sectorPoint);

		Destroy (PlanetGUIControl.instance.selectedLandmark);

	}
	
	//Switch Building By ID
	public void switchBuildingByID(string LM_ID, int LM_Upgrade, float LM_Key, Vector3 Position, GameObject oldBuilding){

		//SoundEffect
		SoundManager.instance.playPlanetSound(2);

		// Replaces oldBuilding with the finished prefab of the given grade at the same sector.
		GameObject landmarkObject = null;
		
		string upgradeText = "A";
		
		if(LM_Upgrade == 0){
			
			upgradeText = "A";
			
		}else if(LM_Upgrade == 1){
			
			upgradeText = "B";
			
		}else if(LM_Upgrade == 2){
			
			upgradeText = "C";
			
		}
		
		//parsing data			
		TextAsset txti = (TextAsset) Resources.Load("GameInfo/LandmarkDecoInfo",typeof(TextAsset));
		// Reloaded here so the upgrade button at the end reads a loaded table.
		NodeUpgradeInfo = JSONNode.Parse(txti.text);
			
		landmarkObject = (GameObject)Instantiate(Resources.Load("LandmarkObject/"+LM_ID+upgradeText,typeof(GameObject)));	
		landmarkObject.name = LM_ID+upgradeText;
	
		landmarkObject.transform.rotation = Quaternion.identity;	
		landmarkObject.transform.parent = instance.LandmarkContainer.transform;
		
		SnappingObjects snapping = landmarkObject.GetComponent<SnappingObjects>();
		
		GFPolarGrid grid = instance.PolarGrid.GetComponent("GFPolarGrid") as GFPolarGrid;
		snapping.grid = grid;
		snapping.LM_Upgrade = LM_Upgrade;
		snapping.LM_Key = LM_Key;
		// The visit capacity is indexed by grade.
		snapping.LM_VisitCapacity =  NodeUpgradeInfo[LM_ID][7][LM_Upgrade].AsInt;
		
		float sectorPoint = grid.World2Sector(Position);
		grid.AlignSectorTransform(landmarkObject.transform, sectorPoint);
		
		//show Effect
		GameObject showEffectIns = null;
		
		// Widths 1 and 2 use the smaller effect; any other width uses the larger one.
		if(snapping.unitWidth == 1 || snapping.unitWidth == 2){
			
			showEffectIns = Instantiate(LandmarkShowupEffect1, landmarkObject.transform.position, Quaternion.identity) as GameObject;

		}else{
			
			showEffectIns = Instantiate(LandmarkShowupEffect2, landmarkObject.transform.position, Quaternion.identity) as GameObject;

		}
		
		showEffectIns.transform.parent = landmarkObject.transform;
		// Shifts the effect 1.5 down x and 0.5 up z relative to the building.
		showEffectIns.transform.localPosition -= new Vector3(1.5f, 0, -0.5f);
		showEffectIns.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		
		iTween.PunchScale(landmarkObject, iTween.Hash("time", 0.7f, "amount", new Vector3(0.15f, 0.15f, 0)));
		
		// The building's unit width is passed as its unit, and the float key is truncated to int.
		getUpgradeInfoAndShowButton(LM_ID, LM_Upgrade, snapping.unitWidth, (int)LM_Key, landmarkObject);
		
		Destroy (oldBuilding);
		
		// In the tutorial, reaching step 12 starts the next tutorial coroutine.
		if(PlanetGUIControl.instance.isTutorial){
			
			if(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 12){
				
				StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial25());
				
			}
			
		}
		
	}
	
	
	//Landmark Complete Upgrade
	public void completeConstruction(string SELECTED_LM_ID, int SELECTED_GRADE, int SELECTED_LM_KEY, int COMPLETE_CASH, GameObject LMObj){

		int needCashCount = COMPLETE_CASH;
		
		int myCash = GameStateManager.instance.getCash();
		
		// Only construction placeholders have 12-character names, e.g. "LM_003_01_UP" (9 + 3);
		// finished names such as "LM_003_01A" have 10.
		if(LMObj.name.Length == 12) {
			
			if(myCash < needCashCount){
				
				//not enough ! 
				PlanetGUIControl.instance.showNotEnoughAlarm(2);
				
			}else{
			
				StartCoroutine(ServerDataManager.instance.updateLandmarkUpgradeFinishByCash(SELECTED_LM_ID, SELECTED_GRADE, SELECTED_LM_KEY, COMPLETE_CASH, LMObj));
			
				PlanetGUIControl.instance.UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
				PlanetGUIControl.instance.UI_Processing.SetActive(true);
			}
			
			// The modal is shown and camera control disabled whether the cash check passed or
			// failed.
			PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(true);
			PlanetGUIControl.instance.Planet_Modal.SetActive(true);
			PlanetGUIControl.instance.Container_Guage.SetActive(false);
			PlanetGUIControl.instance.Container_HideGroup.SetActive(false);
			PlanetGUIControl.instance.LandmarkInfo.SetActive(false);
			PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;
			
		}
	}

	public int getUpgradeDuration(string LM_ID, int LM_Upgrade){
		
		//parsing data			
		TextAsset txti = (TextAsset) Resources.Load("GameInfo/LandmarkDecoInfo",typeof(TextAsset));
		JSONNode NodeLandmarkInfo = JSONNode.Parse(txti.text);
		
		// Upgrade step element 1 holds the duration for the given grade.
		int upgradeTime = NodeLandmarkInfo[LM_ID][5][LM_Upgrade][1].AsInt;
			
		return upgradeTime;
		
	}
	
	public IEnumerator ToBagResellEffect(GameObject LM_Obj){
		
		// After 0.2 s the object shrinks over 0.2 s; the effect spawns 0.1 s into that shrink.
		yield return new WaitForSeconds(0.2f);
		HOTween.To(LM_Obj.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0.001f, 0.001f, 0)).Ease(EaseType.EaseInBack));
		
		yield return new WaitForSeconds(0.1f);
		
		GameObject showEffectIns = null;
		
		if(LM_Obj.GetComponent<SnappingObjects>().unitWidth == 1 || LM_Obj.GetComponent<SnappingObjects>().unitWidth == 2){
			
			showEffectIns = Instantiate(LandmarkShowupEffect1, LM_Obj.transform.position, Quaternion.identity) as GameObject;

		}else{
			
			showEffectIns = Instantiate(LandmarkShowupEffect2, LM_Obj.transform.position, Quaternion.identity) as GameObject;

		}
		
		showEffectIns.transform.parent = LM_Obj.transform;
		showEffectIns.transform.localPosition -= new Vector3(1.5f, 0, -0.5f);
		showEffectIns.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		// Moved to the container so it outlives the object, which is destroyed 0.5 s after the
		// last wait.
		showEffectIns.transform.parent = LandmarkContainer.transform;
		
		yield return new WaitForSeconds(0.2f);
		
		Destroy (LM_Obj, 0.5f);
		
	}
	
	
	//Show MileagePoint
	public void showMileagePoint(int point, Vector3 scoringPosition, Transform mileageTransform, bool mileage = true){
		
		GameObject mileageAmountInstance = Instantiate(MileageAmountText) as GameObject;
		
		mileageAmountInstance.GetComponent<tk2dTextMesh>().text = "+" + point;
		
		// Mileage points attach to the parent of mileageTransform, other points to
		// mileageTransform itself; the world position is set after parenting.
		if(mileage){ //WayPoint
			mileageAmountInstance.transform.parent = mileageTransform.parent.transform;
		}else{
			mileageAmountInstance.transform.parent = mileageTransform;
		}
		
		mileageAmountInstance.transform.position = scoringPosition;
		mileageAmountInstance.transform.localEulerAngles = new Vector3(0, 0, -90f);
		
		// Grows from a small scale over 0.6 s, then shrinks to zero over 0.2 s after a 0.6 s
		// delay; destruction at 1.2 s follows that 0.8 s sequence.
		HOTween.From(mileageAmountInstance.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(0.1f, 0.3f, 0.3f)).Ease(EaseType.EaseOutElastic));
		HOTween.To(mileageAmountInstance.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInBack).Delay(0.6f));

		Destroy (mileageAmountInstance, 1.2f);
		
	}

	public IEnumerator hideLoadingModal(float delay = 0){
	
		// Waits the delay, fades alpha from 0.85 to 0 over 0.5 s, and waits 0.6 s so the fade ends
		// before deactivating.
		yield return new WaitForSeconds(delay);
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.85f, "to", 0f, "time", 0.5f,"easetype", "linear", "onupdate", "setAlpha")); 
		
		yield return new WaitForSeconds(0.6f);
		
		LoadingModal.SetActive(false);
		
		// Cleared so the next assignLandmark does not reopen an edit panel for the same ID.
		GameStateManager.instance.setNewLandmarkID(string.Empty);
		
	}
	
	public void showSavingModal(){
		
		isLMPositionSaving = true;
		
		// Alpha reset to 1 because an earlier fade leaves it at 0; the background is made nearly
		// transparent at 0.05.
		LoadingModal.GetComponent<UIPanel>().alpha = 1;
		LoadingModal.SetActive(true);
		
		UI_Loading.SetActive(false);
		UI_Saving.SetActive(true);
		UI_ModalBG.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.05f);
		
	}
	
	public IEnumerator hideSavingModal(){
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.35f, "easetype", "linear", "onupdate", "setAlpha"));
		
		// The flag clears as soon as the fade starts, not after it ends.
		isLMPositionSaving = false;
		
		yield return new WaitForSeconds(0.35f);
		
		LoadingModal.SetActive(false);
		
		// Restores the loading state and 0.9 background so the next loading modal looks as before.
		UI_Loading.SetActive(true);
		UI_Saving.SetActive(false);
		UI_ModalBG.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.9f);
		
		//LM_EditPanel Object destroy !
		if(GameObject.Find("LM_EditPanel")){
			
			Destroy(GameObject.Find("LM_EditPanel"));
			
		}
		
	}
	
	//Loading Modal Fade Effect
	void setAlpha(float newAlpha){
		
		// Receives each iTween update from both fades through the "setAlpha" callback name.
		LoadingModal.GetComponent<UIPanel>().alpha = newAlpha;
		
	}
	
}
