using UnityEngine;
using System.Collections;

/// <summary>
/// Lights cells cumulatively. At step index, cells 0 through index are active, and after the last
/// step only cell 0 remains.
/// </summary>
public class animateSpriteNetwork : MonoBehaviour {

	public GameObject[] cellSprite;
	public float[] showDuration;
	private int loopIndex = 0;
	
	// Use this for initialization
	void Start () {
		StartCoroutine (cellAnimate ());
	}
	
	IEnumerator cellAnimate(){
		showhideCell(loopIndex);
		yield return new WaitForSeconds(showDuration[loopIndex]);
		loopIndex = (loopIndex + 1) % cellSprite.Length;
		StartCoroutine (cellAnimate ());
	}
	
	private void showhideCell(int index){
		for (int i = 0; i < cellSprite.Length; i++) {
			// Example with 4 cells: 1, 2, 3 and 4 cells are lit in turn, then the sequence wraps
			// back to 1.
			if(i <= index){
				cellSprite[i].SetActive(true);
			}
			else{
				cellSprite[i].SetActive(false);
			}
		}
	}
}
