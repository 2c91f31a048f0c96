/*
 * Runs an animated tutorial overlay in one of two modes chosen by Tut_Type: 1 plays the episode
 * story for the player's map level, 2 plays the bonus mission intro. Start launches the intro
 * coroutine, which fades the modal background in through setAlpha, slides the character and a
 * speech bubble onscreen, then reveals the text and sets StartBTN. The next-button methods only
 * act once StartBTN is set. goThemeMap and showHowToPlay slide the pieces off again and hand
 * control to the map or to the bonus how-to-play popup.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class EpisodeController : MonoBehaviour
{
	public GameObject Tut_Character;
	public GameObject Tut_Bubble1;
	public GameObject Tut_Bubble2;
	public UILabel Tut_Text;
	public UILabel Tut_Text2;
	
	public GameObject BTN_Next;
	public GameObject BTN_Next2;
	
	public GameObject UI_Finger;
	
	public GameObject[] UI_Episode;
	public GameObject BG_Modal;
	
	private TypewriterEffect Tut_Typewriter;
	
	/// <summary>
	/// Becomes true only when an intro coroutine finishes, so the next buttons cannot appear
	/// mid-animation.
	/// </summary>
	internal bool StartBTN = false;
	/// <summary>
	/// Set from map level 0 in story mode; also sent to the how-to-play popup, and in
	/// goThemeMapDelayed it decides whether the finger guide follows.
	/// </summary>
	internal int Episode_Step;
	
	public int Tut_Type = 1; // #1: Episode story, #2: Bonus mission start
	/// <summary>
	/// Passed unchanged to the how-to-play popup; empty unless assigned from outside this class.
	/// </summary>
	internal string NEW_LM_ID = string.Empty;
	
	void Start()
	{
		if(Tut_Type == 1)
		{
			Tut_Typewriter = Tut_Text.gameObject.GetComponent<TypewriterEffect>();
			BTN_Next.SetActive(false);
			// The stored map level both indexes UI_Episode and forms the EPISODE_ text key, so it
			// must be below UI_Episode.Length.
			Episode_Step = GameStateManager.instance.getMyMapLevel(0);
			StartCoroutine(setEpisodeStory(Episode_Step));
		}
		else if(Tut_Type == 2)
		{
			Tut_Typewriter = Tut_Text2.gameObject.GetComponent<TypewriterEffect>();
			BTN_Next2.SetActive(false);
			// Start does not assign Episode_Step on this path, so the text key uses whatever value
			// it already holds, 0 by default, giving BONUS_0.
			StartCoroutine(setBonusTutorial(Episode_Step));
		}
	}
	
	public IEnumerator setBonusTutorial(int EPIndex = 0)
	{
		// Set story text here
		Tut_Text2.text = Language.Get("BONUS_"+EPIndex, "Sheet3");
		
		// Text stays hidden until the character and bubble have landed.
		Tut_Text2.gameObject.SetActive(false);
		// iTween calls setAlpha by name on each update, fading BG_Modal's panel from 0 to 1 over
		// 0.4 s; the 0.5 s wait lets it finish first.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.4f, "easetype", "linear", "onupdate", "setAlpha"));
		yield return new WaitForSeconds(0.5f);
		
		HOTween.To(this.Tut_Character.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(-660, -685, 0)).Ease(EaseType.EaseOutBack));
		
		HOTween.To(this.Tut_Bubble2.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-235, -265, 0)).Ease(EaseType.EaseOutBounce).Delay(0.25f));
		
		// The bubble ends 0.25 + 0.5 = 0.75 s after it starts, so the 0.7 s wait reveals the text
		// just as the bounce settles.
		yield return new WaitForSeconds(0.7f);
		
		Tut_Text2.gameObject.SetActive(true);
		StartBTN = true;
	}
	
	public IEnumerator setEpisodeStory(int EPIndex = 0)
	{
		UI_Episode[EPIndex].SetActive(true);
		
		// Set story text here
		Tut_Text.text = Language.Get("EPISODE_"+EPIndex, "Sheet3");
		
		Tut_Text.gameObject.SetActive(false);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlpha"));
		yield return new WaitForSeconds(0.7f);
		
		HOTween.To(this.Tut_Character.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-630, -685, 0)).Ease(EaseType.EaseOutBack));
		
		HOTween.To(this.Tut_Bubble1.transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(35, -345, 0)).Ease(EaseType.EaseOutBounce).Delay(0.3f));
		
		// The bubble finishes at 0.3 + 0.7 = 1.0 s, so the 1.1 s wait reveals the text only after
		// both tweens end.
		yield return new WaitForSeconds(1.1f);
		
		Tut_Text.gameObject.SetActive(true);
		StartBTN = true;
	}
	
	public void showGoBTN()
	{
		if(StartBTN)
		{
			BTN_Next.SetActive(true);
		}
	}
	
	public void showBonusBTN()
	{
		if(StartBTN)
		{
			BTN_Next2.SetActive(true);
		}
	}
	
	public void goThemeMap()
	{
		SoundManager.instance.playCommonSound(0);
		StartCoroutine(goThemeMapDelayed());
	}
	
	public void showHowToPlay()
	{
		SoundManager.instance.playCommonSound(0);
		StartCoroutine(showHowToPlayDelayed());
	}
	
	public IEnumerator showHowToPlayDelayed()
	{
		HOTween.To(this.Tut_Bubble2.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-235, -1000, 0)).Ease(EaseType.EaseInBack));
		// The character leaves 0.15 s after the bubble, sliding off to the left.
		HOTween.To(this.Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -685, 0)).Ease(EaseType.EaseInBack).Delay(0.15f));
		
		yield return new WaitForSeconds(0.3f);
		// This popup coroutine is hosted by this component, so it stops if this object is
		// destroyed before it ends.
		StartCoroutine(MapGUIControl.instance.openPopUpHowToPlayBonus(Episode_Step, NEW_LM_ID));
		yield return new WaitForSeconds(0.1f);
		
		// The delayed destroy leaves 1.5 s for the popup to take over before the overlay
		// disappears.
		Destroy(this.gameObject, 1.5f);
	}
	
	public IEnumerator goThemeMapDelayed()
	{
		HOTween.To(this.Tut_Bubble1.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(35, -1000, 0)).Ease(EaseType.EaseInBack));
		HOTween.To(this.Tut_Character.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1400, -685, 0)).Ease(EaseType.EaseInBack).Delay(0.15f));
		yield return new WaitForSeconds(0.2f);
		
		// After the slide-out, the modal fades to 0.05 over 0.5 s, and the 0.7 s wait lets that
		// fade complete before the map modal is hidden.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.05f, "time", 0.5f, "easetype", "linear", "onupdate", "setAlpha"));
		yield return new WaitForSeconds(0.7f);
		
		MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().mapModal.SetActive(false);
		
		// On the first episode the gallery stays disabled and this overlay is kept alive so the
		// finger guide can steer the player; moveFingerPassport and moveFingerStart continue that
		// guide.
		if(Episode_Step == 0)
		{
			MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = false;
			UI_Finger.SetActive(true);
		}
		else
		{
			MapGUIControl.instance.UniFlowGalleryObj.GetComponent<UniflowGallery>().enabled = true;
			Destroy(this.gameObject, 1.0f);
		}
	}
	
	public void moveFingerPassport()
	{
		UI_Finger.SetActive(true);
		UI_Finger.transform.localPosition = new Vector3(-490, -190, 0);
		
		// Disables the close button's collider so the player cannot dismiss the panel during the
		// guided step.
		GameObject.Find("BTN_R1_Close").GetComponent<BoxCollider>().enabled = false;
		
		this.BG_Modal.SetActive(false);
	}
	
	public IEnumerator moveFingerStart()
	{
		UI_Finger.SetActive(false);
		// Reparenting makes the next local position relative to PuzzleStartingUI; the finger stays
		// hidden while moved and reappears 0.7 s later.
		UI_Finger.transform.parent = GameObject.Find("PuzzleStartingUI").transform;
		UI_Finger.transform.localPosition = new Vector3(-65, -235, 0);
		UI_Finger.transform.localEulerAngles = new Vector3(0, 0, 110);
		
		yield return new WaitForSeconds(0.3f);
		// GameObject.Find only returns active objects, so BTN_Close must be active by the time
		// this runs, 0.3 s in.
		GameObject.Find("BTN_Close").GetComponent<BoxCollider>().enabled = false;
		
		yield return new WaitForSeconds(0.4f);
		UI_Finger.SetActive(true);
	}
	
	/// <summary>
	/// Target of iTween's onupdate callbacks in both intros and the map exit, driving the alpha of
	/// the whole modal panel.
	/// </summary>
	private void setAlpha(float newAlpha)
	{
		BG_Modal.GetComponent<UIPanel>().alpha = newAlpha;
	}
}
