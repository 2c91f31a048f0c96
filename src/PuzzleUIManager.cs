/*
 * Drives the HUD of a puzzle level and keeps its quest state. Start reads the level definition
 * from LevelStructure and sets up the turn or time limit, the score, collection or badge goal, the
 * star thresholds and the item buttons. Gameplay code then reports events through subMoveCount,
 * AddScore, subBadgeCount and ItemCollectCount, which update counters and labels and lead into
 * checkMissionSuccess. That method sets isSuccess, starts joy mode or the success toast, and
 * grants the bonus quest, while Update runs the time-limit countdown. End-of-level coroutines turn
 * leftover turns or seconds into score and send records and stat logs through ServerDataManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;

public class PuzzleUIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the last created instance, so other classes and this class's own coroutines
	/// can reach the HUD state.
	/// </summary>
	public static PuzzleUIManager instance;
	
	public UILabel LB_LevelNo;
	public UILabel LB_QuestType;
	public UILabel LB_QuestGoalType;
	public UILabel LB_QuestGoalValue;
	public UILabel LB_QuestGoalScore;
	public UILabel LB_MoveCount;
	public UILabel LB_Score;
	public GameObject UI_Clock;
	
	/// <summary>
	/// Collection goals with exactly one group use this single-slot widget; two to four groups use
	/// the N arrays below, whose four entries match the four flags in _collectColmplete.
	/// </summary>
	public GameObject UI_CollectGroup1;
	public UISprite UI_GroupSprite1;
	public UISprite UI_CheckSprite1;
	public UILabel LB_GroupCount1;
	
	public GameObject UI_CollectGroupN;
	public UISprite[] UI_GroupSpriteN;
	public UISprite[] UI_CheckSpriteN;
	public UILabel[] LB_GroupCountN;
	
	/// <summary>
	/// Three star markers, laid out in Start along a 240-unit gauge in proportion to the thresholds
	/// in _StarGrade.
	/// </summary>
	public GameObject[] UI_StarGrade;
	public UISprite UI_StarGuage;
	
	public GameObject UI_QuestBadge;
	public GameObject UI_QuestScoreBG;
	public UISprite UI_BadgeCheckSprite;
	
	/// <summary>
	/// Index 0 is the turn-mode item and index 1 the time-mode item; Start activates one of them
	/// and stores it in UI_ItemPlaying[0].
	/// </summary>
	public GameObject[] UI_ItemTurnTime;
	
	public GameObject[] UI_ItemPlaying;
	
	public GameObject[] UI_ItemBGA;
	public GameObject[] UI_ItemActive;
	public GameObject[] UI_ItemLock;
	public GameObject[] ItemBuy;
	public GameObject[] ItemCount;
	public UILabel[] LB_ItemCount;
	
	public GameObject UI_DiscountInfo;
	
	/// <summary>
	/// Set in Start to 3.5 seconds after the current time, which matches the delay before the time
	/// countdown starts; insertPuzzlePlayStatLog measures play time from it.
	/// </summary>
	internal float _startTime;
	/// <summary>
	/// _MoveCountAdd counts every move made, in both quest types, and is logged as the turn of
	/// success. _MoveCount holds the turns left; Start loads it from the limit only for turn
	/// quests.
	/// </summary>
	internal int _MoveCountAdd, _MoveCount;

	/// <summary>
	/// Running score, held as ObscuredInt and converted implicitly wherever it is compared,
	/// formatted or logged.
	/// </summary>
	internal ObscuredInt _ScrPo;
	
	/// <summary>
	/// _QuestType 1 is a turn limit and 2 is a time limit in seconds; _QuestLimit is that limit.
	/// </summary>
	internal int _QuestType, _QuestLimit;
	/// <summary>
	/// _QuestGoalType 1 is a score target, 2 is collecting item groups and 3 is a badge count;
	/// _QuestGoalValue holds the target for types 1 and 3.
	/// </summary>
	internal int _QuestGoalType, _QuestGoalValue;
	/// <summary>
	/// _BonusType 0 means no bonus quest; types 1 to 5 are checked against _BonusLimit at the end
	/// of checkMissionSuccess.
	/// </summary>
	internal int _BonusType, _BonusLimit;
	/// <summary>
	/// When 1, reaching the goal ends the level at once with the success toast instead of entering
	/// joy mode.
	/// </summary>
	internal int _noJoyMode = 0;
	
	internal int _DestroyCount, _newFruitBadgeColumnInCount, _newFruitLeafColumnInCount;
	internal int _BadgeInCount, _BadgeFallOutCount, _BadgeAssignCount;
	
	internal int _CollectGroupCount;
	/// <summary>
	/// Per-slot collected counts, 21 slots, indexed through CollectItemDic. ItemCollectCount fills
	/// them and subCollectGoal compares them with the required amounts.
	/// </summary>
	internal int[] _CollectItemCount;
	
	/// <summary>
	/// Three ascending score thresholds; _nowStarGrade counts how many have been passed, from 0 to
	/// 3.
	/// </summary>
	internal int[] _StarGrade;
	internal int _nowStarGrade = 0;
	
	internal int _ItemInGameCount;
	internal int[] _ItemInGameEnabled;
	
	/// <summary>
	/// Maps item codes used in the level data to slots of _CollectItemCount, so a group's code can
	/// be compared with what ItemCollectCount counted.
	/// </summary>
	Dictionary<int, int> CollectItemDic;
	int _badgeScore;
	
	/// <summary>
	/// Per-group completion flags set by subCollectGoal; checkMissionSuccess counts them against
	/// _CollectGroupCount.
	/// </summary>
	bool[] _collectColmplete;
	
	/// <summary>
	/// Stays 0 unless Start reads a stored record for a replayed earlier stage; any nonzero value
	/// blocks the bonus quest check.
	/// </summary>
	int bonusQSuccess;
	
	internal bool isFinish;
	internal bool isSuccess;
	internal bool isJoyMode;
	internal bool isShowSuccessToast;
	internal bool updatePuzzlePlayRecordDone;
	/// <summary>
	/// 0 until a bonus quest condition is met, then 1. The 0 to 1 change is what shows the bonus
	/// toast only once.
	/// </summary>
	internal int isBonusQPass;
	internal int OutOfTurnTimeCount;
	internal int UseExtraItemCount;
	/// <summary>
	/// Six counters for in-game item use, sent as they are with the stat log.
	/// </summary>
	internal int[] inGameItemUseCount;
	
	/// <summary>
	/// Values captured at success or finish time and sent by insertPuzzlePlayStatLog.
	/// </summary>
	int _log_succ_turn;
	int _log_succ_time;
	int _log_succ_score;
	int _log_finish_score;
	int _log_bonus_turntime;
	
	internal string _ItemCollectCount = string.Empty;
	
	/// <summary>
	/// Builds the code-to-slot table before any Start runs. The slot order matches
	/// ItemCollectCount: codes 1 to 6 are the six fruits (slot 0 is Apple), 11 to 17 the special
	/// pieces, 101 to 105 jelly and obstacles, 201 the butterfly, 106 and 107 the later obstacles.
	/// </summary>
	void Awake()
	{
		instance = this;
		
		CollectItemDic = new Dictionary<int, int>();
		CollectItemDic.Add(1, 0);
		CollectItemDic.Add(2, 1);
		CollectItemDic.Add(3, 2);
		CollectItemDic.Add(4, 3);
		CollectItemDic.Add(5, 4);
		CollectItemDic.Add(6, 5);
		
		CollectItemDic.Add(11, 6);
		CollectItemDic.Add(12, 7);
		CollectItemDic.Add(13, 8);
		CollectItemDic.Add(14, 9);
		CollectItemDic.Add(15, 10);
		CollectItemDic.Add(16, 11);
		CollectItemDic.Add(17, 12);
		
		CollectItemDic.Add(101, 13);
		CollectItemDic.Add(102, 14);
		CollectItemDic.Add(103, 15);
		CollectItemDic.Add(104, 16);
		CollectItemDic.Add(105, 17);
		
		CollectItemDic.Add(201, 18);
		
		CollectItemDic.Add(106, 19);
		CollectItemDic.Add(107, 20);
		
		// 21 slots, one per dictionary entry, numbered 0 to 20.
		_CollectItemCount = new int[21];
	}
	
	/// <summary>
	/// Copies the level's quest settings and resets per-level state, then sets up the labels and
	/// widgets for the quest type and goal type, lays out the stars and item buttons, and stores
	/// the play start time. Quest types other than 1 and 2, or goal types other than 1 to 3, leave
	/// their widgets as placed in the scene.
	/// </summary>
	void Start()
	{
		_QuestType              = LevelStructure.instance.questType;
		_QuestLimit             = LevelStructure.instance.questLimit;
		
		_QuestGoalType          = LevelStructure.instance.questGoalType;
		_QuestGoalValue         = LevelStructure.instance.questGoalValue;
		
		_BonusType              = LevelStructure.instance.bonusType;
		_BonusLimit             = LevelStructure.instance.bonusLimit;
		
		_noJoyMode              = LevelStructure.instance.noJoyMode;
		
		_CollectGroupCount      = LevelStructure.instance.questCollectGroupCount;
	
		_ItemInGameCount        = LevelStructure.instance.ItemInGameCount;
		_ItemInGameEnabled      = LevelStructure.instance.ItemInGameEnabled;

		_DestroyCount               = 0;
		_newFruitBadgeColumnInCount = 0;
		
		_BadgeInCount = 0;
		
		_nowStarGrade = 0;
		_StarGrade = LevelStructure.instance.starGrade;
		
		// Four flags, the most collect groups the layout below supports.
		_collectColmplete = new bool[4];
		
		inGameItemUseCount = new int[6] {0,0,0,0,0,0};
	
		isFinish         = false;
		isSuccess        = false;
		
		isJoyMode        = false;
		isShowSuccessToast = false;
		isBonusQPass     = 0;
		
		updatePuzzlePlayRecordDone = false;
		
		OutOfTurnTimeCount = 0;
		
		_MoveCountAdd = 0;
		
		// Guests always see a fixed title. Otherwise the stage label is written only for a nonzero
		// stage; at zero it keeps its scene text.
		if(PuzzleGUIControl.instance.isGuestPlay) {
			LB_LevelNo.text = "Guest Stage";
		} else {
			
			if(GameStateManager.instance.getMyPuzzleStartAt() != 0) {
				LB_LevelNo.text = "Stage " + GameStateManager.instance.getMyPuzzleStartAt();
			}
			
		}
		
		if(_QuestType == 1) {
			LB_QuestType.text       = Language.Get("PUZZLEQUEST_TYPE_TURN", "Sheet1");
			
			_MoveCount = _QuestLimit;
			LB_MoveCount.text = _MoveCount.ToString();
			
			UI_ItemTurnTime[0].SetActive(true);
			UI_ItemTurnTime[1].SetActive(false);
			
			// Replaces entry 0 with the active turn item so later code gets the right widget
			// without checking the quest type.
			UI_ItemPlaying[0] = UI_ItemTurnTime[0];
			
			UI_Clock.SetActive(false);
			
			// With startup item 0, the label starts 3 lower and addTurnAtStartup counts it up to
			// _MoveCount. For a limit of 20 it shows 17, then 17, 18, 19, 20; _MoveCount itself is
			// not changed.
			if(GameStateManager.instance.getPuzzleStartupItems(0)) {
				LB_MoveCount.text = (_MoveCount-3).ToString();
				
				StartCoroutine(addTurnAtStartup(_MoveCount-3));
			}
		} else if(_QuestType == 2) {
			LB_QuestType.text       = Language.Get("PUZZLEQUEST_TYPE_TIME", "Sheet1");
			
			LB_MoveCount.text = _QuestLimit.ToString();
			
			UI_ItemTurnTime[0].SetActive(false);
			UI_ItemTurnTime[1].SetActive(true);
			
			UI_ItemPlaying[0] = UI_ItemTurnTime[1];
			
			UI_Clock.SetActive(true);
			
			// The time version counts up 5 seconds over 2.8 + 0.6 + 0.3 = 3.7 seconds, so the
			// countdown starts later (4.1 s instead of 3.5 s) to let the animation finish first.
			if(GameStateManager.instance.getPuzzleStartupItems(0)) {
				LB_MoveCount.text = (_QuestLimit-5).ToString();
				StartCoroutine(addTimeAtStartup(_QuestLimit-5));
				Invoke("startTimeCountDown", 4.1f);
			} else {
				Invoke("startTimeCountDown", 3.5f);
			}
			
		}
		
		if(_QuestGoalType == 1) {
			LB_QuestGoalType.text   = Language.Get("PUZZLEQUEST_GOAL_SCORE", "Sheet1");
			LB_QuestGoalScore.text  = _QuestGoalValue.ToString("N0");
			
			LB_QuestGoalScore.enabled = true;
			LB_QuestGoalValue.gameObject.SetActive(false);
			UI_QuestScoreBG.SetActive(true);
			UI_QuestBadge.SetActive(false);
			
			UI_CollectGroup1.SetActive(false);
			UI_CollectGroupN.SetActive(false);
		} else if(_QuestGoalType == 2) {
			LB_QuestGoalType.text   = Language.Get("PUZZLEQUEST_GOAL_TITLE", "Sheet1");
			
			LB_QuestGoalScore.enabled = false;
			LB_QuestGoalValue.gameObject.SetActive(false);
			UI_QuestScoreBG.SetActive(false);
			UI_QuestBadge.SetActive(false);
		
			if(_CollectGroupCount == 1) {
				UI_CollectGroup1.SetActive(true);
				UI_CollectGroupN.SetActive(false);
				
				// Sprite names are built from the level's item code, so each code needs a matching
				// "UIP_" sprite.
				UI_GroupSprite1.spriteName = "UIP_" + LevelStructure.instance.questCollectRemoveItem[0,0];
				LB_GroupCount1.text        = LevelStructure.instance.questCollectRemoveItem[0, 1].ToString();
				
				UI_CheckSprite1.gameObject.SetActive(false);
			} else if(_CollectGroupCount == 2) {
				UI_CollectGroup1.SetActive(false);
				UI_CollectGroupN.SetActive(true);
				// Two groups sit 35 units lower than the three- and four-group layout, which uses
				// the origin.
				UI_CollectGroupN.transform.localPosition = new Vector3(0, -35, 0);
				
				UI_GroupSpriteN[0].gameObject.SetActive(true);
				UI_GroupSpriteN[1].gameObject.SetActive(true);
				UI_GroupSpriteN[2].gameObject.SetActive(false);
				UI_GroupSpriteN[3].gameObject.SetActive(false);
				
				LB_GroupCountN[0].gameObject.SetActive(true);
				LB_GroupCountN[1].gameObject.SetActive(true);
				LB_GroupCountN[2].gameObject.SetActive(false);
				LB_GroupCountN[3].gameObject.SetActive(false);
				
				for(int i=0 ; i<_CollectGroupCount ; i++) {
					UI_GroupSpriteN[i].spriteName = "UIP_" + LevelStructure.instance.questCollectRemoveItem[i,0];
					LB_GroupCountN[i].text        = LevelStructure.instance.questCollectRemoveItem[i, 1].ToString();
					
					UI_CheckSpriteN[i].gameObject.SetActive(false);
				}
			} else if(_CollectGroupCount == 3) {
				UI_CollectGroup1.SetActive(false);
				UI_CollectGroupN.SetActive(true);
				UI_CollectGroupN.transform.localPosition = new Vector3(0, 0, 0);
				
				UI_GroupSpriteN[0].gameObject.SetActive(true);
				UI_GroupSpriteN[1].gameObject.SetActive(true);
				UI_GroupSpriteN[2].gameObject.SetActive(true);
				UI_GroupSpriteN[3].gameObject.SetActive(false);
				
				LB_GroupCountN[0].gameObject.SetActive(true);
				LB_GroupCountN[1].gameObject.SetActive(true);
				LB_GroupCountN[2].gameObject.SetActive(true);
				LB_GroupCountN[3].gameObject.SetActive(false);
				
				for(int i=0 ; i<_CollectGroupCount ; i++) {
					UI_GroupSpriteN[i].spriteName = "UIP_" + LevelStructure.instance.questCollectRemoveItem[i,0];
					LB_GroupCountN[i].text        = LevelStructure.instance.questCollectRemoveItem[i, 1].ToString();
					
					UI_CheckSpriteN[i].gameObject.SetActive(false);
				}
			} else if(_CollectGroupCount == 4) {
				UI_CollectGroup1.SetActive(false);
				UI_CollectGroupN.SetActive(true);
				UI_CollectGroupN.transform.localPosition = new Vector3(0, 0, 0);
				
				UI_GroupSpriteN[0].gameObject.SetActive(true);
				UI_GroupSpriteN[1].gameObject.SetActive(true);
				UI_GroupSpriteN[2].gameObject.SetActive(true);
				UI_GroupSpriteN[3].gameObject.SetActive(true);
				
				LB_GroupCountN[0].gameObject.SetActive(true);
				LB_GroupCountN[1].gameObject.SetActive(true);
				LB_GroupCountN[2].gameObject.SetActive(true);
				LB_GroupCountN[3].gameObject.SetActive(true);
				
				for(int i=0 ; i<_CollectGroupCount ; i++) {
					UI_GroupSpriteN[i].spriteName = "UIP_" + LevelStructure.instance.questCollectRemoveItem[i,0];
					LB_GroupCountN[i].text        = LevelStructure.instance.questCollectRemoveItem[i, 1].ToString();
					
					UI_CheckSpriteN[i].gameObject.SetActive(false);
				}
			}
		} else if(_QuestGoalType == 3) {
			
			_badgeScore = 0;
			
			LB_QuestGoalType.text   = Language.Get("PUZZLEQUEST_GOAL_TITLE", "Sheet1");
			
			LB_QuestGoalValue.text  = _QuestGoalValue.ToString();
			
			LB_QuestGoalScore.enabled = false;
			LB_QuestGoalValue.gameObject.SetActive(true);
			UI_QuestScoreBG.SetActive(false);
			UI_QuestBadge.SetActive(true);
			UI_BadgeCheckSprite.gameObject.SetActive(false);
			
			UI_CollectGroup1.SetActive(false);
			UI_CollectGroupN.SetActive(false);
		}
		
		// Only a replay of a stage below the player's furthest level reads the stored bonus record
		// into bonusQSuccess.
		if(GameStateManager.instance.getMyPuzzleStartAt() < GameStateManager.instance.getMyPuzzleLevel()) {
			bonusQSuccess = GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt()-1, 3);
		}
		
		_ScrPo = 0;
		if(_ScrPo != 0) {
			LB_Score.text = _ScrPo.ToString();
		}
		
		// The gauge spans half of the first threshold plus the third, and positions are computed
		// in integer math. For thresholds 1000, 2000, 3000: starMax = 500 + 3000 = 3500, and
		// positions are 240000/3500 - 120 = -52, 480000/3500 - 120 = 17, and 720000/3500 - 120 =
		// 85. AddScore divides by the same starMax, so the gauge is full at 3500.
		starMax = _StarGrade[0]/2 + _StarGrade[2];
		
		float[] starPos = new float[3] {(240 * _StarGrade[0] / starMax) - 120, 
		                                (240 * _StarGrade[1] / starMax) - 120, 
		                                (240 * _StarGrade[2] / starMax) - 120};
		
		for(int i=0 ; i<UI_StarGrade.Length ; ++i) {
			UI_StarGrade[i].transform.localPosition = new Vector3(starPos[i], 20, 0);
		}
		
		UI_StarGuage.fillAmount = 0;
		
		// Slot i shows the owned count of player item i+4. A count of zero shows the buy button
		// instead, and only slots below 6 have one.
		for(int i=0 ; i<_ItemInGameCount ; ++i) {
			if(_ItemInGameEnabled[i] == 1) {
				
				UI_ItemActive[i].SetActive(true);
				UI_ItemLock[i].SetActive(false);
				
				if(GameStateManager.instance.getMyPuzzleItem(i+4) == 0) {
					
					if(i < 6) {
						ItemBuy[i].SetActive(true);
					}
					ItemCount[i].SetActive(false);
				} else {
					
					ItemBuy[i].SetActive(false);
					ItemCount[i].SetActive(true);
					LB_ItemCount[i].text = GameStateManager.instance.getMyPuzzleItem(i+4).ToString();
				}
			} else {
				
				UI_ItemActive[i].SetActive(false);
				UI_ItemLock[i].SetActive(true);
			}
		}
		
		// Guest play locks every item slot, overriding the setup above.
		if(PuzzleGUIControl.instance.isGuestPlay) {
			
			for(int i=0 ; i<UI_ItemActive.Length ; ++i) {
				UI_ItemActive[i].SetActive(false);
				UI_ItemLock[i].SetActive(true);
			}
		}
		
		_startTime = Time.realtimeSinceStartup + 3.5f;
	}
	
	/// <summary>
	/// Time-limit state. timeReset is when the countdown started, pauseTimeInterval is the total
	/// paused time so far, and distanceTimeInterval is when Update last ticked.
	/// </summary>
	bool TimeLimitStart;
	
	float timeNow;
	float timeReset;
	float timePause;
	
	float pauseTimeInterval;
	
	float distanceTimeInterval; 
	
	int remainedSeconds;
	
	bool isTimePause;
	
	bool alarmShown;
	
	/// <summary>
	/// Seconds left as last computed by Update; remainTimeToScore counts it down, and
	/// extraTimeResume reads it.
	/// </summary>
	int QuestTime;
	/// <summary>
	/// Score for AddScore() with no amount; AddScore sets it to 200 for good once joy mode is on.
	/// </summary>
	int basicscore = 100;
	
	/// <summary>
	/// Time quests only. Update ticks once more than a second has passed since the last tick;
	/// because distanceTimeInterval starts at 0, the first tick happens at once. Left time = limit
	/// + elapsed-time term, truncated toward zero: limit 60, started at 100, now 130.4, 2 s paused
	/// gives 60 + (int)(-28.4) = 32. It stops while paused or finished.
	/// </summary>
	void Update() {
		if(_QuestType == 2 && TimeLimitStart && !isTimePause && !isFinish) {
			
			timeNow = Time.realtimeSinceStartup;
			
			if(timeNow > distanceTimeInterval + 1.0f) {
				
				distanceTimeInterval = timeNow;
				
				QuestTime = _QuestLimit + (int)(timeReset - timeNow + pauseTimeInterval);
				
				if(QuestTime < 0) {
					QuestTime = 0;
				}
				
				// Called for its side effect of storing remainedSeconds, which bonus type 2 reads;
				// the formatted string is not used here.
				FormatSeconds(QuestTime);
				
				// Fires only on the tick that shows exactly 11, and only once per level because
				// showCountDownAlarm sets alarmShown.
				if(QuestTime == 11 && !isJoyMode && !alarmShown) {
					StartCoroutine(showCountDownAlarm(2));
				}
				
				LB_MoveCount.text = QuestTime.ToString();
				
				HOTween.From(LB_MoveCount.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0.7f,0.7f,0.7f)).Ease(EaseType.EaseOutBack));
				
				// Time ran out. With the goal already met, the level ends with the success toast.
				// Otherwise the countdown is paused and openOutOfTimePopUp checks the goal one
				// last time before deciding.
				if(_QuestLimit + (int)(timeReset - timeNow + pauseTimeInterval) <= 0) {
					
					_log_finish_score = _ScrPo;
					
					if(isSuccess) {
						isFinish = true;
						
						PuzzleGUIControl.instance.Game_Modal.SetActive(true);
						
						StartCoroutine(showSuccessToastforTimeType(0.1f));
					} else {
						
						PuzzleGUIControl.instance.Game_Modal.SetActive(true);
						
						pauseTimeCountDown();
						
						isFinish = true;
						
						
						StartCoroutine(openOutOfTimePopUp(0f));
					}
				} else if(isSuccess && !isJoyMode) {
					pauseTimeCountDown();
					
					
					
					PuzzleGUIControl.instance.Game_Modal.SetActive(true);
					
					
					_log_succ_time  = (int)(timeNow-timeReset);
					_log_succ_score = _ScrPo;
					
					if(_noJoyMode == 1) {
						
						isFinish = true;
						
						PuzzleGUIControl.instance.Game_Modal.SetActive(true);
						
						StartCoroutine(showSuccessToastforTimeType(0.1f));
						
					} else {
						StartCoroutine(showJoyModeToast(0.1f));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Run by Invoke from Start after the intro delay; until then Update does nothing for time
	/// quests.
	/// </summary>
	void startTimeCountDown() {
		timeReset = Time.realtimeSinceStartup;
		
		TimeLimitStart = true;
	}
	
	/// <summary>
	/// Only records when the pause began; resumeTimeCountDown adds the paused span so that time is
	/// not counted as used.
	/// </summary>
	internal void pauseTimeCountDown() {
		timePause = Time.realtimeSinceStartup;
		isTimePause = true;
	}
	
	/// <summary>
	/// Adds the time since pauseTimeCountDown to the total pause, so QuestTime continues from where
	/// it stopped. It assumes a pause came first; otherwise timePause holds an old value. It also
	/// clears the input-blocking modal.
	/// </summary>
	internal void resumeTimeCountDown() {
		pauseTimeInterval = pauseTimeInterval + Time.realtimeSinceStartup - timePause;
		isTimePause = false;
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(false);
	}
	
	/// <summary>
	/// questType 1 plays sound 42 once after a short delay; questType 2 plays it on loop after a
	/// further 0.3 s. The alarm character slides in from off-screen, shows its bubble after 0.5 s,
	/// slides back after 1.7 s and is destroyed 0.7 s later.
	/// </summary>
	IEnumerator showCountDownAlarm(int questType)
	{
		SoundManager.instance.playPuzzleSound(43);
		alarmShown = true;
		
		yield return new WaitForSeconds(0.1f);
		
		if(questType == 1) {
			StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(42, 0.2f));
		} else if (questType == 2) {
			yield return new WaitForSeconds(0.3f);
			SoundManager.instance.playPuzzleSoundLoop(42);
		}
		
		GameObject CharacterObject = (GameObject) Instantiate(PuzzleGUIControl.instance.Alarm_Character);
		CharacterObject.transform.parent = GameObject.Find("UIBG").transform;
		CharacterObject.transform.localScale = new Vector3(1,1,1);
		CharacterObject.transform.localPosition = new Vector3(-700, -255, 0);
		
		HOTween.To(CharacterObject.transform,0.4f,new TweenParms().Prop("localPosition", new Vector3(-70, -115, 1)).Ease(EaseType.EaseOutCubic));
		
		yield return new WaitForSeconds(0.5f);
		
		CharacterObject.GetComponent<CharacterAlarmManager>().showBubbleText();
		
		yield return new WaitForSeconds(1.7f);
		
		HOTween.To(CharacterObject.transform,0.3f,new TweenParms().Prop("localPosition", new Vector3(-700, -255, 0)).Ease(EaseType.EaseOutCirc));
		
		Destroy(CharacterObject, 0.7f);
	}

	/// <summary>
	/// Stores the value in remainedSeconds and returns it as minutes and two-digit seconds, for
	/// example 75 gives "1:15".
	/// </summary>
	internal string FormatSeconds(int timeLimit)
	{
		remainedSeconds = timeLimit;
		
		int m = timeLimit / 60;
		int s = timeLimit % 60;
		
		return string.Format( "{0:0}:{1:00}", m, s);
	}

	/// <summary>
	/// Waits until GameManager is no longer busy, checking every 0.2 s, so any chain that is still
	/// running can still meet the goal. It then runs checkMissionSuccess once more and shows
	/// success or the out-of-turn popup.
	/// </summary>
	public IEnumerator openOutOfTimePopUp(float delay = 0f) {
		yield return new WaitForSeconds(delay);
		
		while(true) {
			
			if(!GameManager.instance.isBusy) {
				break;
			}
			
			yield return new WaitForSeconds(0.2f);
		}
		
		checkMissionSuccess();
		
		yield return new WaitForSeconds(0.1f);
		
		if(isSuccess) {
			
			StartCoroutine(showSuccessToastforTimeType(0.2f));
		} else {
			
			StartCoroutine(PuzzleGUIControl.instance.openOutOfTurnPopUp(0.2f));
		}
	}
	
	GameObject effectJoyMode;
	
	/// <summary>
	/// isJoyMode is set before any wait, so the success checks in Update and checkMissionSuccess
	/// stop at once. The visuals and music follow after the board is idle.
	/// </summary>
	public IEnumerator showJoyModeToast(float delay = 0f) {
		isJoyMode = true;
		
		yield return new WaitForSeconds(delay);
		
		while(true) {
			
			if(!GameManager.instance.isBusy) {
				break;
			}
			
			yield return new WaitForSeconds(0.3f);
		}
		
		UI_DiscountInfo.SetActive(false);
		
		effectJoyMode = Instantiate(GamePrefabs.instance.effectJoyMode, 
		                            new Vector3(2, 0, 0), 
		                            Quaternion.identity) as GameObject;
		effectJoyMode.transform.localEulerAngles = new Vector3(-90, 0, 0);
		
		PuzzleGUIControl.instance.showJoymodeBG();
		
		StartCoroutine(PuzzleGUIControl.instance.showToastPopUp(ToastMessageType.JoyMode, 0f));
		
		yield return new WaitForSeconds(1.5f);
		
		LevelMusicManager.instance.PlayActionMusic(1);
		
	}
	
	/// <summary>
	/// Keeps input blocked and waits until GameOperations reports that its remaining-item check has
	/// started before showing the success toast.
	/// </summary>
	public IEnumerator showSuccessToast(float delay = 0f) {
		yield return new WaitForSeconds(delay);
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		
		while(true) {
			
			if(GameOperations.instance.checkRemainedItemStart) {
				break;
			}
			
			yield return new WaitForSeconds(0.2f);
		}
		
		StartCoroutine(PuzzleGUIControl.instance.showToastPopUp(ToastMessageType.Success, 0f));
	}
	
	/// <summary>
	/// Time-mode success: waits for the board to settle, shows the toast, and 2.3 s later starts
	/// GameOperations' remaining-item check itself.
	/// </summary>
	public IEnumerator showSuccessToastforTimeType(float delay = 0f) {
		yield return new WaitForSeconds(delay);
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		
		while(true) {
			
			if(!GameManager.instance.isBusy) {
				break;
			}
			
			yield return new WaitForSeconds(0.2f);
		}
		
		StartCoroutine(PuzzleGUIControl.instance.showToastPopUp(ToastMessageType.Success, 0f));
		
		yield return new WaitForSeconds(2.3f);
		
		
		StartCoroutine(GameOperations.instance.checkRemainedItem(0));
	}

	/// <summary>
	/// Turns each remaining turn into AddScore(1000), which is 2000 in joy mode, one per 0.2 s, and
	/// then sends the play record if that has not been done yet. For 4 turns left outside joy mode
	/// the score rises by 4000.
	/// </summary>
	public IEnumerator remainTurnToScore(float delay = 0f)
	{
		GameObject effectInstance = Instantiate(GamePrefabs.instance.effectUIScoreUpPanel,
		                                        LB_Score.transform.position,
		                                        Quaternion.identity) as GameObject;
		effectInstance.transform.parent = LB_Score.transform.parent;
		effectInstance.transform.localScale = Vector3.one;
		
		yield return new WaitForSeconds(delay);
		
		while(_MoveCount > 0) {
			
			_MoveCount--;
			
			LB_MoveCount.text = _MoveCount.ToString();
			
			HOTween.From(LB_MoveCount.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.8f,0.8f,0.8f)).Ease(EaseType.EaseOutBack));
			
			AddScore(1000);
			
			HOTween.From(LB_Score.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.8f,0.8f,0.8f)).Ease(EaseType.EaseOutBack));
			
			SoundManager.instance.playPuzzleSound(13);
			
			yield return new WaitForSeconds(0.2f);
		}
		
		if(!instance.updatePuzzlePlayRecordDone) {
			StartCoroutine( updatePuzzlePlayRecord(0) );
		}
		
		Destroy(effectInstance, 0.1f);
	}
	
	/// <summary>
	/// Same as remainTurnToScore, but each remaining second from QuestTime gives 700, or 1400 in
	/// joy mode.
	/// </summary>
	public IEnumerator remainTimeToScore(float delay = 0f)
	{
		GameObject effectInstance = Instantiate(GamePrefabs.instance.effectUIScoreUpPanel,
		                                        LB_Score.transform.position,
		                                        Quaternion.identity) as GameObject;
		effectInstance.transform.parent = LB_Score.transform.parent;
		effectInstance.transform.localScale = Vector3.one;
		
		yield return new WaitForSeconds(delay);
		
		while(QuestTime > 0) {
			
			QuestTime--;
			
			LB_MoveCount.text = QuestTime.ToString();
			
			HOTween.From(LB_MoveCount.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.8f,0.8f,0.8f)).Ease(EaseType.EaseOutBack));
			
			AddScore(700);
			
			HOTween.From(LB_Score.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.8f,0.8f,0.8f)).Ease(EaseType.EaseOutBack));
			
			SoundManager.instance.playPuzzleSound(13);
			
			yield return new WaitForSeconds(0.2f);
		}
		
		if(!instance.updatePuzzlePlayRecordDone) {
			StartCoroutine( updatePuzzlePlayRecord(0) );
		}
		
		Destroy(effectInstance, 0.1f);
	}
	
	/// <summary>
	/// Fades in the loading modal, fades out the horizontal UI and moves the camera, then sends the
	/// stage, star grade, score, bonus flag and an optional LM_ID to the server. The iTween
	/// onupdate names call setAlphaModal and setAlpha by name, so those methods must keep their
	/// names.
	/// </summary>
	public IEnumerator updatePuzzlePlayRecord(float delay = 0f) {
		
		if(effectJoyMode != null) {
			Destroy(effectJoyMode);
		}
		
		yield return new WaitForSeconds(delay);
		
		PuzzleGUIControl.instance.Container_Modal.SetActive(true);
		PuzzleGUIControl.instance.Container_Loding.SetActive(true);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.8f, "time", 0.4f, "easetype", "linear", "onupdate", "setAlphaModal", "delay", 0.1f));
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlpha", "delay", 0.8f));
		
		iTween.MoveTo(ScreenManager.instance.mainCamera.gameObject, iTween.Hash("time", 0.5f ,"position" , new Vector3(-10, 0, -10), "islocal", true, "easetype", iTween.EaseType.easeInBack, "delay", 0.8f));
		
		string LM_ID = string.Empty;
		
		// LM_ID is only built when the played stage is the player's furthest level and a multiple
		// of 5. Stage 35 gives map (34/20)+1 = 2 and slot 7 % 4 = 3, so "LM_002_03"; stage 20
		// gives slot 0, which becomes 4, so "LM_001_04".
		if(GameStateManager.instance.getMyPuzzleLevel() == GameStateManager.instance.getMyPuzzleStartAt()) {
			if((GameStateManager.instance.getMyPuzzleStartAt()%5) == 0) {
				
				int mapCount     = (GameStateManager.instance.getMyPuzzleStartAt()-1) / 20 + 1;
				int levelCountTp = (GameStateManager.instance.getMyPuzzleStartAt() / 5) % 4;
				
				if(levelCountTp == 0) {
					levelCountTp = 4;	
				}
				
				LM_ID = "LM_" + mapCount.ToString("D3")
				              + "_" + levelCountTp.ToString("D2");
			}
		}
		
		// A finished record always reports at least one star, even when no threshold was reached.
		if(_nowStarGrade == 0) {
			_nowStarGrade = 1;
		}
		
		int bonusQKeyGet = 0;
		if(isBonusQPass == 1) {
			bonusQKeyGet = 1;
		}
		
		_log_finish_score = _ScrPo;
		
		LevelMusicManager.instance.Stop();
		
		StartCoroutine(ServerDataManager.instance.updatePuzzlePlayRecord(GameStateManager.instance.getMyPuzzleStartAt(), 
		                                                                  _nowStarGrade, 
		                                                                  _ScrPo, 
		                                                                  bonusQKeyGet, 
		                                                                  LM_ID));
	}
	
	public void updateBonusQRecord(float delay = 0f) {
		int bonusQKeyGet = 0;
		if(isBonusQPass == 1) {
			bonusQKeyGet = 1;
		}
		
		StartCoroutine(ServerDataManager.instance.updateBonusQRecord(GameStateManager.instance.getMyPuzzleStartAt(), bonusQKeyGet));
	}
	
	/// <summary>
	/// Play time is measured before the delay. Success is logged as 1, or -1 for failure. The turn
	/// or time of success depends on the quest type. The bonus is 0 when none exists, 1 if passed
	/// and -1 if missed. Goal results hold the final score, the per-group collected counts or the
	/// badge count, and the flags mark which of the four startup items were used.
	/// </summary>
	public IEnumerator insertPuzzlePlayStatLog(float delay = 0f) {
		
		int _playTime     = (int)(Time.realtimeSinceStartup - _startTime);
		
		int _successLog   = -1;
		
		int _succ_turntime = 0;
		int _bonus_quest  = 0;
		
		yield return new WaitForSeconds(delay);
		
		if(isSuccess) {
			_successLog = 1;
		}
		
		if(_QuestType == 1) {
			_succ_turntime = _log_succ_turn;
		} else if(_QuestType == 2) {
			_succ_turntime = _log_succ_time;
		}
		
		if(_BonusType != 0) {
			if(isBonusQPass==1) {
				_bonus_quest = 1;
			} else {
				_bonus_quest = -1;
			}
		} else {
			_bonus_quest = 0;
		}
		
		int[] questGoalResult = new int[4] {0,0,0,0};
		int[] item_start      = new int[4] {0,0,0,0};
		
		if(_QuestGoalType == 1) {
			questGoalResult[0] = _log_finish_score;
		} else if(_QuestGoalType == 2) {
				for(int i=0 ; i<_CollectGroupCount ; i++) {
					// Throws KeyNotFoundException if a group's code is not in CollectItemDic.
					var key = CollectItemDic[LevelStructure.instance.questCollectRemoveItem[i, 0]];
					
					questGoalResult[i] = _CollectItemCount[key];
				}
		}  else if(_QuestGoalType == 3) {
			questGoalResult[0] = _badgeScore;
		}
		
		for(int i=0 ; i<4 ; ++i) {
			if(GameStateManager.instance.getPuzzleStartupItems(i)) {
				item_start[i] = 1;
			} else {
				item_start[i] = 0;
			}
		}
		
		StartCoroutine(ServerDataManager.instance.insertPuzzlePlayStatLog(questGoalResult,
		                                                                  item_start,
		                                                                  inGameItemUseCount,
		                                                                  _successLog, 
		                                                                  _succ_turntime, 
		                                                                  _log_succ_score, 
		                                                                  _log_finish_score, 
		                                                                  _nowStarGrade, 
		                                                                  _playTime,
		                                                                  _bonus_quest, 
		                                                                  _log_bonus_turntime,
		                                                                  UseExtraItemCount));
	}

	
	/// <summary>
	/// Goal checks run only before joy mode. A met goal sets isSuccess, and with turns left it
	/// either ends the level (_noJoyMode 1, once, guarded by isShowSuccessToast) or starts joy
	/// mode. The bonus quest is then checked on every call, and finally a turn quest that succeeded
	/// with no turns left shows the success toast, which is how joy mode ends.
	/// </summary>
	internal void checkMissionSuccess()
	{
		if(!isJoyMode) {
			
			if(_QuestGoalType == 1) {
				if(_QuestGoalValue <= _ScrPo) {
					
					PuzzleGUIControl.instance.Game_Modal.SetActive(true);
					
					isSuccess = true;
					if(_MoveCount > 0) {
						
						_log_succ_score = _ScrPo;
						_log_succ_turn  = _MoveCountAdd;
						
						if(_noJoyMode == 1) {
							if(isShowSuccessToast == false) {
								isFinish = true;
								
								isShowSuccessToast = true;
								StartCoroutine(showSuccessToast(0.3f));
							}
						} else {
							StartCoroutine(showJoyModeToast(0.1f));
						}
					}
				}
			} else if(_QuestGoalType == 2) {
				
				int _collectColmpleteCount = 0;
				
				for(int i=0 ; i<_CollectGroupCount ; i++) {
					if(_collectColmplete[i]) {
						_collectColmpleteCount++;
					}
				}
				
				// Uses <= so a goal with zero groups counts as met at once.
				if(_CollectGroupCount <= _collectColmpleteCount) {
					PuzzleGUIControl.instance.Game_Modal.SetActive(true);
					
					isSuccess = true;
					if(_MoveCount > 0) {
						
						_log_succ_score = _ScrPo;
						_log_succ_turn  = _MoveCountAdd;
						
						if(_noJoyMode == 1) {
							if(isShowSuccessToast == false) {
								isFinish = true;
								
								isShowSuccessToast = true;
								StartCoroutine(showSuccessToast(0.3f));
							}
						} else {
							StartCoroutine(showJoyModeToast(0.1f));
						}
					}
				}
				
			} else if(_QuestGoalType == 3) {
				if(_QuestGoalValue <= _badgeScore) {
					
					PuzzleGUIControl.instance.Game_Modal.SetActive(true);
					
					isSuccess = true;
					if(_MoveCount > 0) {
						
						_log_succ_score = _ScrPo;
						_log_succ_turn  = _MoveCountAdd;
						
						if(_noJoyMode == 1) {
							if(isShowSuccessToast == false) {
								isFinish = true;
								
								isShowSuccessToast = true;
								StartCoroutine(showSuccessToast(0.3f));
							}
						} else {
							StartCoroutine(showJoyModeToast(0.1f));
						}
					}
				}
			}
		}
		
		// A bonus is only available when the level has one, no replay record blocked it in Start,
		// and the stored record for this stage still shows 0.
		if(_BonusType != 0 && bonusQSuccess == 0 && GameStateManager.instance.getMyPuzzleRecords(GameStateManager.instance.getMyPuzzleStartAt()-1, 3) == 0) {
			
			if(_BonusType == 1) {
				// Type 1: succeed with at least _BonusLimit turns still left.
				if(isSuccess && _BonusLimit <= _MoveCount) {
					
					if(isBonusQPass == 0) {
						StartCoroutine(PuzzleGUIControl.instance.showBonusQToast(0f));
					}
					isBonusQPass = 1;
					_log_bonus_turntime = _MoveCountAdd;
				}
			} else if(_BonusType == 2) {
				// Type 2: succeed while the last ticked seconds left are at most _BonusLimit, and
				// log those seconds instead of a turn.
				if(isSuccess && _BonusLimit >= remainedSeconds) {
					
					if(isBonusQPass == 0) {
						StartCoroutine(PuzzleGUIControl.instance.showBonusQToast(0f));
					}
					isBonusQPass = 1;
					_log_bonus_turntime = remainedSeconds;
				}
			} else if(_BonusType == 3) {
				// Types 3 and 4 need no goal success: the score, or the badge count, only has to
				// reach _BonusLimit. For type 4, subBadgeCount also lowers _BonusLimit by one for
				// every badge.
				if(_BonusLimit <= _ScrPo) {
					
					if(isBonusQPass == 0) {
						StartCoroutine(PuzzleGUIControl.instance.showBonusQToast(0f));
					}
					isBonusQPass = 1;
					_log_bonus_turntime = _MoveCountAdd;
				}
			} else if(_BonusType == 4) {
				if(_BonusLimit <= _badgeScore) {
					
					if(isBonusQPass == 0) {
						StartCoroutine(PuzzleGUIControl.instance.showBonusQToast(0f));
					}
					isBonusQPass = 1;
					_log_bonus_turntime = _MoveCountAdd;
				}
			} else if(_BonusType == 5) {
				
				// Type 5 compares one collected slot with the required amount in
				// bonusQCollectRemoveItem[0,1].
				int key = CollectItemDic[LevelStructure.instance.bonusQCollectRemoveItem[0,0]];
				
				// The codes below get the same _CollectItemCount slots as in CollectItemDic.
				if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 11) {
					key = 6;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 12) {
					key = 7;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 13) {
					key = 8;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 14) {
					key = 9;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 15) {
					key = 10;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 16) {
					key = 11;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 17) {
					key = 12;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 102) {
					key = 14;
				} else if(LevelStructure.instance.bonusQCollectRemoveItem[0,0] == 104) {
					key = 16;
				}
				
				if(LevelStructure.instance.bonusQCollectRemoveItem[0,1] <= _CollectItemCount[key]) {
					
					if(isBonusQPass == 0) {
						StartCoroutine(PuzzleGUIControl.instance.showBonusQToast(0f));
					}
					isBonusQPass = 1;
					_log_bonus_turntime = _MoveCountAdd;
				}
			}
		}
		
		if(isSuccess && _QuestType != 2 && _MoveCount == 0) {
			if(isShowSuccessToast == false && _noJoyMode != 1) {
				isShowSuccessToast = true;
				StartCoroutine(showSuccessToast(0.1f));
			}
		}
	}
	
	/// <summary>
	/// Stays 1 until Start computes it, so the gauge uses the real scale only after Start.
	/// </summary>
	int starMax             = 1;
	
	/// <summary>
	/// An amount of 0 adds basicscore. In joy mode basicscore becomes 200 and explicit amounts
	/// double, so AddScore(500) adds 1000. It then updates the label and gauge and moves up the
	/// star grade. Only score goals and score bonuses are checked here; other goals are checked by
	/// their own counters.
	/// </summary>
	internal void AddScore(int scrPoTP = 0) {
		
		if(isJoyMode) {
			basicscore = 200;
			scrPoTP *= 2;
		}
		
		if(scrPoTP == 0) {
			_ScrPo += basicscore;
		} else if(scrPoTP != 0) {
			_ScrPo += scrPoTP;
		} else {
			_ScrPo += basicscore;
		}
		
		LB_Score.text = _ScrPo.ToString("N0");
		
		UI_StarGuage.fillAmount = (float)_ScrPo / (float)starMax;
		
		// Grades advance one step at a time, so a single large gain past two thresholds takes both.
		if(_ScrPo >= _StarGrade[0] && _nowStarGrade == 0) {
			
			_nowStarGrade = 1;
			UI_StarGrade[0].GetComponent<UISprite>().spriteName = "common-star1";
			
			iTween.PunchScale(UI_StarGrade[0].gameObject, iTween.Hash("time", 0.8f, "amount", new Vector3(1.2f, 1.2f, 1.2f)));
		    GameObject effectStarPrefab = Instantiate( GamePrefabs.instance.effectUIStarBurst[0] , UI_StarGrade[0].transform.position, Quaternion.identity) as GameObject;
			
		}
		if(_ScrPo >= _StarGrade[1] && _nowStarGrade == 1) {
			
			_nowStarGrade = 2;
			
			UI_StarGrade[1].GetComponent<UISprite>().spriteName = "common-star2";

			iTween.PunchScale(UI_StarGrade[1].gameObject, iTween.Hash("time", 0.8f, "amount", new Vector3(1.2f, 1.2f, 1.2f)));
			GameObject effectStarPrefab = Instantiate( GamePrefabs.instance.effectUIStarBurst[0] , UI_StarGrade[1].transform.position, Quaternion.identity) as GameObject;

		}
		if(_ScrPo >= _StarGrade[2] && _nowStarGrade == 2) {
			_nowStarGrade = 3;
			
			UI_StarGrade[2].GetComponent<UISprite>().spriteName = "common-star3";
			
			iTween.PunchScale(UI_StarGrade[2].gameObject, iTween.Hash("time", 0.8f, "amount", new Vector3(1.2f, 1.2f, 1.2f)));
			GameObject effectStarPrefab = Instantiate( GamePrefabs.instance.effectUIStarBurst[0] , UI_StarGrade[2].transform.position, Quaternion.identity) as GameObject;
		}
		
		if(_QuestGoalType == 1 || _BonusType == 3) {
			checkMissionSuccess();
		}
	}
	
	/// <summary>
	/// Each badge raises _badgeScore and shows how many are still needed, switching to the check
	/// mark at zero; for other goal types the count is left alone.
	/// </summary>
	internal void subBadgeCount()
	{
		if(_QuestGoalType == 3) {
			_badgeScore++;
			LB_QuestGoalValue.text = (_QuestGoalValue - _badgeScore).ToString();
			
			if((_QuestGoalValue - _badgeScore) <= 0) {
				LB_QuestGoalValue.gameObject.SetActive(false);
				UI_BadgeCheckSprite.gameObject.SetActive(true);
			}
			
			checkMissionSuccess();
		}
		
		if(_BonusType == 4) {
			_BonusLimit -= 1;
		}
	}
	
	/// <summary>
	/// A coroutine so that, on the last turn, it can wait for the board to settle before the badge
	/// check and the failure popup. Callers must start it with StartCoroutine; calling it directly
	/// does nothing. Time quests only get the move counter and the butterfly step.
	/// </summary>
	internal IEnumerator subMoveCount()
	{
		_MoveCountAdd++;
		
		if(_QuestType == 1) {
			
			_MoveCount--;
			
			// Clamped so extra calls after the last turn cannot go negative and the == 0 branch
			// below runs again.
			if(_MoveCount <= 0) {
				_MoveCount = 0;
			}
			
			LB_MoveCount.text = _MoveCount.ToString();
			
			HOTween.From(LB_MoveCount.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0.7f,0.7f,0.7f)).Ease(EaseType.EaseOutBack));
			
			if(_MoveCount == 0) {
				isFinish = true;
				
				PuzzleGUIControl.instance.Game_Modal.SetActive(true);
				
				
				while(true) {
					
					if(!GameManager.instance.isBusy) {
						break;
					}
					yield return new WaitForSeconds(0.3f);
				}
				
				// Only badge goals are rechecked here. Score and collect goals were already
				// checked by AddScore and subCollectGoal as the final chain resolved.
				if(_QuestGoalType == 3) {
					checkMissionSuccess();
				}
				
				
				if(!isSuccess) {
					
					_log_finish_score = _ScrPo;
					
					// Guests get a different finish popup; registered players get the out-of-turn
					// popup, whose extra-turn path leads to extraTurnResume.
					if(PuzzleGUIControl.instance.isGuestPlay) {
						PuzzleGUIControl.instance.showGuestFinishPopup(2);
					} else {
						StartCoroutine(PuzzleGUIControl.instance.openOutOfTurnPopUp(0.3f));
					}
				}
			}
			
			if(_MoveCount == 5) {
				if(GameStateManager.instance.getMyPuzzleStartAt() > 2 && !isJoyMode && !alarmShown) {
					StartCoroutine(showCountDownAlarm(1));
				}
			}
			
			// With two turns left, shows the discount offer when the stage is above 15, the player
			// owns none of item 4 (the item behind in-game slot 0, see Start), that slot is
			// enabled and joy mode is off.
			if(_MoveCount == 2) {
				if(GameStateManager.instance.getMyPuzzleStartAt() > 15 && GameStateManager.instance.getMyPuzzleItem(4) <= 0 && _ItemInGameEnabled[0] == 1 && !isJoyMode) {
					
					instance.UI_DiscountInfo.gameObject.transform.localScale = Vector3.zero;
					
					instance.UI_DiscountInfo.SetActive(true);
					
					HOTween.To(instance.UI_DiscountInfo.gameObject.transform,0.5f,new TweenParms().Prop("localScale", new Vector3(1.0f,1.0f,1.0f)).Ease(EaseType.EaseOutBack));
				}
			}
		}
		
		if(LevelStructure.instance.isQuestButterFly) {
			// The Unity object test fails once the first butterfly is destroyed. It moves only
			// while fewer butterflies (slot 18) than the goal are collected and the move count is
			// a multiple of the interval, then waits for the board to settle and tests the object
			// again, because it may have been destroyed during the wait.
			if(GameOperations.instance.QuestButterFlyList[0] && _CollectItemCount[18] < LevelStructure.instance.butterFlyGoalCount[0]) {
				
				if(GameOperations.instance.ButterFlyMoveCount % LevelStructure.instance.butterFlyMoveInterval[0] == 0) {
					
					while(true) {
						if(!GameManager.instance.isBusy) {
							
							if(GameOperations.instance.QuestButterFlyList[0]) {
								StartCoroutine(GameOperations.instance.QuestButterFlyList[0].GetComponent<ButterFlyMove>().moveFirst());
							}
							
							break;
						}
						yield return new WaitForSeconds(.15f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Remaining per group = required - collected, shown on its label. At zero or below the label
	/// is replaced by a check mark and the group is flagged done: needing 20 with 13 collected
	/// shows 7.
	/// </summary>
	internal void subCollectGoal()
	{
		if(_QuestGoalType == 2) {
			
			if(_CollectGroupCount == 1) {
				
				var key = CollectItemDic[LevelStructure.instance.questCollectRemoveItem[0, 0]];
				
				if((LevelStructure.instance.questCollectRemoveItem[0, 1] - _CollectItemCount[key]) <= 0) {
					LB_GroupCount1.gameObject.SetActive(false);
					UI_CheckSprite1.gameObject.SetActive(true);
					
					_collectColmplete[0] = true;
				} else {
					LB_GroupCount1.text = (LevelStructure.instance.questCollectRemoveItem[0, 1] - _CollectItemCount[key]).ToString();
				}
			} else {
				for(int i=0 ; i<_CollectGroupCount ; i++) {
					
					var key = CollectItemDic[LevelStructure.instance.questCollectRemoveItem[i, 0]];
					
					if((LevelStructure.instance.questCollectRemoveItem[i, 1] - _CollectItemCount[key]) <= 0) {
						LB_GroupCountN[i].gameObject.SetActive(false);
						UI_CheckSpriteN[i].gameObject.SetActive(true);
						
						_collectColmplete[i] = true;
					} else {
						LB_GroupCountN[i].text = (LevelStructure.instance.questCollectRemoveItem[i, 1] - _CollectItemCount[key]).ToString();
					}
				}
			}
			
			checkMissionSuccess();
		}
	}
	
	/// <summary>
	/// Adds one to the slot that matches what was removed; the slot order matches CollectItemDic.
	/// Obstacles take priority over the object type. Each call ends in subCollectGoal, which does
	/// nothing unless the goal type is 2.
	/// </summary>
	internal void ItemCollectCount(ObjectType ojType, FruitType frType, ObstacleType osType, bool isJelly = false)
	{
		if(osType == ObstacleType.None) {
			if(ojType == ObjectType.Fruit) {
				if(frType == FruitType.Apple) {
					_CollectItemCount[0]++;
				} else if(frType == FruitType.Watermelon) {
					_CollectItemCount[1]++;
				} else if(frType == FruitType.Orange) {
					_CollectItemCount[2]++;
				} else if(frType == FruitType.Grape) {
					_CollectItemCount[3]++;
				} else if(frType == FruitType.Banana) {
					_CollectItemCount[4]++;
				} else if(frType == FruitType.Coconut) {
					_CollectItemCount[5]++;
				}
			} else if(ojType == ObjectType.Horizontal || ojType == ObjectType.Vertical) {
				_CollectItemCount[6]++;
			} else if(ojType == ObjectType.Universal) {
				_CollectItemCount[7]++;
			} else if(ojType == ObjectType.Explosive) {
				_CollectItemCount[8]++;
			} else if(ojType == ObjectType.Cross) {
				_CollectItemCount[9]++;
			} else if(ojType == ObjectType.HorizontalBlast || ojType == ObjectType.VerticalBlast) {
				_CollectItemCount[10]++;
			} else if(ojType == ObjectType.KingCross) {
				_CollectItemCount[11]++;
			} else if(ojType == ObjectType.KingExplosive) {
				_CollectItemCount[12]++;
			} 
		}
		else {
			if(osType == ObstacleType.Box1) {
				_CollectItemCount[14]++;
			} else if(osType == ObstacleType.Ice1) {
				_CollectItemCount[15]++;
			} else if(osType == ObstacleType.Mesh1) {
				_CollectItemCount[16]++;
			} else if(osType == ObstacleType.Construction) {
				_CollectItemCount[17]++;
			} else if(osType == ObstacleType.Butterfly) {
				_CollectItemCount[18]++;
			} else if(osType == ObstacleType.Leaf1) {
				_CollectItemCount[19]++;
			} else if(osType == ObstacleType.Stump1) {
				_CollectItemCount[20]++;
			} 
		}
		
		// A plain fruit with no fruit type and no obstacle counts as jelly only when the caller
		// says so.
		if(ojType == ObjectType.Fruit && frType == FruitType.None && osType == ObstacleType.None) {
			if(isJelly) {
				_CollectItemCount[13]++;
			}
		}
		
		subCollectGoal();
	}

	/// <summary>
	/// Blocks input during the 2.8 s intro, then shows startCount to startCount+3 inclusive, four
	/// steps 0.1 s apart, and frees input again.
	/// </summary>
	public IEnumerator addTurnAtStartup(int startCount = 0)
	{
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		
		yield return new WaitForSeconds(2.8f);
		
		for(int i=startCount ; i<=3+startCount ; i++)
		{
			SoundManager.instance.playPuzzleSound(13);
			
			LB_MoveCount.text = i.ToString();
			
			HOTween.From(LB_MoveCount.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.8f,0.8f,0.8f)).Ease(EaseType.EaseOutBack));
			
			yield return new WaitForSeconds(0.1f);
		}
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(false);
	}
	
	/// <summary>
	/// Same as addTurnAtStartup but counts six values up to startCount+5, then waits 0.3 s more.
	/// </summary>
	public IEnumerator addTimeAtStartup(int startCount = 0)
	{
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		
		yield return new WaitForSeconds(2.8f);
		
		for(int i=startCount ; i<=5+startCount ; i++)
		{
			SoundManager.instance.playPuzzleSound(13);
			
			LB_MoveCount.text = i.ToString();
			
			HOTween.From(LB_MoveCount.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.9f,0.9f,0.9f)).Ease(EaseType.EaseInElastic));
			
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.3f);
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(false);
	}
	
	public void buyPuzzleExtraItem()
	{
		StartCoroutine(ServerDataManager.instance.buyPuzzleExtraItem(OutOfTurnTimeCount));
	}
	
	public void usePuzzleExtraItemInGame(int itemType)
	{
		StartCoroutine(ServerDataManager.instance.usePuzzleExtraItemInGame(itemType));
	}
	
	/// <summary>
	/// Continues a turn quest after running out: adds 5 turns and clears the finish and toast flags
	/// so the success checks and the turn end can run again. addTurnCount shows the rise from the
	/// old count, so 0 becomes 0 to 5.
	/// </summary>
	public void extraTurnResume()
	{
		int changePoint     = _MoveCount;
		
		_MoveCount = _MoveCount + 5;
		
		isFinish           = false;
		isShowSuccessToast = false;
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		
		StartCoroutine(addTurnCount(changePoint));
	}
	
	/// <summary>
	/// Raising _QuestLimit by 10 adds 10 s to every later QuestTime computation. The count-up
	/// animation then calls resumeTimeCountDown, which removes the time spent in the popup, since
	/// the countdown was paused when time ran out.
	/// </summary>
	public void extraTimeResume()
	{
		int changePoint     = QuestTime;
		
		_QuestLimit = _QuestLimit + 10;
	
		isFinish           = false;
		isShowSuccessToast = false;
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		
		StartCoroutine(addTimeCount(changePoint));
	}
	
	IEnumerator addTurnCount(int startCount = 0)
	{
		yield return new WaitForSeconds(0.7f);
		
		for(int i=startCount ; i<=5+startCount ; i++)
		{
			SoundManager.instance.playPuzzleSound(13);
			
			LB_MoveCount.text = i.ToString();
			
			HOTween.From(LB_MoveCount.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.8f,0.8f,0.8f)).Ease(EaseType.EaseOutBack));
			
			yield return new WaitForSeconds(0.1f);
		}
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(false);
		
	}
	
	IEnumerator addTimeCount(int startCount = 0)
	{
		// No initial delay: counts 11 values from startCount to startCount+10, waits 0.5 s, then
		// resumes the countdown and frees input.
		for(int i=startCount ; i<=10+startCount ; i++)
		{
			SoundManager.instance.playPuzzleSound(13);
			
			LB_MoveCount.text = i.ToString();
			
			HOTween.From(LB_MoveCount.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.9f,0.9f,0.9f)).Ease(EaseType.EaseInElastic));

			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		resumeTimeCountDown();
		
		PuzzleGUIControl.instance.Game_Modal.SetActive(false);
	}
	
	private void setCountIncrease(float newNumber)
	{
		LB_MoveCount.text = ((int)newNumber).ToString();
	}
	
	private void setAlphaModal(float newAlpha)
	{
		PuzzleGUIControl.instance.Container_Modal.GetComponent<UIPanel>().alpha = newAlpha;
	}
	
	private void setAlpha(float newAlpha)
	{
		ScreenManager.instance.HorizontalUI.GetComponent<UIWidget>().alpha = newAlpha;
	}
}
