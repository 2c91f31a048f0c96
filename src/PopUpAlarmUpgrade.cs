/*
 * Shows a confirmation dialog for upgrading a landmark or decoration and checks that the player
 * can pay for it. The caller fills the SELECTED_* and UPGRADE_* fields first. Start then builds
 * the description, the cost with its currency icon, and a reward line picked by the first two
 * characters of the item ID. checkUpgrade compares the cost with the balance in that currency. If
 * it falls short, a not-enough alarm is shown; otherwise the dialog registers itself with
 * PlanetGUIControl and starts ServerDataManager.updateLandmarkUpgrade. closeAlarmDialog restores
 * the planet controls after the shrink and destroys the dialog later.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using Holoville.HOTween;

public class PopUpAlarmUpgrade : MonoBehaviour
{
	public UILabel LB_Title;
	public UILabel LB_BTNConfirm;
	public UILabel LB_BTNCancel;
	public UILabel LB_DescSub;
	
	public UILabel LB_Desc;
	public UILabel LB_PlusFactor;
	
	public GameObject[] UI_CostType;
	public UILabel LB_UpgradeCost;
	
	public GameObject[] UI_RewardType;
	public UILabel LB_RewardCount;
	public GameObject BTN_Modal;
	
	/// <summary>
	/// Start reads the ID, name, grade, cost and cost type, so these must be set before Start runs;
	/// UPGRADE_DURATION is instead filled in by checkUpgrade.
	/// </summary>
	internal int SELECTED_LM_KEY, SELECTED_LM_UNIT;
    internal string SELECTED_LM_ID;
    internal string SELECTED_LM_NAME;
    internal int SELECTED_GRADE;
    internal int UPGRADE_COSTYPE;
    internal int UPGRADE_COST;
    internal int UPGRADE_REWARDYPE;
    internal int UPGRADE_REWARD;
    internal int UPGRADE_DURATION;

    void Start()
	{
		LB_Title.text = Language.Get("INFO_UPGRADE", "Sheet1");
		LB_BTNConfirm.text = Language.Get("T_CONFIRM", "Sheet1");
		LB_BTNCancel.text = Language.Get("T_CANCEL", "Sheet1");
    	LB_DescSub.text = Language.Get("PLANET_LANDMARKUPGRADE_CONDITION", "Sheet1");
			
		// Substring(0, 2) throws if SELECTED_LM_ID is shorter than two characters.
		string LMPrefix = SELECTED_LM_ID.Substring(0, 2);

		// Hidden at open; checkUpgrade shows it as soon as confirm is pressed.
		BTN_Modal.SetActive(false);

		LB_Desc.text = Language.Get("ITEM_FOR_WHAT", "Sheet1").Replace("{x}", SELECTED_LM_NAME);
		// "N0" adds group separators and drops decimals, so 12500 shows as "12,500" under an
		// English culture.
		LB_UpgradeCost.text = UPGRADE_COST.ToString("N0");

		TextAsset ItemFile = Resources.Load("GameInfo/LandmarkDecoInfo", typeof(TextAsset)) as TextAsset;
        JSONNode node = JSONNode.Parse(ItemFile.text);
			
		   
        // IDs with any prefix other than the four checked here leave LB_PlusFactor unchanged.
        if (LMPrefix == "LM")
		{
			LB_PlusFactor.text = Language.Get("ALARM_UPGRADE_REWARD1", "Sheet1");
		}
		else if(LMPrefix == "ST" || LMPrefix == "DC" ||  LMPrefix == "SP")
		{
			// Index 7 of the item's LandmarkDecoInfo entry lists one ratio per grade. The next
			// grade is clamped to the last entry: with 4 entries and grade 3, NextGrade 4 becomes
			// 3, so an item at top grade shows its own ratio.
			int gradeCount = node[SELECTED_LM_ID][7].Count;
			
			int NextGrade = SELECTED_GRADE + 1;
			if(NextGrade > (gradeCount - 1))
				NextGrade = gradeCount - 1;
			
			int boostRatio = node[SELECTED_LM_ID][7][NextGrade].AsInt;
			LB_PlusFactor.text = Language.Get("ALARM_UPGRADE_REWARD2", "Sheet1").Replace("{x}", boostRatio.ToString());
		}
			
		
		// Types 1 to 3 each show exactly one of the first three icons; any other type leaves the
		// icons as the prefab set them.
		if(UPGRADE_COSTYPE == 1)
		{
			UI_CostType[0].SetActive(true);
			UI_CostType[1].SetActive(false);
			UI_CostType[2].SetActive(false);
		}
		
		if(UPGRADE_COSTYPE == 2)
		{
			UI_CostType[0].SetActive(false);
			UI_CostType[1].SetActive(true);
			UI_CostType[2].SetActive(false);
		}
		
		if(UPGRADE_COSTYPE == 3)
		{
			UI_CostType[0].SetActive(false);
			UI_CostType[1].SetActive(false);
			UI_CostType[2].SetActive(true);
		}
		
	}
	
	public void checkUpgrade()
	{
		SoundManager.instance.playCommonSound(0);
		
        BTN_Modal.SetActive(true);
				
		// myBalance holds the player's balance in the chosen currency and stays 0 for an unknown
		// type, so any positive cost then fails the check.
		int CostValue = UPGRADE_COST;
        int myBalance = 0;
        if (UPGRADE_COSTYPE == 1)
        {
            myBalance = GameStateManager.instance.getCoin();
        }
        else if (UPGRADE_COSTYPE == 2)
        {
            myBalance = GameStateManager.instance.getCash();
        }
        else if (UPGRADE_COSTYPE == 3)
        {
            myBalance = GameStateManager.instance.getGem();
        }
		
        // Equal values pass, so a cost of 500 with exactly 500 coins goes ahead.
        if (CostValue > myBalance)
        {
            PlanetGUIControl.instance.showNotEnoughAlarm(UPGRADE_COSTYPE);
			// On this path the dialog is removed at once, without the shrink tween.
			Destroy(gameObject);
        }
        else
        {
            // The dialog is not destroyed on success; it is shrunk and kept in popupAlarmUpgrade
            // on PlanetGUIControl.
            PlanetGUIControl.instance.popupAlarmUpgrade = gameObject;
        	// The duration is looked up with the current grade, not the next one.
        	UPGRADE_DURATION = LandmarkManager.instance.getUpgradeDuration(SELECTED_LM_ID, SELECTED_GRADE);
			
			HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));
			PlanetGUIControl.instance.UI_Processing.GetComponent<IndicatorManager>().TitleIndex = 1;
			PlanetGUIControl.instance.UI_Processing.SetActive(true);
			// Key, duration and grade are sent as strings, while the cost and its type go as ints.
			StartCoroutine(ServerDataManager.instance.updateLandmarkUpgrade(SELECTED_LM_ID, SELECTED_LM_KEY.ToString(), UPGRADE_DURATION.ToString(), SELECTED_GRADE.ToString(), UPGRADE_COST, UPGRADE_COSTYPE));
		}
	}
	
	public void closeAlarmDialog()
	{		
		SoundManager.instance.playCommonSound(0);
		PlanetGUIControl.instance.UI_Processing.SetActive(false);
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f), false).Ease(EaseType.EaseInBack));

		StartCoroutine(hideMapModal());
		// Destroying an object stops its coroutines, so the 0.5 s delay lets hideMapModal's 0.2 s
		// wait and restore finish first.
		Destroy(gameObject, 0.5f);
	}
	
	System.Collections.IEnumerator hideMapModal()
	{
		yield return new WaitForSeconds(0.2f);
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
}
