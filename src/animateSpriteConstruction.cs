using UnityEngine;
using System.Collections;

/// <summary>
/// Cycles through cellSprite showing one object at a time, and gives this object a short punch each
/// time cell 1 appears.
/// </summary>
public class animateSpriteConstruction : MonoBehaviour {

	public GameObject[] cellSprite;
	public float[] showDuration;
	private int loopIndex = 0;
	
	// Use this for initialization
	void Start () {
		StartCoroutine (cellAnimate ());
	}
	
	IEnumerator cellAnimate(){
		showhideCell(loopIndex);
		if(loopIndex == 1) {
			// A 0.7 s punch of 0.07 in x and 0.1 in y; the object settles back to its own scale
			// afterwards.
			iTween.PunchScale (gameObject, iTween.Hash ("time", 0.7f, "amount", new Vector3 (0.07f, 0.1f, 0.0f)));
		}
		yield return new WaitForSeconds(showDuration[loopIndex]);
		// showDuration needs at least as many entries as cellSprite, because it is indexed by the
		// same loopIndex.
		loopIndex = (loopIndex + 1) % cellSprite.Length;
		StartCoroutine (cellAnimate ());
	}

	private void showhideCell(int index){
		for (int i = 0; i < cellSprite.Length; i++) {
			if(i == index){
				cellSprite[i].SetActive(true);
			}
			else{
				cellSprite[i].SetActive(false);
			}
		}
	}
}
