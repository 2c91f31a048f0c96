using UnityEngine;

/// <summary>
/// Fades one tk2dSprite out and back in forever. Each fade lasts showDuration. The fade-out waits
/// delay1 before starting and the fade-in waits delay2. spriteFadeOut and spriteFadeIn start each
/// other by name through iTween's oncomplete, so after the first call the cycle needs no further
/// calls.
/// </summary>
public class animateFaderPingPong : MonoBehaviour {

	public tk2dSprite cellSprite;
	public float showDuration;
	public float delay1;
	public float delay2;

	// Use this for initialization
	void Start () {
		cellAnimate();
	}

	 /// <summary>
	 /// Starts the cycle with a fade-out. Start calls this once.
	 /// </summary>
	 public void cellAnimate(){
		spriteFadeOut ();
	}

	public void spriteFadeOut(){
		// Animates a value from 1 to 0 on this gameObject and passes each step to setAlpha. When
		// it finishes, it hands off to spriteFadeIn.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1.0f,
		                                         "to", 0.0f,
		                                         "time", showDuration, 
		                                         "easetype", iTween.EaseType.linear,
		                                         "onupdate", "setAlpha",
		                                         "delay", delay1,
		                                         "oncompletetarget", gameObject,
		                                         "oncomplete", "spriteFadeIn"
		                                         ));
	}
	
	public void spriteFadeIn(){
		// Animates a value from 0 back to 1 and then hands off to spriteFadeOut, which closes the
		// loop.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.0f,
		                                         "to", 1.0f,
		                                         "time", showDuration, 
		                                         "easetype", iTween.EaseType.linear,
		                                         "onupdate", "setAlpha",
		                                         "delay", delay2,
		                                         "oncompletetarget", gameObject,
		                                         "oncomplete", "spriteFadeOut"
		                                         ));
	}
	
	void setAlpha(float newAlpha){
		// Only the alpha changes; the tint is reset to white each time.
		cellSprite.color = new Color (1,1,1, newAlpha);
	}
}
