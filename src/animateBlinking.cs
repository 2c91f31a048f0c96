using UnityEngine;
using System.Collections;

/// <summary>
/// Blinks cellSprite on at even steps and off at odd steps. Each step lasts
/// showDuration[loopIndex], and the steps cycle forever.
/// </summary>
public class animateBlinking : MonoBehaviour {

	public GameObject cellSprite;
	public float[] showDuration;
	private int loopIndex = 0;
	
	// Use this for initialization
	void Start () {
		StartCoroutine (cellAnimate ());
	}

	IEnumerator cellAnimate(){
		showhideCell(loopIndex);
		yield return new WaitForSeconds (showDuration [loopIndex]);
		
		// With an odd length such as {1,2,3}, the sequence goes on at index 2 and then on at index
		// 0 after the wrap. The sprite therefore stays lit for 3 + 1 seconds.
		loopIndex = (loopIndex+1) % showDuration.Length;
		StartCoroutine (cellAnimate ());
	}
	
	private void showhideCell(int index){
		if (loopIndex % 2 == 0) {
			cellSprite.SetActive (true);
		} else {
			cellSprite.SetActive (false);
		}
	}
}
