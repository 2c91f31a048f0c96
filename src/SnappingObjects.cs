/*
 * Lets a placed building be dragged along a polar grid, swapped with another building, and tapped
 * to open its info or finish a transport mission. Start snaps the object to the grid and records
 * its starting sector. It also builds two child trigger boxes and finds the gesture and camera
 * controllers that the mouse handlers switch off and on. While dragging, FixedUpdate moves the
 * object under the mouse ray and keeps the last position that was free of overlap. OnMouseUp then
 * either swaps the object with the one stored in BackgroundManager or settles the drag. A second
 * path polls a timer every three seconds and shows the mileage button once the visit capacity is
 * reached.
 */
using UnityEngine;
using Holoville.HOTween;

public class SnappingObjects : MonoBehaviour
{
    public GFPolarGrid grid;
    public Collider gridCollider;
    public GameObject upgradeBTN;
    public GameObject mileageBTN;
    public GameObject helpBTN;
    public Material defaultMaterial;
    public Material redMaterial;
    /// <summary>
    /// Parity chooses the even or odd grid alignment. The values 1, 2 and 3 set the trigger sizes
    /// and the edit panel background.
    /// </summary>
    public int unitWidth = 2;
    public bool touchable = true;

    /// <summary>
    /// Reset to zero on both press and release.
    /// </summary>
    internal int triggerCount = 0;
    internal bool triggerStaying = false;
    internal bool mouseBeingDown = false;

    /// <summary>
    /// Copied from BackgroundManager on every FixedUpdate, so setting it from outside only lasts
    /// until the next physics step.
    /// </summary>
    internal bool LM_Editable;
    internal bool LM_EditPanelOpenSelf = false;
    internal bool LM_EditButtonPressed = false;
    public float LM_Key;
    internal int LM_Upgrade_State;
    internal int LM_Upgrade = 0;
    internal int LM_IncreaseRate = 0;
    internal int LM_VisitCapacity;
    internal int LM_VisitTimeDiff;
    internal int LM_ResetMileageTime;
    internal bool isCheckMileageBTN = false;
    /// <summary>
    /// The sector the object occupies now. Swaps and drops update it, and swapPosition sends the
    /// other object to it.
    /// </summary>
    internal float LM_SectorPosition_Change;
    /// <summary>
    /// The sector recorded in Start. retunOriginalPosition snaps back to it.
    /// </summary>
    public float LM_SectorPosition_Origin;

    private GameObject LM_EditPanel;
    private bool beingDragged = false;
    /// <summary>
    /// The last drag position where no overlap was reported. A drop returns here when
    /// triggerStaying is false.
    /// </summary>
    private Vector3 oldPosition;
    /// <summary>
    /// The sector a drop returns to when triggerStaying is true. It is rewritten after every drop
    /// that uses oldPosition.
    /// </summary>
    private float originPosition;
    private Transform cachedTransform;
    private GameObject objGesture;
    private DragDetector objDragDetector;
    private RotateZoomPlanetAxis objRotateZoomPlanet;
    /// <summary>
    /// Holds only 0 or 1, as set by SetIntersecting.
    /// </summary>
    private int _intersecting = 0;

    void Start()
    {
        cachedTransform = this.transform;
        if (grid)
        {
            gridCollider = grid.gameObject.GetComponent<Collider>();
            if (gridCollider)
            {
                // Even widths use AlignRotateTransformEven and odd widths use
                // AlignRotateTransform. resetAlign and DragObject make the same choice, so all
                // three agree on where a width lands.
                if (unitWidth % 2 == 0)
                {
                    grid.AlignRotateTransformEven(cachedTransform);
                }
                else
                {
                    grid.AlignRotateTransform(cachedTransform);
                }
                // The offset is applied after alignment, and the three sector readings are taken
                // afterwards, so origin, current and drop sector all start equal.
                cachedTransform.position = CalculateOffsetY();
                originPosition = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
                LM_SectorPosition_Origin = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
                LM_SectorPosition_Change = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
            }
        }

        oldPosition = cachedTransform.position;
        // The rigidbody comes before the triggers so the triggers have a body to report through.
        SetupRigidbody();
        if (touchable)
        {
            ConstructTrigger();
            buildSideCheckTrigger();
        }

        // Both lookups expect objects named "Gesture" and "MainCameraAxis" in the scene. Without
        // them the mouse handlers fail on their first use.
        objGesture = GameObject.Find("Gesture");
        objDragDetector = objGesture.GetComponent<DragDetector>();
        objRotateZoomPlanet = GameObject.Find("MainCameraAxis").GetComponent<RotateZoomPlanetAxis>();
    }

    /// <summary>
    /// Re-snaps in place with the width-based alignment. Unlike Start and DragObject, it does not
    /// apply CalculateOffsetY.
    /// </summary>
    public void resetAlign()
    {
        if (unitWidth % 2 == 0)
        {
            grid.AlignRotateTransformEven(cachedTransform);
        }
        else
        {
            grid.AlignRotateTransform(cachedTransform);
        }
    }

    /// <summary>
    /// Runs every three seconds while invokeMileageBTN is active. It turns elapsed time into whole
    /// units of 360 and compares them with the capacity. Once they reach it, it hands off to
    /// getMileageInfoAndShowButton and stops its own polling.
    /// </summary>
    public void updateLMMilelageControl()
    {
        int LM_Upgrade_Capacity = LM_VisitCapacity;
        int nowTime = (int)LandmarkManager.instance.timeSincePlanetStart;
        // Integer division truncates. For example, a diff of 200, now 3500 and reset 100 give 3600
        // / 360 = 10.
        int duration = (LM_VisitTimeDiff + nowTime - LM_ResetMileageTime) / 360;


        // The clamp is applied after the capacity is raised by the rate, so duration can reach the
        // raised capacity.
        if (LM_IncreaseRate > 0)
        {
            // The raise uses integer math. For example, capacity 10 at rate 50 becomes 10 + 500 /
            // 100 = 15.
            LM_Upgrade_Capacity += (LM_Upgrade_Capacity * LM_IncreaseRate) / 100;
        }
        if (duration > LM_Upgrade_Capacity)
        {
            duration = LM_Upgrade_Capacity;
        }

        // After the clamp, equality means the capacity was reached or passed. Polling stops here
        // even when the check inside getMileageInfoAndShowButton does not pass.
        if (duration == LM_Upgrade_Capacity)
        {
            getMileageInfoAndShowButton();
            cancelMileageBTN();
        }
    }

    /// <summary>
    /// Repeats by method name, with no first delay and a 3 second period. isCheckMileageBTN tells
    /// outside code that the poll is running.
    /// </summary>
    public void invokeMileageBTN()
    {
        isCheckMileageBTN = true;
        InvokeRepeating("updateLMMilelageControl", 0.0f, 3.0f);
    }

    public void cancelMileageBTN()
    {
        isCheckMileageBTN = false;
        CancelInvoke("updateLMMilelageControl");
    }

    /// <summary>
    /// Works out the income and the mileage reward and passes them, with this object, to
    /// LandmarkManager to show the button. Any upgrade level of 1 or more uses the 1.2 multiplier
    /// and the extra 20 mileage.
    /// </summary>
    private void getMileageInfoAndShowButton()
    {
        int mileageIncrement = 0;
        float dividend_Multiple = 1;

        int LM_Upgrade_Capacity = LM_VisitCapacity;
        if (LM_Upgrade >= 1)
        {
            dividend_Multiple = 1.2f;
            mileageIncrement = 20;
        }
        if (LM_IncreaseRate > 0)
        {
            LM_Upgrade_Capacity += (LM_Upgrade_Capacity * LM_IncreaseRate) / 100;
        }

        // Unlike updateLMMilelageControl, this check leaves LM_ResetMileageTime out of the elapsed
        // time.
        if (LM_Upgrade_Capacity <= (((int)LandmarkManager.instance.timeSincePlanetStart + LM_VisitTimeDiff) / 360))
        {
            // Capacity 12 with an upgrade gives (int)(12 * 1.2) = 14 income. A visit capacity of
            // 10 gives a mileage of (10 + 20) / 10 = 3.
            int newIncome = (int)(LM_Upgrade_Capacity * dividend_Multiple);
            int rewardMileage = (LM_VisitCapacity + mileageIncrement) / 10;
            // LM_Key is a float and is truncated to an int for the key.
            LandmarkManager.instance.getMileageInfoAndShowButton((int)LM_Key, LM_Upgrade_Capacity, LM_VisitTimeDiff, newIncome, rewardMileage, gameObject);
            cancelMileageBTN();
        }
    }

    public void getUpgradeInfoAndShowButton()
    {
        // Sends the first nine characters of the object name as the landmark id. A name shorter
        // than nine characters makes Substring throw.
        LandmarkManager.instance.getUpgradeInfoAndShowButton(gameObject.name.Substring(0, 9), LM_Upgrade, unitWidth, (int)LM_Key, gameObject);
    }

    public float getSectorPosition(Transform LMTransform)
    {
        // Reads the sector in radians mode, the same mode used for every stored sector in this
        // class.
        return grid.World2Sector(LMTransform.position, GFAngleMode.radians);
    }

    /// <summary>
    /// Moves this object back to its Start sector. In swap mode it also moves the last swapped
    /// partner back to the sector swapPosition recorded.
    /// </summary>
    public void retunOriginalPosition()
    {
        grid.AlignSectorTransform(cachedTransform, LM_SectorPosition_Origin);
        cachedTransform.position = CalculateOffsetY();
        cachedTransform.rotation = grid.World2Rotation(cachedTransform.position);

        // The BTN_Swap_D object exists only while the swap button is in its disabled state, so the
        // partner is restored only after a swap has happened.
        if (GameObject.Find("BTN_Swap_D"))
        {
            GameObject swapObject = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReturnObject;
            grid.AlignSectorTransform(swapObject.transform, GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReturnPosition);
            swapObject.transform.position = CalculateOffsetY(swapObject.transform);
            swapObject.transform.rotation = grid.World2Rotation(swapObject.transform.position);
        }
    }
	
	/// <summary>
	/// Sends swapObject to this object's current sector and moves this object to swapPosition. Each
	/// gets the radial offset and the grid rotation at its new place.
	/// </summary>
	public void swapPosition(float swapPosition, Transform swapObject)
	{
		SoundManager.instance.playPlanetSound(1);
		// The sector and object are saved before either object moves, so retunOriginalPosition can
		// put the partner back where this object was.
		GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReturnPosition = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
        GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReturnObject = this.gameObject;
		// The partner goes to LM_SectorPosition_Change, which callers may shift beforehand for
		// mixed widths.
		grid.AlignSectorTransform(swapObject, LM_SectorPosition_Change);
		swapObject.position = CalculateOffsetY(swapObject);
		swapObject.rotation = grid.World2Rotation(swapObject.position);
		grid.AlignSectorTransform(cachedTransform, swapPosition);
		cachedTransform.position = CalculateOffsetY();
		cachedTransform.rotation = grid.World2Rotation(cachedTransform.position);
        // The stored current sector is refreshed from the final position, after the snap and
        // offset.
        LM_SectorPosition_Change = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
        GameObject.Find("LM_EditPanel").GetComponent<EditPanelManager>().BTN_Swap_Enabled.SetActive(false);
        GameObject.Find("LM_EditPanel").GetComponent<EditPanelManager>().BTN_Swap_Disabled.SetActive(true);
	}

    /// <summary>
    /// Opens the edit panel as a child of this object. It first closes any panel already open on
    /// another object, then hides this object's own overlays.
    /// </summary>
    public void showEditPanel(bool isNewDeploy = false)
    {
        LM_EditPanelOpenSelf = true;
        BackgroundManager BGM = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>();
        // Only one edit panel is kept at a time, through BackgroundManager.LM_EditObject.
        if (BGM.LM_EditObject != null)
        {
            BGM.LM_EditObject.GetComponent<EditPanelManager>().closeEditPanel();
        }
        BGM.LM_EditPanelOpen = true;

        // The prefab is loaded from Resources by path. The name is fixed so lookups such as
        // GameObject.Find("LM_EditPanel") in swapPosition can find it.
        LM_EditPanel = (GameObject)Instantiate(Resources.Load("LandmarkInfo/LM_EditPanel", typeof(GameObject)));
        LM_EditPanel.name = "LM_EditPanel";
        LM_EditPanel.transform.parent = this.transform;
        LM_EditPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        LM_EditPanel.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
        LM_EditPanel.GetComponent<EditPanelManager>().isNewDeploy = isNewDeploy;
        // Width 1 uses the narrow background. Width 2 uses the wide one. Any other width uses the
        // wide one stretched 1.5 times along x, together with the blocked background.
        if (unitWidth == 1)
        {
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit1.SetActive(true);
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit.SetActive(false);
        }
        else if (unitWidth == 2)
        {
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit1.SetActive(false);
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit.SetActive(true);
        }
        else
        {
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit1.SetActive(false);
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit.SetActive(true);
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit.transform.localScale = new Vector3(1.5f, 1f, 1f);
            LM_EditPanel.GetComponent<EditPanelManager>().BG_Block.transform.localScale = new Vector3(1.5f, 1f, 1f);
        }

        // Only a name exactly twelve characters long is expected to carry a ConstructionManager
        // with a timer gauge.
        if (gameObject.name.Length==12)
        {
            gameObject.GetComponent<ConstructionManager>().TimerGauge.SetActive(false);
        }
        if (upgradeBTN != null)
        {
            upgradeBTN.SetActive(false);
        }
        if (mileageBTN != null)
        {
            mileageBTN.SetActive(false);
        }
        // Two specific buildings carry their own UI, which is hidden while editing.
        if (gameObject.name == "CM_002_01A")
        {
            gameObject.GetComponent<TravelAgencyManager>().UI_Group.SetActive(false);
        }
        else if (gameObject.name == "CM_002_02A")
        {
            gameObject.GetComponent<CasinoManager>().UI_Chip.SetActive(false);
        }
    }

    /// <summary>
    /// On press in edit mode, it starts a drag and hands input from the camera to this object. It
    /// opens the edit panel unless one is already open here, positions are being saved, or swap
    /// mode is active.
    /// </summary>
    private void OnMouseDown()
    {
        mouseBeingDown = true;
        if (LM_Editable)
        {
            beingDragged = true;
            triggerCount = 0;
            objRotateZoomPlanet.snapDrag = true;
            objDragDetector.enabled = false;
            // The panel is not opened while in swap mode, because a press then picks a swap target
            // instead.
            if (!LM_EditPanelOpenSelf && !LandmarkManager.instance.isLMPositionSaving && !GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReady)
            {
                showEditPanel();

                if (PlanetGUIControl.instance.isTutorial && gameObject.name == "CM_002_01A")
                {
                    StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial5());
                }
            }
        }
        // Set on every press. The tap branch in OnMouseUp requires it to still be true.
        objRotateZoomPlanet.isStationary = true;
    }

    /// <summary>
    /// Release handling runs only on the player's own planet. Mission delivery comes first.
    /// Otherwise edit mode swaps or settles the drag, and outside edit mode a tap opens
    /// information. In every non-mission case the drag state and camera input are restored at the
    /// end.
    /// </summary>
    private void OnMouseUp()
    {

		if (LandmarkManager.instance.isMyPlanet)
		{
			// A delivery counts only when this building's nine-character id matches the mission
			// and the vehicle is in state 1. The vehicle then moves to state 2 and heads here.
			if (TransportManager.instance.missionLMID == gameObject.name.Substring(0, 9) && TransportManager.instance.missionVehicleObj2 != null && TransportManager.instance.missionVehicleObj2.GetComponent<TransportBehavior>().MissionState == 1)
			{
				TransportManager.instance.missionVehicleObj2.GetComponent<TransportBehavior>().MissionState = 2;
				// The waypoint is the truncated sector, for example 7.5 becomes 7.
				TransportManager.instance.missionVehicleObj2.GetComponent<TransportBehavior>().targetWayPoint = (int)grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
				float width = gameObject.GetComponent<BoxCollider>().size.x;
				float incomePositionX = 3f;
				// The coin effect's local x depends on the collider width. For example, width 5
				// gives 3, width 9 gives 5.5, width 9.8 gives 6 and width 12 gives 6.8.
				if (width < 8.1)
				{
					incomePositionX = 0.6f * width;
				}
				else if (width >= 8.1 && width <= 9.5)
				{
					incomePositionX = 5.5f;
				}
				else if (width > 9.5 && width < 10.1)
				{
					incomePositionX = 6f;
				}
				else if (width >= 10.1)
				{
					incomePositionX = 6.8f;
				}
                // This building bounces a scene object named "LodonEyeBody" instead of itself.
                // HOTween.From animates from 0.9 scale back to the current scale.
                if (gameObject.name == "LM_006_03B")
                {
					HOTween.From(GameObject.Find("LodonEyeBody").transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.9f, 0.9f, 1f)).Ease(EaseType.EaseOutBack));
                }
                else
                {
					HOTween.From(this.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.9f, 0.9f, 1f)).Ease(EaseType.EaseOutBack));
                }
				// The effect is parented to this object so the local offset and rotation below are
				// measured from it.
				GameObject mCoinEffect = Instantiate(LandmarkManager.instance.MileageCoinEffect, transform.position, Quaternion.identity) as GameObject;
				mCoinEffect.transform.parent = transform;
				mCoinEffect.transform.localPosition = new Vector3(incomePositionX, 0f, 0f);
				mCoinEffect.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
				LandmarkManager.instance.showMileagePoint(10, mCoinEffect.transform.position, transform, false);
				
				SoundManager.instance.playPlanetSound(0);
				StartCoroutine(TransportManager.instance.missionVehicleObj2.GetComponent<TransportBehavior>().moveToTarget());
				
				// Edit tiles are shown again after the delivery when edit mode is on.
				if (PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().LM_Editable)
				{
					PlanetGUIControl.instance.BackgroundManager.GetComponent<BackgroundManager>().showEditTilesAll();
				}
			}
			else
			{
				// In edit mode, a release ends either a swap attempt or a drag. The edit-button
				// case leaves the position alone.
				if (LM_Editable)
				{
					if (LM_EditButtonPressed)
					{
						
					}
					else
					{
						// In swap mode, this object is the second pick and BackgroundManager holds
						// the first pick and its sector.
						if (GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReady)
						{
							float swap_SectorPosition = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapPosition;
							GameObject swap_Object = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapObject;
							// The sector gap to the partner is rounded to the nearest half. For
							// example, a gap of 1.4 becomes Round(2.8) / 2 = 1.5.
							float distance = grid.World2Sector(cachedTransform.position, GFAngleMode.radians) - grid.World2Sector(swap_Object.transform.position, GFAngleMode.radians);
							distance = Mathf.Round(distance * 2f) / 2f;
							LM_SectorPosition_Change = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
							// Equal widths swap directly. A zero gap with equal widths falls to
							// the else branch, where no case matches, so only swap mode is
							// cleared.
							if (unitWidth == swap_Object.GetComponent<SnappingObjects>().unitWidth && distance != 0f)
							{
								swapPosition(swap_SectorPosition, swap_Object.transform);
								swap_Object.GetComponent<SnappingObjects>().LM_SectorPosition_Change = grid.World2Sector(swap_Object.transform.position, GFAngleMode.radians);
								GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReady = false;
							}
							else
							{
							    // For mixed widths, only the listed gaps are accepted. Each shifts
							    // both target sectors by half the width difference in the gap's
							    // direction. For example, with this object at width 2, the partner
							    // at width 1, a gap of 1.5 and LM_SwapPosition 8.5, the partner
							    // gets this sector + 0.5 and this object moves to 9.0.
							    if(swap_Object.GetComponent<SnappingObjects>().unitWidth == 1){
							    	if (distance==1.5f && unitWidth==2)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change + 0.5f;
								        swapPosition(swap_SectorPosition+0.5f, swap_Object.transform);
							    	}
							    	else if (distance==-1.5f && unitWidth==2)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change - 0.5f;
								        swapPosition(swap_SectorPosition-0.5f, swap_Object.transform);
							    	}
							    	else if (distance==2f && unitWidth==3)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change + 1f;
								        swapPosition(swap_SectorPosition+1f, swap_Object.transform);
							    	}
							    	else if (distance==-2f && unitWidth==3)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change - 1f;
								        swapPosition(swap_SectorPosition-1f, swap_Object.transform);
							    	}
							    }
							    else if(swap_Object.GetComponent<SnappingObjects>().unitWidth == 2){
							    	if (distance==1.5f && unitWidth==1)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change - 0.5f;
								        swapPosition(swap_SectorPosition-0.5f, swap_Object.transform);
							    	}
							    	else if (distance==-1.5f && unitWidth==1)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change + 0.5f;
								        swapPosition(swap_SectorPosition+0.5f, swap_Object.transform);
							    	}
							    	else if (distance==2.5f && unitWidth==3)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change + 0.5f;
								        swapPosition(swap_SectorPosition+0.5f, swap_Object.transform);
							    	}
							    	else if (distance==-2.5f && unitWidth==3)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change - 0.5f;
								        swapPosition(swap_SectorPosition-0.5f, swap_Object.transform);
							    	}
							    }
							    else if(swap_Object.GetComponent<SnappingObjects>().unitWidth == 3){
							    	if (distance==2f && unitWidth==1)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change - 1f;
								        swapPosition(swap_SectorPosition-1f, swap_Object.transform);
							    	}
							    	else if (distance==-2f && unitWidth==1)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change + 1f;
								        swapPosition(swap_SectorPosition+1f, swap_Object.transform);
							    	}
							    	else if (distance==2.5f && unitWidth==2)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change - 0.5f;
								        swapPosition(swap_SectorPosition-0.5f, swap_Object.transform);
							    	}
							    	else if (distance==-2.5f && unitWidth==2)
							    	{
								        LM_SectorPosition_Change = LM_SectorPosition_Change + 0.5f;
								        swapPosition(swap_SectorPosition+0.5f, swap_Object.transform);
							    	}
							    }
								// Swap mode ends after the release whether or not any gap case
								// matched.
								GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReady = false;
								swap_Object.GetComponent<SnappingObjects>().LM_SectorPosition_Change = grid.World2Sector(swap_Object.transform.position, GFAngleMode.radians);
							}
						}
						else if(LM_EditPanelOpenSelf && GameObject.Find("BTN_Swap"))
						{
							// An overlap still reported at release sends the object back to
							// originPosition. Otherwise it keeps the last free position and that
							// becomes the new originPosition.
							if (triggerStaying)
							{
								grid.AlignSectorTransform(cachedTransform, originPosition);
								cachedTransform.position = CalculateOffsetY();
							}
							else
							{
								cachedTransform.position = oldPosition;
								originPosition = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);
							}
							cachedTransform.rotation = grid.World2Rotation(cachedTransform.position);
							LM_SectorPosition_Change = grid.World2Sector(cachedTransform.position, GFAngleMode.radians);

	                        // The tutorial advances only when this building is dropped at a
	                        // truncated sector of 1.
	                        if (PlanetGUIControl.instance.isTutorial && gameObject.name == "CM_002_01A" && (int)getSectorPosition(transform) == 1)
	                        {
		                        StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial6());
	                        }
						}
					}
					// Clears the overlap state and sets the panel background back to the normal
					// edit look.
					_intersecting = 0;
					TintRed(_intersecting);
					triggerCount = 0;
				}
                else
                {
					// A tap opens information only if the camera did not move and no info panel,
					// modal or popup is already open.
					if (objRotateZoomPlanet.isStationary && !LM_Editable && PlanetGUIControl.instance.isMyPlanet && !PlanetGUIControl.instance.LandmarkInfo.activeSelf && !PlanetGUIControl.instance.Planet_Modal_GUI.activeSelf && !PlanetGUIControl.instance.popUpContainerOpen)
					{
					    SoundManager.instance.playPlanetSound(1);
						if (PlanetGUIControl.instance.isTutorial)
						{
							// During the tutorial, taps work only at step 12.
							if (GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().Tut_Step == 12)
							{
								PlanetGUIControl.instance.ShowLandmarkInfo(gameObject);
								PlanetGUIControl.instance.selectedLandmark = this.gameObject;
                                PlanetGUIControl.instance.Planet_Modal.SetActive(true);

								StartCoroutine(GameObject.Find("Tutorial_Planet").GetComponent<TutorialPlanetController>().startGuageTutorial24());
							}
						}
						else if (this.gameObject.tag == "LandmarkObject")
						{
							PlanetGUIControl.instance.ShowLandmarkInfo(gameObject);
							PlanetGUIControl.instance.selectedLandmark = this.gameObject;
                            PlanetGUIControl.instance.Planet_Modal.SetActive(true);
						}
						else if (this.gameObject.tag == "MyHomeObject")
						{
							PlanetGUIControl.instance.ShowPlanetStatInfo();
						}
					}
					objRotateZoomPlanet.isStationary = true;
                }

				// Drag state, camera rotation and the gesture detector are restored for every
				// non-mission release.
				beingDragged = false;
				objRotateZoomPlanet.snapDrag = false;
				objDragDetector.enabled = true;
				LM_EditButtonPressed = false;
			}
		}
        // Cleared for every release, including the mission path and other planets.
        mouseBeingDown = false;
    }

    /// <summary>
    /// Refreshes LM_Editable, then drags only in the same state that OnMouseUp's settle branch
    /// expects. That means the edit panel is open on this object, swap mode is off, and the swap
    /// button exists.
    /// </summary>
    void FixedUpdate()
    {
        LM_Editable = GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_Editable;
        if (beingDragged && LM_Editable && LM_EditPanelOpenSelf && GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_EditPanelOpen && !GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().LM_SwapReady && GameObject.Find("BTN_Swap"))
        {
            // Only positions with no overlap are recorded, so oldPosition stays at the last free
            // spot.
            if (_intersecting == 0)
            {
                oldPosition = cachedTransform.position;
            }
            DragObject();
        }
    }

    /// <summary>
    /// Puts the object where the mouse ray hits the grid collider, then snaps and offsets it as
    /// Start does.
    /// </summary>
    private void DragObject()
    {
        if (!grid || !gridCollider) return;

        Vector3 rayInfo = ShootRay();
        cachedTransform.position = rayInfo;
        if (unitWidth % 2 == 0)
        {
            grid.AlignRotateTransformEven(cachedTransform);
        }
        else
        {
            grid.AlignRotateTransform(cachedTransform);
        }
        cachedTransform.position = CalculateOffsetY();
        
    }

    /// <summary>
    /// Converts to grid coordinates, lowers the first coordinate by 0.01, and converts back. With
    /// no argument it works on this object.
    /// </summary>
    private Vector3 CalculateOffsetY(Transform OffsetTransform = null)
    {
        if (OffsetTransform == null)
        {
            OffsetTransform = cachedTransform;
        }
        Vector3 gridCoords = grid.WorldToGrid(OffsetTransform.position);
        gridCoords.x -= 0.01f;
        return grid.GridToWorld(gridCoords);
    }
    /// <summary>
    /// Casts only against the grid collider, up to 90 units. On a miss it returns the current
    /// position, so the drag snaps in place.
    /// </summary>
    private Vector3 ShootRay()
    {
        RaycastHit hit;

        gridCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 90);

        if (hit.collider != null)
        {
            return hit.point;
        }

        return cachedTransform.position;
    }

    /// <summary>
    /// Ignored unless this object is being dragged.
    /// </summary>
    public void SetIntersecting(bool intersecting)
    {
        if (!beingDragged) return;

        _intersecting = intersecting ? 1 : 0;
        TintRed(_intersecting);
    }
    /// <summary>
    /// Switches the panel between the normal and blocked backgrounds. Width 1 uses the narrow pair
    /// and every other width the wide pair. It does nothing unless this object's edit panel is
    /// open.
    /// </summary>
    private void TintRed(int intersections)
    {
        if (LM_EditPanelOpenSelf)
        {
            if (intersections > 0)
            {
                if (unitWidth == 1)
                {
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit1.SetActive(false);
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Block1.SetActive(true);
                }
                else
                {
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit.SetActive(false);
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Block.SetActive(true);
                }
            }
            else
            {
                if (unitWidth == 1)
                {
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit1.SetActive(true);
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Block1.SetActive(false);
                }
                else
                {
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Edit.SetActive(true);
                    LM_EditPanel.GetComponent<EditPanelManager>().BG_Block.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Unity sends trigger events only when a Rigidbody is involved. Freezing all constraints with
    /// gravity off keeps physics from moving the object.
    /// </summary>
    private void SetupRigidbody()
    {
        Rigidbody body = GetComponent<Rigidbody>();

        if (!body)
        {
            body = gameObject.AddComponent<Rigidbody>();
        }

        body.isKinematic = false;
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezeAll;
    }
    /// <summary>
    /// Adds a child trigger whose IntersectionTriggerPolar reports overlaps back to this script.
    /// </summary>
    private void ConstructTrigger()
    {
        GameObject trigger = new GameObject();
        trigger.name = "IntersectionTrigger";
        trigger.tag = "LandmarkObject";
        trigger.transform.parent = this.transform;
        trigger.transform.localPosition = new Vector3(-3.5f, 0f, 2.5f);
        trigger.transform.localScale = new Vector3(1f, 1f, 1f);
        trigger.transform.localRotation = Quaternion.identity;

        float sizeOffset = 0f;
        if (unitWidth == 1)
        {
            sizeOffset = 0.5f;
        }
        else if (unitWidth == 2)
        {
            sizeOffset = 0.5f;
        }
        else if (unitWidth == 3)
        {
            sizeOffset = 0.3f;
        }

        // The added component copies the type of this object's own collider. The cast needs it to
        // be a BoxCollider, otherwise triggerCollider is null.
        BoxCollider triggerCollider = trigger.AddComponent(this.GetComponent<Collider>().GetType()) as BoxCollider;
        triggerCollider.isTrigger = true;
        // Height grows with width. Width 2 gives 2 × 2.5 + 0.5 = 5.5, and width 3 gives 7.5 + 0.3
        // = 7.8.
        triggerCollider.size = new Vector3(0.5f, unitWidth * 2.5f + sizeOffset, 0.5f);
        
        IntersectionTriggerPolar triggerScript = trigger.AddComponent<IntersectionTriggerPolar>();
        triggerScript.SetSnappingScript(this);
    }

    /// <summary>
    /// Adds a wider trigger further out along local x. Width 2 gives a height of 2 × 4.1 + 0.6 =
    /// 8.8.
    /// </summary>
    private void buildSideCheckTrigger()
    {
        GameObject trigger = new GameObject();
        trigger.name = "SideCheckTrigger";
        trigger.transform.parent = this.transform;
        trigger.transform.localScale = new Vector3(1f, 1f, 1f);
        trigger.transform.localPosition = new Vector3(-4.7f, 0f, 2.5f);
        trigger.transform.localRotation = Quaternion.identity;

        float sizeOffset = 0f;
        if (unitWidth == 1)
        {
            sizeOffset = 1f;
        }
        else if (unitWidth == 2)
        {
            sizeOffset = 0.6f;
        }
        else if (unitWidth == 3)
        {
            sizeOffset = 0.2f;
        }

        BoxCollider triggerCollider = trigger.AddComponent(this.GetComponent<Collider>().GetType()) as BoxCollider;
        triggerCollider.isTrigger = true;
        triggerCollider.size = new Vector3(1f, unitWidth * 4.1f + sizeOffset, 0.5f);

        // The side-check script is attached only for names starting with "LM".
        if (this.gameObject.name.Substring(0, 2) == "LM")
        {
            sideCheckController sideTriggerScript = trigger.AddComponent<sideCheckController>();
            sideTriggerScript.SetSnappingScript(this);
        }
    }
}
