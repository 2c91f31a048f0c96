/*
 * Moves one vehicle along a planet's waypoint path using HOTween tweens. It enters from an
 * off-path start or end position, steps waypoint by waypoint, and leaves again before hiding and
 * recycling itself. Start reads the shared path arrays from CharacterMovePath, picks the
 * direction, places the vehicle, starts the entry leg and the bobbing tweens, and may create a
 * mission bubble. Each step tween's OnComplete calls MoveToForwardHOT or MoveToBackwardHOT, which
 * advance currentWaypoint and then chain the next step, stop at targetWayPoint, or run the exit
 * legs. Mission slots and the mission bubble are shared with the TransportManager singleton, and
 * destroySelf releases them.
 */
using UnityEngine;
using System.Collections;
using System;

using Holoville.HOTween;

public class TransportBehavior : MonoBehaviour {
 	public GameObject transportBody;
 	/// <summary>
 	/// Index 0 is the body that bobs. For vehicle indices 3 and 11, elements 1 and 2 are alternate
 	/// bodies swapped by facing direction; for TRUCK they are extra parts that bob out of phase.
 	/// </summary>
 	public GameObject[] vehicleBody;
 	public GameObject[] vehicleWheel;
 	public GameObject passengerFace;
 	public GameObject UI_MissionChar;
 	public GameObject UI_MissionLM;
	public int vehicleIndex;
  public SmoothMoves.BoneAnimation animalBoneAnimation;

  /// <summary>
  /// Re-orients the vehicle to the polar grid every physics step and gives the tourist's angle in
  /// resumeMoving.
  /// </summary>
  private GFPolarGrid grid;

	/// <summary>
	/// Index into pathPosition. It is advanced in the step callbacks, so while a callback runs the
	/// vehicle sits at pathPosition[currentWaypoint-1] going forward and
	/// pathPosition[currentWaypoint+1] going backward.
	/// </summary>
	private int currentWaypoint;
	private Transform[] waypoints;
	private Vector3 [] pathPosition;
	private Vector3 [] pathPositionUp;
	/// <summary>
	/// Bounds the path: forward steps continue only while currentWaypoint &lt; myPlanetSector-1,
	/// and backward entry starts at myPlanetSector-1.
	/// </summary>
	private int myPlanetSector;

	internal int movingDirection = 0; // Forward:0, Backward:1
	internal int forwardCount = 0;
	internal int backwardCount = 0;
	internal int targetWayPoint = 0;
	/// <summary>
	/// The step callbacks stop at targetWayPoint only when this is 2, and they set it to 3 on
	/// arrival. Both exit branches reset it to 0.
	/// </summary>
	internal int MissionState = 0; // no mission:0, 
	internal int missionType = 0; // 1: Character, 2: Landmark
	internal bool isMission = false;
	internal GameObject missionUI = null;

	private CharacterMovePath planetMovePath;

	public float travelTime = 1.5f;

	/// <summary>
	/// The current waypoint step tween, kept so a stop can pause it and a redirect or resume can
	/// kill it.
	/// </summary>
	private Tweener tweenerID = null;
	/// <summary>
	/// Every step start sets this to 1. Update resumes a paused step only when it is 2.
	/// </summary>
	private int moveState = 0;
	private float stopStartTime;
  /// <summary>
  /// Duration scale for the exit leg and the final step in resumeMoving, fixed at half of
  /// travelTime in Start.
  /// </summary>
  private float exitTime;

	// Use this for initialization
	private void Start () {

		// Start needs the grid and path objects to exist in the scene already, and it copies the
		// path array references once.
		grid = LandmarkManager.instance.PolarGrid.GetComponent<GFPolarGrid>();

		planetMovePath = GameObject.Find("CharacterMovePath").GetComponent<CharacterMovePath>();

		pathPosition = planetMovePath.pathPosition;
		pathPositionUp = planetMovePath.pathPositionUp;

		grid.RotateTransform(this.transform);

    // With the default travelTime of 1.5 this gives 0.75. A later change to travelTime, as in
    // moveToTarget, does not update it.
    exitTime = travelTime / 2f;

    // The path length comes from the player's own sector count on the home planet and from the
    // visited friend's member info otherwise.
    if (LandmarkManager.instance.isMyPlanet) {
      myPlanetSector = GameStateManager.instance.getMyPlanetSector();
    } else {
      myPlanetSector = GameStateManager.instance.getFriendMemberInfo((int)GameStateManager.MEMBER_INFO.MEMBER_SECTOR);
    }

    // Forward starts at index 0, but MoveToForwardFromStart increments before its first tween, so
    // the first waypoint targeted is pathPosition[1].
    if (movingDirection == 0) {
      currentWaypoint = 0;
      transportBody.transform.localEulerAngles = new Vector3(0f, 0f, -90);
      transform.position = planetMovePath.startPosition;

			if(vehicleIndex == 3 || vehicleIndex == 11) {
				vehicleBody[1].SetActive(true);
				vehicleBody[2].SetActive(false);
			}

      MoveFromStartPosition();

    } else if (movingDirection == 1) {
      // Backward starts at the last index. With myPlanetSector 20, currentWaypoint is 19 and
      // MoveToBackwardFromEnd first targets pathPosition[18].
      currentWaypoint = myPlanetSector-1;
      transportBody.transform.localEulerAngles = new Vector3(0f, 180f, 90f);
      transform.position = planetMovePath.endPosition;

			if(vehicleIndex == 3 || vehicleIndex == 11) {
				vehicleBody[1].SetActive(false);
				vehicleBody[2].SetActive(true);
			}

      MoveFromEndPosition();
    }

		// A mission bubble is offered only on the player's own planet, and only while at least one
		// of the two mission vehicle slots is free.
		if(LandmarkManager.instance.isMyPlanet && isMission) {
			if(TransportManager.instance.missionVehicleObj1 == null || TransportManager.instance.missionVehicleObj2 == null) {
				creatMissionUI();
			}
		}

    // HOTween.From with a relative offset starts each body below its rest position. With Loops(-1,
    // Yoyo) it bobs forever, for example the balloon moves 0.3 units up and down each second.
    if (vehicleBody.Length > 0) {
      if(vehicleIndex == (int)Vehicle.TYPE.AIRPLANE || 
				vehicleIndex == (int)Vehicle.TYPE.CABLECAR || 
				vehicleIndex == (int)Vehicle.TYPE.MOTORCYCLE || 
				vehicleIndex == (int)Vehicle.TYPE.HELICOPTER)
      {
        HOTween.From(vehicleBody[0].transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -0.08f, 0), true).Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.Yoyo));
      }
      else if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
      {
        HOTween.From(vehicleBody[0].transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(0, -0.3f, 0), true).Ease(EaseType.EaseOutSine).Loops(-1, LoopType.Yoyo));
      }
      else if(vehicleIndex == (int)Vehicle.TYPE.DRAGONFLY)
      {
        HOTween.From(vehicleBody[0].transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -0.05f, 0), true).Ease(EaseType.EaseOutSine).Loops(-1, LoopType.Yoyo));
      }
      else
      {
        HOTween.From(vehicleBody[0].transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -0.12f, 0), true).Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.Yoyo));
      }

      if(vehicleIndex == (int)Vehicle.TYPE.TRUCK)
      {
        // The two extra truck parts reuse the bob with 0.1 s and 0.2 s delays, so the three parts
        // move out of step.
        HOTween.From(vehicleBody[1].transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -0.1f, 0), true).Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.Yoyo).Delay(0.1f));
        HOTween.From(vehicleBody[2].transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -0.1f, 0), true).Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.Yoyo).Delay(0.2f));
      }
    }
	}

	private void FixedUpdate() {
    grid.RotateTransform(this.transform);
	}

	/// <summary>
	/// Picks the mission kind opposite to the bubble TransportManager last recorded, or flips a
	/// coin if there is none. It forces a character mission when no landmarks exist, then spawns
	/// the bubble and claims the matching manager slot.
	/// </summary>
	public void creatMissionUI() {

		GameObject missionUIPrefab;
		if(TransportManager.instance.missionUIObj != null) {
			if(TransportManager.instance.missionUIObj.GetComponent<TransportUIControl>().MissionType == 1) {
				missionType = 2;
				missionUIPrefab = UI_MissionLM;
				passengerFace.SetActive(true);
			} else {
				missionType = 1;
				missionUIPrefab = UI_MissionChar;
			}
		} else {
			if(UnityEngine.Random.value <= 0.5f) {
				missionType = 1;
				missionUIPrefab = UI_MissionChar;
			} else {
				missionType = 2;
				missionUIPrefab = UI_MissionLM;
				passengerFace.SetActive(true);
			}
		}

		// This override runs after the branches above, so a landmark pick whose passengerFace was
		// already enabled becomes a character mission here.
		if(LandmarkManager.instance.landmarkObjectList.Count <= 0) {
			missionType = 1;
			missionUIPrefab = UI_MissionChar;
		}

		this.missionUI = (GameObject)Instantiate(missionUIPrefab);
		this.missionUI.transform.parent = this.transform;
		// The bubble starts at zero scale and grows to full size with an elastic ease after the 6
		// s delay set at the end of this method.
		this.missionUI.transform.localScale = Vector3.zero;
		this.missionUI.transform.localEulerAngles = new Vector3(0f, 0f, -90);

		// The balloon's bubble sits higher, at x 12, matching the raised body position that
		// movedownBalloon and moveupBalloon move between. The tree's bubble is parented to the
		// body so it follows the body's rotation.
		if(vehicleIndex == (int)Vehicle.TYPE.BALLOON) {
			this.missionUI.transform.localPosition = new Vector3( 12.0f, 0f, 0f );
		} else if (vehicleIndex == (int)Vehicle.TYPE.TREE) {
			this.missionUI.transform.parent = transportBody.transform;
			this.missionUI.transform.localPosition = new Vector3( -1.7f, 2.5f, 0f );
		} else {
			this.missionUI.transform.localPosition = new Vector3( 3.0f, 0f, 0f );
		}
		this.missionUI.GetComponent<TransportUIControl>().MissionType = missionType;
		this.missionUI.GetComponent<TransportUIControl>().vehicleObject = this.gameObject;

		// The manager keeps only the newest bubble, and the next creatMissionUI call reads it to
		// choose the opposite mission kind.
		TransportManager.instance.missionUIObj = this.missionUI;
		if(missionType == 1) {
			TransportManager.instance.missionVehicleObj1 = this.gameObject;
 		} else if (missionType == 2) {
			TransportManager.instance.missionVehicleObj2 = this.gameObject;
		}

    HOTween.To(this.missionUI.transform, 1.0f, new TweenParms().Prop("localScale", Vector3.one, false).Ease(EaseType.EaseOutElastic).Delay(6.0f));
	}

  /// <summary>
  /// A moveTime of 0 means the default travelTime. Only this first step uses the given time,
  /// because the chained callbacks receive travelTime as their parameter.
  /// </summary>
  public void MoveToForward(float moveTime = 0f)
  {
    if(moveTime == 0f)
    {
      moveTime = travelTime;
    }

		moveState = 1;
    currentWaypoint ++;

    // When the incremented index reaches myPlanetSector-1, no tween starts and the vehicle stays
    // where it is.
    if (currentWaypoint < myPlanetSector-1)
    {
      movingDirection = 0;
      // Killing every tween on the transform keeps an earlier position tween from fighting the new
      // step.
      HOTween.Kill(this.transform);
      tweenerID = HOTween.To(transform, moveTime, new TweenParms() 
        .Prop("position", pathPosition[currentWaypoint])
        .Ease(EaseType.Linear)
        .OnComplete(MoveToForwardHOT, travelTime));

      forwardCount ++;
			moveWheel(vehicleIndex);

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        animalBoneAnimation.Play(1);
    }
  }

  public void MoveToForwardHOT(TweenEvent data)
  {
    // The parameter is the travelTime captured when this step was scheduled, and 0 falls back to
    // the current travelTime.
    float tmpTime = (float)((object[])data.parms)[0];
    if (tmpTime == 0f) 
    {
      tmpTime = travelTime;
    }

    currentWaypoint ++;
		
    // The check uses <=, so a vehicle that passes the target while MissionState is 2 still stops
    // at the next callback.
    if(MissionState == 2 && targetWayPoint <= currentWaypoint) {
			MissionState = 3;
			stopWheel();

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        animalBoneAnimation.Play(2);
			
      // This pauses the step that just finished. A landmark mission later kills it in
      // resumeMoving, and Update can resume it.
      HOTween.Pause(tweenerID);

			if(missionType == 1) {
				// Any stay routine the mission character is running is stopped before the
				// character walks to the vehicle.
				if(TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().stayCoroutine != null)
					StopCoroutine(TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().stayCoroutine);

				StartCoroutine( TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().playMovetoVehicleAni(this.gameObject) );
				
				if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
        {
					StartCoroutine( movedownBalloon() );
				}
			}
			else if(missionType == 2) {
				StartCoroutine(resumeMoving(2f));
			}
		}
		else if(currentWaypoint < myPlanetSector-1)
    {
      movingDirection = 0;
      HOTween.Kill(this.transform);
      tweenerID = HOTween.To(transform, tmpTime, new TweenParms() 
        .Prop("position", pathPosition[currentWaypoint])
        .Ease(EaseType.Linear)
        .OnComplete(MoveToForwardHOT, travelTime));

    	forwardCount ++;
    }
    else
    {
      // The exit waits 1 s by default. With a boarded character it waits 3 s, or 7.5 s for the
      // balloon, so getOffVehicle can play before the vehicle leaves.
      float waitTime = 1f;
      if(missionUI != null)
      {
        HOTween.To(missionUI.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.zero, false).Ease(EaseType.EaseInBack));

				if(missionType == 1 && MissionState == 3) {
					// currentWaypoint-1 is the waypoint the vehicle is standing on, because the
					// index was advanced on arrival.
					StartCoroutine( TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().getOffVehicle(currentWaypoint-1, gameObject) );
					if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
					{
						waitTime = 7.5f;
					}
					else {
						waitTime = 3f;
					}
				}
      }
			
			MissionState = 0;
			stopWheel();

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        animalBoneAnimation.Play(2);
			
      float dist = Vector3.Distance(transform.position, planetMovePath.endWayPosition);
      // The exit speed depends on distance: with exitTime 0.75 and a distance of 7 the leg takes
      // 0.75*(7/3.5) = 1.5 s. It then hands off to MoveToEndPosition.
      HOTween.To(transform, exitTime*(dist/3.5f), new TweenParms() 
        .Prop("position", planetMovePath.endWayPosition)
        .Ease(EaseType.Linear)
				.Delay(waitTime)
        .OnComplete(MoveToEndPosition));

			// The wheels and the tree animation restart after the same waitTime that delays the
			// exit tween.
			moveWheel(vehicleIndex, waitTime);

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        Invoke("startAnimate", waitTime);

			if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
      {
				// The balloon body drifts up and away to (27, 7) over tmpTime+8 s while the
				// vehicle leaves.
				HOTween.To(transportBody.transform, tmpTime+8f, new TweenParms() 
					.Prop("localPosition", new Vector3(27f, 7f, 0f))
					.Ease(EaseType.Linear)
					.Delay(waitTime));
			}
    }
  }

  /// <summary>
  /// The last leg runs from endWayPosition to the off-path endPosition in travelTime+2.8 s, then
  /// recycles the vehicle.
  /// </summary>
  public void MoveToEndPosition()
  {
    HOTween.To(transform, travelTime+2.8f, new TweenParms() 
      .Prop("position", planetMovePath.endPosition)
      .Ease(EaseType.Linear)
      .OnComplete(destroySelf));
  }

  /// <summary>
  /// The entry leg runs from the off-path start to startWayPosition in travelTime+3 s and then
  /// begins the waypoint steps.
  /// </summary>
  public void MoveFromStartPosition()
  {
		moveWheel(vehicleIndex);

    HOTween.To(transform, travelTime+3f, new TweenParms() 
      .Prop("position", planetMovePath.startWayPosition)
      .Ease(EaseType.Linear)
      .OnComplete(MoveToForwardFromStart));
  }

  public void MoveToStartPosition()
  {
    HOTween.To(transform, travelTime+2.8f, new TweenParms() 
      .Prop("position", planetMovePath.startPosition)
      .Ease(EaseType.Linear)
      .OnComplete(destroySelf));
  }

  /// <summary>
  /// Mirrors MoveFromStartPosition for vehicles that enter from the end of the path.
  /// </summary>
  public void MoveFromEndPosition()
  {
		moveWheel(vehicleIndex);

    HOTween.To(transform, travelTime+3f, new TweenParms() 
      .Prop("position", planetMovePath.endWayPosition)
      .Ease(EaseType.Linear)
      .OnComplete(MoveToBackwardFromEnd));
  }

  public void MoveToForwardFromStart()
  {
		moveState = 1;
    currentWaypoint ++;

		// The distance is read before the bounds check, so pathPosition[currentWaypoint] must
		// exist even when no step follows.
		float dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint] );

    if (currentWaypoint < myPlanetSector-1)
    {
      movingDirection = 0;
      HOTween.Kill(this.transform);
      
      // The duration scales with distance: 3.3 units takes one travelTime and 6.6 units takes two.
      tweenerID = HOTween.To(transform, travelTime*(dist/3.3f), new TweenParms() 
        .Prop("position", pathPosition[currentWaypoint])
        .Ease(EaseType.Linear)
        .OnComplete(MoveToForwardHOT, travelTime));

    	forwardCount ++;

			moveWheel(vehicleIndex);
    }
  }

  public void MoveToBackwardFromEnd()
  {
    moveState = 1;
    currentWaypoint --;

    float dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint] );

    // Backward steps continue only while the index stays above 0. Index 0 is handled by the exit
    // branch in MoveToBackwardHOT.
    if (currentWaypoint > 0)
    {
      movingDirection = 1;
      HOTween.Kill(transform);

      tweenerID = HOTween.To(transform, travelTime*(dist/3.3f), new TweenParms() 
        .Prop("position", pathPosition[currentWaypoint])
        .Ease(EaseType.Linear)
        .OnComplete(MoveToBackwardHOT, travelTime));

      backwardCount ++;

      moveWheel(vehicleIndex);
    }
  }

  /// <summary>
  /// The backward counterpart of MoveToForward. A moveTime of 0 means travelTime, and chained steps
  /// use the travelTime parameter.
  /// </summary>
  public void MoveToBackward(float moveTime = 0f)
  {
		if(moveTime == 0f) {
			moveTime = travelTime;
		}

    moveState = 1;
    currentWaypoint --;

    if (currentWaypoint > 0)
    {
      movingDirection = 1;
      HOTween.Kill(transform);

      tweenerID = HOTween.To(transform, moveTime, new TweenParms() 
        .Prop("position", pathPosition[currentWaypoint])
        .Ease(EaseType.Linear)
        .OnComplete(MoveToBackwardHOT, travelTime));

      backwardCount ++;

      moveWheel(vehicleIndex);

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        animalBoneAnimation.Play(1);
    }
	}

  public void MoveToBackwardHOT(TweenEvent data)
  {
    float tmpTime = (float)((object[])data.parms)[0];
    if (tmpTime == 0f) 
    {
      tmpTime = travelTime;
    }

    currentWaypoint --;

		// A target of 0 is raised to 1, so the vehicle stops when currentWaypoint reaches 1, one
		// callback before the exit index 0.
		if(targetWayPoint == 0)
			targetWayPoint = 1;

		// The check uses >=, so a vehicle that passes the target while MissionState is 2 still
		// stops on the next callback.
		if(MissionState == 2 && targetWayPoint >= currentWaypoint) {
			MissionState = 3;
			stopWheel();

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        animalBoneAnimation.Play(2);

			HOTween.Pause(tweenerID);

			if(missionType == 1) {
				if(TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().stayCoroutine != null)
					StopCoroutine(TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().stayCoroutine);

				StartCoroutine( TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().playMovetoVehicleAni(this.gameObject) );
				
				if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
        {
					StartCoroutine( movedownBalloon() );
				}
      }
      else if(missionType == 2)
      {
				StartCoroutine(resumeMoving(2f));
      }
    }
    else if(currentWaypoint > 0)
    {
      movingDirection = 1;
      HOTween.Kill(transform);
      tweenerID = HOTween.To(transform, tmpTime, new TweenParms() 
        .Prop("position", pathPosition[currentWaypoint])
        .Ease(EaseType.Linear)
        .OnComplete(MoveToBackwardHOT, travelTime));

      backwardCount ++;
    }
    else
    {
      float waitTime = 1f;
      if(missionUI != null)
      {
        HOTween.To(missionUI.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.zero, false).Ease(EaseType.EaseInBack));
				
				if(missionType == 1 && MissionState == 3) {
					// currentWaypoint+1 is the waypoint the vehicle is standing on, because the
					// index was lowered on arrival.
					StartCoroutine( TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().getOffVehicle(currentWaypoint+1, gameObject) );
					if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
					{
						waitTime = 7.5f;
					}
					else {
						waitTime = 3f;
					}
				}
      }
			
			MissionState = 0;
			stopWheel();

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
          animalBoneAnimation.Play(2);

      // The backward exit goes to startWayPosition and then MoveToStartPosition, using the same
      // distance-scaled timing as the forward exit.
      float dist = Vector3.Distance(transform.position, planetMovePath.startWayPosition);
      HOTween.To(transform, exitTime*(dist/3.5f), new TweenParms() 
        .Prop("position", planetMovePath.startWayPosition)
        .Ease(EaseType.Linear)
				.Delay(waitTime)
        .OnComplete(MoveToStartPosition));

			moveWheel(vehicleIndex, waitTime);

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        Invoke("startAnimate", waitTime);

      if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
      {
        HOTween.To(transportBody.transform, tmpTime+8f, new TweenParms() 
          .Prop("localPosition", new Vector3(27f, 7f, 0f))
          .Ease(EaseType.Linear)
          .Delay(waitTime));
      }
    }
  }

	/// <summary>
	/// Waits 0.5 s, reparents the bubble so it follows the body, lowers the balloon from x 12 to x
	/// 3 over 4 s, and pauses the bob so the descent is steady.
	/// </summary>
	public IEnumerator movedownBalloon() {
		yield return new WaitForSeconds(0.5f);
		missionUI.transform.parent = transportBody.transform;
		HOTween.To(transportBody.transform, 4f, new TweenParms() 
			.Prop("localPosition", new Vector3(3.0f, 0f, 0f))
			.Ease(EaseType.Linear));
		HOTween.Pause(vehicleBody[0].transform);
	}

	/// <summary>
	/// Raises the body back to x 12 over 4 s and resumes the bob after 4.5 s, once the climb has
	/// finished.
	/// </summary>
	public IEnumerator moveupBalloon() {
		HOTween.To(transportBody.transform, 4f, new TweenParms() 
			.Prop("localPosition", new Vector3(12.0f, 0f, 0f))
			.Ease(EaseType.Linear));
		yield return new WaitForSeconds(4.5f);
		HOTween.Play(vehicleBody[0].transform);
	}

	/// <summary>
	/// Handles a landmark drop-off. It awards coins for this vehicle's resource id, lowers a
	/// balloon, and marks the bubble done. It then sends a tourist from the vehicle to
	/// pathPositionUp[targetWayPoint], waits delay seconds, and continues in the current direction.
	/// </summary>
	IEnumerator resumeMoving(float delay = 0f) {
		// The resource id is vehicleIndex offset by VEHICLE_CAR, and the award runs as its own
		// coroutine so it does not hold up this one.
		StartCoroutine( ServerDataManager.instance.updateVehicleCoin(vehicleIndex + (int)ServerDataManager.RESOURCES_ID.VEHICLE_CAR) );
		if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
		{
			yield return new WaitForSeconds(0.5f);
			missionUI.transform.parent = transportBody.transform;
			HOTween.To(transportBody.transform, 4f, new TweenParms() 
				.Prop("localPosition", new Vector3(3.0f, 0f, 0f))
				.Ease(EaseType.Linear));
			HOTween.Pause(vehicleBody[0].transform);
			// The extra 5 s covers the 4 s descent before the tourist appears.
			yield return new WaitForSeconds(5f);
		}

		passengerFace.SetActive(false);
		missionUI.GetComponent<TransportUIControl>().showCheck();

		// 관광객을 소환한다.
		GameObject TouristObj = TransportManager.instance.spawnTourist(transform.position);

		grid.RotateTransform(TouristObj.transform);

		// The tourist faces one way or the other depending on whether its polar angle is below the
		// drop-off point's angle.
		if(grid.World2Angle(TouristObj.transform.position, GFAngleMode.radians) < grid.World2Angle(pathPositionUp[targetWayPoint], GFAngleMode.radians)) {
			TouristObj.GetComponent<TouristBehavior>().changeDirection(true);
		} else {
			TouristObj.GetComponent<TouristBehavior>().changeDirection(false);
		}

		HOTween.To(TouristObj.transform, 1.5f, new TweenParms() 
			.Prop("position", pathPositionUp[targetWayPoint])
			.Ease(EaseType.Linear)
			.Delay(2f));

		// 기다리고 난 후
		yield return new WaitForSeconds(delay);

		// The paused step tween is discarded, because a fresh step is built below.
		HOTween.Kill(tweenerID);

		float dist = 0f;
		if(vehicleIndex == (int)Vehicle.TYPE.BALLOON)
		{
			HOTween.To(transportBody.transform, 4f, new TweenParms() 
				.Prop("localPosition", new Vector3(12.0f, 0f, 0f))
				.Ease(EaseType.Linear));
			// The balloon climbs for 4 s and waits 5 s, then gets another 0.5 s after the bob
			// restarts before it moves on.
			yield return new WaitForSeconds(5f);
			HOTween.Play(vehicleBody[0].transform);
			yield return new WaitForSeconds(0.5f);
		}

		if(movingDirection == 0) {
			// At or past the last index, pathPosition[currentWaypoint+1] would be out of range, so
			// the step targets the current index over exitTime and lets MoveToForwardHOT decide
			// the next move.
			if(currentWaypoint>=pathPosition.Length-1) {
				movingDirection = 0;
				HOTween.Kill(this.transform);
				
				tweenerID = HOTween.To(transform, exitTime, new TweenParms() 
					.Prop("position", pathPosition[currentWaypoint])
					.Ease(EaseType.Linear)
					.OnComplete(MoveToForwardHOT, travelTime));

				forwardCount ++;

				moveWheel(vehicleIndex);

        if(vehicleIndex == (int)Vehicle.TYPE.TREE)
          animalBoneAnimation.Play(1);
			}
			else {
				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint+1] );
				// MoveToForward increments before tweening, so it targets the same
				// currentWaypoint+1 whose distance was measured here.
				MoveToForward(travelTime*(dist/3.3f));
			}
    }
    else if(movingDirection == 1) {
			// Near the start, the vehicle goes straight to pathPosition[0]. The callback then
			// lowers the index to 0 or below, which takes the exit branch.
			if(currentWaypoint <= 1) {
				movingDirection = 1;
				HOTween.Kill(transform);
				
				tweenerID = HOTween.To(transform, exitTime, new TweenParms() 
					.Prop("position", pathPosition[0])
					.Ease(EaseType.Linear)
					.OnComplete(MoveToBackwardHOT, travelTime));

				backwardCount ++;

				moveWheel(vehicleIndex);

        if(vehicleIndex == (int)Vehicle.TYPE.TREE)
          animalBoneAnimation.Play(1);
			}
			else {
				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint-1] );
				MoveToBackward(travelTime*(dist/3.3f));
			}
		}
	}

  /// <summary>
  /// Hides the vehicle at once, releases its mission slot in the manager, asks the manager to
  /// recycle this vehicle kind later, and destroys the object 5.3 s afterwards.
  /// </summary>
  public void destroySelf()
  {
    transportBody.SetActive(false);

		if(missionUI != null)
			missionUI.SetActive(false);

		if(missionType == 1) {
			TransportManager.instance.missionCharIndex = -1;
			TransportManager.instance.missionVehicleObj1 = null;
		} else if(missionType == 2) {
			TransportManager.instance.missionLMID = string.Empty;
			TransportManager.instance.missionVehicleObj2 = null;
		}

		// The recycle delay is 25 s for puzzle levels above 60 and 20 s otherwise.
		if(TransportManager.instance.myPuzzleLevel > 60) {
      TransportManager.instance.preRecycleTransport(vehicleIndex, 25f );
		} else {
			TransportManager.instance.preRecycleTransport(vehicleIndex, 20f );
		}

    Destroy(gameObject, 5.3f);
  }

  /// <summary>
  /// Sends the vehicle toward targetWayPoint. If the vehicle faces the wrong way, it stops, turns
  /// and continues; if it is already on the target, it stops and starts the mission action.
  /// </summary>
  public IEnumerator moveToTarget()
  {
		float dist = 0f;
    forwardCount = 0;
    backwardCount = 0;

		// Each call divides travelTime by 3, so the default 1.5 becomes 0.5 and a second call
		// makes it about 0.17. exitTime keeps its old value.
		travelTime = travelTime / 3;

		if(targetWayPoint == currentWaypoint) {
			stopWheel();
			HOTween.Pause(tweenerID);

      if(vehicleIndex == (int)Vehicle.TYPE.TREE)
        animalBoneAnimation.Play(2);

			// Boarding or drop-off starts only when the manager's mission vehicle index for this
			// mission kind equals this vehicle's index.
			if(missionType == 1 && TransportManager.instance.missionVehicleCharIndex == vehicleIndex) {
				MissionState = 3;
				StartCoroutine( TransportManager.instance.missionCharacterObj.GetComponent<CharacterBehavior>().playMovetoVehicleAni(this.gameObject) );
			} else if(missionType == 2 && TransportManager.instance.missionVehicleLMIndex == vehicleIndex) {
				MissionState = 3;
				StartCoroutine( resumeMoving(1.5f) );
			}
		}
    else if(targetWayPoint > currentWaypoint)
    {
			if(movingDirection == 0) {
				HOTween.Kill(tweenerID);

				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint+1] );
        // This only starts the step. The stop happens later in MoveToForwardHOT, and only while
        // MissionState is 2.
        MoveToForward(travelTime*(dist/3.3f));
			} else  if(movingDirection == 1) {

				HOTween.Kill(tweenerID);
				stopWheel();
        if(vehicleIndex == (int)Vehicle.TYPE.TREE)
          animalBoneAnimation.Play(2);

				// Turning takes two 0.5 s pauses: the first before the body flips and swaps
				// bodies, the second before moving again.
				yield return new WaitForSeconds(0.5f);

        transportBody.transform.localEulerAngles = new Vector3(0f, 0f, -90);

				if(vehicleIndex == 3 || vehicleIndex == 11) {
					vehicleBody[1].SetActive(true);
					vehicleBody[2].SetActive(false);
				}
				
				yield return new WaitForSeconds(0.5f);
        if(vehicleIndex == (int)Vehicle.TYPE.TREE)
          animalBoneAnimation.Play(1);

				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint+1] );
				MoveToForward(travelTime*(dist/3.3f));
			}
		}
    else if(targetWayPoint < currentWaypoint)
    {
			if(movingDirection == 0) {

				HOTween.Kill(tweenerID);
				stopWheel();
        if(vehicleIndex == (int)Vehicle.TYPE.TREE)
          animalBoneAnimation.Play(2);

				yield return new WaitForSeconds(0.5f);

        transportBody.transform.localEulerAngles = new Vector3(0f, 180f, 90f);

				if(vehicleIndex == 3 || vehicleIndex == 11) {
					vehicleBody[1].SetActive(false);
					vehicleBody[2].SetActive(true);
				}

				yield return new WaitForSeconds(0.5f);
        if(vehicleIndex == (int)Vehicle.TYPE.TREE)
          animalBoneAnimation.Play(1);

				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint-1] );
				MoveToBackward(travelTime*(dist/3.3f));
			} else  if(movingDirection == 1) {
				HOTween.Kill(tweenerID);

				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint-1] );
				MoveToBackward(travelTime*(dist/3.3f));
			}
		}

		// This runs as soon as the redirect has started, not on arrival, and it needs missionUI to
		// be set.
		missionUI.GetComponent<TransportUIControl>().showCheck();
	}

	/// <summary>
	/// Continues or reverses the vehicle based on its direction and how close it is to the path
	/// ends.
	/// </summary>
	public void resumeToEdge() {
		
		float dist = 0f;
		int touchDirection = 1;

		if(movingDirection == 0) {
			// A forward vehicle within seven indices of myPlanetSector turns back. With
			// myPlanetSector 20, this happens from currentWaypoint 13 onward.
			if(currentWaypoint >= myPlanetSector-7) {
				touchDirection = 1;

        transportBody.transform.localEulerAngles = new Vector3(0f, 180f, 90f);

				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint-1] );

				if(vehicleIndex == 3 || vehicleIndex == 11) {
					vehicleBody[1].SetActive(false);
					vehicleBody[2].SetActive(true);
				}

				MoveToBackward(travelTime);
			} else {
				touchDirection = 2;
				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint+1] );
				MoveToForward(travelTime*(dist/3.3f));
			}

    } else if (movingDirection == 1) {
      // A backward vehicle at index 7 or below turns forward again, with the body flipped and a
      // full travelTime step.
      if (currentWaypoint <= 7) {
      	touchDirection = 3;
				transportBody.transform.localEulerAngles = new Vector3(0f, 0f, -90);
				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint+1] );

				if(vehicleIndex == 3 || vehicleIndex == 11) {
					vehicleBody[1].SetActive(true);
					vehicleBody[2].SetActive(false);
				}

        MoveToForward(travelTime);
      } else {
				touchDirection = 4;
				dist = Vector3.Distance(transform.position, pathPosition[currentWaypoint-1] );
        MoveToBackward(travelTime*(dist/3.3f));
      }
    }
	}

  private void Update()
  {
    // Uses real time, so the Time.timeScale setting does not change the wait. After a pause longer
    // than 5 s, it resumes the step and wheels once and sets moveState to 3 so this runs one time.
    if (moveState == 2 && Time.realtimeSinceStartup - stopStartTime > 5f)
    {
			HOTween.Play(tweenerID);

      for (int i = 0; i < vehicleWheel.Length; i++)
			{
				HOTween.Play(vehicleWheel[i].transform);
			}

			moveState = 3;
    }
  }

	/// <summary>
	/// Each wheel spins -360 degrees a second in a relative, incremental loop that never ends,
	/// optionally starting after delay. Every call adds new tweens on the wheel transforms.
	/// </summary>
	public void moveWheel(int tIndex, float delay = 0f) {
		for (int i = 0; i < vehicleWheel.Length; i++)
		{
			float to = -360f;

			HOTween.To(vehicleWheel[i].transform, 1f, new TweenParms().Prop("rotation", new Vector3(0, 0, to), true).Ease(EaseType.Linear).Loops(-1, LoopType.Incremental).Delay(delay));
		}
	}

	/// <summary>
	/// Called by name through Invoke so the tree's move animation starts after the exit wait.
	/// </summary>
	public void startAnimate() {
		animalBoneAnimation.Play(1);
	}

	/// <summary>
	/// Pauses every tween on each wheel transform. moveWheel adds new spin tweens, and Update
	/// resumes the paused ones.
	/// </summary>
	public void stopWheel() {
	  for (int i = 0; i < vehicleWheel.Length; i++) {
      HOTween.Pause(vehicleWheel[i].transform);
    }
	}
}
