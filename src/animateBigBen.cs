/*
 * Loops the bus sprite: it drives off, fades out, jumps back to its start position, fades in and
 * drives again. Each step starts an iTween whose oncomplete names the next method on this
 * gameObject. Because the callbacks are found by name, renaming any of these methods breaks the
 * loop.
 */
using UnityEngine;

public class animateBigBen : MonoBehaviour {

	public GameObject bus;

	// Use this for initialization
	void Start () {
		startAnime ();
	}
	
	void startAnime(){
		// The movement is relative: after a 1 s delay, the bus moves -7 in x and -0.5 in y over 5
		// s. This only repeats correctly because spriteFadeIn resets the bus's position.
		iTween.MoveBy (bus,
				iTween.Hash ("time", 5.0f,
		             "x", -7.0f, "y", -0.5f,
				"delay", 1.0f,
				"easetype", iTween.EaseType.linear,
				"oncompletetarget", gameObject,
		             "oncomplete", "spriteFadeOut"
		             ));
	}
	public void spriteFadeOut(){
		// Animates a value from 1 to 0 over 1 s after a 0.5 s delay and passes each value to
		// setAlpha. The bus must have a tk2dSprite.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1.0f,
		                                         "to", 0.0f,
		                                         "time", 1.0f, 
		                                         "easetype", iTween.EaseType.linear,
												"onupdate", "setAlpha",
												"delay", 0.5f, 
		                                         "oncompletetarget", gameObject,
		                                         "oncomplete", "spriteFadeIn"
		                                         ));
	}
	
	public void spriteFadeIn(){
		// The bus is moved back to its start point while it is invisible, before it fades in.
		bus.transform.localPosition = new Vector3 (-2.15f, -3.7f, 0.0f);
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.0f,
		                                         "to", 1.0f, 
		                                         "time", 1.0f, 
		                                         "easetype", iTween.EaseType.linear,
		                                         "onupdate", "setAlpha",
		                                         "delay", 0.5f, 
		                                         "oncompletetarget", gameObject,
		                                         "oncomplete", "startAnime"
		                                         ));
	}
	
	void setAlpha(float newAlpha){
		// The tint is set to white with only the alpha varied, so any other colour on the sprite
		// is overwritten.
		bus.GetComponent<tk2dSprite> ().color = new Color (1,1,1, newAlpha);
		
	}
}
