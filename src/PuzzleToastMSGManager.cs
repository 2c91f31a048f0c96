/*
 * Fills in a puzzle toast panel in one of four modes chosen by MSG_Type: the level start briefing,
 * success, fail, or a score-doubling mode. Start runs the whole setup once. It reads the current
 * level's goal and bonus data from LevelStructure.instance, and the player's start level and
 * records from GameStateManager.instance. In start mode it also loads a bundled JSON text asset to
 * get the bonus key count. MSG_Type has to be set before Start runs, since nothing reads it
 * afterwards.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class PuzzleToastMSGManager : MonoBehaviour {

	public GameObject BonusQ_Panel;

	public GameObject UI_Start;
	public GameObject UI_Success;
	public GameObject UI_Fail;
	public GameObject UI_JoyMode;
	
	public UILabel LB_MainGoal;
	public UILabel LB_JoyMode;
	public UILabel LB_BonusGoal;
	public UILabel LB_KeyCount;
	
	public GameObject[] UI_SuccessFont;
	public GameObject[] UI_JoymodeFont;
	public GameObject[] UI_Title;
	public GameObject BadgeObject;
	public GameObject CollectGroupN;
	public UISprite[] UI_CollectSpriteN;
	public UILabel[] LB_CollectCountN;
	
	public UISprite UI_BonusQCollect;
	public UILabel LB_BonusQCollectCount;
	
	/// <summary>
	/// Rows of (item id, required count) copied from LevelStructure; only the first
	/// questCollectGroupCount rows are read.
	/// </summary>
	int[,] questCollectRemoveItem;
	int questCollectGroupCount;
	
	/// <summary>
	/// 1 is start, 2 success, 3 fail and 4 joy mode; any other value leaves every panel as it was,
	/// apart from the font choice.
	/// </summary>
	internal int MSG_Type = 1;
	int bonusQSuccess = 0;
	
	void Start() {

		// The language index i selects the font set. Both arrays are indexed by the same i, so
		// UI_SuccessFont needs at least as many entries as UI_JoymodeFont.
		for(int i=0;i<UI_JoymodeFont.Length;i++)
		{
			if(GameStateManager.instance.getLang() == i)
			{
				UI_JoymodeFont[i].SetActive(true);
				UI_SuccessFont[i].SetActive(true);
			}
			else
			{
				UI_JoymodeFont[i].SetActive(false);
				UI_SuccessFont[i].SetActive(false);
			}
		}
		
		if(MSG_Type == 1) // start
		{
			// Records are read at the start level minus one, e.g. start level 5 reads entry 4,
			// field 3. When the start level is not below the current level, bonusQSuccess stays 0.
			if(GameStateManager.instance.getMyPuzzleStartAt()<GameStateManager.instance.getMyPuzzleLevel())
			{
				bonusQSuccess = GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt()-1,3);				
			}			

			if(LevelStructure.instance.questGoalType == 1) // score count
			{
                if (LevelStructure.instance.questType == 1)
                {
                    // N0 formats with group separators and no decimals, e.g. 12000 shows as 12,000
                    // under a culture that uses commas.
                    LB_MainGoal.text = Language.Get("PUZZLE_STARTING_DESC1").Replace("{x}", LevelStructure.instance.questGoalValue.ToString("N0"));
                }
                else if (LevelStructure.instance.questType == 2)
                {
                    LB_MainGoal.text = Language.Get("PUZZLE_STARTING_DESC1_T").Replace("{x}", LevelStructure.instance.questGoalValue.ToString("N0"));
                }
				
				LB_MainGoal.gameObject.transform.localPosition = new Vector3(0f,50f,0f);
				CollectGroupN.SetActive(false);
				BadgeObject.SetActive(false);
			}
			else if(LevelStructure.instance.questGoalType == 2) // collect type
			{
				LB_MainGoal.text = Language.Get("PUZZLE_STARTING_DESC2");
				LB_MainGoal.gameObject.transform.localPosition = new Vector3(0f,100f,0f);
				CollectGroupN.SetActive(true);				
				BadgeObject.SetActive(false);
				
				questCollectRemoveItem = LevelStructure.instance.questCollectRemoveItem;
				questCollectGroupCount = LevelStructure.instance.questCollectGroupCount;
				
				// Slots past the group count are hidden, so with 2 groups only slots 0 and 1 show;
				// a row of {7, 30} gives sprite UIP_7 and label 30.
				for(int i=0;i<UI_CollectSpriteN.Length;i++)
				{
					if(i<questCollectGroupCount)
					{
						UI_CollectSpriteN[i].gameObject.SetActive(true);
						LB_CollectCountN[i].gameObject.SetActive(true);
						UI_CollectSpriteN[i].spriteName = "UIP_"+questCollectRemoveItem[i,0];
						LB_CollectCountN[i].text = questCollectRemoveItem[i,1].ToString();						
					}
					else
					{
						UI_CollectSpriteN[i].gameObject.SetActive(false);
						LB_CollectCountN[i].gameObject.SetActive(false);
					}
				}
				

				// The group shifts left as more slots show, e.g. 2 groups sit at x 195. A count
				// outside 1 to 4 keeps the prefab's position.
				if(questCollectGroupCount == 1)
				{
					CollectGroupN.transform.localPosition = new Vector3(280f,20f,0f);
				}
				else if(questCollectGroupCount == 2)
				{
					CollectGroupN.transform.localPosition = new Vector3(195f,20f,0f);
				}
				else if(questCollectGroupCount == 3)
				{
					CollectGroupN.transform.localPosition = new Vector3(80f,20f,0f);
				}
				else if(questCollectGroupCount == 4)
				{
					CollectGroupN.transform.localPosition = new Vector3(-25f,20f,0f);
				}
			}
			else if(LevelStructure.instance.questGoalType == 3) // badge type
			{
				LB_MainGoal.text = Language.Get("PUZZLE_STARTING_DESC3").Replace("{x}",LevelStructure.instance.questGoalValue.ToString());
				LB_MainGoal.gameObject.transform.localPosition = new Vector3(55f,50f,0f);
				CollectGroupN.SetActive(false);
				BadgeObject.SetActive(true);
			}
			

			
			// The bonus panel is hidden when the level has no bonus type or when the stored bonus
			// record for the start level is nonzero.
			if(LevelStructure.instance.bonusType == 0 || bonusQSuccess!=0 || GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt()-1,3)!=0)
			{
				BonusQ_Panel.SetActive(false);				
			}
			else // show bonus panel
			{
				BonusQ_Panel.SetActive(true);
				int x = LevelStructure.instance.bonusLimit;
				
				if(LevelStructure.instance.bonusType == 1)
				{
					UI_BonusQCollect.gameObject.SetActive(false);
					LB_BonusGoal.text = Language.Get("PUZZLE_BONUSQ_DESC1").Replace("{x}",x.ToString());
				}
				else if(LevelStructure.instance.bonusType == 2)
				{
					UI_BonusQCollect.gameObject.SetActive(false);
					LB_BonusGoal.text = Language.Get("PUZZLE_BONUSQ_DESC2").Replace("{x}",x.ToString());
				}
				else if(LevelStructure.instance.bonusType == 3)
				{
					UI_BonusQCollect.gameObject.SetActive(false);
					LB_BonusGoal.text = Language.Get("PUZZLE_BONUSQ_DESC3").Replace("{x}",x.ToString("N0"));
				}
				else if(LevelStructure.instance.bonusType == 4)
				{
					UI_BonusQCollect.gameObject.SetActive(false);
					LB_BonusGoal.text = Language.Get("PUZZLE_BONUSQ_DESC4").Replace("{x}",x.ToString());
				}
				else if(LevelStructure.instance.bonusType == 5)
				{
					UI_BonusQCollect.gameObject.SetActive(true);
					// Only row 0 of the bonus collect table is shown: sprite UIP_ plus the item
					// id, and label x plus the count.
					UI_BonusQCollect.spriteName = "UIP_"+LevelStructure.instance.bonusQCollectRemoveItem[0,0];
					LB_BonusQCollectCount.text = "x"+LevelStructure.instance.bonusQCollectRemoveItem[0,1].ToString();
					
					LB_BonusGoal.text = Language.Get("PUZZLE_BONUSQ_DESC5");
				}
				
				TextAsset txtAsset = (TextAsset)Resources.Load ("GameInfo/BonusQPuzzleInfo", typeof(TextAsset));
				JSONNode readData = JSONNode.Parse (txtAsset.text);
				
				// The key count comes from the entry keyed by the start level as a string, e.g.
				// start level 12 reads readData["12"][1].
				LB_KeyCount.text = "x"+readData[GameStateManager.instance.getMyPuzzleStartAt().ToString()][1].AsInt;
				
			}

			UI_Start.SetActive(true);
		}
		else if(MSG_Type == 2) // success
        {           
			// The result modes hide the bonus, collect and badge groups, and only swap the main
			// label's text and position.
			UI_Success.SetActive(true);
			BonusQ_Panel.SetActive(false);
			CollectGroupN.SetActive(false);
			BadgeObject.SetActive(false);
			
			LB_MainGoal.text = Language.Get("PUZZLE_RESULT_SUCCESS");
			LB_MainGoal.gameObject.transform.localPosition = new Vector3(0f,50f,0f);
	    }
		else if(MSG_Type == 3) // fail
		{
			UI_Fail.SetActive(true);
			BonusQ_Panel.SetActive(false);
			CollectGroupN.SetActive(false);
			BadgeObject.SetActive(false);

			LB_MainGoal.text = Language.Get("PUZZLE_RESULT_FAIL");
			LB_MainGoal.gameObject.transform.localPosition = new Vector3(0f,50f,0f);
	    }
		else if(MSG_Type == 4) // joy mode
		{
	    	UI_JoyMode.SetActive(true);
			LB_JoyMode.gameObject.SetActive(true);
			BonusQ_Panel.SetActive(false);
			CollectGroupN.SetActive(false);
			BadgeObject.SetActive(false);
			
			LB_MainGoal.text = Language.Get("PUZZLE_RESULT_JOYMODE");
			LB_JoyMode.text = Language.Get("PUZZLE_RESULT_SCOREDOUBLE");
			
			LB_MainGoal.gameObject.transform.localPosition = new Vector3(0f,90f,0f);
	    }
	}
}
