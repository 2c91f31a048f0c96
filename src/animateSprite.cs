using UnityEngine;
using System.Collections;

/// <summary>
/// Shows one GameObject from cellSprite at a time, each for the matching showDuration entry.
/// showDuration needs at least as many entries as cellSprite.
/// </summary>
public class animateSprite : MonoBehaviour {

	public GameObject[] cellSprite;
	public float[] showDuration;
	private int loopIndex = 0;
	
	public bool animateLoop = true;
	
	// Use this for initialization
	void Start () {
		StartCoroutine (cellAnimate ());
	}
	
	IEnumerator cellAnimate(){
		showhideCell(loopIndex);
		yield return new WaitForSeconds (showDuration [loopIndex]);
		loopIndex = (loopIndex+1) % cellSprite.Length;
		// When animateLoop is false, the coroutine ends after the first cell's time, so cell 0
		// stays visible. The flag is read only here.
		if(animateLoop) StartCoroutine (cellAnimate ());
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
