/*
 * Walks one resident character back and forth along the planet's waypoint path with HOTween
 * position tweens. It pauses at turning points to play bone-animation clips, and handles taps,
 * encounters with other characters, and boarding or leaving mission vehicles. Movement is a chain:
 * each move method advances currentWaypoint and starts a tween whose OnComplete calls the matching
 * HOT method. The chain repeats until a path end or a random step limit is hit. Then characterStay
 * picks a new direction and restarts the chain. Start must run first, because it caches the grid,
 * the path arrays and the CharacterManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class CharacterBehavior : MonoBehaviour {

	public GameObject characterBody;
	/// <summary>
	/// Slot 0 is the main character's marker and also the mission marker after a pickup tap. Slot 1
	/// is shown for a non-main character with index 1000.
	/// </summary>
	public GameObject[] characterSymbol;
	
	private CharacterManager cManager;

	private GFPolarGrid grid;

	/// <summary>
	/// Stays -1 until Start places the character. After that it indexes pathPosition and is the
	/// target of the running tween.
	/// </summary>
	private int currentWaypoint = -1;
	
	private SmoothMoves.BoneAnimation characterBoneAnimation;
	
	public int characterIndex;
	public int petIndex;
	/// <summary>
	/// 0 means moving toward higher waypoint indices, 1 toward lower ones.
	/// </summary>
	internal int movingDirection = 0;
	internal bool mainCharacter = false;
	
	internal bool missionPlaying = false;

	// near planet path
	private Transform[] waypoints;
	private Vector3[] pathPosition;
	private Vector3[] pathPositionUp;
	
	/// <summary>
	/// Replaced in Start by the planet's sector count. It bounds forward travel and the random step
	/// limits.
	/// </summary>
	private int myPlanetSector = 20;
	
	public float travelTime = 2f;
	public float playingTime = 3.1f;
	
	/// <summary>
	/// Steps taken in the current run. A run ends once its count exceeds the matching limit.
	/// </summary>
	public int forwardCount = 0;
	public int backwardCount = 0;
	private int forwardRandomLimit = 10;
	private int backwardRandomLimit = 10;
	
	private float encounterStartTime;
	private bool encounterCross = false;
	
	private bool isPlaying = false; // whether going towards destination or not
	private bool isSaying = false; // whether talking or not
	private CharacterMovePath planetMovePath;

	/// <summary>
	/// Holds the most recent position tween. playCustomAni pauses and resumes it, and
	/// playMissionStayAni kills it.
	/// </summary>
	private Tweener tweenerID = null;

	/// <summary>
	/// Kept so that a mission tap can stop a stay that is in progress.
	/// </summary>
	internal Coroutine stayCoroutine;

	void Start(){
		grid = LandmarkManager.instance.PolarGrid.GetComponent<GFPolarGrid>();
		planetMovePath = GameObject.Find("CharacterMovePath").GetComponent<CharacterMovePath>();
		cManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();

		pathPosition = planetMovePath.pathPosition;
		pathPositionUp = planetMovePath.pathPositionUp;

		grid.RotateTransform(transform);

		// For indices 17, 18 and 3000 the BoneAnimation sits on the body's first child rather than
		// on the body itself.
		if(characterIndex == 17 || characterIndex == 18 || characterIndex == 3000) {
			characterBoneAnimation = characterBody.transform.GetChild(0).gameObject.GetComponent<SmoothMoves.BoneAnimation>();
		} else {
			characterBoneAnimation = characterBody.GetComponent<SmoothMoves.BoneAnimation>();
		}
		if(LandmarkManager.instance.isMyPlanet) 
			myPlanetSector = GameStateManager.instance.getMyPlanetSector();
		else
			myPlanetSector = GameStateManager.instance.getFriendMemberInfo((int)GameStateManager.MEMBER_INFO.MEMBER_SECTOR);
		
		// The integer upper bound is exclusive. With 20 sectors the start index is 2..17, which
		// keeps the character away from both path ends.
		currentWaypoint = Random.Range(2, myPlanetSector-2);

		// Each character gets a step duration up to 0.15 s shorter or longer than the base.
		travelTime = travelTime + Random.Range(-0.15f, 0.15f);
		transform.position = pathPosition[currentWaypoint];
		// The initial direction is a coin flip. Euler (0,180,90) faces forward and (0,0,-90) faces
		// backward. The step limit is Range(5, sector/2), so 5..9 with 20 sectors.
		if (UnityEngine.Random.value < 0.5f) {
			characterBody.transform.localEulerAngles = new Vector3(0,180f,90f);
			forwardRandomLimit = UnityEngine.Random.Range(5, myPlanetSector / 2);
			movingDirection = 0;
			MoveToForward ();
		} else {
			characterBody.transform.localEulerAngles = new Vector3(0,0f,-90f);
			backwardRandomLimit = UnityEngine.Random.Range(5, myPlanetSector / 2);
			movingDirection = 1;
			MoveToBackward ();
		}
		if (characterIndex == 1000) {
			if (mainCharacter) {
				characterSymbol[0].SetActive(true);
				characterSymbol[1].SetActive(false);
			} else {
				characterSymbol[0].SetActive(false);
				characterSymbol[1].SetActive(true);

				// On the player's own planet outside the tutorial, the non-main guide shows a tips
				// bubble after 15 s and then every 20 s.
				if(PlanetGUIControl.instance.isMyPlanet && !PlanetGUIControl.instance.isTutorial)
					InvokeRepeating("showWalkingTips", 15, 20);
			}
		}
	}

    private void FixedUpdate()
    {
        // Re-applies the polar-grid orientation every physics step as the tweens move the
        // position.
        grid.RotateTransform(transform);
    }
	
	void OnTriggerEnter(Collider other){
		encounterStartTime = Time.time;
	}
	
	void OnTriggerStay(Collider other) {
		// After more than 3 s of overlap, and only while not staying, the pair is handed to
		// CharacterManager to change direction. Resetting the timer limits this to once every 3 s.
		if ((Time.time - encounterStartTime) > 3.0f && !isPlaying) {
			encounterCross = true;
			encounterStartTime = Time.time;
			cManager.encounterCharacters[0] = this.gameObject;
			cManager.encounterCharacters[1] = other.gameObject;
			cManager.changeDirection();
		}
	}
	
	/// <summary>
	/// The parameter shadows the field and carries the direction before the stay. The new direction
	/// is written to this.movingDirection.
	/// </summary>
	public IEnumerator characterStay(int movingDirection) {
		isPlaying = true;

		// Unless at the last index, the character first rises to the raised path point and waits
		// one travelTime.
		if(currentWaypoint < pathPositionUp.Length-1 && currentWaypoint >= 0)
		{
			HOTween.Kill(transform);
			tweenerID = HOTween.To(transform, travelTime, 
			                              new TweenParms().Prop("position", pathPositionUp[currentWaypoint])
			                              .Ease(EaseType.Linear));
			
			yield return new WaitForSeconds(travelTime);
		}
		characterBoneAnimation.Play(1);
		yield return new WaitForSeconds(1.5f);

		// Clip 2 plays only when the animation has more than two clips and the character is not at
		// either end. At the last index without clip 2 there is no extra wait.
		if(characterBoneAnimation.GetClipCount() > 2 && currentWaypoint != pathPositionUp.Length-1 && currentWaypoint != 0) {
			characterBoneAnimation.Play(2);
			yield return new WaitForSeconds(playingTime);
			characterBoneAnimation.Play(1);
			yield return new WaitForSeconds(1.1f);
		} else {
			if(currentWaypoint != pathPositionUp.Length-1) {
				yield return new WaitForSeconds(1.0f);
			}
		}
		characterBoneAnimation.Play(0);

		// The move methods can leave the index at or past an end, so it is clamped before a new
		// direction is chosen.
		if(currentWaypoint < 0)
			currentWaypoint = 0;
		if(currentWaypoint > pathPositionUp.Length-1)
			currentWaypoint = pathPositionUp.Length-1;

		if(movingDirection == 0) {
			float randDirection = Random.value;
			forwardCount = 0;
			backwardCount = 0;
			// After a forward run, the character turns back when within 3 of the end or with 40%
			// probability. Continuing forward reuses the old forwardRandomLimit.
			if(currentWaypoint >= pathPositionUp.Length-3 || randDirection < 0.4f) {
				characterBody.transform.localEulerAngles = new Vector3(0,0f,-90f);
				backwardRandomLimit = UnityEngine.Random.Range(5, myPlanetSector / 2);
				// MoveToBackward decrements again, so from the last index L-1 the next target
				// becomes L-3.
				if (currentWaypoint == pathPositionUp.Length - 1) currentWaypoint--;
				this.movingDirection = 1;
				MoveToBackward ();
			} else {
				characterBody.transform.localEulerAngles = new Vector3(0,180f,90f);
				this.movingDirection = 0;
				MoveToForward ();
			}
		} else {
			float randDirection = Random.value;
			forwardCount = 0;
			backwardCount = 0;
			// After a backward run, the character turns forward when at index 3 or below, or with
			// 40% probability.
			if(currentWaypoint <=3 || randDirection < 0.4f) {
				characterBody.transform.localEulerAngles = new Vector3(0,180f,90f);
				forwardRandomLimit = UnityEngine.Random.Range(5, myPlanetSector / 2);
				this.movingDirection = 0;
				MoveToForward ();
			} else {
				characterBody.transform.localEulerAngles = new Vector3(0,0f,-90f);
				if (currentWaypoint == 0) currentWaypoint++;
				this.movingDirection = 1;
				MoveToBackward ();
			}
		}

		// Cleared only after the next move has been started, so encounters stay ignored for the
		// whole stay.
		isPlaying = false;
	}
	
	/// <summary>
	/// A moveTime of 0 means travelTime. Only this first step can use a custom time, because the
	/// chained HOT calls always receive travelTime.
	/// </summary>
	public void MoveToForward (float moveTime = 0) {
		if (moveTime == 0){
			moveTime = travelTime;
		}
		currentWaypoint++;
		
		// The forward end is sector-1, not the array length. Example: with limit 7, a stay begins
		// after 8 tweened steps, when the count reaches 8 and 8 > 7.
		if(currentWaypoint >= myPlanetSector-1 || forwardCount > forwardRandomLimit) {

			stayCoroutine = StartCoroutine(characterStay(movingDirection));
			
		} else {
			movingDirection = 0;

			// Killing existing tweens on this transform keeps an older position tween from
			// competing with the new one.
			HOTween.Kill(transform);
			tweenerID = HOTween.To(transform, moveTime, 
			                              new TweenParms().Prop("position", pathPosition[currentWaypoint])
			                              .Ease(EaseType.Linear)
			                              .OnComplete(MoveToForwardHOT, travelTime));
			forwardCount++;

		}
	}
	
	/// <summary>
	/// Same step logic as MoveToForward, but reached from a finished tween. The move time arrives
	/// as the OnComplete parameter.
	/// </summary>
	public void MoveToForwardHOT (TweenEvent data) {
		float moveTime = (float) data.parms[0];
		if (moveTime == 0){
			moveTime = travelTime;
		}
		currentWaypoint++;
		if(currentWaypoint >= myPlanetSector-1 || forwardCount > forwardRandomLimit) {

			stayCoroutine = StartCoroutine(characterStay(movingDirection));

		} else {
			movingDirection = 0;

			HOTween.Kill(transform);
			tweenerID = HOTween.To(transform, moveTime, 
			                              new TweenParms().Prop("position", pathPosition[currentWaypoint])
			                              .Ease(EaseType.Linear)
			                              .OnComplete(MoveToForwardHOT, travelTime));
			forwardCount++;
		}
	}
	
	public void MoveToBackward (float moveTime = 0) {
		if (moveTime == 0){
			moveTime = travelTime;
		}
		currentWaypoint--;
		// The backward run ends at index 0 or below, or once backwardCount exceeds its limit.
		if(currentWaypoint <= 0 || backwardCount > backwardRandomLimit) {

			stayCoroutine = StartCoroutine(characterStay(movingDirection));

		} else {
			movingDirection = 1;

			HOTween.Kill(transform);
			tweenerID = HOTween.To(transform, moveTime, 
			                              new TweenParms().Prop("position", pathPosition[currentWaypoint])
			                              .Ease(EaseType.Linear)
			                              .OnComplete(MoveToBackwardHOT, travelTime));
			backwardCount++;
		}
	}
	
	public void MoveToBackwardHOT (TweenEvent data) {
		float moveTime = (float) data.parms[0];
		if (moveTime == 0){
			moveTime = travelTime;
		}
		currentWaypoint--;
		if(currentWaypoint <= 0 || backwardCount > backwardRandomLimit) {

			stayCoroutine = StartCoroutine(characterStay(movingDirection));

		} else {
			movingDirection = 1;

			HOTween.Kill(transform);
			tweenerID = HOTween.To(transform, moveTime, 
			                              new TweenParms().Prop("position", pathPosition[currentWaypoint])
			                              .Ease(EaseType.Linear)
			                              .OnComplete(MoveToBackwardHOT, travelTime));
			backwardCount++;
		}
	}
	
	/// <summary>
	/// Reverses the current run mid-step. It turns the body, resets both counts and heads for the
	/// neighbouring waypoint in the new direction. The time scales with distance as
	/// (dist/3.3)*travelTime: dist 1.65 and travelTime 2 give 1.0 s. A distance of 0 yields 0,
	/// which the move method replaces with travelTime.
	/// </summary>
	public void changeDirection(float moveTime = 0) {
		if (moveTime == 0){
			moveTime = travelTime;
		}
		
		characterBoneAnimation.Play(0);
		forwardCount = 0;
		backwardCount = 0;

		float distWay;
		
		if(movingDirection == 0) {
			characterBody.transform.localEulerAngles = new Vector3(0,0f,-90f);

			// MoveToBackward decrements first, so it tweens to exactly this measured waypoint.
			// This needs currentWaypoint ≥ 1.
			distWay = Vector3.Distance(transform.position, pathPosition[currentWaypoint-1]);

			MoveToBackward ((distWay/3.3f) * travelTime);
		} else {
			characterBody.transform.localEulerAngles = new Vector3(0,180f,90f);

			distWay = Vector3.Distance(transform.position, pathPosition[currentWaypoint+1]);
			
			MoveToForward ((distWay/3.3f) * travelTime);
		}
	}
	
	/// <summary>
	/// A tap has two cases. If this character is the mission target and vehicle 1 is in state 1, it
	/// becomes a pickup. Otherwise, on the player's own planet with no popup, tutorial or casino
	/// info open, it is an ordinary tap.
	/// </summary>
	void OnMouseDown() {
		if(LandmarkManager.instance.isMyPlanet && TransportManager.instance.missionCharIndex == characterIndex && 
		   TransportManager.instance.missionVehicleObj1 != null && TransportManager.instance.missionVehicleObj1.GetComponent<TransportBehavior>().MissionState == 1) {
			TransportManager.instance.missionVehicleObj1.GetComponent<TransportBehavior>().MissionState = 2;
			TransportManager.instance.missionVehicleObj1.GetComponent<TransportBehavior>().targetWayPoint = currentWaypoint;
			TransportManager.instance.missionCharacterObj = this.gameObject;
			
			missionPlaying = true;
			
			// Stopping the coroutine skips its own reset of isPlaying, so it is cleared here.
			if(isPlaying) {
				StopCoroutine(stayCoroutine);
				isPlaying = false;
			}
			
			// The marker starts at zero scale and grows elastically after a 0.6 s delay.
			characterSymbol[0].transform.localScale = Vector3.zero;
			
			characterSymbol[0].SetActive(true);
			HOTween.To(characterSymbol[0].transform, 0.7f, 
			           new TweenParms().Prop("localScale", Vector3.one)
			           .Ease(EaseType.EaseOutElastic).Delay(0.6f));
			playMissionStayAni();
			
			StartCoroutine(TransportManager.instance.missionVehicleObj1.GetComponent<TransportBehavior>().moveToTarget());
		} else if(LandmarkManager.instance.isMyPlanet && !PlanetGUIControl.instance.popUpContainerOpen
									&& !PlanetGUIControl.instance.isTutorial && !PlanetGUIControl.instance.CasinoInfo.activeSelf 
									&& TransportManager.instance.missionCharIndex != characterIndex) {
			// The index-1000 main character opens the stats panel and plays the talk animation.
			// The index-1000 guide shows tips. Other non-negative indices show a greeting.
			// Negative indices only animate.
			if(characterIndex == 1000) {
				if(mainCharacter) {
					SoundManager.instance.playCommonSound(4);

					if(PlanetGUIControl.instance.LandmarkInfo.activeSelf || PlanetGUIControl.instance.TourAgencyInfo.activeSelf) {
						PlanetGUIControl.instance.CloseLandmarkInfo();
					}

					PlanetGUIControl.instance.ShowPlanetStatInfo();

					if(!isSaying && !isPlaying) {
						StartCoroutine(playCustomAni());
					}
				} else {
					SoundManager.instance.playPlanetSound(5);
					
					// Any earlier bubble of this character is found by its object name and removed
					// first.
					GameObject GuideBalloon = GameObject.Find(this.gameObject.name + "_GuideBalloon");
					if(GuideBalloon) {
						Destroy(GuideBalloon);
					}
					
					showTips();
				}
			} else {
				if(characterIndex >= 0) {
					SoundManager.instance.playPlanetSound(5);
					
					GameObject HelloBalloon = GameObject.Find(this.gameObject.name + "_HelloBalloon");
					if(HelloBalloon) {
						Destroy(HelloBalloon);
					}
					
					showGreetings();
				} else {
					StartCoroutine(playCustomAni());
				}
			}
		}
	}
	
	public void showGreetings()
	{
		// CharacterManager keeps a single bubble reference, so opening one bubble removes
		// whichever character's bubble was showing.
		if(cManager.characterBubble != null)
			Destroy(cManager.characterBubble);
		
		// The bubble is parented to the character at a fixed local offset. BubbleHelloManager
		// destroys it after 4 s.
		GameObject BubbleInst = (GameObject) Instantiate(Resources.Load("LandmarkInfo/Bubble_Hello", typeof(GameObject)));
		BubbleInst.name = this.gameObject.name + "_HelloBalloon";
		
		BubbleInst.transform.parent = this.transform;
		BubbleInst.transform.localPosition = new Vector3(4.8f, 0.0f, 0.0f);
		BubbleInst.transform.localEulerAngles = new Vector3(0,0,-90f);

		BubbleInst.GetComponent<BubbleHelloManager>().setBubbleHello(characterIndex);

		cManager.characterBubble = BubbleInst;
		
		if(!isSaying && !isPlaying) {
			StartCoroutine(playCustomAni());
		}
	}
	
	/// <summary>
	/// Called by InvokeRepeating. It does what showTips does but plays no animation.
	/// </summary>
	public void showWalkingTips()
	{
		if(cManager.characterBubble != null)
			Destroy(cManager.characterBubble);
		
		GameObject BubbleInst = (GameObject) Instantiate(Resources.Load("LandmarkInfo/Bubble_Guide", typeof(GameObject)));
		BubbleInst.name = this.gameObject.name + "_GuideBalloon";
		
		BubbleInst.transform.parent = this.transform;
		BubbleInst.transform.localPosition = new Vector3(4.8f, 0.0f, 0.0f);
		BubbleInst.transform.localEulerAngles = new Vector3(0,0,-90f);
		
		BubbleInst.GetComponent<BubbleGuideManager>().setBubbleTips();
		
		cManager.characterBubble = BubbleInst;
		
		Destroy(BubbleInst, 5);
	}
	
	public void showTips()
	{
		if(cManager.characterBubble != null)
			Destroy(cManager.characterBubble);
		
		GameObject BubbleInst = (GameObject) Instantiate(Resources.Load("LandmarkInfo/Bubble_Guide", typeof(GameObject)));
		BubbleInst.name = this.gameObject.name + "_GuideBalloon";
		
		BubbleInst.transform.parent = this.transform;
		BubbleInst.transform.localPosition = new Vector3(4.8f, 0.0f, 0.0f);
		BubbleInst.transform.localEulerAngles = new Vector3(0,0,-90f);
		
		BubbleInst.GetComponent<BubbleGuideManager>().setBubbleTips();

		cManager.characterBubble = BubbleInst;
		
		Destroy(BubbleInst, 5);

		if(!isSaying && !isPlaying) {
			StartCoroutine(playCustomAni());
		}
	}

	/// <summary>
	/// Pauses the path tween, plays clips 1, 2 and 1 and resumes the same tween. isSaying blocks
	/// re-entry. With clip 2 and the default playingTime, this takes 0.3+3.1+1.5 = 4.9 s; otherwise
	/// 4.1 s.
	/// </summary>
	private IEnumerator playCustomAni()  {
		isSaying = true;
		HOTween.Pause(tweenerID);
		characterBoneAnimation.Play(1);
		
		if(characterBoneAnimation.GetClipCount()>2) {
			yield return new WaitForSeconds(0.3f);

			characterBoneAnimation.Play(2);
			yield return new WaitForSeconds(playingTime);
			
			characterBoneAnimation.Play(1);
			yield return new WaitForSeconds(1.5f);
		} else {
			yield return new WaitForSeconds(4.1f);
		}
		characterBoneAnimation.Play(0);
		HOTween.Play(tweenerID);

		isSaying = false;
	}
	
	/// <summary>
	/// Stops the walk, starts the coin update request and places the coin effect just outside the
	/// collider's x extent, half a unit beyond it.
	/// </summary>
	private void playMissionStayAni() {
		HOTween.Kill(tweenerID);
		characterBoneAnimation.Play(1);
		StartCoroutine(ServerDataManager.instance.updateVehicleCoin(characterIndex + 110));

		float size_x = this.gameObject.GetComponent<BoxCollider>().size.x;

		GameObject MileageCoinEffectObj = (GameObject) Instantiate(LandmarkManager.instance.MileageCoinEffect, transform.position, Quaternion.identity);
		MileageCoinEffectObj.transform.parent = this.transform;


		MileageCoinEffectObj.transform.localPosition = new Vector3(size_x +0.5f, 0, 0);
		MileageCoinEffectObj.transform.localEulerAngles = new Vector3(0f,90f, 0);
			
		LandmarkManager.instance.showMileagePoint (AppConfig.missionResidentMileage, MileageCoinEffectObj.transform.position + new Vector3(0.5f, 0f, 0f), this.transform);
			
		SoundManager.instance.playPlanetSound(0);
	}
	
	/// <summary>
	/// Walks to the vehicle's position, moved 0.005 (balloon, after a 4.5 s wait) or 0.01 along
	/// grid x. The walk takes dist*0.5 seconds. On arrival the body hides and the vehicle shows the
	/// passenger face and the check. A balloon then rises before resumeToEdge.
	/// </summary>
	public IEnumerator playMovetoVehicleAni(GameObject vehicleObject)  {
		HOTween.Kill(transform);

		Vector3 vehiclePosition;
		if(vehicleObject.GetComponent<TransportBehavior>().vehicleIndex == (int)Vehicle.TYPE.BALLOON)
		{
			yield return new WaitForSeconds(4.5f);
			vehiclePosition = CalculateOffsetY(grid, vehicleObject.transform, 0.005f);
		} else {
			vehiclePosition = CalculateOffsetY(grid, vehicleObject.transform, 0.01f);
		}
		float dist = Vector3.Distance(transform.position, vehiclePosition);
		// A lower polar angle than the character's own means the vehicle lies backward, so the
		// body faces backward.
		if(grid.World2Angle(vehiclePosition) < grid.World2Angle(transform.position))
			characterBody.transform.localEulerAngles = new Vector3(0,0f,-90f);
		else
			characterBody.transform.localEulerAngles = new Vector3(0,180f,90f);

		characterBoneAnimation.Play(0);
		
		HOTween.To(transform, dist * 0.5f, 
		           new TweenParms().Prop("position", vehiclePosition)
		           .Ease(EaseType.Linear));
		yield return new WaitForSeconds(dist*0.5f + 0.1f);
		missionPlaying = false;
		characterSymbol[0].SetActive(false);
		characterBody.SetActive(false);
		vehicleObject.GetComponent<TransportBehavior>().passengerFace.SetActive(true);
		vehicleObject.GetComponent<TransportBehavior>().missionUI.GetComponent<TransportUIControl>().showCheck();

		yield return new WaitForSeconds(0.5f);
		if(vehicleObject.GetComponent<TransportBehavior>().vehicleIndex == (int)Vehicle.TYPE.BALLOON) {
			StartCoroutine(vehicleObject.GetComponent<TransportBehavior>().moveupBalloon());
			yield return new WaitForSeconds(4.5f);
		}
		vehicleObject.GetComponent<TransportBehavior>().resumeToEdge();
	}
	
	/// <summary>
	/// After 1 s, plus 5.5 s for a balloon's descent, the character is placed at the given waypoint
	/// and reappears. It then walks toward the farther end: with 20 sectors, waypoint 7 goes
	/// forward and 12 goes backward.
	/// </summary>
	public IEnumerator getOffVehicle(int wayPoint, GameObject vehicleObject) {
		yield return new WaitForSeconds(1.0f);
		if(vehicleObject.GetComponent<TransportBehavior>().vehicleIndex == (int)Vehicle.TYPE.BALLOON) {
			StartCoroutine(vehicleObject.GetComponent<TransportBehavior>().movedownBalloon());
			yield return new WaitForSeconds(5.5f);
		}
		vehicleObject.GetComponent<TransportBehavior>().passengerFace.SetActive(false);
		pathPosition = planetMovePath.pathPosition;
		currentWaypoint = wayPoint;
		transform.position = pathPosition[wayPoint];
		
		grid.RotateTransform(transform);

		yield return new WaitForSeconds(0.1f);
		characterBody.SetActive(true);
		characterBoneAnimation.Play(1);
		yield return new WaitForSeconds(1.0f);
		characterBoneAnimation.Play(0);
		forwardCount = 0;
		backwardCount = 0;
		if(wayPoint < myPlanetSector / 2) {
			characterBody.transform.localEulerAngles = new Vector3(0,180f,90f);
			MoveToForward ();
		} else {
			characterBody.transform.localEulerAngles = new Vector3(0,0f,-90f);
			MoveToBackward ();
		}
	}
	
	/// <summary>
	/// Converts to grid coordinates, subtracts the offset from the grid x component and converts
	/// back to world space.
	/// </summary>
	private Vector3 CalculateOffsetY(GFPolarGrid grid, Transform cachedTransform, float offset)
	{
		Vector3 temp = grid.WorldToGrid(cachedTransform.position);
		temp.x -= offset;
		return grid.GridToWorld(temp);
	}
}
