/*
 * Walks a pet back and forth along waypoint arrays taken from the CharacterMovePath object.
 * Chained HOTween position tweens advance currentWaypoint through their completion callbacks until
 * a random step limit or a path end is reached. The pet then pauses in characterStay and picks a
 * new direction. On the player's own planet it also shows a gauge read from GameStateManager: the
 * item gauge for petType 2 and the heart gauge otherwise. Some stops start a run; tapping the
 * running pet adds points, and tapping at 100 collects and resets the gauge. The shared flags
 * isAniPlaying and isRunning steer tap handling and stop timing.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using Holoville.HOTween;


public class PetController : MonoBehaviour {


	public  GameObject characterBody;
	public  GameObject[] characterSymbol;
	/// <summary>
	/// A value of 2 selects the item gauge and the item server call; any other value uses the heart
	/// gauge.
	/// </summary>
	public int petType = 1;
	public int characterIndex;

	/// <summary>
	/// Seconds per waypoint hop. Start jitters it by up to 0.15 s either way, and the run and stay
	/// code later overwrite it with 0.7 or 1.9.
	/// </summary>
	public float travelTime = 2.0f;
	public float playingTime = 3.1f;
	
	public GameObject heartGauge;
	public GameObject heartHalo;
	public GameObject heartNewOne;
	public tk2dClippedSprite heartFill;
	public tk2dTextMesh heartFilltext;
	public tk2dTextMesh textFillEffect;
	public GameObject heartRunEffect;
	public GameObject heartFillEffect;
	
	public int petIndex;
	
	private GFPolarGrid grid;
	private int currentWaypoint;
	private SmoothMoves.BoneAnimation characterBoneAnimation;
	private Transform[] waypoints;
	/// <summary>
	/// pathPosition holds the walking positions. pathPositionUp is used only by characterStay, as
	/// the spot the pet tweens to before pausing.
	/// </summary>
	private Vector3[] pathPosition;
	private Vector3[] pathPositionUp;
	
	/// <summary>
	/// Acts as the path length limit: forward hops stop at index myPlanetSector - 1, and it also
	/// bounds the random start index and step limits.
	/// </summary>
	private int myPlanetSector;
	private int forwardRandomLimit = 10;
	private int backwardRandomLimit = 10;
	/// <summary>
	/// 0 while moving forward and 1 while moving backward. It is passed to characterStay to say
	/// which way the pet was heading.
	/// </summary>
	internal int movingDirection;
	internal bool mainCharacter;
	public int forwardCount;
	public int backwardCount;
	
	/// <summary>
	/// Runs may start only in odd 20-second buckets of real time (see MoveToForwardHOT).
	/// </summary>
	private int heartRunCycle = 2;
	
	private float encounterStartTime = 0.0f;
	private bool encounterCross = false;
	
	private bool isRunning = false;
	private bool isAniPlaying = false;
	
	/// <summary>
	/// The last 20-second bucket in which a run started, so each bucket yields at most one run.
	/// </summary>
	private int elapsedMinCheck = 0;
	
	/// <summary>
	/// Handle of the current walk tween; playCustomAni pauses and resumes it.
	/// </summary>
	private Tweener tweenerID;
	
	
	void Start () {
		grid = LandmarkManager.instance.PolarGrid.GetComponent<GFPolarGrid>();
		GameObject moveGo = GameObject.Find("CharacterMovePath");
		CharacterMovePath moveScript  = moveGo.GetComponent<CharacterMovePath>();
		pathPosition = moveScript.pathPosition;
		pathPositionUp = moveScript.pathPositionUp;
		grid.RotateTransform(transform);
		characterBoneAnimation = characterBody.GetComponent<BoneAnimation>();
		
		if(LandmarkManager.instance.isMyPlanet == true){
			myPlanetSector = GameStateManager.instance.getMyPlanetSector();
		} else {
			myPlanetSector = GameStateManager.instance.getFriendMemberInfo((int)GameStateManager.MEMBER_INFO.MEMBER_SECTOR);
		}
		
		// The integer Random.Range excludes its maximum, so the start index is
		// 2..myPlanetSector-3. With 20 sectors that gives 2..17.
		currentWaypoint = Random.Range(2,myPlanetSector - 2);
		travelTime += Random.Range(-0.15f,0.15f);
		this.transform.position = pathPosition[currentWaypoint];
		// Throughout this class, facing (0,180,90) goes with forward travel and (0,0,-90) with
		// backward travel.
		if(Random.value < 0.5f){
			characterBody.transform.localEulerAngles = new Vector3(0.0f,180.0f,90.0f);
			// With 30 sectors this draws a limit of 3..9 hops before the first stop.
			forwardRandomLimit = Random.Range(3,myPlanetSector/3);
			movingDirection = 0;
			MoveToForward();
		} else {
			characterBody.transform.localEulerAngles = new Vector3(0.0f,0.0f,-90.0f);
			backwardRandomLimit = Random.Range(3,myPlanetSector/3);
			movingDirection = 1;
			MoveToBackward();
		}
		
		if(true == PlanetGUIControl.instance.isMyPlanet){
			if(petType == 2){
				initItemGauge();
			} else {
				initHeartGauge();
			}
		} else {
			// Visitors to another planet see no gauge.
			heartGauge.SetActive(false);
		}
	}
	
	void FixedUpdate(){
		// Re-applies the grid rotation every physics step, so the orientation follows the position
		// as tweens move it.
		grid.RotateTransform(transform);
	}
	
	/// <summary>
	/// Coroutine run at each stop. It moves to pathPositionUp[currentWaypoint], then plays stay,
	/// plus sleep away from both ends when the animation has more than two clips. Afterwards it
	/// resets travelTime to 1.9, clamps the index into range and starts a new walk in a chosen
	/// direction.
	/// </summary>
	public IEnumerator characterStay(int stayDirection){
		// Coming out of a run, the move to the stop position takes 0.7 s instead of 1.9 s.
		if(isRunning){
			travelTime = 0.7f;
			isRunning = false;
		} else {
			travelTime = 1.9f;
		}
		
		isAniPlaying = true;
		// The tween runs only for indices inside pathPositionUp, excluding the last entry.
		if(currentWaypoint < pathPositionUp.Length - 1 && currentWaypoint >= 0){
			HOTween.Kill(transform);
			tweenerID = HOTween.To(transform,travelTime, new TweenParms().Prop("position", pathPositionUp[currentWaypoint]).Ease(EaseType.Linear));
			yield return new WaitForSeconds(travelTime);
		}
		
		heartRunEffect.SetActive(false);
		characterBoneAnimation.Play("stay");
		yield return new WaitForSeconds(0.3f);
		
		// Sleep lasts 8.1 s followed by 1 s of stay. At the last index there is no extra wait at
		// all.
		if(characterBoneAnimation.GetClipCount() > 2 && currentWaypoint != pathPositionUp.Length - 1 && currentWaypoint != 0){
			HOTween.Kill(transform);
			characterBoneAnimation.Play("sleep");
			yield return new WaitForSeconds(8.1f);
			characterBoneAnimation.Play("stay");
			yield return new WaitForSeconds(1.0f);
		} else if(currentWaypoint != pathPositionUp.Length - 1){
			yield return new WaitForSeconds(1.0f);
		}
		
		travelTime = 1.9f;
		
		isAniPlaying = false;
		characterBoneAnimation.Play("walk");
		
		// Clamping keeps the index inside pathPositionUp before the next hop decides its
		// direction.
		if(currentWaypoint < 0){
			currentWaypoint = 0;
		}
		if(currentWaypoint > pathPositionUp.Length - 1){
			currentWaypoint = pathPositionUp.Length - 1;
		}
		
		// After forward travel the pet turns back at the last three indices or with a 40% chance.
		// For example, with Length 20 any index of 17 or above always turns.
		if(stayDirection == 0){
			float val = Random.value;
			forwardCount = 0;
			backwardCount = 0;
			if(currentWaypoint >= (pathPositionUp.Length - 3) || val < 0.4f){
				characterBody.transform.localEulerAngles = new Vector3(0.0f,0.0f,-90.0f);
				backwardRandomLimit = Random.Range(3,myPlanetSector/3);
				// At the last index it steps back one first. MoveToBackward then decrements again,
				// so the first target is two entries back.
				if(currentWaypoint == (pathPositionUp.Length - 1)){
					currentWaypoint--;
				}
				movingDirection = 1;
				MoveToBackward();
			} else {
				characterBody.transform.localEulerAngles = new Vector3(0.0f,180.0f,90.0f);
				movingDirection = 0;
				MoveToForward();
			}
		} else {
			float val = Random.value;
			forwardCount = 0;
			backwardCount = 0;
			// After backward travel it turns forward at index 3 or below or with a 40% chance.
			// Only this branch draws a new forwardRandomLimit.
			if(currentWaypoint <= 3 || val < 0.4f){
				characterBody.transform.localEulerAngles = new Vector3(0.0f,180.0f,90.0f);
				forwardRandomLimit = Random.Range(3,myPlanetSector/3);
				movingDirection = 0;
				MoveToForward();
			} else {
				characterBody.transform.localEulerAngles = new Vector3(0.0f,0.0f,-90.0f);
				if(currentWaypoint == 0){
					currentWaypoint++;
				}
				movingDirection = 1;
				MoveToBackward();
			}
		}
	}
	
	/// <summary>
	/// Starts a forward chain by incrementing currentWaypoint. At the path end or past the step
	/// limit it hands over to characterStay; otherwise it tweens to the next position, with
	/// MoveToForwardHOT as the completion. A moveTime of 0 means travelTime.
	/// </summary>
	public void MoveToForward(float moveTime = 0.0f) {
		if(moveTime == 0.0f){
			moveTime = travelTime;
		}
		currentWaypoint++;
		if(currentWaypoint >= myPlanetSector - 1  || forwardCount > forwardRandomLimit ) {
			StartCoroutine(characterStay(movingDirection));
			return;
		}
		
		movingDirection = 0;
		HOTween.Kill(transform);
		// travelTime is passed as the callback parameter, so later hops use the normal duration
		// even when this first hop was shortened.
		tweenerID =	HOTween.To(transform,moveTime, new TweenParms().Prop("position", pathPosition[currentWaypoint]).Ease(EaseType.Linear).OnComplete(MoveToForwardHOT,travelTime));
		forwardCount++;
	}
	
	public void MoveToForwardHOT(TweenEvent data){
		// The parameter given to OnComplete arrives in data.parms as an object array.
		float moveTime = (float)((object[])data.parms)[0];
		if(moveTime == 0.0f){
			moveTime = travelTime;
		}
		currentWaypoint++;
		// Counts 20-second buckets of real time. For example, it is 2 at 47 s and 3 at 65 s.
		int checkSecond = (int)(Time.realtimeSinceStartup / 20);
		if(currentWaypoint >= myPlanetSector - 1 || forwardCount > forwardRandomLimit ) {
			// A run starts only in an odd bucket not used before, with more than three indices
			// left ahead, and while the relevant gauge is below 100. For example, 30 sectors at
			// index 25 leaves 5. Every other case stops the pet.
			if(checkSecond % heartRunCycle == 1 &&
				checkSecond != elapsedMinCheck &&
				myPlanetSector - currentWaypoint > 3){
				if((petType == 1 && GameStateManager.instance.getRoyHeartGauge() < 100 ) ||
				   (petType == 2 && GameStateManager.instance.getCocoItemGauge() < 100)){
					elapsedMinCheck = checkSecond;
					forwardCount = 0;
					// Raising the limit to the remaining distance lets the run carry on to the
					// path end.
					forwardRandomLimit = myPlanetSector - currentWaypoint;
					StartCoroutine(playHeartRunAni());
				} else {
					StartCoroutine(characterStay(movingDirection));
				}
			}else{
				StartCoroutine(characterStay(movingDirection));
			}
			
			return;
		}
		movingDirection = 0;
		HOTween.Kill(transform);
		tweenerID =	HOTween.To(transform,moveTime, new TweenParms().Prop("position", pathPosition[currentWaypoint]).Ease(EaseType.Linear).OnComplete(MoveToForwardHOT,travelTime));
		forwardCount++;
	}
	
	/// <summary>
	/// Mirror of MoveToForward. It decrements the index and stops at index 0 or below, or past
	/// backwardRandomLimit.
	/// </summary>
	public void MoveToBackward(float moveTime = 0.0f) {
		if(moveTime == 0.0f){
			moveTime = travelTime;
		}
		currentWaypoint--;
		
		if(currentWaypoint <= 0  || backwardCount > backwardRandomLimit ) {
			StartCoroutine(characterStay(movingDirection));
			return;
		}
		
		movingDirection = 1;
		HOTween.Kill(transform);
		tweenerID =	HOTween.To(transform,moveTime, new TweenParms().Prop("position", pathPosition[currentWaypoint]).Ease(EaseType.Linear).OnComplete(MoveToBackwardHOT,travelTime));
		backwardCount++;
	}
	
	public void MoveToBackwardHOT(TweenEvent data){
		float moveTime =  (float)((object[])data.parms)[0];
		if(moveTime == 0.0f){
			moveTime = travelTime;
		}
		currentWaypoint--;
		
		int checkSecond = (int)(Time.realtimeSinceStartup / 20);
		// Going backward, a run additionally needs currentWaypoint above 3; the bucket and gauge
		// checks match the forward case.
		if(currentWaypoint <= 0  || backwardCount > backwardRandomLimit ) {
			if(checkSecond % heartRunCycle == 1 &&
				checkSecond != elapsedMinCheck &&
				currentWaypoint > 3){
				if((petType == 1 && GameStateManager.instance.getRoyHeartGauge() < 100 ) ||
				   (petType == 2 && GameStateManager.instance.getCocoItemGauge() < 100)){
					elapsedMinCheck = checkSecond;
					backwardCount = 0;
					backwardRandomLimit = myPlanetSector - currentWaypoint;
					StartCoroutine(playHeartRunAni());
				} else {
					StartCoroutine(characterStay(movingDirection));
				}
			}else{
				StartCoroutine(characterStay(movingDirection));
			}
			
			return;
		}
		
		movingDirection = 1;
		HOTween.Kill(transform);
		tweenerID =	HOTween.To(transform, moveTime, new TweenParms().Prop("position", pathPosition[currentWaypoint]).Ease(EaseType.Linear).OnComplete(MoveToBackwardHOT,travelTime));
		backwardCount++;
	}
	
	/// <summary>
	/// Reverses the pet mid-hop. It resets both step counters, flips the facing and moves to the
	/// neighbouring waypoint, with time scaled by distance as travelTime * dist / 3.3. For example,
	/// 1.9 and 1.65 units gives 0.95 s. Because the Move methods step the index first, the measured
	/// point is exactly their target.
	/// </summary>
	public void changeDirection(float moveTime = 0.0f) {
		if(moveTime == 0.0f){
			moveTime = travelTime;
		}
		characterBoneAnimation.Play(0);
		forwardCount = 0;
		backwardCount = 0;
		float dist = 0;
		if(movingDirection == 0){
			characterBody.transform.localEulerAngles = new Vector3(0.0f,0.0f,-90.0f);
			dist = Vector3.Distance(transform.position,pathPosition[currentWaypoint - 1]);
			MoveToBackward(travelTime * (dist/3.3f)) ;
		} else {
			characterBody.transform.localEulerAngles = new Vector3(0.0f,180.0f,90.0f);
			dist = Vector3.Distance(transform.position,pathPosition[currentWaypoint + 1]);
			MoveToForward(travelTime * (dist/3.3f));
		}
	}
	
	
	private void initHeartGauge(){
		// The clip height is gauge/100, so a gauge of 45 shows 0.45 of the fill. At exactly 100 a
		// looping pulse and the halo mark the gauge as collectable.
		float heartFillAmount = GameStateManager.instance.getRoyHeartGauge() / 100.0f;
		heartFill.ClipRect = new Rect(0.0f,0.0f,1.0f,heartFillAmount);
		heartFilltext.text = GameStateManager.instance.getRoyHeartGauge().ToString();
		if(GameStateManager.instance.getRoyHeartGauge() == 100){
			iTween.PunchScale(heartFilltext.gameObject,iTween.Hash("time",1.5f,"amount",new Vector3(1.1f,1.1f,1.1f))); 
			iTween.ScaleBy(heartGauge.gameObject,iTween.Hash("x",1.3f,"y",1.3f,"time",0.5f,"delay",0.3f,"easetype",iTween.EaseType.easeOutBack,"looptype",iTween.LoopType.pingPong));
			heartHalo.SetActive(true);
		}
	}
	
	private void initItemGauge(){
		float heartFillAmount = GameStateManager.instance.getCocoItemGauge() / 100.0f;
		heartFill.ClipRect = new Rect(0.0f,0.0f,1.0f,heartFillAmount);
		heartFilltext.text = GameStateManager.instance.getCocoItemGauge().ToString();
		if(GameStateManager.instance.getCocoItemGauge() == 100){
			iTween.PunchScale(heartFilltext.gameObject,iTween.Hash("time",1.5f,"amount",new Vector3(1.1f,1.1f,1.1f))); 
			iTween.ScaleBy(heartGauge.gameObject,iTween.Hash("x",1.3f,"y",1.3f,"time",0.5f,"delay",0.3f,"easetype",iTween.EaseType.easeOutBack,"looptype",iTween.LoopType.pingPong));
			heartHalo.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Shakes the gauge for 2 s, then redraws it. Below 100 it floats a "+points" label up for 0.7
	/// s with particles; at 100 it starts the full pulse and halo. setItemGauge does the same for
	/// the item gauge.
	/// </summary>
	private IEnumerator setHeartGauge(){
		iTween.ShakeRotation(heartGauge.gameObject,iTween.Hash("z",35.0f,"time",2.5f));
		yield return new WaitForSeconds(2.0f);
		iTween.Stop(heartGauge.gameObject);
		heartGauge.transform.localEulerAngles = new Vector3(0.0f,0.0f,-90.0f);
		float heartFillAmount = GameStateManager.instance.getRoyHeartGauge() / 100.0f;
		heartFill.ClipRect = new Rect(0.0f,0.0f,1.0f,heartFillAmount);
		heartFilltext.text = GameStateManager.instance.getRoyHeartGauge().ToString();
		if(GameStateManager.instance.getRoyHeartGauge() == 100){
			iTween.PunchScale(heartFilltext.gameObject,iTween.Hash("time",1.5f,"amount",new Vector3(1.1f,1.1f,1.1f))); 
			yield return new WaitForSeconds(0.2f);
			iTween.ScaleBy(heartGauge.gameObject,iTween.Hash("x",1.3f,"y",1.3f,"time",0.5f,"delay",0.3f,"easetype",iTween.EaseType.easeOutBack,"looptype",iTween.LoopType.pingPong));
			heartHalo.SetActive(true);
		} else {
			heartHalo.SetActive(false);
			iTween.PunchScale(heartFilltext.gameObject,iTween.Hash("time",1.5f,"amount",new Vector3(1.1f,1.1f,1.1f))); 
			// The amount shown is the same table entry that playHeartGetAni just added.
			textFillEffect.text = "+" + AppConfig.petRoyHeartPoint[petIndex];
			textFillEffect.gameObject.SetActive(true);
			HOTween.To(textFillEffect.transform,0.5f, new TweenParms().Prop("localPosition", new Vector3(0.0f,1.2f,0.0f)).Ease(EaseType.EaseOutCirc));
			heartFillEffect.GetComponent<ParticleSystem>().Play();
			yield return new WaitForSeconds(0.7f);
			textFillEffect.gameObject.SetActive(false);
			textFillEffect.transform.localPosition = Vector3.zero;
		}
	}
	
	private IEnumerator setItemGauge(){
		iTween.ShakeRotation(heartGauge.gameObject,iTween.Hash("z",35.0f,"time",2.5f));
		yield return new WaitForSeconds(2.0f);
		iTween.Stop(heartGauge.gameObject);
		heartGauge.transform.localEulerAngles = new Vector3(0.0f,0.0f,-90.0f);
		float heartFillAmount = GameStateManager.instance.getCocoItemGauge() / 100.0f;
		heartFill.ClipRect = new Rect(0.0f,0.0f,1.0f,heartFillAmount);
		heartFilltext.text = GameStateManager.instance.getCocoItemGauge().ToString();
		if(GameStateManager.instance.getCocoItemGauge() == 100){
			iTween.PunchScale(heartFilltext.gameObject,iTween.Hash("time",1.5f,"amount",new Vector3(1.1f,1.1f,1.1f))); 
			yield return new WaitForSeconds(0.2f);
			iTween.ScaleBy(heartGauge.gameObject,iTween.Hash("x",1.3f,"y",1.3f,"time",0.5f,"delay",0.3f,"easetype",iTween.EaseType.easeOutBack,"looptype",iTween.LoopType.pingPong));
			heartHalo.SetActive(true);
		} else {
			heartHalo.SetActive(false);
			iTween.PunchScale(heartFilltext.gameObject,iTween.Hash("time",1.5f,"amount",new Vector3(1.1f,1.1f,1.1f))); 
			textFillEffect.text = "+" + AppConfig.petCoCoItemPoint[petIndex];
			textFillEffect.gameObject.SetActive(true);
			HOTween.To(textFillEffect.transform,0.5f, new TweenParms().Prop("localPosition", new Vector3(0.0f,1.2f,0.0f)).Ease(EaseType.EaseOutCirc));
			heartFillEffect.GetComponent<ParticleSystem>().Play();
			yield return new WaitForSeconds(0.7f);
			textFillEffect.gameObject.SetActive(false);
			textFillEffect.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Collects a full gauge. It starts the server request, sets the local gauge to 0 and clears
	/// the display and pulse, then shows the new-heart popup for 1.5 s. Zeroing first means a
	/// repeat tap during the popup does not collect again.
	/// </summary>
	private IEnumerator getHeartFull(){
		StartCoroutine(ServerDataManager.instance.getPetHeartFull());
		GameStateManager.instance.setRoyHeartGauge(0);
		SoundManager.instance.playPlanetSound(8);
		isAniPlaying = true;
		heartHalo.SetActive(false);
		
		iTween.Stop(heartGauge.gameObject);
		heartGauge.transform.localScale = Vector3.one;
		heartFill.ClipRect = new Rect(0.0f,0.0f,1.0f,0.0f);
		heartFilltext.text = "0";
		
		heartNewOne.SetActive(true);
		heartFillEffect.GetComponent<ParticleSystem>().Play();
		iTween.PunchScale(heartNewOne.gameObject,iTween.Hash("time",1.4f,"delay",0.1f,"amount",new Vector3(1.2f,1.2f,1.2f)));
		HOTween.To(heartNewOne.transform,0.5f, new TweenParms().Prop("localPosition", new Vector3(0.0f,1.5f,0.0f)).Ease(EaseType.EaseOutCirc));
		
		yield return new WaitForSeconds(1.5f);
		heartNewOne.SetActive(false);
		heartNewOne.transform.localPosition = Vector3.zero;
		isAniPlaying = false;
	}
	
	private IEnumerator getItemFull(){
		StartCoroutine(ServerDataManager.instance.getPetItemFull());
		GameStateManager.instance.setCocoItemGauge(0);
		SoundManager.instance.playPlanetSound(8);
		isAniPlaying = true;
		heartHalo.SetActive(false);
		iTween.Stop(heartGauge.gameObject);
		heartGauge.transform.localScale = Vector3.one;
		heartFill.ClipRect = new Rect(0.0f,0.0f,1.0f,0.0f);
		heartFilltext.text = "0";
		
		heartNewOne.SetActive(true);
		heartFillEffect.GetComponent<ParticleSystem>().Play();
		iTween.PunchScale(heartNewOne.gameObject,iTween.Hash("time",1.4f,"delay",0.1f,"amount",new Vector3(1.2f,1.2f,1.2f)));
		HOTween.To(heartNewOne.transform,0.5f, new TweenParms().Prop("localPosition", new Vector3(0.0f,1.5f,0.0f)).Ease(EaseType.EaseOutCirc));
		
		yield return new WaitForSeconds(1.5f);
		heartNewOne.SetActive(false);
		heartNewOne.transform.localPosition = Vector3.zero;
		isAniPlaying = false;
	}
	
	/// <summary>
	/// Taps act only on the player's own planet, with no popup, tutorial or casino panel open. When
	/// idle, a running pet gives points, a full gauge is collected, and otherwise the play
	/// animation runs. While an animation plays, only collection at 100 is accepted.
	/// </summary>
	void OnMouseDown() {
		if(LandmarkManager.instance.isMyPlanet){
			if(PlanetGUIControl.instance.popUpContainerOpen == false && PlanetGUIControl.instance.isTutorial == false && PlanetGUIControl.instance.CasinoInfo.activeSelf == false){
				if(petType == 2){
					if(isAniPlaying == false){
						if(isRunning == true){
							StartCoroutine(playHeartGetAni());
						} else if(GameStateManager.instance.getCocoItemGauge() == 100){
							StartCoroutine(getItemFull());
						} else{
							StartCoroutine(playCustomAni());
						}
					} else {
						if(GameStateManager.instance.getCocoItemGauge() == 100){
							StartCoroutine(getItemFull());
						}
					}
				} else {
					if(isAniPlaying == false){
						if(isRunning == true){
							StartCoroutine(playHeartGetAni());
						} else if(GameStateManager.instance.getRoyHeartGauge() == 100){
							StartCoroutine(getHeartFull());
						} else{
							StartCoroutine(playCustomAni());
						}
					} else {
						if(GameStateManager.instance.getRoyHeartGauge() == 100){
							StartCoroutine(getHeartFull());
						}
					}
				}
			}
		}
	}
	
	private IEnumerator playCustomAni(){
		// Pausing, rather than killing, the walk tween lets it resume from the same spot after
		// about 0.6 s plus playingTime.
		HOTween.Pause(tweenerID);
		isAniPlaying = true;
		characterBoneAnimation.Play("stay");
		yield return new WaitForSeconds(0.3f);
		characterBoneAnimation.Play("play");
		yield return new WaitForSeconds(playingTime);
		characterBoneAnimation.Play("stay");
		yield return new WaitForSeconds(0.3f);
		characterBoneAnimation.Play("walk");
		isAniPlaying = false;
		HOTween.Play(tweenerID);
	}
	
	private IEnumerator playHeartGetAni(){
		// Kills the walk tween and credits the gauge. It then plays heart for 2 s, clears the run
		// state and resumes walking in the same direction with distance-scaled time.
		HOTween.Kill(transform);
		isAniPlaying = true;
		heartRunEffect.SetActive(false);
		if(petType == 2){
			GameStateManager.instance.addCocoItemGauge(AppConfig.petCoCoItemPoint[petIndex]);
			StartCoroutine(setItemGauge());
		} else {
			GameStateManager.instance.addRoyHeartGauge(AppConfig.petRoyHeartPoint[petIndex]);
			StartCoroutine(setHeartGauge());
		}
		SoundManager.instance.playPlanetSound(9);
		// Plays the common sound after a 1.7 s delay, close to the end of the heart animation.
		StartCoroutine(SoundManager.instance.playCommonSoundDelay(5,1.7f));
		
		characterBoneAnimation.Stop();
		characterBoneAnimation.Play("heart");
		yield return new WaitForSeconds(2.0f);
		characterBoneAnimation.Play("walk");
		travelTime = 1.9f;
		isRunning = false;
		isAniPlaying = false;
		heartRunEffect.SetActive(false);
		
		float dist = 0;
		if(movingDirection == 0){
			dist = Vector3.Distance(transform.position,pathPosition[currentWaypoint + 1]);
			MoveToForward(travelTime * (dist/3.3f));
		} else {
			dist = Vector3.Distance(transform.position,pathPosition[currentWaypoint - 1]);
			MoveToBackward(travelTime * (dist/3.3f));
		}
	}
	
	private IEnumerator playHeartRunAni(){
		HOTween.Kill(transform);
		// isRunning makes the next tap call playHeartGetAni and makes characterStay use a quick
		// 0.7 s stop. travelTime 0.7 speeds up each hop until a stop or a tap resets it to 1.9.
		isRunning = true;
		characterBoneAnimation.Play("stay");
		yield return new WaitForSeconds(0.2f);
		travelTime = 0.7f;
		heartRunEffect.SetActive(true);
		characterBoneAnimation.Play("run");
		
		float dist = 0;
		// Resumes toward the neighbouring waypoint; the Move methods step the index first, so the
		// distance is measured to their actual target.
		if(movingDirection == 0){
			dist = Vector3.Distance(transform.position,pathPosition[currentWaypoint + 1]);
			MoveToForward(travelTime * (dist/3.3f));
		} else {
			dist = Vector3.Distance(transform.position,pathPosition[currentWaypoint - 1]);
			MoveToBackward(travelTime * (dist/3.3f));
		}
		
		if(petType == 2){
			SoundManager.instance.playPlanetSound(17);
		} else {
			SoundManager.instance.playPlanetSound(15);
		}
	}
	
}
