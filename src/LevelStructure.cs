/*
 * Loads one puzzle stage's definition from a JSON resource and unpacks it into fields that other
 * scripts read through the static instance: quest and bonus rules, star thresholds, falling-leaf
 * settings, enabled in-game items and a per-column grid. Awake turns the stored stage number into
 * a map file of 20 stages and an index within it, creates one column object per column filled with
 * that column's row data, and picks random cells for startup items. Start runs after Awake and
 * loads fruit and badge prefabs into GameManager and, for butterfly collect goals, spawns
 * butterflies with delays between them.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public class LevelStructure : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it points at the most recently woken LevelStructure.
	/// </summary>
	public static LevelStructure instance;

	public GameObject LevelColumnObject;
	public GameObject ColumnManager;
	//Level Structure
	public int LevelNo = 1;
	
	/// <summary>
	/// questType chooses how much the first startup item raises questLimit (type 1 adds 3, type 2
	/// adds 5); questGoalType chooses which goal layout Awake parses (1, 2 or 3).
	/// </summary>
	internal int questType,questLimit,questGoalType,questGoalValue;
	/// <summary>
	/// Filled from QuestGoalType for goal type 3 or from BonusType for bonus type 4; when both
	/// apply, the bonus data overwrites the quest data.
	/// </summary>
	internal int[] questBadgeInterval,questBadgeKinds,questBadgeInColumns,questBadgeOutColumns,questBadgeOutRowIndex;
	internal int questBadgeInWhenOut;
	/// <summary>
	/// One row per collect group holding the item kind and the target count.
	/// </summary>
	internal int[,] questCollectRemoveItem;
	
	internal int[] starGrade;
	/// <summary>
	/// Both counters are incremented while the grid is read and are not reset in Awake.
	/// </summary>
	internal int questJellyCount,questConstCount,questCollectGroupCount;

	//obstacle leaf
	internal int obstacleLeafType,obstacleLeafInterval = -1;
	/// <summary>
	/// Stays null, and the interval stays -1, when the stage has an empty LeafFalling list.
	/// </summary>
	internal int[] obstacleLeafInColumns;

	//boss
	internal int noJoyMode;

	//bonus
	internal int bonusType,bonusLimit;
	internal int[,] bonusQCollectRemoveItem;
	internal int bonusQCollectGroupCount,bonusQKeyCount;

	//ItemInGame enable
	internal int ItemInGameCount;
	internal int[] ItemInGameEnabled;
	
	//Level Layout
	internal int numberOfRows, numberOfColumns;
	/// <summary>
	/// Entry i is the component on the child object named "Column i".
	/// </summary>
	internal ColumnStructure[] columnStructures;
	
	//meta to handle puzzle level json file
	private int mapID = 1;
	
	//queste goal type : 201
	internal List<int[]> butterFlyPosition = new List<int[]>();
	//quest goal
	internal List<int> butterFlyMoveInterval = new List<int>();
	/// <summary>
	/// Filled in Start, one entry per butterfly collect group (kind 201).
	/// </summary>
	internal List<int> butterFlyGoalCount = new List<int>();
	internal bool isQuestButterFly = false;
	//start item
	internal int hasStartupItem;
	/// <summary>
	/// One row per startup item holding the chosen column and row.
	/// </summary>
	internal int[,] startupItemsIndex;
	internal List<int[]> startupItemPosition = new List<int[]>();
	/// <summary>
	/// Startup item slot numbers from 1 to 3, stored in slot order.
	/// </summary>
	internal int[] startupitemType;
	internal List<GameObject> startupitemObject = new List<GameObject>();

	//import number of FruitKinds
	private int fruitCount;

	//data
	private JSONNode NData;

	void Awake(){
		instance = this;
		startupitemObject = new List<GameObject>();
		//meta to handle json file
		if(GameStateManager.instance.getMyPuzzleStartAt() == 0){
			//start at first time
			LevelNo = LevelNo;
			//do before -1
			PuzzleUIManager.instance.LB_LevelNo.text = "Stage " + LevelNo;
			// Stores the stage so later loads take the else branch; the label is set before the
			// decrement below so it shows the 1-based number.
			GameStateManager.instance.setMyPuzzleStartAt(LevelNo);
		}else{
			LevelNo = GameStateManager.instance.getMyPuzzleStartAt();
		}
		// Converts the 1-based stage number to a 0-based index before it is split into map and
		// position.
		LevelNo--;
		
		//normal ver
		mapID = 1 + LevelNo/20;
		// With mapID from the line above, stage 45 gives LevelNo 44, mapID 1 + 44/20 = 3 and
		// LevelNo 44 % 20 = 4, the fifth entry of puzzleLevel3.
		LevelNo = LevelNo % 20;
		
		//load json level data
		TextAsset bindata = (TextAsset)Resources.Load("PuzzleLevel/puzzleLevel"+mapID, typeof(TextAsset));
		// The top level of the map file is an array of stages indexed by LevelNo.
		NData = JSON.Parse(bindata.text);
		
		// QuestType is a pair of goal type and limit.
		questType = NData[LevelNo]["QuestType"][0].AsInt;
		questLimit = NData[LevelNo]["QuestType"][1].AsInt;
		questGoalType = NData[LevelNo]["QuestGoalType"][0].AsInt;
		noJoyMode = NData[LevelNo]["NoJoyMode"].AsInt;
		
		//bonus
		bonusType = NData[LevelNo]["BonusType"][0].AsInt;
		bonusLimit = NData[LevelNo]["BonusType"][1].AsInt;
		
		if(bonusType != 0){
			TextAsset bindata2 = (TextAsset)Resources.Load("GameInfo/BonusQPuzzleInfo", typeof(TextAsset));
			JSONNode NData2 = JSON.Parse(bindata2.text);
			// The key count is looked up by the full 1-based stage number, not by the index within
			// the map.
			bonusQKeyCount = NData2[GameStateManager.instance.getMyPuzzleStartAt().ToString()][1].AsInt;
		}
		
		//CollectRemove
		if(questGoalType == 1){
			questGoalValue = NData[LevelNo]["QuestGoalType"][1].AsInt;
		}else if(questGoalType == 2){
			// Element 1 of QuestGoalType is a list of groups, each starting with kind and count.
			questCollectRemoveItem = new int[NData[LevelNo]["QuestGoalType"][1].Count,2];
			questCollectGroupCount = NData[LevelNo]["QuestGoalType"][1].Count;
			for(int i=0;i<questCollectGroupCount;i++){
				questCollectRemoveItem[i,0] = NData[LevelNo]["QuestGoalType"][1][i][0].AsInt;
				questCollectRemoveItem[i,1] = NData[LevelNo]["QuestGoalType"][1][i][1].AsInt;
			}
		}else if(questGoalType == 3){
			// Goal type 3 layout: value, intervals, badge kinds, out columns, in columns and the
			// in-when-out flag at indices 1 to 6.
			questGoalValue = NData[LevelNo]["QuestGoalType"][1].AsInt;
			questBadgeInterval = new int[NData[LevelNo]["QuestGoalType"][2].Count];
			questBadgeKinds = new int[NData[LevelNo]["QuestGoalType"][3].Count];
			questBadgeOutColumns = new int[NData[LevelNo]["QuestGoalType"][4].Count];
			questBadgeInColumns = new int[NData[LevelNo]["QuestGoalType"][5].Count];
			// Sized from the JSON because the numberOfColumns field is assigned further down.
			questBadgeOutRowIndex = new int[NData[LevelNo]["numberOfColumns"].AsInt];
			questBadgeInWhenOut = NData[LevelNo]["QuestGoalType"][6].AsInt;
			
			for(int i=0;i<questBadgeInterval.Length;i++){
				questBadgeInterval[i] = NData[LevelNo]["QuestGoalType"][2][i].AsInt;
			}
			for(int i=0;i<questBadgeKinds.Length;i++){
				questBadgeKinds[i] = NData[LevelNo]["QuestGoalType"][3][i].AsInt;
			}
			for(int i=0;i<questBadgeOutColumns.Length;i++){
				questBadgeOutColumns[i] = NData[LevelNo]["QuestGoalType"][4][i].AsInt;
			}
			for(int i=0;i<questBadgeInColumns.Length;i++){
				questBadgeInColumns[i] = NData[LevelNo]["QuestGoalType"][5][i].AsInt;
			}
		}
		// Same badge layout as goal type 3, read from BonusType at indices 2 to 6.
		if(bonusType == 4){
			questBadgeInterval = new int[NData[LevelNo]["BonusType"][2].Count];
			questBadgeKinds = new int[NData[LevelNo]["BonusType"][3].Count];
			questBadgeOutColumns = new int[NData[LevelNo]["BonusType"][4].Count];
			questBadgeInColumns = new int[NData[LevelNo]["BonusType"][5].Count];
			questBadgeOutRowIndex = new int[NData[LevelNo]["numberOfColumns"].AsInt];
			questBadgeInWhenOut = NData[LevelNo]["BonusType"][6].AsInt;

			for(int i=0;i<questBadgeInterval.Length;i++){
				questBadgeInterval[i] = NData[LevelNo]["BonusType"][2][i].AsInt;
			}
			for(int i=0;i<questBadgeKinds.Length;i++){
				questBadgeKinds[i] = NData[LevelNo]["BonusType"][3][i].AsInt;
			}
			for(int i=0;i<questBadgeOutColumns.Length;i++){
				questBadgeOutColumns[i] = NData[LevelNo]["BonusType"][4][i].AsInt;
			}
			for(int i=0;i<questBadgeInColumns.Length;i++){
				questBadgeInColumns[i] = NData[LevelNo]["BonusType"][5][i].AsInt;
			}
		}else if(bonusType == 5){
			bonusQCollectRemoveItem = new int[NData[LevelNo]["BonusType"][1].Count,2];
			bonusQCollectGroupCount = NData[LevelNo]["BonusType"][1].Count;
			for(int i=0;i<bonusQCollectGroupCount;i++){
				bonusQCollectRemoveItem[i,0] = NData[LevelNo]["BonusType"][1][i][0].AsInt;
				bonusQCollectRemoveItem[i,1] = NData[LevelNo]["BonusType"][1][i][1].AsInt;
			}
		}
		
		//Leaf
		if(NData[LevelNo]["LeafFalling"].Count != 0){
			// LeafFalling holds leaf type, spawn interval and the list of columns.
			obstacleLeafType = NData[LevelNo]["LeafFalling"][0].AsInt;
			obstacleLeafInterval = NData[LevelNo]["LeafFalling"][1].AsInt;
			obstacleLeafInColumns = new int[NData[LevelNo]["LeafFalling"][2].Count];
			for(int i=0;i<obstacleLeafInColumns.Length;i++){
				obstacleLeafInColumns[i] = NData[LevelNo]["LeafFalling"][2][i].AsInt;
			}
		}
		

		//starGrade
		starGrade = new int[]{NData[LevelNo]["StarGrade"][0].AsInt,NData[LevelNo]["StarGrade"][1].AsInt,NData[LevelNo]["StarGrade"][2].AsInt};

		//Level Layout
		numberOfColumns = NData[LevelNo]["numberOfColumns"].AsInt;
		// Grid arrays in the JSON are indexed as [column][row].
		numberOfRows = NData[LevelNo]["numberOfRows"].AsInt;
		
		//set Level layout
		columnStructures = new ColumnStructure[numberOfColumns];
		
		// Kept for Start, which sizes the fruit prefab array by it.
		fruitCount = NData[LevelNo]["kindsOfFruits"].Count;
		
		// Cleared so only this stage's cells are listed.
		butterFlyPosition.Clear();
		
		hasStartupItem = GameStateManager.instance.getPuzzleStartupItemCount();
		
		for(int i = 0; i < numberOfColumns; i++)
		{
			GameObject Column = GameObject.Instantiate(LevelColumnObject,Vector3.zero,Quaternion.identity) as GameObject;
			Column.name = "Column " + i;
			Column.transform.parent = this.transform;
			
			columnStructures[i] = Column.GetComponent<ColumnStructure>();
			// Each column gets arrays of numberOfRows entries indexed by row; the optional layers
			// below stay all zeros when their key is absent.
			Column.GetComponent<ColumnStructure>().itemAvailability = new int[numberOfRows];
			
			Column.GetComponent<ColumnStructure>().jelly = new int[numberOfRows];
			Column.GetComponent<ColumnStructure>().obstacles = new int[numberOfRows];
			Column.GetComponent<ColumnStructure>().itemFruitType = new int[numberOfRows];
			
			for(int j = 0; j < numberOfRows; j++)
				{
				Column.GetComponent<ColumnStructure>().itemAvailability[j] =  NData[LevelNo]["itemAvailability"][i][j].AsInt; 
				
				if(NData[LevelNo]["jelly"] != null){
					Column.GetComponent<ColumnStructure>().jelly[j] =  NData[LevelNo]["jelly"][i][j].AsInt;
					// Jelly only counts toward the goal on cells whose availability is non-zero.
					if(NData[LevelNo]["jelly"][i][j].AsInt != 0 && NData[LevelNo]["itemAvailability"][i][j].AsInt != 0) questJellyCount++;
				}
				if(NData[LevelNo]["obstacles"] != null){
					Column.GetComponent<ColumnStructure>().obstacles[j] =  NData[LevelNo]["obstacles"][i][j].AsInt; 
					if(NData[LevelNo]["obstacles"][i][j].AsInt == 9) questConstCount++;
				}

				if(NData[LevelNo]["itemFruitType"] != null){
					Column.GetComponent<ColumnStructure>().itemFruitType[j] = NData[LevelNo]["itemFruitType"][i][j].AsInt;
				}
				
				// Every cell with non-zero availability is recorded as {column, row}.
				if(NData[LevelNo]["itemAvailability"][i][j].AsInt != 0){
					butterFlyPosition.Add(new int[]{i,j});
				}
				
					//create start item
					if (hasStartupItem>0) {
						// Startup item candidates need availability exactly 1 and no obstacle.
						if (NData [LevelNo] ["itemAvailability"] [i] [j].AsInt == 1 && NData [LevelNo] ["obstacles"] [i] [j].AsInt == 0)  {
							startupItemPosition.Add(new int[] { i, j });
						}
					}
				}
			
			if(questGoalType == 3 || bonusType == 4){
				// Scans from the highest row index downward; the first row with availability 1 is
				// kept, and a column with none keeps 0.
				for(int j = numberOfRows-1;j>=0;j--){
					if(NData[LevelNo]["itemAvailability"][i][j].AsInt == 1){
						questBadgeOutRowIndex[i] = j;
						break;
					}
				}
			}
		}
		
		//in game items
		ItemInGameCount = NData[LevelNo]["InGameItems"].Count;
		ItemInGameEnabled =  new int[ItemInGameCount];

		for(int i=0;i<ItemInGameCount;i++){
			ItemInGameEnabled[i] = NData[LevelNo]["InGameItems"][i].AsInt;
		}
		
		//last life support item raises the limit
		if(GameStateManager.instance.getPuzzleStartupItems(0)){
			if(questType == 1){
				questLimit += 3;
			}else if(questType == 2){
				questLimit += 5;
			}
		}


		//random start item
		if (hasStartupItem>0) {
			// With no candidate cells the index and type arrays stay null.
			if (startupItemPosition.Count > 0) {
				startupItemsIndex = new int[hasStartupItem, 2];
				startupitemType = new int[hasStartupItem];
				
				//startupItemsIndex
				if (hasStartupItem == 1) {
					// The int overload of Random.Range excludes the upper bound, so every list
					// index can be drawn.
					int firstIndex = Random.Range (0, startupItemPosition.Count);
					startupItemsIndex [0, 0] = startupItemPosition [firstIndex] [0];
					startupItemsIndex [0, 1] = startupItemPosition [firstIndex] [1];
				} else if (hasStartupItem == 2) {
					int firstIndex = Random.Range (0, startupItemPosition.Count);
					int secondIndex = Random.Range (0, startupItemPosition.Count);
					// Redraws until the Manhattan distance is at least 2, so the cells are neither
					// equal nor side by side; (2,3) and (3,3) give 1 and are redrawn, (2,3) and
					// (3,4) give 2 and are kept.
					while ((Mathf.Abs (startupItemPosition [firstIndex] [0] - startupItemPosition [secondIndex] [0]) + Mathf.Abs (startupItemPosition [firstIndex] [1] - startupItemPosition [secondIndex] [1])) < 2) {
						secondIndex = Random.Range (0, startupItemPosition.Count);
					}
					startupItemsIndex [0, 0] = startupItemPosition [firstIndex] [0];
					startupItemsIndex [0, 1] = startupItemPosition [firstIndex] [1];
					startupItemsIndex [1, 0] = startupItemPosition [secondIndex] [0];
					startupItemsIndex [1, 1] = startupItemPosition [secondIndex] [1];
				} else if (hasStartupItem == 3) {
					int firstIndex = Random.Range (0, startupItemPosition.Count);
					int secondIndex = Random.Range (0, startupItemPosition.Count);
					int thirdIndex = Random.Range (0, startupItemPosition.Count);
					while ((Mathf.Abs(startupItemPosition [firstIndex] [0] - startupItemPosition [secondIndex] [0]) + Mathf.Abs(startupItemPosition [firstIndex] [1] - startupItemPosition [secondIndex] [1])) < 2) {
						secondIndex = Random.Range (0, startupItemPosition.Count);
					}
					// The third cell must be at least distance 2 from both earlier cells.
					while (((Mathf.Abs(startupItemPosition [firstIndex] [0] - startupItemPosition [thirdIndex] [0]) + Mathf.Abs(startupItemPosition [firstIndex] [1] - startupItemPosition [thirdIndex] [1])) < 2) ||
						((Mathf.Abs(startupItemPosition [secondIndex] [0] - startupItemPosition [thirdIndex] [0]) + Mathf.Abs(startupItemPosition [secondIndex] [1] - startupItemPosition [thirdIndex] [1])) < 2)) {
						thirdIndex = Random.Range (0, startupItemPosition.Count);
					}
					startupItemsIndex [0, 0] = startupItemPosition [firstIndex] [0];
					startupItemsIndex [0, 1] = startupItemPosition [firstIndex] [1];
					startupItemsIndex [1, 0] = startupItemPosition [secondIndex] [0];
					startupItemsIndex [1, 1] = startupItemPosition [secondIndex] [1];
					startupItemsIndex [2, 0] = startupItemPosition [thirdIndex] [0];
					startupItemsIndex [2, 1] = startupItemPosition [thirdIndex] [1];
					
				}
				
				//startupItem
				int s = 0;
				// Each owned slot fills the next entry; owning slots 1 and 3 gives types {1, 3}.
				for (int i = 1; i < 4; i++) {
					if (GameStateManager.instance.getPuzzleStartupItems(i)) {
						startupitemType [s] = i;
						s++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine so the butterfly spawns can wait between groups.
	/// </summary>
	IEnumerator Start () {
		GameManager.instance.playingObjectPrefabs = new GameObject[fruitCount];
		for(int i=0;i<fruitCount;i++){
			// The prefab path is built from the fruit kind number listed for the stage.
			GameManager.instance.playingObjectPrefabs[i] = (GameObject)Resources.Load ("PlayingFruits/Playing Object "+NData[LevelNo]["kindsOfFruits"][i].AsInt,typeof(GameObject));
		}

		if(questGoalType == 2){
			// Emptied before this stage's butterflies are spawned.
			GameOperations.instance.QuestButterFlyList.Clear();
			for(int i = 0 ; i < questCollectGroupCount ; i ++){
				// Kind 201 marks a butterfly group, whose element 1 is the goal count and element
				// 2 the move interval.
				if(NData[LevelNo]["QuestGoalType"][1][i][0].AsInt == 201){
					isQuestButterFly = true;
					
					butterFlyMoveInterval.Add(NData[LevelNo]["QuestGoalType"][1][i][2].AsInt);
					butterFlyGoalCount.Add(NData[LevelNo]["QuestGoalType"][1][i][1].AsInt);
					// The wait comes before every spawn, so several butterfly groups appear 1.5
					// seconds apart.
					yield return new WaitForSeconds(1.5f);
					GameOperations.instance.spawnButterFly(0f);
				}
			}
		}
		
		if(questGoalType == 3 || bonusType == 4){
			// One prefab per badge kind, matching the array that Awake kept.
			GameManager.instance.questBadgePrefab = new GameObject[questBadgeKinds.Length];
			for(int i=0;i<questBadgeKinds.Length;i++){
				// Bonus data wins over quest data here, matching the overwrite order in Awake.
				if(bonusType == 4){
					GameManager.instance.questBadgePrefab[i] = (GameObject)Resources.Load ("BadgeObject/BadgeObject_"+NData[LevelNo]["BonusType"][3][i].AsInt,typeof(GameObject));
				}else{
					GameManager.instance.questBadgePrefab[i] = (GameObject)Resources.Load ("BadgeObject/BadgeObject_"+NData[LevelNo]["QuestGoalType"][3][i].AsInt,typeof(GameObject));
				}
			}
		}
	}
}
