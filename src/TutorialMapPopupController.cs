/*
 * Shows a tutorial popup for a puzzle level: after 0.5 s the character and speech bubble slide in,
 * and for levels 8 and 10 a localized hint types out and, 3 s later, a finger pointer is placed
 * under PuzzleStartingUI. Tut_Level is read only once, in Start, and any other level gets the
 * animation with an empty bubble. closeWindow removes the finger, hides the start screen's modal
 * and slides the popup away.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TutorialMapPopupController : MonoBehaviour {


	public GameObject Tut_Character;

	public GameObject Tut_Bubble;

	public UILabel Tut_Text;


	TypewriterEffect Tut_Typewriter;


	public GameObject BTN_Next;

	public UILabel LB_BTNOk;

	public GameObject UI_Finger;

	GameObject Temp_Finger;

	internal int Tut_Level = 1;

	// Use this for initialization
	void Start () {
		Tut_Text.text = "";
		LB_BTNOk.text = Language.Get("T_CONFIRM2","Sheet1");
		Tut_Typewriter = Tut_Text.gameObject.GetComponent<TypewriterEffect>();
		StartCoroutine (startTutrial (Tut_Level));
	}

	public IEnumerator startTutrial(int level){

		Tut_Typewriter.enabled = false;

		yield return new WaitForSeconds(0.5f);
		HOTween.To (Tut_Character.transform, 0.5f, new TweenParms().Prop ("localPosition", new Vector3(575f, -685f,0), false).Ease (EaseType.EaseOutBack));
		
		HOTween.To (Tut_Bubble.transform, 0.3f, new TweenParms().Prop ("localPosition", new Vector3(205f, -325f,0), false).Ease (EaseType.EaseOutSine).Delay (0.3f));
		
		StartCoroutine (setTutorialInfo (level));
	}

	public IEnumerator setTutorialInfo(int level){
		if(level == 8){
			yield return new WaitForSeconds(1f);
			Tut_Text.gameObject.SetActive(false);
			Tut_Text.text = Language.Get("TUT_P8","Sheet4");
			// The typewriter is enabled only once the hint text is in place, after being switched
			// off in startTutrial.
			Tut_Typewriter.enabled = true;
			Tut_Text.gameObject.SetActive(true);

			yield return new WaitForSeconds(3f);
			Temp_Finger = GameObject.Instantiate(UI_Finger)as GameObject;
			Temp_Finger.transform.parent = GameObject.Find("PuzzleStartingUI").transform;
			Temp_Finger.transform.localScale = Vector3.one;
			Temp_Finger.transform.localPosition = new Vector3(-630f, -60f, 0);			
			// The level 8 finger stays still at this spot, turned -153 degrees.
			Temp_Finger.transform.localEulerAngles = new Vector3(0, 0, -153);	

		}else if(level == 10){
			yield return new WaitForSeconds(1f);
			Tut_Text.gameObject.SetActive(false);
			Tut_Text.text = Language.Get("TUT_P10","Sheet4");
			Tut_Typewriter.enabled = true;
			Tut_Text.gameObject.SetActive(true);

			yield return new WaitForSeconds(3f);
			Temp_Finger = GameObject.Instantiate(UI_Finger)as GameObject;
			Temp_Finger.transform.parent = GameObject.Find("PuzzleStartingUI").transform;
			Temp_Finger.transform.localScale = Vector3.one;
			Temp_Finger.transform.localPosition = new Vector3(-488f, -150f, 0);			
			Temp_Finger.transform.localEulerAngles = new Vector3(0, 0, 0);				
			
			// The level 10 finger sweeps right from x -488 to -70 over 1.2 s, jumping back to the
			// start for 200 loops.
			HOTween.To(Temp_Finger.transform , 1.2f,   new TweenParms().Prop("localPosition", new Vector3(-70f, -150f, 0), false).Delay(0.2f).Ease(EaseType.EaseOutSine).Loops(200, LoopType.Restart));
		}
	}

	public void showNextBTN(){
		BTN_Next.SetActive(true);
	}
	
	public void closeWindow(){
		SoundManager.instance.playCommonSound(SoundManager.CCommon.BTNPOP);

		// Hides the start screen's modal blocker together with the popup.
		GameObject.Find ("PuzzleStartingUI").GetComponent<PuzzleStartUIManager>().BTN_Modal.SetActive(false);

		Destroy(Temp_Finger);


		HOTween.To (transform, 0.4f, new TweenParms().Prop ("localPosition", new Vector3(0, -800, 0), false).Ease (EaseType.EaseInBack));
		// Destruction waits 0.9 s so the 0.4 s slide-out can finish.
		Destroy(gameObject, 0.9f);
	}

}
