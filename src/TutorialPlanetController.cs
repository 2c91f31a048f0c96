/*
 * Runs a step-by-step tutorial on the planet screen. A character and speech bubble slide in,
 * localized lines keyed "TUT_P" plus the step number are typed into one label, and a finger prefab
 * is moved between UI and scene objects to show where to tap. Tut_Step is the shared cursor:
 * goNext and nextTutorial advance it and start the coroutine tied to the new step. The other
 * numbered startGuageTutorial methods are public entry points that reposition or replace the
 * finger, toggle colliders so only the highlighted control responds, and sometimes overwrite
 * Tut_Step before calling nextTutorial. Camera rotation is off while the character talks and on
 * when the player must touch the planet; the last stage requests the reward on the server and pops
 * up the reward window.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TutorialPlanetController : MonoBehaviour
{
	/// <summary>
	/// Slid between the on-screen local position (-520,-380) and the off-screen (-1400,-380) by
	/// most stages.
	/// </summary>
	public GameObject Tut_Character;

	/// <summary>
	/// Shown at local (90,50) and parked above the screen at (90,1010) when the character leaves.
	/// </summary>
	public GameObject Tut_Bubble1;
	public UILabel Tut_Text1;

	/// <summary>
	/// Hidden while a line is being typed and re-shown through showNextBTN, except at the steps it
	/// excludes.
	/// </summary>
	public GameObject BTN_Next1;
	public UILabel LB_BTNNext1;

	/// <summary>
	/// Finger prefabs. Guage_Finger2 is always placed at small local offsets such as (-1.5,-3)
	/// under named objects, while the others use offsets in the hundreds under UI containers.
	/// </summary>
	public GameObject Guage_Finger1;
	public GameObject Guage_Finger2;
	public GameObject Guage_Finger3;
	public GameObject Guage_Finger4;

	/// <summary>
	/// BG_Modal is faded through setAlpha and BG_Modal2 through setAlpha2.
	/// </summary>
	public GameObject BG_Modal;
	public GameObject BG_Modal2;

	/// <summary>
	/// Activated only when showNextBTN runs at step 16.
	/// </summary>
	public GameObject UI_Plane;

	public GameObject Popup_Reward;

	/// <summary>
	/// The finger currently on screen. Later stages often move, hide or reuse the instance an
	/// earlier stage created, so the stages must run in their intended order.
	/// </summary>
	public GameObject Temp_Object;

	/// <summary>
	/// Starts at 1 to match the TUT_P1 line loaded by fadeInModal. nextTutorial increments it.
	/// Several stages set it to 5, 8, 9, 13 or 15 before calling nextTutorial, so the line then
	/// shown is that value plus one.
	/// </summary>
	internal int Tut_Step = 1;


	/// <summary>
	/// The active label, typewriter and Next button. Start binds them to the "1" inspector fields,
	/// and several stages rebind them to those same fields before calling nextTutorial.
	/// </summary>
	UILabel Tut_Text;
	TypewriterEffect Tut_Typewriter;

	GameObject BTN_Next;

	/// <summary>
	/// Cached in Start because GameObject.Find only returns active objects. Stages deactivate these
	/// containers, and the cached references are what let later stages show them again.
	/// </summary>
	GameObject Object_Bottom;
	GameObject Object_TopLeft;
	GameObject Object_TopRight;

	GameObject Object_MyPuzzle;
	GameObject Object_MyPlanet;

	GameObject Object_ShopMenu;


	// Use this for initialization
	void Start ()
	{
		LB_BTNNext1.text = Language.Get ("T_NEXT1", "Sheet1");

		BTN_Next = BTN_Next1;

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text.gameObject.GetComponent<TypewriterEffect> (); 

		// Runs synchronously up to its first yield, so it needs Tut_Text and Tut_Typewriter
		// assigned above. It does not use any of the containers looked up below.
		StartCoroutine (fadeInModal ());

		Object_Bottom = GameObject.Find ("Container_Bottom");
		Object_TopLeft = GameObject.Find ("Container_TopLeft");
		Object_TopRight = GameObject.Find ("Container_TopRight");

		Object_MyPuzzle = GameObject.Find ("BTN_MyPuzzle");
		Object_MyPlanet = GameObject.Find ("BTN_MapSelect");

		Object_ShopMenu = GameObject.Find ("Menu_Shop");

		// The gem gauge collider is turned off here, and this class never turns it back on.
		GameObject.Find ("Guage_Gem").GetComponent<BoxCollider> ().enabled = false;
	}

	/// <summary>
	/// Opening sequence: it hides the label, loads TUT_P1 and locks camera rotation. After 1 second
	/// it slides the character and bubble in, then reveals the label 1.2 seconds later, at the
	/// 2.2-second mark.
	/// </summary>
	public IEnumerator fadeInModal ()
	{
		Tut_Text.gameObject.SetActive (false);

		Tut_Text.text = Language.Get ("TUT_P1", "Sheet2");

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis> ().enabled = false;

		yield return new WaitForSeconds (1.0f);

		// The false argument makes the tween target an absolute local position rather than an
		// offset.
		HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-520, -380, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 50, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.3f));

		// The Next button stays hidden until showNextBTN re-enables it.
		BTN_Next.SetActive (false);

		yield return new WaitForSeconds (1.2f);

		Tut_Text.gameObject.SetActive (true);
	}


	/// <summary>
	/// Entry point for the Next button; it always waits 0.3 seconds before swapping the text.
	/// </summary>
	public void goNext ()
	{
		StartCoroutine (nextTutorial (0.3f));
	}

	/// <summary>
	/// Advances the dialogue by one line and starts the stage tied to the new step. It waits
	/// `delay` seconds between hiding the Next button and showing the new text.
	/// </summary>
	public IEnumerator nextTutorial (float delay = 0.3f)
	{
		SoundManager.instance.playCommonSound (0);

		// Steps 12, 14 and 16 are tested before any increment. At those steps control goes to a
		// stage coroutine, and both Tut_Step and the text are left unchanged.
		if (Tut_Step == 12) {
			StartCoroutine (startGuageTutorial23 ());
		}
		else if (Tut_Step == 14) {
			StartCoroutine (startGuageTutorial26 ());
		}
		else if (Tut_Step == 16) {
			StartCoroutine (startGuageTutorial28 ());
		} 
		else {
			BTN_Next.SetActive (false);

			// Incremented before the wait, so anything reading Tut_Step during the delay, such as
			// showNextBTN, already sees the new step.
			Tut_Step++;

			yield return new WaitForSeconds (delay);

			// Switching the typewriter and label off, then on again around the text change, lets
			// the new string be typed from the start instead of appearing at once.
			Tut_Typewriter.enabled = false;

			Tut_Text.gameObject.SetActive (false);

			// For example, with Tut_Step now 2 this loads key "TUT_P2" from Sheet2.
			Tut_Text.text = Language.Get ("TUT_P" + Tut_Step, "Sheet2");

			Tut_Typewriter.enabled = true;

			Tut_Text.gameObject.SetActive (true);

			// The dispatch below uses the new step: 2 starts startGuageTutorial1, 3 starts 2, 7
			// starts 10 and 8 starts 14.
			if (Tut_Step == 2) {
				StartCoroutine (startGuageTutorial1 ());
			}

			if (Tut_Step == 3) {
				StartCoroutine (startGuageTutorial2 ());
			}

			if (Tut_Step == 7) {
				StartCoroutine (startGuageTutorial10 ());
			}

			if (Tut_Step == 8) {
				StartCoroutine (startGuageTutorial14 ());
			}
		}

	}

	/// <summary>
	/// Sends the character and bubble off screen and fades BG_Modal almost out. It then brings both
	/// back from new start points and continues the dialogue at step 9.
	/// </summary>
	IEnumerator moveBackCharacter ()
	{
		yield return new WaitForSeconds (0.2f);

		HOTween.To(Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(90, 1010, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -380, 0), false).Ease(EaseType.EaseInBack).Delay(0.15f));

		yield return new WaitForSeconds (0.7f);

		// iTween calls setAlpha by name on this GameObject every update, taking the alpha from 1
		// down to 0.05 over 1 second.
		iTween.ValueTo(gameObject,iTween.Hash("from",1.0f,"to",0.05f,"time",1.0f,"easetype","linear","onupdate","setAlpha"));

		yield return new WaitForSeconds (1.2f);

		// Parks the character below the screen and the bubble to the right, so the tweens below
		// bring them in from those sides.
		Tut_Character.transform.localPosition = new Vector3 (-520, -1300, 0);
		Tut_Bubble1.transform.localPosition = new Vector3 (1500, 50, 0);

		Tut_Bubble1.SetActive (true);
		BTN_Next1.SetActive (false);

		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-520, -330, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 100, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.2f));

		yield return new WaitForSeconds (0.8f);

		// Set to 8 so the nextTutorial call below shows TUT_P9.
		Tut_Step = 8;

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect> (); 
		BTN_Next = BTN_Next1;

		StartCoroutine (nextTutorial (0.3f));
	}


	/// <summary>
	/// Started at step 2. It hides the HUD containers and gauge, covers the screen with BG_Modal2,
	/// then points the first finger at the top-right container.
	/// </summary>
	public IEnumerator startGuageTutorial1 ()
	{
		Object_Bottom.SetActive (false);
		Object_TopLeft.SetActive (false);

		Object_MyPuzzle.SetActive (false);
		Object_MyPlanet.SetActive (false);

		PlanetGUIControl.instance.Container_Guage.SetActive (false);

		BG_Modal2.SetActive (true);

		// Fades BG_Modal2 from 0 to 1 over 0.5 seconds. The 1-second wait lets the fade finish
		// before BG_Modal is removed, so the screen stays covered.
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",1.0f,"time",0.5f,"easetype","linear","onupdate","setAlpha2"));

		yield return new WaitForSeconds (1.0f);

		BG_Modal.SetActive (false);

		// Parented to the top-right container, which is still active at this point, at offset
		// (-120,-80) and turned -155 degrees.
		Temp_Object = Instantiate (Guage_Finger1) as GameObject;
		Temp_Object.transform.parent = Object_TopRight.transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (-120, -80, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, -155);
	}


	/// <summary>
	/// Started at step 3. It moves the existing finger from the top-right area to the bottom
	/// container.
	/// </summary>
	public IEnumerator startGuageTutorial2 ()
	{
		Object_Bottom.SetActive (true);
		// Deactivating the top-right container also hides the finger, which is its child. The
		// finger reappears 0.3 seconds later, reparented under the bottom container activated just
		// above.
		Object_TopRight.SetActive (false);

		yield return new WaitForSeconds (0.3f);

		Temp_Object.transform.parent = Object_Bottom.transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (125, 135, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 105);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.gameObject.SetActive (true);
	}


	/// <summary>
	/// Removes the BG_Modal2 backdrop, blocks the bottom menu buttons and advances the dialogue.
	/// Two seconds later it shows the finger again at the bottom container.
	/// </summary>
	public IEnumerator startGuageTutorial3 ()
	{
		iTween.ValueTo(gameObject,iTween.Hash("from",1.0f,"to",0,"time",0.5f,"easetype","linear","onupdate","setAlpha2"));

		Temp_Object.SetActive (false);

		GameObject temp;

		// Each Find here requires the named object to be active; if it is not, Find returns null
		// and the GetComponent call after it fails.
		temp = GameObject.Find("Menu_Settings");
		temp.GetComponent<BoxCollider> ().enabled = false;

		temp = GameObject.Find("Menu_Friends");
		temp.GetComponent<BoxCollider> ().enabled = false;

		temp = GameObject.Find("Menu_Shop");
		temp.GetComponent<BoxCollider> ().enabled = false;

		temp = GameObject.Find("Menu_Bag");
		temp.GetComponent<BoxCollider> ().enabled = false;

		temp = GameObject.Find("BTN_BottomDown");
		temp.GetComponent<BoxCollider> ().enabled = false;

		// The step advances while the finger is hidden. The same (245,235) spot is reused by
		// startGuageTutorial7.
		StartCoroutine (nextTutorial (0.3f));

		yield return new WaitForSeconds (2.0f);

		Temp_Object.transform.parent = GameObject.Find("Container_Bottom").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (245, 235, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 105);
		Temp_Object.SetActive (true);
	}


	/// <summary>
	/// Sends the character off screen, re-enables planet rotation and points a Guage_Finger2 at the
	/// CM_002_01A object.
	/// </summary>
	public IEnumerator startGuageTutorial4 ()
	{
		// Destroyed rather than moved, because a different prefab is needed in the scene below.
		Destroy (Temp_Object);

		GameObject temp;

		temp = GameObject.Find("Menu_Edit");
		temp.GetComponent<BoxCollider> ().enabled = false;

		HOTween.To(Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(90, 1010, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -380, 0), false).Ease(EaseType.EaseInBack).Delay(0.15f));

		yield return new WaitForSeconds (0.7f);

		// Rotation is turned back on so the player can move the planet while the finger is
		// showing.
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;

		Temp_Object = Instantiate (Guage_Finger2) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("CM_002_01A").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (-1.5f, -3.0f, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, -65);
	}


	/// <summary>
	/// Moves the finger onto Planet_Earth with the localized TUT_MOVEHERE caption, and blocks the
	/// cancel, swap and confirm buttons.
	/// </summary>
	public IEnumerator startGuageTutorial5 ()
	{
		Temp_Object.SetActive (false);

		yield return new WaitForSeconds (0.2f);

		Temp_Object.transform.parent = GameObject.Find("Planet_Earth").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (4.0f, 113, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 25);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_Text.Text = Language.Get ("TUT_MOVEHERE", "Sheet2");
		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_Text.gameObject.SetActive(true);

		Temp_Object.SetActive (true);

		GameObject temp;

		temp = GameObject.Find("BTN_EditCancel");
		temp.GetComponent<BoxCollider>().enabled = false;

		temp = GameObject.Find("BTN_Swap");
		temp.GetComponent<BoxCollider>().enabled = false;

		temp = GameObject.Find("BTN_EditConfirm");
		temp.GetComponent<BoxCollider>().enabled = false;
	}


	/// <summary>
	/// Returns the finger to CM_002_01A without its caption. It blocks that object's collider and
	/// re-enables confirm, so confirm is the only one of those four controls still active.
	/// </summary>
	public IEnumerator startGuageTutorial6 ()
	{
		Temp_Object.SetActive (false);

		yield return new WaitForSeconds (0.3f);

		Temp_Object.transform.parent = GameObject.Find("CM_002_01A").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (8.5f, -1.3f, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 25);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_Text.gameObject.SetActive(false);

		Temp_Object.SetActive (true);

		GameObject temp;

		temp = GameObject.Find("CM_002_01A");
		temp.GetComponent<BoxCollider>().enabled = false;

		temp = GameObject.Find("BTN_EditConfirm");
		temp.GetComponent<BoxCollider>().enabled = true;
	}


	/// <summary>
	/// A plain method rather than a coroutine. It resets the step, replaces the finger at the
	/// bottom container and re-enables Menu_Edit.
	/// </summary>
	public void startGuageTutorial7 ()
	{
		Destroy (Temp_Object);

		// Set to 5 so the nextTutorial call in startGuageTutorial8 shows TUT_P6.
		Tut_Step = 5;

		Temp_Object = Instantiate (Guage_Finger1) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("Container_Bottom").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (245, 235, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 105);
		Temp_Object.SetActive (true);

		GameObject temp;

		temp = GameObject.Find("Menu_Edit");
		temp.GetComponent<BoxCollider>().enabled = true;
	}


	/// <summary>
	/// Hides the finger, locks editing and camera rotation, brings the character back and continues
	/// the dialogue after 1 second.
	/// </summary>
	public IEnumerator startGuageTutorial8 ()
	{
		// Hidden but not destroyed. Once the dialogue reaches step 7, startGuageTutorial10
		// reparents and shows this same instance.
		Temp_Object.SetActive (false);

		yield return new WaitForSeconds (0.3f);

		// The old line is cleared and Next hidden so nothing stale shows while the character
		// slides back in.
		Tut_Text1.text = string.Empty ;
		BTN_Next1.SetActive (false);

		GameObject.Find("Menu_Edit").GetComponent<BoxCollider>().enabled = false;

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;


		HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-520, -380, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 50, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.3f));

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect> (); 
		BTN_Next = BTN_Next1;

		yield return new WaitForSeconds (1.0f);

		StartCoroutine (nextTutorial (0.3f));
	}


	/// <summary>
	/// Started at step 7. After 1.5 seconds it shows the gauge and top-left container, blocks the
	/// buy and message buttons, then moves the hidden finger to the top-left.
	/// </summary>
	public IEnumerator startGuageTutorial10 ()
	{
		yield return new WaitForSeconds (1.5f);

		PlanetGUIControl.instance.Container_Guage.SetActive (true);

		GameObject temp;

		temp = GameObject.Find("BTN_BUY1");
		temp.GetComponent<BoxCollider> ().enabled = false;

		temp = GameObject.Find("BTN_BUY2");
		temp.GetComponent<BoxCollider> ().enabled = false;

		temp = GameObject.Find("BTN_BUY3");
		temp.GetComponent<BoxCollider> ().enabled = false;


		// The top-left container is activated before "Message" is looked up, because Find only
		// sees active objects.
		Object_TopLeft.SetActive (true);

		temp = GameObject.Find("Message");
		temp.GetComponent<BoxCollider> ().enabled = false;

		yield return new WaitForSeconds (0.5f);

		Temp_Object.transform.parent = Object_TopLeft.transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (165, 57, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 70);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.gameObject.SetActive (true);
		// The -70 degrees cancels the finger's 70-degree turn so the name label reads level (70 +
		// -70 = 0).
		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.transform.localEulerAngles = new Vector3 (0, 0, -70);

		Temp_Object.SetActive (true);
	}


	/// <summary>
	/// Removes the finger and sends the character and bubble off screen, using the same tweens as
	/// startGuageTutorial4.
	/// </summary>
	public void startGuageTutorial11 ()
	{
		Destroy (Temp_Object);

		HOTween.To(Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(90, 1010, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -380, 0), false).Ease(EaseType.EaseInBack).Delay(0.15f));
	}


	/// <summary>
	/// Shows a Guage_Finger3 sweeping across the bonus panel, then moves it to a second spot and
	/// hides the top-left container.
	/// </summary>
	public IEnumerator startGuageTutorial12 ()
	{
		yield return new WaitForSeconds (0.8f);

		Temp_Object = Instantiate (Guage_Finger3) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("Container_BonusQ").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.gameObject.SetActive (false);

		Temp_Object.transform.localPosition = new Vector3 (-500, -95, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 0);
		// Moves linearly 470 units to the right over 1 second. The 1.3-second wait below lets the
		// sweep finish before the finger jumps.
		HOTween.To(Temp_Object.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(-30, -95, 0), false).Ease(EaseType.Linear));

		yield return new WaitForSeconds (1.3f);

		Temp_Object.transform.localPosition = new Vector3 (525, 440, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, -155);

		Object_TopLeft.SetActive (false);
	}


	/// <summary>
	/// Restores the top-right container with its buttons' colliders off, locks rotation, brings the
	/// character back and continues the dialogue.
	/// </summary>
	public IEnumerator startGuageTutorial13 ()
	{
		Tut_Text1.text = string.Empty;
		BTN_Next1.SetActive (false);

		Object_TopRight.SetActive (true);

		Object_MyPlanet.GetComponent<BoxCollider> ().enabled = false;
		Object_MyPuzzle.GetComponent<BoxCollider> ().enabled = false;

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;

		yield return new WaitForSeconds (1.0f);


		HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-520, -380, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 50, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.3f));

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect> (); 
		BTN_Next = BTN_Next1;
		
		yield return new WaitForSeconds (1.0f);

		StartCoroutine (nextTutorial (0.3f));
	}


	/// <summary>
	/// Started at step 8. After 1.5 seconds it points a new Guage_Finger1 at the bottom menu and
	/// re-enables only Menu_Shop.
	/// </summary>
	public IEnumerator startGuageTutorial14 ()
	{
		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;


		yield return new WaitForSeconds (1.5f);

		Temp_Object = Instantiate (Guage_Finger1) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("Container_Bottom").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (88, 287, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 105);

		// Menu_Shop's collider was disabled in startGuageTutorial3; turning it back on makes it
		// the one menu button that responds.
		GameObject.Find("Menu_Shop").GetComponent<BoxCollider>().enabled = true;
	}


	/// <summary>
	/// Removes the finger and sends the character off screen, as startGuageTutorial11 does.
	/// </summary>
	public void startGuageTutorial15 ()
	{
		Destroy (Temp_Object);

		HOTween.To(Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(90, 1010, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -380, 0), false).Ease(EaseType.EaseInBack).Delay(0.15f));
	}


	/// <summary>
	/// After 1.5 seconds it freezes the shop scroll view, blocks the other upgrade and side
	/// buttons, and points a Guage_Finger4 inside the shop.
	/// </summary>
	public IEnumerator startGuageTutorial16 ()
	{
		yield return new WaitForSeconds (1.5f);

		GameObject.Find("Scroll View01_01").GetComponent<UIScrollView>().enabled = false;

		GameObject.Find("BTN_UPBG2_B").GetComponent<BoxCollider> ().enabled = false;
		GameObject.Find("BTN_UPBG3_B").GetComponent<BoxCollider> ().enabled = false;
		GameObject.Find("BTN_UPBG4_B").GetComponent<BoxCollider> ().enabled = false;

		GameObject.Find("BTN_Left1_2B").GetComponent<BoxCollider> ().enabled = false;
		GameObject.Find("BTN_Left1_3B").GetComponent<BoxCollider> ().enabled = false;
		GameObject.Find("BTN_Left1_4B").GetComponent<BoxCollider> ().enabled = false;
		GameObject.Find("BTN_Left1_5B").GetComponent<BoxCollider> ().enabled = false;


		Temp_Object = Instantiate (Guage_Finger4) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("Container_Shop").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (-20, -250, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 105);

		// Object_ShopMenu is the "Menu_Shop" object cached in Start, so this reverses the enable
		// done in startGuageTutorial14.
		Object_ShopMenu.GetComponent<BoxCollider> ().enabled = false;
	}


	/// <summary>
	/// Records tutorial step 3 on the server and in the game state, then points a Guage_Finger2 at
	/// DC_001_01_UP with cancel and swap blocked.
	/// </summary>
	public IEnumerator startGuageTutorial17 ()
	{
		// Started on this MonoBehaviour, so the request runs only as long as this object lives.
		StartCoroutine (ServerDataManager.instance.updateMemberTutorial (3));
		GameStateManager.instance.setTutorialStep (3);

		Destroy (Temp_Object);

		yield return new WaitForSeconds (0.5f);

		GameObject.Find("BTN_EditCancel").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find("BTN_Swap").GetComponent<BoxCollider>().enabled = false;


		Temp_Object = Instantiate (Guage_Finger2) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("DC_001_01_UP").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (8.5f, -1.3f, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 25);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_Text.gameObject.SetActive(false);

		Temp_Object.SetActive (true);
	}

	/// <summary>
	/// Lets a plain method call start the delayed coroutine.
	/// </summary>
	public void startGuageTutorial18 ()
	{
		StartCoroutine (delayedGuageTutorial18 ());
	}

	/// <summary>
	/// Resets the dialogue to step 9, brings the character back, hides the loading modal and shows
	/// TUT_P10. After another 3.5 seconds it points a finger at the top-left container.
	/// </summary>
	public IEnumerator delayedGuageTutorial18 ()
	{
		Destroy (Temp_Object);


		// The nextTutorial call below raises this to 10. showNextBTN keeps Next hidden at step 10,
		// so the finger added afterwards is the only prompt.
		Tut_Step = 9;

		Tut_Text1.text = string.Empty ;
		BTN_Next1.SetActive (false);

		yield return new WaitForSeconds (0.5f);

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;


		HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-520, -380, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 50, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.3f));

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect> (); 
		BTN_Next = BTN_Next1;

		yield return new WaitForSeconds (1.5f);

		Object_TopLeft.SetActive (true);

		LandmarkManager.instance.LoadingModal.SetActive (false);


		StartCoroutine (nextTutorial (0.3f));

		yield return new WaitForSeconds (3.5f);

		// Uses the same parent, offset and counter-rotated label as startGuageTutorial10.
		Temp_Object = Instantiate (Guage_Finger1) as GameObject;
		Temp_Object.transform.parent = Object_TopLeft.transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (165, 57, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 70);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.transform.localEulerAngles = new Vector3 (0, 0, -70);
		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.gameObject.SetActive (true);
	}


	/// <summary>
	/// Replaces the finger with a Guage_Finger4 in the bonus panel, with that panel's close button
	/// and scroll view disabled.
	/// </summary>
	public IEnumerator startGuageTutorial19 ()
	{
		Destroy (Temp_Object);


		GameObject.Find("BTN_BQ_Close").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find("Scroll View_BQ").GetComponent<UIScrollView>().enabled = false;

		yield return new WaitForSeconds (0.3f);

		Temp_Object = Instantiate (Guage_Finger4) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("Container_BonusQ").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.gameObject.SetActive (false);

		Temp_Object.transform.localPosition = new Vector3 (400, -110, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 35);
	}


	/// <summary>
	/// Moves the existing finger to (500,450), shows it and enables the bonus panel's close button.
	/// </summary>
	public IEnumerator startGuageTutorial20 ()
	{
		yield return new WaitForSeconds (0.3f);

		Temp_Object.transform.localPosition = new Vector3 (500, 450, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, -130);
		Temp_Object.SetActive (true);

		GameObject.Find("BTN_BQ_Close").GetComponent<BoxCollider>().enabled = true;
	}


	/// <summary>
	/// Does exactly what startGuageTutorial20 does.
	/// </summary>
	public IEnumerator startGuageTutorial21 ()
	{
		yield return new WaitForSeconds (0.3f);

		Temp_Object.transform.localPosition = new Vector3 (500, 450, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, -130);
		Temp_Object.SetActive (true);

		GameObject.Find("BTN_BQ_Close").GetComponent<BoxCollider>().enabled = true;
	}


	/// <summary>
	/// Locks rotation, blocks the Quest button, brings the character back and continues the
	/// dialogue.
	/// </summary>
	public IEnumerator startGuageTutorial22 ()
	{
		Tut_Text1.text = string.Empty;
		BTN_Next1.SetActive (false);

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;

		yield return new WaitForSeconds (1.0f);

		GameObject.Find("Quest").GetComponent<BoxCollider>().enabled = false;


		HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-520, -380, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 50, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.3f));

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect> (); 
		BTN_Next = BTN_Next1;

		yield return new WaitForSeconds (1.0f);


		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;

		StartCoroutine (nextTutorial (0.3f));
	}


	/// <summary>
	/// Started from nextTutorial at step 12, which leaves Tut_Step at 12. It sends the character
	/// away and points a Guage_Finger2 at DC_001_01_UP.
	/// </summary>
	public IEnumerator startGuageTutorial23 ()
	{
		yield return new WaitForSeconds (0.3f);

		HOTween.To(Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(90, 1010, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -380, 0), false).Ease(EaseType.EaseInBack).Delay(0.15f));

		yield return new WaitForSeconds (0.8f);

		Temp_Object = Instantiate (Guage_Finger2) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("DC_001_01_UP").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (-1.5f, -2.0f, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, -65);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_Text.gameObject.SetActive(false);
	}


	/// <summary>
	/// Replaces the finger with a Guage_Finger3 on the landmark info panel and disables that
	/// panel's close button.
	/// </summary>
	public IEnumerator startGuageTutorial24 ()
	{
		Destroy (Temp_Object);

		yield return new WaitForSeconds (0.15f);

		GameObject.Find("BTN_LM_Close").GetComponent<BoxCollider>().enabled = false;

		Temp_Object = Instantiate (Guage_Finger3) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("LandmarkInfo").transform;
		Temp_Object.transform.localScale = Vector3.one;

		Temp_Object.transform.localPosition = new Vector3 (190, -320, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 95);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_GugageName.gameObject.SetActive (false);
	}


	/// <summary>
	/// Set to 13 so nextTutorial shows TUT_P14. The next goNext at step 14 is then diverted to
	/// startGuageTutorial26.
	/// </summary>
	public IEnumerator startGuageTutorial25 ()
	{
		Tut_Step = 13;

		Tut_Text1.text = string.Empty;
		BTN_Next1.SetActive (false);

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;

		yield return new WaitForSeconds (1.0f);

		HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-520, -380, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 50, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.3f));

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect> (); 
		BTN_Next = BTN_Next1;

		yield return new WaitForSeconds (1.0f);


		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;

		StartCoroutine (nextTutorial (0.3f));
	}


	/// <summary>
	/// Started at step 14. It sends the character away, re-enables rotation, reveals the bench's
	/// upgrade button and points a Guage_Finger2 at it.
	/// </summary>
	public IEnumerator startGuageTutorial26 ()
	{
		yield return new WaitForSeconds (0.15f);

		HOTween.To(Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(90, 1010, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -380, 0), false).Ease(EaseType.EaseInBack).Delay(0.15f));

		yield return new WaitForSeconds (0.35f);

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = true;

		GameObject.Find("DC_001_01A").GetComponent<TutorialBenchManager> ().BTN_Upgrade.SetActive (true);

		yield return new WaitForSeconds (0.45f);


		Temp_Object = Instantiate (Guage_Finger2) as GameObject;
		Temp_Object.transform.parent = GameObject.Find("DC_001_01A").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (2.0f, -1.5f, 0);
		Temp_Object.transform.localEulerAngles = new Vector3 (0, 0, 25);

		Temp_Object.GetComponent<TutorialGuageFinger> ().LB_Text.gameObject.SetActive(false);
	}


	/// <summary>
	/// Set to 15 so nextTutorial shows TUT_P16. At step 16, showNextBTN also activates UI_Plane,
	/// and goNext diverts to startGuageTutorial28.
	/// </summary>
	public IEnumerator startGuageTutorial27 ()
	{
		Tut_Step = 15;

		Tut_Text1.text = string.Empty;
		BTN_Next1.SetActive (false);

		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;

		yield return new WaitForSeconds (1.0f);

		HOTween.To(Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-520, -380, 0), false).Ease(EaseType.EaseOutBack));
		HOTween.To(Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(90, 50, 0), false).Ease(EaseType.EaseOutBounce).Delay(0.3f));

		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect> (); 
		BTN_Next = BTN_Next1;

		yield return new WaitForSeconds (1.0f);


		PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().enabled = false;

		StartCoroutine (nextTutorial (0.3f));
	}


	/// <summary>
	/// Last stage: it requests the tutorial reward, brings back BG_Modal, sends the character away
	/// and pops up the reward window.
	/// </summary>
	public IEnumerator startGuageTutorial28 ()
	{
		StartCoroutine (ServerDataManager.instance.insertTutorialReward());


		BG_Modal.SetActive (true);

		HOTween.To(Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(90, 1010, 0), false).Ease(EaseType.EaseInBack));
		HOTween.To(Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -380, 0), false).Ease(EaseType.EaseInBack).Delay(0.15f));


		// Fades BG_Modal from 0 to 1 over 0.5 seconds, matching the wait below.
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",1.0f,"time",0.5f,"easetype","linear","onupdate","setAlpha"));

		yield return new WaitForSeconds (0.5f);


		SoundManager.instance.playPlanetSound (2);

		// Created at scale 0 under "UI Root", then grown to full size over 0.3 seconds with an
		// overshoot ease.
		GameObject PopUpObject = Instantiate (Popup_Reward) as GameObject;
		PopUpObject.transform.parent = GameObject.Find("UI Root").transform;
		PopUpObject.transform.localScale = new Vector3 (0, 0, 0);
		PopUpObject.transform.localPosition = new Vector3 (0, 0, 0);


		HOTween.To(PopUpObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1), false).Ease(EaseType.EaseOutBack));

		SoundManager.instance.playPlanetSound (6);
	}


	/// <summary>
	/// Re-shows Next except at steps 3, 4, 7, 8 and 10, where a finger prompt replaces it. If
	/// BTN_Next is not assigned yet, the button part is skipped.
	/// </summary>
	public void showNextBTN ()
	{
		if (Tut_Step != 3 && Tut_Step != 4 && Tut_Step != 7 && Tut_Step != 8 && Tut_Step != 10) {
			if (BTN_Next != null) {
				BTN_Next.SetActive (true);
			}
		}

		if (Tut_Step == 16) {
			UI_Plane.SetActive (true);
		}
	}

	/// <summary>
	/// Slides this object up to y 1100 over 0.4 seconds. The destroy is delayed 0.9 seconds so the
	/// tween can finish, and coroutines on this object end with it.
	/// </summary>
	public void closeWindow ()
	{
		SoundManager.instance.playCommonSound (0);

		HOTween.To(transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0, 1100, 0), false).Ease(EaseType.EaseInBack));

		Destroy (gameObject, 0.9f);
	}

	/// <summary>
	/// Called by name as iTween's onupdate target, so renaming it stops the BG_Modal fades.
	/// </summary>
	void setAlpha (float newAlpha)
	{	
		BG_Modal.GetComponent<UIPanel> ().alpha = newAlpha;
	}

	/// <summary>
	/// The onupdate target for the BG_Modal2 fades.
	/// </summary>
	void setAlpha2 (float newAlpha)
	{	
		BG_Modal2.GetComponent<UIPanel> ().alpha = newAlpha;
	}

	/// <summary>
	/// Sets the alpha of MapGUIControl's Container_Modal panel; no iTween call in this class names
	/// it.
	/// </summary>
	void setAlphaModal (float newAlpha)
	{	
		MapGUIControl.instance.Container_Modal.GetComponent<UIPanel> ().alpha = newAlpha;
	}
}
