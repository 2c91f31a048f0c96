using UnityEngine;
using System.Collections;

/// <summary>
/// Cross-fades through the cellSprite array. The current sprite and the next one are both active
/// while the current sprite's alpha fades from 1 to 0 over showDuration[loopIndex]. The fade's
/// oncomplete calls setIndex, which advances loopIndex. After that, showhideCell updates which pair
/// of sprites is active.
/// </summary>
public class animateFaderLoop : MonoBehaviour {

	public tk2dSprite[] cellSprite;
	public float[] showDuration;
	private int loopIndex = 0;
	// Use this for initialization
	void Start () {
		showhideCell (loopIndex);
		StartCoroutine (cellAnimate ());
	}

	IEnumerator cellAnimate(){
		spriteFadeOut (showDuration[loopIndex]);
		// The extra 0.1 s lets the fade's setIndex callback run first, so showhideCell sees the
		// new index.
		yield return new WaitForSeconds(showDuration[loopIndex] + 0.1f);
		showhideCell(loopIndex);
		StartCoroutine (cellAnimate ());
	}

	private void showhideCell(int index){
		for (int i = 0; i < cellSprite.Length; i++) {
			// Example with 3 sprites at index 2: sprites 2 and 0 are active. Sprites that are
			// hidden are reset to opaque so they appear at full alpha when shown.
			if(i == index ||  i == (index + 1) % cellSprite.Length){
				cellSprite[i].gameObject.SetActive(true);
			}
			else{
				cellSprite[i].color = new Color(1, 1, 1, 1);
				cellSprite[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void spriteFadeOut(float time = 2.0f){
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1.0f,
		                                         "to", 0.0f,
												"time", time, 
		                                         "easetype", iTween.EaseType.linear,
		                                         "onupdate", "setAlpha",
		                                         "oncompletetarget", gameObject,
		                                         "oncomplete", "setIndex"
		                                         ));
	}

	void setAlpha(float newAlpha){
		// This fades whichever sprite loopIndex points to when the call happens.
		cellSprite [loopIndex].color = new Color (1,1,1, newAlpha);

	}
	void setIndex(){
		loopIndex = (loopIndex+1) % cellSprite.Length;
	}
}
