/*
 * Runs a stepped map tutorial: a character and speech bubble slide in over a dimmed modal, and
 * each next press advances Tut_Step, swaps in the localized TUT_n text and, at fixed steps, brings
 * up scene panels, a character popup or finger-pointer demos of the gauge and menu buttons.
 * Tut_Step is the shared state, and the looping finger coroutines poll it and stop once it
 * changes. Tut_Text, Tut_Typewriter and BTN_Next point at either the first or second bubble's
 * widgets and are swapped together by startSceneTutorial and moveBackCharacter. Modal fades run
 * through iTween ValueTo, which calls the setAlpha methods by name on this object.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TutorialMapController : MonoBehaviour {

	public GameObject Tut_Character;

	public GameObject Tut_Bubble1;
	public GameObject Tut_Bubble2;

	public UILabel Tut_Text1;
	public UILabel Tut_Text2;

	public GameObject BTN_Next1;
	public GameObject BTN_Next2;


	public UILabel LB_BTNNext1;
	public UILabel LB_BTNNext2;


	public GameObject[] Tut_Scene;

	public GameObject Popup_Characater;

	public GameObject Guage_Finger1;
	public GameObject Guage_Finger2;

	public GameObject BG_Modal;
	public GameObject BG_Modal2;


	UILabel Tut_Text;
	TypewriterEffect Tut_Typewriter;
	 

	GameObject BTN_Next;

	GameObject Temp_Object;


	/// <summary>
	/// Current tutorial step, starting at 1; it picks the TUT_n text key and the branch
	/// nextTutorial takes, and the gauge and menu finger loops keep running only while it holds
	/// their step (10 or 12).
	/// </summary>
	internal int Tut_Step = 1;
	
	GameObject Object_SlideMenu;
	GameObject Object_MyPlanet;
	GameObject Object_RightBottom;
	GameObject Object_BTNGuage;


	// Use this for initialization
	void Start () {
		LB_BTNNext1.text = Language.Get("T_NEXT1","Sheet1");
		LB_BTNNext2.text = Language.Get("T_NEXT1","Sheet1");
		
		BTN_Next = BTN_Next1;
		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text.gameObject.GetComponent<TypewriterEffect>();
		StartCoroutine(fadeInModal());


		// GameObject.Find returns only active objects, so these lookups must run before the
		// SetActive(false) calls below; later steps reuse the cached references to show the
		// objects again.
		Object_SlideMenu = GameObject.Find("BTN_SubMenu");
		Object_MyPlanet = GameObject.Find("Align_RightTop");
		Object_RightBottom = GameObject.Find ("Align_RightBottom");

		Object_BTNGuage = GameObject.Find ("BTN_Guage");
		Object_SlideMenu.SetActive(false);		
		Object_MyPlanet.SetActive(false);		
		Object_RightBottom.SetActive(false);
		MapGUIControl.instance.Container_Guage.SetActive(false);
	}


	public IEnumerator fadeInModal (){
		Tut_Text.text = Language.Get("TUT_1","Sheet2");
		Tut_Text.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.5f);

		// Fades BG_Modal from 0.1 to 1 over one second; iTween passes each interpolated value to
		// setAlpha on this object.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.1f, "to", 1f, "time", 1f, "easetype", "linear", "onupdate", "setAlpha"));

		yield return new WaitForSeconds(1f);

		HOTween.To (Tut_Character.transform, 0.5f, new TweenParms().Prop ("localPosition", new Vector3(-520f,-380f,0), false).Ease (EaseType.EaseOutBack));
		
		HOTween.To (Tut_Bubble1.transform, 0.7f, new TweenParms().Prop ("localPosition", new Vector3(90f,50f,0), false).Ease (EaseType.EaseOutBounce).Delay (0.3f));
		BTN_Next.SetActive(false);


		yield return new WaitForSeconds(1.2f);

		// The label is shown only after the bubble has landed (its 0.3 s delay plus 0.7 s tween
		// fit inside the 1.2 s wait), so the text appears inside it.
		Tut_Text.gameObject.SetActive(true);
	}
	
	public void goNext(){
		StartCoroutine(nextTutorial());
	}

	public void goActive(){
		Tut_Text1.gameObject.SetActive(true);
	}

	/// <summary>
	/// Advances one step per press. Step 3 opens the character popup without advancing
	/// (startSceneTutorial later sets step 4), step 7 hands off to moveBackCharacter, and every
	/// other step increments first; e.g. from 9 the step becomes 10, TUT_10 is shown and the gauge
	/// demo starts.
	/// </summary>
	public IEnumerator nextTutorial (float delay = 0.3f){
		SoundManager.instance.playCommonSound(SoundManager.CCommon.BTNPOP);

		if (Tut_Step == 3) {
			BTN_Next.SetActive(false);
			showCharacterPopup();
		}else if(Tut_Step == 7){
			StartCoroutine (moveBackCharacter());
		}else{
			BTN_Next.SetActive(false);
			
			Tut_Step ++;
			// Steps 5 to 7 map to scene panels 1 to 3; panel 0 is shown by startSceneTutorial at
			// step 4.
			if(Tut_Step > 4 && Tut_Step <= 7){
				showTutScence(Tut_Step);
			}
			yield return new WaitForSeconds(delay);
			
			// The typewriter is switched off while the text is replaced and on again afterwards,
			// so it starts over on the new text.
			Tut_Typewriter.enabled = false;
			Tut_Text.text = Language.Get("TUT_" + Tut_Step,"Sheet2");
			Tut_Typewriter.enabled = true;
			
			
			if(Tut_Step == 10){
				StartCoroutine (startGuageTutorial());
			}else if(Tut_Step == 11){
				StartCoroutine (startMenuTutorial1());
			}else if(Tut_Step == 12){
				StartCoroutine (startMenuTutorial2());
			}else if(Tut_Step == 13){						
				StartCoroutine (startMenuTutorial3());
			}
		}
	}

	/// <summary>
	/// Moves from the first bubble to the second: sets step 4, shows scene panel 0, then points
	/// Tut_Text, Tut_Typewriter and BTN_Next at the second bubble's widgets so later nextTutorial
	/// calls drive that bubble.
	/// </summary>
	public IEnumerator startSceneTutorial(){
		Tut_Bubble1.SetActive(false);
		Tut_Step = 4;

		Tut_Text2.text = Language.Get("TUT_" + Tut_Step,"Sheet2");
		Tut_Text2.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.3f);

		showTutScence(Tut_Step);
		
		Tut_Bubble2.SetActive(true);
		yield return new WaitForSeconds(0.2f);


		Tut_Text = Tut_Text2;
		Tut_Typewriter = Tut_Text2.gameObject.GetComponent<TypewriterEffect>();
		
		BTN_Next = BTN_Next2;


		Tut_Text2.gameObject.SetActive(true);
	}

	/// <summary>
	/// Sets step 8 at once, so a press during the animation takes the ordinary branch instead of
	/// re-entering here; switches back to the first bubble's widgets, sends the second bubble and
	/// character off screen, lowers BG_Modal to 0.05, then brings the character and first bubble
	/// back and ends on step 9.
	/// </summary>
	IEnumerator moveBackCharacter(){
		Tut_Step = 8;
		Tut_Text = Tut_Text1;
		Tut_Typewriter = Tut_Text1.gameObject.GetComponent<TypewriterEffect>();
		BTN_Next = BTN_Next1;

		Tut_Text1.text = Language.Get("TUT_9","Sheet2");
		Tut_Text1.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.2f);		
		HOTween.To (Tut_Bubble2.transform, 0.3f, new TweenParms().Prop ("localPosition", new Vector3(90f,1010f,0), false).Ease (EaseType.EaseInBack));
		HOTween.To (Tut_Character.transform, 0.3f, new TweenParms().Prop ("localPosition", new Vector3(-1400f,-380f,0), false).Ease (EaseType.EaseInBack).Delay(0.15f));
		
		yield return new WaitForSeconds(0.7f);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0.05f, "time", 1f, "easetype", "linear", "onupdate", "setAlpha"));
		
		yield return new WaitForSeconds(1.2f);
		// Both are placed off screen before tweening in, so the character rises from below and the
		// bubble enters from the right.
		Tut_Character.transform.localPosition = new Vector3(-520f, -1300f, 0);		
		Tut_Bubble1.transform.localPosition = new Vector3(1500f, 50f, 0);		
		Tut_Bubble1.SetActive(true);
		BTN_Next1.SetActive(false);
		HOTween.To (Tut_Character.transform, 0.3f, new TweenParms().Prop ("localPosition", new Vector3(-520f,-330f,0), false).Ease (EaseType.EaseOutBack));
		HOTween.To (Tut_Bubble1.transform, 0.7f, new TweenParms().Prop ("localPosition", new Vector3(90f,100f,0), false).Ease (EaseType.EaseOutBounce).Delay (0.2f));
		

		yield return new WaitForSeconds(0.8f);
		Tut_Text1.gameObject.SetActive(true);
		Tut_Step = 9;
	}

	/// <summary>
	/// Step 10: shows the gauge container, fades Container_Modal in from alpha 0, and places a
	/// finger under BTN_Guage that names each gauge in turn.
	/// </summary>
	public IEnumerator startGuageTutorial(){


		yield return new WaitForSeconds(1f);
		

		MapGUIControl.instance.Container_Guage.SetActive(true);

		// Alpha is zeroed before activation so the modal does not show at full opacity before the
		// fade begins.
		MapGUIControl.instance.Container_Modal.GetComponent<UIPanel>().alpha = 0f;
		MapGUIControl.instance.Container_Modal.SetActive(true);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlphaModal"));

		yield return new WaitForSeconds(1f);		

		Temp_Object = GameObject.Instantiate (Guage_Finger1) as GameObject;
		Temp_Object.transform.parent = Object_BTNGuage.transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (-75f, -95f,0);
		Temp_Object.GetComponent<TutorialGuageFinger>().LB_GugageName.text = Language.Get("GAUGE_NAME0","Sheet2");;

		Vector3[] fingerPosiion = new Vector3[3]{
			new Vector3(-75f, -95f, 0),
			new Vector3(260f, -95f, 0),
			new Vector3(590f, -95f, 0)
		};

		// Starts at 1 because position 0 is already set above; the finger then cycles through
		// positions 1, 2, 0, 1 and so on every 1.4 s.
		int i = 1;
		
		while(Tut_Step == 10){
			yield return new WaitForSeconds(1.4f);
			// The step is checked again after the wait so the finger stops as soon as nextTutorial
			// leaves step 10.
			if(Tut_Step != 10){
				break;
			}
			int gaugeIndex = i%3;
			Temp_Object.transform.localPosition = fingerPosiion[gaugeIndex];

			Temp_Object.GetComponent<TutorialGuageFinger>().LB_GugageName.text = Language.Get("GAUGE_NAME"+gaugeIndex.ToString(),"Sheet2");

			i++;
		}

	}

	/// <summary>
	/// Step 11: removes the gauge finger, fades Container_Modal out, swaps BG_Modal for BG_Modal2,
	/// and points a new finger at the slide menu while four of its buttons lose their colliders and
	/// stop taking touches.
	/// </summary>
	public IEnumerator startMenuTutorial1(){
		Destroy (Temp_Object);		
		MapGUIControl.instance.Container_Guage.SetActive(false);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0, "time", 0.5f, "easetype", "linear", "onupdate", "setAlphaModal"));
		yield return new WaitForSeconds(0.6f);

		Object_SlideMenu.SetActive(true);

		BG_Modal.SetActive(false);
		BG_Modal2.SetActive(true);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlpha2"));
		
		

		yield return new WaitForSeconds(0.3f);

		Temp_Object = GameObject.Instantiate (Guage_Finger2) as GameObject;
		Temp_Object.GetComponent<TutorialGuageFinger>().LB_GugageName.text = Language.Get("FINGER_TOUCH","Sheet2");
		Temp_Object.GetComponent<TutorialGuageFinger>().LB_GugageName.gameObject.SetActive(true);
		// This Find succeeds only because Object_SlideMenu was activated above.
		Temp_Object.transform.parent = GameObject.Find ("BTN_SubMenu").transform;
		Temp_Object.transform.localScale = Vector3.one;
		Temp_Object.transform.localPosition = new Vector3 (50f, 200f,0);

		GameObject.Find ("BTN_Friends").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find ("BTN_Message").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find ("BTN_Setting").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find ("BTN_Shop").GetComponent<BoxCollider>().enabled = false;



	}

	/// <summary>
	/// Step 12: moves the existing finger, label hidden, into the bottom-right group and alternates
	/// it between two spots every 1.2 s while the step stays 12; two buttons there have their
	/// colliders turned off.
	/// </summary>
	public IEnumerator startMenuTutorial2(){


		yield return new WaitForSeconds(0.3f);
		Temp_Object.GetComponent<TutorialGuageFinger>().LB_GugageName.gameObject.SetActive(false);
		Temp_Object.transform.parent = Object_RightBottom.transform;
		Object_SlideMenu.SetActive(false);
		Object_RightBottom.SetActive(true);

		GameObject.Find ("BTN_MyPuzzle").GetComponent<BoxCollider>().enabled = false;
		GameObject.Find ("BTN_QuestBox").GetComponent<BoxCollider>().enabled = false;
		Vector3[] fingerPosiion = new Vector3[2]{
			new Vector3(-125f, 170f, 0),
			new Vector3(100, 170f, 0)
		};
		
		int i=0;
		while(Tut_Step == 12){
			// With i starting at 0, position 0 shows at once, then 1, 0, 1 after each wait.
			int gaugeIndex = i%2;
			Temp_Object.transform.localPosition = fingerPosiion[gaugeIndex];
			i++;
			yield return new WaitForSeconds(1.2f);
			
			if(Tut_Step != 12){
				break;
			}
		}
	}
	
	/// <summary>
	/// Step 13: reparents the finger to the top-right group, rotated -111 degrees, and keeps it
	/// hidden while that group appears.
	/// </summary>
	public IEnumerator startMenuTutorial3(){

		Object_RightBottom.SetActive(false);
		Temp_Object.SetActive(false);
		Temp_Object.transform.parent = Object_MyPlanet.transform;
		Temp_Object.transform.localEulerAngles = new Vector3(0, 0, -111);
		Temp_Object.transform.localPosition = new Vector3(-200f, 10f, 0);

		yield return new WaitForSeconds(0.3f);
		Object_MyPlanet.SetActive(true);
		// BTN_MyPlanet ignores touches for the 1.5 s before the finger shows, then is enabled
		// again.
		GameObject.Find ("BTN_MyPlanet").GetComponent<BoxCollider>().enabled = false;



		yield return new WaitForSeconds(1.5f);
		Temp_Object.SetActive(true);

		// The label is turned +111 degrees to cancel the finger's -111, leaving the text level.
		Temp_Object.GetComponent<TutorialGuageFinger>().LB_GugageName.gameObject.transform.localEulerAngles = new Vector3(0, 0, 111);
		Temp_Object.GetComponent<TutorialGuageFinger>().LB_GugageName.gameObject.SetActive(true);


		GameObject.Find ("BTN_MyPlanet").GetComponent<BoxCollider>().enabled = true;


	}

	/// <summary>
	/// Shows only Tut_Scene[tut_step - 4] and hides every other panel, e.g. step 6 shows index 2;
	/// an index outside the array, including the one from the default argument (-4), hides them
	/// all.
	/// </summary>
	void showTutScence(int tut_step = 0){
		int sceneIndex = tut_step-4;
		for (int i = 0; i < Tut_Scene.Length; i++) {
			if(i == sceneIndex){
				Tut_Scene [i].SetActive (true);
			}else{
				Tut_Scene [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// The popup starts at scale 0 under UI Root and grows to full size over 0.3 s.
	/// </summary>
	public void showCharacterPopup(){
		GameObject tmp_window = (GameObject)GameObject.Instantiate(Popup_Characater);
		tmp_window.transform.parent = GameObject.Find ("UI Root").transform;
		
		tmp_window.transform.localScale = Vector3.zero;
		tmp_window.transform.localPosition = new Vector3(0f, 0f, -60f);
		
		HOTween.To (tmp_window.transform, 0.3f, new TweenParms().Prop ("localScale", new Vector3(1f,1f,1f), false).Ease (EaseType.EaseOutBack));
	}

	public void showNextBTN(){
		// Keeps the button hidden on step 13; the null check covers calls made before Start
		// assigns BTN_Next.
		if(Tut_Step != 13 && BTN_Next != null){
			BTN_Next.SetActive(true);
		}
	}

	public void closeWindow(){
		SoundManager.instance.playCommonSound(SoundManager.CCommon.BTNPOP);
		
		// Slides the window up off screen over 0.4 s; destruction waits 0.9 s so the tween can
		// finish first.
		HOTween.To (transform, 0.4f, new TweenParms().Prop ("localPosition", new Vector3(0f, 1100f, 0f), false).Ease (EaseType.EaseInBack));
		Destroy(gameObject, 0.9f);
	}


	IEnumerator showMapGUI(){


		yield return new WaitForSeconds(0.3f);
		MapGUIControl.instance.Container_Modal.SetActive(false);
		MapGUIControl.instance.Container_Guage.SetActive(true);
		
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
	}

	/// <summary>
	/// iTween onupdate targets: each receives the interpolated value and writes it to one panel's
	/// alpha.
	/// </summary>
	void setAlpha(float newAlpha) {
		BG_Modal.GetComponent<UIPanel>().alpha = newAlpha;
	}

	void setAlpha2(float newAlpha) {
		BG_Modal2.GetComponent<UIPanel>().alpha = newAlpha;
	}

	void setAlphaModal(float newAlpha) {
		MapGUIControl.instance.Container_Modal.GetComponent<UIPanel>().alpha = newAlpha;
	}
}
