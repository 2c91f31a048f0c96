using UnityEngine;
using System.Collections;

/// <summary>
/// Every 8 seconds: after 3 s, shows Pumpkin1, hides Pumpkin2 and gives Pumpkin1 a 1 s elastic
/// grow. After 5 more seconds, it swaps them back.
/// </summary>
public class animateHeungBu : MonoBehaviour {

	public GameObject Pumpkin1;
	public GameObject Pumpkin2;

	// Use this for initialization
	void Start () {
		StartCoroutine (cellAnimate());
	}
	
	IEnumerator cellAnimate(){
		yield return new WaitForSeconds (3.0f);
		Pumpkin1.SetActive (true);
		Pumpkin2.SetActive (false);
		Anime ();
		yield return new WaitForSeconds (5.0f);

		// ScaleBy multiplies the current scale, so without this reset Pumpkin1 would grow 1.4
		// times larger on every cycle.
		Pumpkin1.transform.localScale = Vector3.one;
		Pumpkin1.SetActive (false);
		Pumpkin2.SetActive (true);
		StartCoroutine (cellAnimate());
	}

	private void Anime(){
		iTween.ScaleBy(Pumpkin1,iTween.Hash("time", 1.0f, "x", 1.4f, "y", 1.4f, "easetype",iTween.EaseType.easeOutElastic));
	}
}
