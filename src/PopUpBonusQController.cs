/*
 * Runs a quest popup with two tabs, puzzle quests and planet quests, along with a row of key slots
 * and a treasure chest. Start sets the labels, raises the blocking modal, paints the keys, picks a
 * tab by scene and starts loadQuestData. loadQuestData builds one scroll row per eligible quest
 * from JSON resources, counts the rows whose reward can be claimed, and drops the modal. A claim
 * stores its row in scrollObjectToDestroy and starts a server request with a quest type of 1 or 2.
 * The same type value drives gridReposition and resetQuestKeyCount, while startKeyAnimate and
 * hideBonusQModal share nowKeyCount, _rewardType and chestOpening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopUpBonusQController : MonoBehaviour
{
    public GameObject[] BonusQMenuUpA;
    public GameObject[] BonusQContent;
	public GameObject[] KeyActive;
	public UISprite[] KeyBG;

	public GameObject[] UI_New;
	public UILabel[] LB_NewCount;

    public UIScrollView BonusQScrollView;
    public UIGrid BonusQGrid;
    public GameObject BonusQScrollObject;

    public UIScrollView BonusQPlanetScrollView;
    public UIGrid BonusQPlanetGrid;
    public GameObject BonusQPlanetScrollObject;

    public GameObject TreasureChest;
	public GameObject UI_ChestClose;
	public GameObject UI_ChestOpen;
	public GameObject[] UI_Reward;

	public UILabel LB_Quest;
	public UILabel LB_Quest2;
	public UILabel LB_Puzzle;
	public UILabel LB_Puzzle2;
	public UILabel LB_Planet;
	public UILabel LB_Planet2;
	public UILabel LB_QuestDesc;

	public GameObject QuestModal;
	public GameObject QuestModalIndicator;

	public GameObject effectKeyGet;
	public GameObject effectChestOpen;

	/// <summary>
	/// Number of key slots drawn as lit. It is set in setQuestMenu, and startKeyAnimate begins
	/// animating at this index before reading it again from GameStateManager.
	/// </summary>
	int nowKeyCount = 0;
	/// <summary>
	/// Set only at the end of the chest sequence in startKeyAnimate. hideBonusQModal does nothing
	/// while it is false.
	/// </summary>
	bool chestOpening = false;
	/// <summary>
	/// One-based index into UI_Reward, stored so that hideBonusQModal hides the same reward object
	/// that startKeyAnimate showed.
	/// </summary>
	int _rewardType = 0;

	/// <summary>
	/// Row of the claim in progress. A second claim before gridReposition runs replaces it, so only
	/// the latest row is destroyed.
	/// </summary>
	GameObject scrollObjectToDestroy;
	GameObject effectInstance;
	
	/// <summary>
	/// Per-tab flags and counts of rows whose reward can be claimed. The counts feed the UI_New
	/// badges and are lowered by resetQuestKeyCount.
	/// </summary>
	bool questComplete = false;
	bool questPlanetComplete = false;
	int questCompleteCount = 0;
	int questPlanetCompleteCount = 0;

    /// <summary>
    /// The modal and indicator stay up from here until loadQuestData finishes building both lists.
    /// </summary>
    void Start()
    {
        setLangauge();
		QuestModal.SetActive(true);
		QuestModalIndicator.SetActive(true);
		setQuestMenu ();
        StartCoroutine(loadQuestData());
    }

    void setLangauge()
    {
		LB_Quest.text = Language.Get ("T_QUEST", "Sheet1");
		LB_Quest2.text = Language.Get ("T_QUEST", "Sheet1");
		LB_Puzzle.text = Language.Get ("PUZZLE", "Sheet1");
		LB_Puzzle2.text = Language.Get ("PUZZLE", "Sheet1");
		LB_Planet.text = Language.Get ("PLANET", "Sheet1");
		LB_Planet2.text = Language.Get ("PLANET", "Sheet1");
		LB_QuestDesc.text = Language.Get ("T_QUESTDESC", "Sheet1");
    }

	/// <summary>
	/// Builds both quest lists after a 0.7 s delay. The data sits in JSON arrays read by position:
	/// a puzzle row is [id, key count, [condition type, value], required level], and a planet row
	/// is [id, required level, kind, landmark key, reward count].
	/// </summary>
	IEnumerator loadQuestData ()
    {		
		yield return new WaitForSeconds (0.7f);

		int myPuzzleLevel = GameStateManager.instance.getMyPuzzleLevel();


		TextAsset bonusQText = (TextAsset)Resources.Load("GameInfo/BonusQPuzzleInfo",typeof(TextAsset));
		JSONNode NodeBonusQ = JSON.Parse(bonusQText.text);
      
        TextAsset bonusQTextPlanet = (TextAsset)Resources.Load("GameInfo/BonusQPlanetInfo",typeof(TextAsset));
		JSONNode NodeBonusQPlanet = JSON.Parse(bonusQTextPlanet.text);

        TextAsset LandmarkDecoInfo = (TextAsset)Resources.Load("GameInfo/LandmarkDecoInfo", typeof(TextAsset));
        JSONNode NodeLandmarkDecoInfo = JSON.Parse(LandmarkDecoInfo.text);

		GameObject[] RingBottom = new GameObject[2];
		GameObject[] RingBottomComplete = new GameObject[2];
		GameObject[] RingBottomPlanet = new GameObject[2];
		GameObject[] RingBottomPlanetComplete = new GameObject[2];

		// Maps quest id to a claim record. The puzzle loop treats a value of 1 as already claimed
		// and the planet loop treats a value of 2 that way, and both loops skip those rows.
		Dictionary<int, int> myKeyList = GameStateManager.instance.getMyQuestRecords ();
		//배치관련 미션
		Dictionary<string, int> myPlanetLMDecoList = GameStateManager.instance.getMyQuestPlanetLMDeco ();

        // Each branch below overwrites RingBottom or RingBottomComplete, so after the loop they
        // hold the rings of the last unclaimable row and the last claimable row.
        for(int a=0;a<NodeBonusQ.Count;a++)
        {
            // The loop breaks at the first row above the player's level, so rows later in the file
            // are never shown even if they qualify. Puzzle rows must be sorted by required level.
            if(NodeBonusQ[a][3].AsInt <= myPuzzleLevel)
            {
				//레코드값 존재한다는 것은 이미 수령했음
				if(myKeyList.ContainsKey(NodeBonusQ[a][0].AsInt))
				{
					if(myKeyList[NodeBonusQ[a][0].AsInt]==1)
					{
						continue;
					}
				}

				GameObject BonusQScrollObjects = Instantiate(BonusQScrollObject) as GameObject;
				BonusQScrollObjects.transform.parent = BonusQGrid.gameObject.transform;
                BonusQScrollObjects.transform.localPosition = Vector3.zero;
                BonusQScrollObjects.transform.localScale = Vector3.one;
                BonusQScrollObjects.GetComponent<UIDragScrollView>().scrollView = BonusQScrollView;
				// The index is zero-padded to three digits, for example a = 7 gives
				// BonusQScrollObject007.
				BonusQScrollObjects.name = "BonusQScrollObject"+ string.Format("{0:D3}", a);

				BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().puzzleLevel.text = NodeBonusQ[a][0].Value;
				BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().keyCount.text = "x" + NodeBonusQ[a][1].Value;
				BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().puzzeLevelNo = NodeBonusQ[a][0].AsInt;

				//조각수 콤보 완료
                if (NodeBonusQ[a][2][0].AsInt == 1)
                {
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_BonusQCollect.gameObject.SetActive(false);
					// Condition types 1 to 4 differ only in the text key and in how the value is
					// put in place of {x}. Any type outside 1 to 5 leaves the description and
					// collect icon as they are in the prefab.
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().questDesc.text = Language.Get("PUZZLE_BONUSQ_DESC1", "Sheet1").Replace("{x}", NodeBonusQ[a][2][1].ToString());
                }
				//pkt_id 콤보 완료
                else if(NodeBonusQ[a][2][0].AsInt ==2)
                {
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_BonusQCollect.gameObject.SetActive(false);
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().questDesc.text = Language.Get("PUZZLE_BONUSQ_DESC2", "Sheet1").Replace("{x}", NodeBonusQ[a][2][1].ToString());
                }
				//별콤보 완료
                else if(NodeBonusQ[a][2][0].AsInt ==3)
                {
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_BonusQCollect.gameObject.SetActive(false);
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().questDesc.text = Language.Get("PUZZLE_BONUSQ_DESC3", "Sheet1").Replace("{x}", NodeBonusQ[a][2][1].ToString("N0"));
                }
				//에너지콤보 완료
                else if(NodeBonusQ[a][2][0].AsInt ==4)
                {
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_BonusQCollect.gameObject.SetActive(false);
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().questDesc.text = Language.Get("PUZZLE_BONUSQ_DESC4", "Sheet1").Replace("{x}", NodeBonusQ[a][2][1].ToString());
                }
				//조각획득 완료
                else if (NodeBonusQ[a][2][0].AsInt == 5)
                {
                    // For type 5 the value is an array whose first element is read. For example,
                    // [[3,10]] shows sprite UIP_3 and the label x10.
                    int[] partInfo = new int[] { NodeBonusQ[a][2][1][0][0].AsInt, NodeBonusQ[a][2][1][0][1].AsInt };//지역번호, 갯수

					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_BonusQCollect.gameObject.SetActive(true);
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_BonusQCollect.spriteName = "UIP_" + partInfo[0];
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().LB_BonusQCollectCount.text = "x" + partInfo[1].ToString ();

					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().questDesc.text = Language.Get("PUZZLE_BONUSQ_DESC5", "Sheet1");
                }

				//잠기지않은곳 중에 현재 레벨이거나 이전레벨이면 플레이가능처리
				if(NodeBonusQ[a][0].AsInt<=myPuzzleLevel)
				{
					//현재레벨이면...처리독특하게
					if(NodeBonusQ[a][0].AsInt==GameStateManager.instance.getMyPuzzleStatus())
					{
						// For the current level only the play button is hidden. The receive
						// button, pass mark and rings keep their prefab state, and the rings are
						// not recorded.
						BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().BTN_Play.SetActive(false);
					}
					else
					{
						//이미깬곳은 닫음
						if(GameStateManager.instance.getMyPuzzleRecords(NodeBonusQ[a][0].AsInt-1, 3)==0)
						{
							BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().BTN_Play.SetActive(true);
							BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().BTN_Recieve.SetActive(false);
							BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_Pass.SetActive(false);
							RingBottom[0] = BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().RingLeft;
							RingBottom[1] = BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().RingRight;
						}
						else
						{
							questComplete=true;
							questCompleteCount++;
							// The a prefix gives claimable rows names that differ from other rows
							// built at the same index.
							BonusQScrollObjects.name = "aBonusQScrollObject"+ string.Format("{0:D3}", a);
							BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().BTN_Play.SetActive(false);
							BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().BTN_Recieve.SetActive(true);
							BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_Pass.SetActive(true);
							RingBottomComplete[0] = BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().RingLeft;
							RingBottomComplete[1] = BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().RingRight;
						}
					}
				}
				else
				{
					// The quest id is above the player's level, so no action button is shown.
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().BTN_Play.SetActive(false);
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().BTN_Recieve.SetActive(false);
					BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().UI_Pass.SetActive(false);
					RingBottom[0] = BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().RingLeft;
					RingBottom[1] = BonusQScrollObjects.GetComponent<ScrollObjectBonusQ>().RingRight;
				}

            }
            else
            {
                break;
            }
        }
        //for의 아래에서 처리할것
		if(NodeBonusQ.Count>0)
		{
			// The rings of the last recorded row are hidden, preferring the unclaimable one.
			// RingBottomComplete is set in the same step that sets questComplete, so it is
			// non-null here.
			if(questComplete)
			{
				if(RingBottom[0]!=null)
				{
					RingBottom[0].SetActive(false);
					RingBottom[1].SetActive(false);
				}
				else
				{
					RingBottomComplete[0].SetActive(false);
					RingBottomComplete[1].SetActive(false);
				}

				// The badge shows how many puzzle rewards wait to be claimed, for example 2
				// claimable rows show 2.
				UI_New[0].SetActive(true);
				LB_NewCount[0].text = questCompleteCount.ToString();
			}
			else
			{
				if(RingBottom[0]!=null)
				{
					RingBottom[0].SetActive(false);
					RingBottom[1].SetActive(false);
				}
			}
		}



		// BonusQ Roup
		for(int b=0;b<NodeBonusQPlanet.Count;b++)
		{
			//여기선 중간과제없는곳으로 본다, 가볼만한조건이되는지가지고만 체크
			if(NodeBonusQPlanet[b][1].AsInt<=myPuzzleLevel)
			{
				// Planet rows use continue rather than break, so their order in the file does not
				// limit which rows appear.
				if(myKeyList.ContainsKey(NodeBonusQPlanet[b][0].AsInt))
				{
					if(myKeyList[NodeBonusQPlanet[b][0].AsInt]==2)
					{
						continue;
					}
				}
				
				GameObject BonusQPlanetScrollObjects = Instantiate(BonusQPlanetScrollObject) as GameObject;
				BonusQPlanetScrollObjects.transform.parent = BonusQPlanetGrid.gameObject.transform;
				BonusQPlanetScrollObjects.transform.localPosition = Vector3.zero;
				BonusQPlanetScrollObjects.transform.localScale = Vector3.one;
				BonusQPlanetScrollObjects.GetComponent<UIDragScrollView>().scrollView = BonusQPlanetScrollView;
				BonusQPlanetScrollObjects.name = "BonusQPlanetScrollObject"+ string.Format("{0:D3}", b);
				
				BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().plantQuestID = NodeBonusQPlanet[b][0].AsInt;

                // planet question
                string targetLM = NodeLandmarkDecoInfo[NodeBonusQPlanet[b][3].Value][1].Value;
				
				// The name table is loaded and parsed again for every planet row.
				TextAsset LandmarkDecoName = (TextAsset)Resources.Load("GameInfo/LandmarkDecoName",typeof(TextAsset));
				JSONNode NodeLandmarkDecoName = JSON.Parse(LandmarkDecoName.text);

                // Maps the game's language code to a column of the name table. For example,
                // language 2 reads column 3, and any unlisted code falls back to column 1.
                int lang_index = 1;
                if(GameStateManager.instance.getLang()==0)
                {
                    lang_index = 1;
                }
                else if(GameStateManager.instance.getLang()==1)
                {
                    lang_index = 0;
                }
                else if(GameStateManager.instance.getLang()==2)
                {
                    lang_index = 3;
                }
                else if(GameStateManager.instance.getLang()==3)
                {
                    lang_index = 4;
                }
                else if(GameStateManager.instance.getLang()==4)
                {
                    lang_index = 2;
                }
                else
                {
                    lang_index = 1;
                }

                targetLM = NodeLandmarkDecoName[NodeBonusQPlanet[b][3].Value][lang_index].Value;

				//과제종류가 landmark일경우
				if(NodeBonusQPlanet[b][2].AsInt==1)
				{
					BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().questDesc.text = Language.Get("POPUP_QUEST_PLANET_DEPLOY", "Sheet1").Replace("{x}", targetLM);
                    if (myPlanetLMDecoList.ContainsKey(NodeBonusQPlanet[b][3].Value))
                    {
                        //테마 배치 끝내온 입장, 보상수령用
                        questPlanetComplete = true;
                        questPlanetCompleteCount+=1;

                        BonusQPlanetScrollObjects.name = "aBonusQPlanetScrollObject"+ string.Format("{0:D3}", b);
                        BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Play.SetActive(false);
                        BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Recieve.SetActive(true);
                        BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().UI_Pass.SetActive(true);
                        RingBottomPlanetComplete[0] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingLeft;
                        RingBottomPlanetComplete[1] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingRight;
                    }
                    else
                    {
                        // Inside the PLANET scene the play button is not turned on and keeps its
                        // prefab state.
                        if(GameStateManager.instance.getCurrentScene() != "PLANET")
                        {
                            BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Play.SetActive(true);
                        }
                        BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Recieve.SetActive(false);
                        BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().UI_Pass.SetActive(false);
                        RingBottomPlanet[0] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingLeft;
                        RingBottomPlanet[1] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingRight;
                    }
				}
				//과제종류가 upgrade일경우
				else if(NodeBonusQPlanet[b][2].AsInt==2)
				{
					BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().questDesc.text = Language.Get("POPUP_QUEST_PLANET_UPGRADE", "Sheet1").Replace("{x}", targetLM);
					
					// For an upgrade quest a stored value of 0 means placed but not upgraded. A
					// landmark missing from the list is not placed yet and is shown as not done.
					if(!myPlanetLMDecoList.ContainsKey(NodeBonusQPlanet[b][3].Value) || myPlanetLMDecoList[NodeBonusQPlanet[b][3].Value]==0)
					{
                        if (GameStateManager.instance.getCurrentScene() != "PLANET")
                        {
                            BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Play.SetActive(true);
                        }
						BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Recieve.SetActive(false);
						BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().UI_Pass.SetActive(false);
						RingBottomPlanet[0] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingLeft;
						RingBottomPlanet[1] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingRight;
					}
					else
					{
						questPlanetComplete = true;
						questPlanetCompleteCount+=1;

						BonusQPlanetScrollObjects.name = "aBonusQPlanetScrollObject"+ string.Format("{0:D3}", b);
						BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Play.SetActive(false);
						BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().BTN_Recieve.SetActive(true);
						BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().UI_Pass.SetActive(true);
						RingBottomPlanetComplete[0] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingLeft;
						RingBottomPlanetComplete[1] = BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RingRight;
					}
				}

				// A kind other than 1 or 2 leaves the description and buttons untouched and
				// records no rings, but the reward count is still set.
				BonusQPlanetScrollObjects.GetComponent<ScrollObjectBonusQPlanet>().RewardCount.text = "x"+NodeBonusQPlanet[b][4].Value;
				
			}
		}

		// Mirrors the puzzle ring and badge step for planet rows. RingBottomPlanetComplete is
		// always set when questPlanetComplete is true.
		if(NodeBonusQPlanet.Count>0)
		{
			if(questPlanetComplete)
			{
				if(RingBottomPlanet[0]!=null)
				{
					RingBottomPlanet[0].SetActive(false);
					RingBottomPlanet[1].SetActive(false);
				}
				else
				{
					RingBottomPlanetComplete[0].SetActive(false);
					RingBottomPlanetComplete[1].SetActive(false);
				}
				
				UI_New[1].SetActive(true);
				LB_NewCount[1].text = questPlanetCompleteCount.ToString();
			}
			else
			{
				if(RingBottomPlanet[0]!=null)
				{
					RingBottomPlanet[0].SetActive(false);
					RingBottomPlanet[1].SetActive(false);
				}
			}
		}



        // The grids are repositioned only after every row is in place, and ResetPosition scrolls
        // each list back to its start.
        BonusQGrid.Reposition();
        BonusQScrollView.ResetPosition();

        BonusQPlanetGrid.Reposition();
        BonusQPlanetScrollView.ResetPosition();


		QuestModalIndicator.SetActive(false);
		QuestModal.SetActive(false);
        
        // During the planet tutorial, step 7 raises the modal again without the indicator and
        // starts the next tutorial coroutine, and step 10 starts a different one.
        if (GameStateManager.instance.getCurrentScene() == "PLANET")
        {
            if (PlanetGUIControl.instance.isTutorial)
            {
                if (GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 7)
                {
                    QuestModal.SetActive(true);
                    StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial12());
                }
                else if (GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 10)
                {
                    StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial19());
                }
            }
        }

    }

	/// <summary>
	/// Lowers the count for type 1 (puzzle) or 2 (planet) and refreshes both badges. Any other type
	/// only refreshes them. Counts can drop below zero, which the &lt;= 0 checks treat as none.
	/// </summary>
	public void resetQuestKeyCount(int type)
	{
		if(type==1)
		{
			questCompleteCount--;
		}
		else if(type==2)
		{
			questPlanetCompleteCount--;
		}

		if(questCompleteCount>0)
		{
			UI_New[0].SetActive(true);
			LB_NewCount[0].text = questCompleteCount.ToString();
		}
		else
		{
			UI_New[0].SetActive(false);
		}

		if(questPlanetCompleteCount>0)
		{
			UI_New[1].SetActive(true);
			LB_NewCount[1].text = questPlanetCompleteCount.ToString();
		}
		else
		{
			UI_New[1].SetActive(false);
		}


		// On MAP the message icon is hidden when both counts are used up. On PLANET only its count
		// is refreshed and its visibility is left alone.
		if(GameStateManager.instance.getCurrentScene()=="MAP")
		{
			if(questCompleteCount<=0&&questPlanetCompleteCount<=0)
			{
				MapGUIControl.instance.Icon_MessageComeup.SetActive(false);
			}
			else
			{
				MapGUIControl.instance.Icon_MessageComeup.SetActive(true);
				MapGUIControl.instance.Icon_MessageComeup.GetComponent<MessageComeupManager>().resetCount();
			}
			
		}
		else if(GameStateManager.instance.getCurrentScene()=="PLANET")
		{
			PlanetGUIControl.instance.Icon_MessageComeup.GetComponent<MessageComeupManager>().resetCount();
		}
	}

	/// <summary>
	/// Lights the first nowKeyCount slots; for example, 3 keys with 5 slots makes slots 0 to 2
	/// green and active. KeyActive must be at least as long as KeyBG.
	/// </summary>
	void setQuestMenu()
	{
		nowKeyCount = GameStateManager.instance.getMyBonusQKeyCount();
		
		for(int i=0;i<KeyBG.Length;i++)
		{
			if(i<nowKeyCount)
			{
				KeyBG[i].spriteName = "optionQ mini board green";
				KeyActive[i].SetActive(true);
			}
			else
			{
				KeyBG[i].spriteName = "optionQ mini board BH";
				KeyActive[i].SetActive(false);
			}
		}
		
		// PLANET opens tab 1 and MAP opens tab 0. In any other scene the tabs keep their prefab
		// state.
		if (GameStateManager.instance.getCurrentScene() == "PLANET") {
			showUpMenu (1);
		} else if (GameStateManager.instance.getCurrentScene() == "MAP") {
			showUpMenu (0);
		}
	}

	/// <summary>
	/// Turns on only the tab and content at index and turns off the rest. An index out of range
	/// hides all of them. BonusQContent must be at least as long as BonusQMenuUpA.
	/// </summary>
	public void showUpMenu(int index){
		
		SoundManager.instance.playCommonSound(1);
		for (int i=0; i<BonusQMenuUpA.Length; i++) {
			if(i==index)
			{
				BonusQMenuUpA[i].SetActive(true);
				BonusQContent[i].SetActive(true);
			}
			else
			{
				BonusQMenuUpA[i].SetActive(false);
				BonusQContent[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// The 1 passed to the server call marks a puzzle quest. It is the same value gridReposition
	/// and resetQuestKeyCount take for the puzzle tab.
	/// </summary>
	public void rewardPuzzleRecieve(int quest_id, GameObject scrollObject)
	{
		scrollObjectToDestroy = scrollObject;
		QuestModal.SetActive(true);
		QuestModalIndicator.SetActive(true);
        StartCoroutine(ServerDataManager.instance.insertQuestRewardRecord(1, quest_id));
	}
	
	/// <summary>
	/// Same as rewardPuzzleRecieve but with type 2 for planet quests.
	/// </summary>
	public void rewardPlanetRecieve(int quest_id, GameObject scrollObject)
	{
		scrollObjectToDestroy = scrollObject;

		QuestModal.SetActive(true);
		QuestModalIndicator.SetActive(true);
        StartCoroutine(ServerDataManager.instance.insertQuestRewardRecord(2, quest_id));
	}

	/// <summary>
	/// Removes the claimed row, then repositions the grid for that quest type.
	/// </summary>
	public IEnumerator gridReposition(int quest_type)
	{
		if(scrollObjectToDestroy!=null)
		{
			Destroy(scrollObjectToDestroy);
		}

		// Destroy takes effect at the end of the frame, so without this wait the grid would still
		// list and place the removed row.
		yield return new WaitForSeconds (0.03f);

		if(quest_type==1)
		{
			BonusQGrid.Reposition();
			// A single remaining row has no neighbour, so its rings are hidden.
			if(BonusQGrid.GetChildList().Count==1)
			{
				BonusQGrid.GetChild(0).gameObject.GetComponent<ScrollObjectBonusQ>().RingLeft.SetActive(false);
				BonusQGrid.GetChild(0).gameObject.GetComponent<ScrollObjectBonusQ>().RingRight.SetActive(false);
			}
		}
		else if(quest_type==2)
		{
			BonusQPlanetGrid.Reposition();
			if(BonusQPlanetGrid.GetChildList().Count==1)
			{
				BonusQPlanetGrid.GetChild(0).gameObject.GetComponent<ScrollObjectBonusQPlanet>().RingLeft.SetActive(false);
				BonusQPlanetGrid.GetChild(0).gameObject.GetComponent<ScrollObjectBonusQPlanet>().RingRight.SetActive(false);
			}
		}

		if(GameStateManager.instance.getCurrentScene()=="PLANET")
		{
			StartCoroutine(PlanetGUIControl.instance.setBonusQCount());
		}
		else if(GameStateManager.instance.getCurrentScene()=="MAP")
		{
			StartCoroutine(MapGUIControl.instance.setBonusQCount());
		}
	}

	/// <summary>
	/// Animates the new keys, then either opens the chest or drops the modal. The count is capped
	/// at five; for example, nowKeyCount 3 plus keyCount 4 gives 7, which becomes 5, so slots 3 and
	/// 4 animate 0.45 s apart.
	/// </summary>
	public IEnumerator startKeyAnimate(int keyCount, int isFull = 0, int rewardType = 0)
	{
		yield return new WaitForSeconds (0.2f);
		QuestModalIndicator.SetActive(false);

		int newKeyPlus = nowKeyCount + keyCount;
		if(newKeyPlus>5)
		{
			newKeyPlus = 5;
		}

		yield return new WaitForSeconds (0.2f);

		for(int i=nowKeyCount;i<newKeyPlus;i++)
		{
			StartCoroutine(animateKeyGet(i));
			yield return new WaitForSeconds (0.45f);
		}
		
		// The stored count is read again instead of keeping newKeyPlus, so the next call starts
		// from the saved value.
		nowKeyCount = GameStateManager.instance.getMyBonusQKeyCount();
		
		yield return new WaitForSeconds (0.1f);
		
		// A full set plays about 6.1 s of chest animation, and the modal stays up until
		// hideBonusQModal. rewardType must then be 1 or more because it is used as a one-based
		// index.
		if(isFull == 1)
		{
			_rewardType = rewardType;

			SoundManager.instance.playCommonSound(9);
			HOTween.To(UI_ChestClose.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.6f,1.6f,1.6f)).Ease(EaseType.EaseOutBack));


			iTween.ShakeRotation(UI_ChestClose, iTween.Hash("z", 12f, "time", 1.8f, "delay", 0.5f));
			yield return new WaitForSeconds (2.4f);

			SoundManager.instance.playCommonSound(10);
			UI_ChestClose.transform.localScale = Vector3.one;
			UI_ChestClose.SetActive(false);
			UI_ChestOpen.SetActive(true);

			// From animates the open chest from 0.75 scale back up to its current scale.
			HOTween.From(UI_ChestOpen.transform, 1.5f, new TweenParms().Prop("localScale", new Vector3(0.75f,0.75f,0.75f)).Ease(EaseType.EaseOutElastic));


			effectInstance = Instantiate(effectChestOpen) as GameObject;
			effectInstance.transform.parent = this.transform;
			// The effect is parented to this popup, and its handle is kept so hideBonusQModal can
			// destroy it.
			effectInstance.transform.localPosition = new Vector3(550f, 170f, 0f);
			effectInstance.transform.localScale = new Vector3(1f, 1f, 1f);
			

			yield return new WaitForSeconds (0.2f);

			UI_Reward[rewardType-1].SetActive(true);
			HOTween.To(UI_Reward[rewardType-1].transform, 2f, new TweenParms().Prop("localScale", new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutElastic).Delay(0.05f));
			
			yield return new WaitForSeconds (3.5f);

			// Only from here on does hideBonusQModal close the chest, so taps during the animation
			// are ignored.
			chestOpening = true;

		}
		else
		{
			QuestModal.SetActive(false);
		}

		if(GameStateManager.instance.getCurrentScene() == "PLANET")
		{
			if(PlanetGUIControl.instance.isTutorial)
			StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial20());
		}

	}

	/// <summary>
	/// Puts the chest back to closed and repaints the slots from the stored key count, which can
	/// differ from the slots lit by the animation.
	/// </summary>
	public void hideBonusQModal()
	{
		if(chestOpening)
		{
			UI_ChestOpen.SetActive(false);
			UI_Reward[_rewardType-1].SetActive(false);
			UI_ChestClose.SetActive(true);
			
			int returnNowKeyCount = GameStateManager.instance.getMyBonusQKeyCount();
			
			for(int i=0;i<KeyBG.Length;i++)
			{
				if(i<returnNowKeyCount)
				{
					KeyBG[i].spriteName = "optionQ mini board green";
					KeyActive[i].SetActive(true);
				}
				else
				{
					KeyBG[i].spriteName = "optionQ mini board BH";
					KeyActive[i].SetActive(false);
				}
			}
			
			Destroy(effectInstance);
			
			QuestModal.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the key at 3.3 times its size, and after 0.25 s bounces it to full size over 0.35 s.
	/// After another 0.2 s it turns the slot green and spawns an effect at the slot's world
	/// position. The effect is neither parented nor tracked.
	/// </summary>
	public IEnumerator animateKeyGet(int index)
	{
		KeyActive[index].SetActive(true);
		KeyActive[index].transform.localScale = new Vector3(3.3f, 3.3f, 3.3f);
		yield return new WaitForSeconds(0.25f);
		SoundManager.instance.playCommonSound(7);
		HOTween.To(KeyActive[index].transform, 0.35f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBounce));
		
		yield return new WaitForSeconds(0.2f);
		KeyBG[index].spriteName = "optionQ mini board green";
		Instantiate(effectKeyGet, KeyBG[index].transform.transform.position, Quaternion.identity);
	}

	// CLOSE WINDOW
	public void closeBonusQWindow()
	{
		SoundManager.instance.playCommonSound(0);
		
		// Slides the popup up to y = 1100 over 0.4 s before it is destroyed.
		HOTween.To(this.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0f, 1100f, 0f)).Ease(EaseType.EaseInBack) );
		
		// The destroy delay must stay above the 0.3 s wait in showPlanetGUI and showMapGUI. Their
		// coroutines run on this object and stop when it is destroyed.
		float timeToDestory = 0.9f;
		
		if(GameStateManager.instance.getCurrentScene()=="PLANET")
		{
			PlanetGUIControl.instance.puzzleShortCut = false;
			PlanetGUIControl.instance.popUpContainerOpen = false;
			PlanetGUIControl.instance.Container_Guage.SetActive(true);
			StartCoroutine(showPlanetGUI());
            if (GameStateManager.instance.getCurrentScene() == "PLANET")
            {
                if (PlanetGUIControl.instance.isTutorial)
                {
                    // In the planet tutorial the popup lives 3 s, long enough for the tutorial
                    // coroutine started below to keep running on it.
                    timeToDestory = 3f;
                    if (GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 7)
                    {
                        StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial13());
                    }
                    else if (GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 10)
                    {
                        StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial22());
                    }
                }
            }
		}
		else if(GameStateManager.instance.getCurrentScene()=="MAP")
		{
			MapGUIControl.instance.puzzleShortCut = false;
			MapGUIControl.instance.popUpContainerOpen = false;
			MapGUIControl.instance.Container_Guage.SetActive(true);
			StartCoroutine(showMapGUI());
		}
		
		Destroy(this.gameObject, timeToDestory);
	}

	/// <summary>
	/// Drops both the modal and the indicator.
	/// </summary>
	public void finishCompletePopUp()
	{
		QuestModal.SetActive(false);
		QuestModalIndicator.SetActive(false);
	}

	/// <summary>
	/// Waits 0.3 s, then restores the planet scene's controls and camera rotation.
	/// </summary>
	IEnumerator showPlanetGUI()
	{
		yield return new WaitForSeconds (0.3f);
		
		PlanetGUIControl.instance.Planet_Modal.SetActive(false);
		PlanetGUIControl.instance.Planet_Modal_GUI.SetActive(false);
		PlanetGUIControl.instance.UI_Processing.SetActive(false);
		PlanetGUIControl.instance.Container_HideGroup.SetActive(true);
		PlanetGUIControl.instance.Container_Guage.SetActive(true);
		
		PlanetGUIControl.instance.BTN_MainMap.SetActive(true);
		PlanetGUIControl.instance.BTN_PuzzleShortCut.SetActive(true);
		PlanetGUIControl.instance.BTN_Mileage.SetActive(true);
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;
	}

	/// <summary>
	/// Waits 0.3 s, then clears the map modal and turns the gallery back on.
	/// </summary>
	IEnumerator showMapGUI()
	{
		yield return new WaitForSeconds (0.3f);
		MapGUIControl.instance.Container_Modal.SetActive(false);
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}
}
