using UnityEngine;
using System.Collections;

/// <summary>
/// Works the rolling map of the world map scene that is open now: its scroll position by level,
/// the carrier, the landmarks reached, the move to a newly reached level and the popups that
/// follow it, and the pinch or wheel zoom of the map.
/// </summary>
public class RollingMapManager : MonoBehaviour {

	public static RollingMapManager instance;

	// The open map's strip (it holds a ScrollObjectManager) and its scroll view (UIScrollView and
	// UIPanel); UniflowGallery and MapGUIControl hand them over before setScrollPosition.
	public GameObject scrollingObject;
	public GameObject scrollingView;
	// Zoom scale of the strip, 0.5 to 1; reset to 1 whenever a map opens or closes.
	public float ObjSize = 1.0f;

	private int puzzleMapRange = 20;
	private int puzzleLandMarkRange = 5;
	// Width of one landmark section (5 levels) of the strip; PopUpAlarmLMDeploy scrolls by it.
	private float sectionWidth = 700f;

	private float zoomSpeed;
	private float zoomMin = 0.5f;
	private float zoomMax = 1f;
	private float zoomSpeedModifier = 0.15f;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		Gesture.onPinchE += OnPinch;
	}

	void OnDisable()
	{
		Gesture.onPinchE -= OnPinch;
	}

	void Update()
	{
		// While no rolling map is open, a pinch or the wheel leaves no speed for the next one.
		if(scrollingObject == null || !scrollingObject.activeInHierarchy) {
			zoomSpeed = 0f;
			return;
		}

		ObjSize -= Time.deltaTime * zoomSpeed * 0.01f;
		ObjSize = Mathf.Clamp(ObjSize, zoomMin, zoomMax);
		scrollingObject.transform.localScale = new Vector3(ObjSize, ObjSize, 1);
		zoomSpeed *= (1f - Time.deltaTime);
		zoomSpeed += Input.GetAxis("Mouse ScrollWheel") * 30f * zoomSpeedModifier;
	}

	void OnPinch(PinchInfo pinfo)
	{
		zoomSpeed += pinfo.magnitude * zoomSpeedModifier;
	}

	/// <summary>
	/// mapIndex is the map's index (0 = levels 1..20). puzzleLevel is the level to show, 0 for the
	/// player's own. With moveCarrierForward, puzzleLevel is the level just reached: the strip
	/// shows the level before it, then the carrier moves on, or the new landmark comes out and
	/// its popups follow.
	/// </summary>
	public void setScrollPosition(int mapIndex, int puzzleLevel, bool moveCarrierForward)
	{
		ScrollObjectManager som = scrollingObject.GetComponent<ScrollObjectManager>();
		int mapStart = puzzleMapRange * mapIndex;
		int myLevel = GameStateManager.instance.getMyPuzzleLevel();

		iTween.Stop(som.carrierObject);
		scrollingObject.transform.localPosition = Vector3.zero;

		// Levels of this map cleared before the move.
		int cleared = puzzleLevel - 1 - mapStart;

		if(moveCarrierForward && cleared >= 1) {
			som.showLandmarkObject(cleared, true);
			placeCarrier(som, cleared);
			scrollToLevel(cleared);
			StartCoroutine(moveCarrier(som, cleared));
		}
		else {
			// While the next map is still locked, the carrier waits on the last open level.
			int carrierLevel = myLevel;
			if(myLevel == GameStateManager.instance.getMyPuzzleStatus()) {
				carrierLevel = myLevel - 1;
			}

			cleared = myLevel - 1 - mapStart;
			if(cleared >= puzzleMapRange) {
				som.showLandmarkObject(100, false);
			}
			else {
				som.showLandmarkObject(Mathf.Max(cleared, 0), false);
			}

			placeCarrier(som, carrierLevel - mapStart);

			if(puzzleLevel == 0) {
				scrollToLevel(carrierLevel - mapStart);
			}
			else {
				scrollToLevel(puzzleLevel - mapStart);

				// Back from a puzzle result: the stage window opens again.
				if(GameStateManager.instance.getNextStartingPopup()) {
					StartCoroutine(openPuzzleStarting(0.5f));
				}
			}
		}
	}

	private void placeCarrier(ScrollObjectManager som, int levelInMap)
	{
		if(levelInMap >= 1 && levelInMap <= puzzleMapRange) {
			som.carrierObject.SetActive(true);
			som.carrierObject.transform.localPosition = som.carrierMovePoints[levelInMap - 1].transform.localPosition;
			iTween.MoveBy(som.carrierObject, iTween.Hash("time", 1f, "y", -0.05f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
		}
		else {
			som.carrierObject.SetActive(false);
		}
	}

	/// <summary>
	/// Scrolls the view from its opening frame to the landmark section holding the level.
	/// </summary>
	private void scrollToLevel(int levelInMap)
	{
		int section = (Mathf.Clamp(levelInMap, 1, puzzleMapRange) - 1) / puzzleLandMarkRange;
		scrollingView.GetComponent<UIScrollView>().MoveRelative(new Vector3(-sectionWidth * section, 0f, 0f));
	}

	private IEnumerator moveCarrier(ScrollObjectManager som, int cleared)
	{
		if(cleared % puzzleLandMarkRange == 0) {
			// A landmark level: the landmark (and its bonus item) comes out, then the popups; the
			// LM deploy popup scrolls on and moves the carrier afterwards.
			bool withBonus = hasBonus(som.puzzleMapID, cleared);
			StartCoroutine(som.showMyLandmark(cleared, 0.5f));

			yield return new WaitForSeconds(withBonus ? 5.5f : 3.0f);

			string newLandmarkID = GameStateManager.instance.getNewLandmarkID();
			if(isOvertaken(som)) {
				openOvertake(som, newLandmarkID);
			}
			else if(som.puzzleMapID == 1 && withBonus) {
				MapGUIControl.instance.showBonusTutModal(cleared / 10, newLandmarkID);
			}
			else {
				StartCoroutine(MapGUIControl.instance.openPopupLMDeploy(0f, newLandmarkID));
			}
		}
		else {
			yield return new WaitForSeconds(0.5f);

			iTween.Stop(som.carrierObject);
			iTween.MoveTo(som.carrierObject, iTween.Hash("time", 2.3f, "position", som.carrierMovePoints[cleared].transform.localPosition, "easetype", iTween.EaseType.easeOutSine, "islocal", true));

			yield return new WaitForSeconds(2.5f);

			iTween.MoveBy(som.carrierObject, iTween.Hash("time", 1f, "y", -0.05f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));

			yield return new WaitForSeconds(0.2f);

			if(isOvertaken(som)) {
				openOvertake(som, string.Empty);
			}
			else if(GameStateManager.instance.getNextStartingPopup()) {
				StartCoroutine(openPuzzleStarting(0f));
			}
		}
	}

	private IEnumerator openPuzzleStarting(float delay)
	{
		yield return new WaitForSeconds(delay);
		GameStateManager.instance.setNextStartingPopup(false);
		MapGUIControl.instance.openPuzzleStartingGUI();
	}

	// The same levels at which ScrollObjectManager.showMyLandmark brings out a bonus item.
	private bool hasBonus(int puzzleMapID, int cleared)
	{
		if(puzzleMapID == 1) {
			return cleared == 5 || cleared == 10 || cleared == 20;
		}
		if(puzzleMapID == 2) {
			return cleared == 10 || cleared == 20;
		}
		return cleared == 20;
	}

	// ScrollObjectManager keeps the first friend one level below the player in overtakeFriendInfo.
	private bool isOvertaken(ScrollObjectManager som)
	{
		return som.overtakeFriendInfo != null && som.overtakeFriendInfo[0] != "_";
	}

	private void openOvertake(ScrollObjectManager som, string newLandmarkID)
	{
		GameStateManager.instance.setNextStartingPopup(false);
		MapGUIControl.instance.sendOvertakeMassage(GameStateManager.instance.getMyPuzzleLevel().ToString(), som.overtakeFriendInfo[3]);
		MapGUIControl.instance.openPopupOvertake(som.overtakeFriendInfo, newLandmarkID);
	}
}
