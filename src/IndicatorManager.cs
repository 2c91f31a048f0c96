/*
 * Each time the object is enabled, activates only the UI_Title entry at TitleIndex and hides the
 * others. An out-of-range index hides them all.
 */
using UnityEngine;
public class IndicatorManager : MonoBehaviour {
	public GameObject[] UI_Title;
	public int TitleIndex;

	void OnEnable()
	{
		for (int a=0; a<UI_Title.Length; a++) {
			if (a == TitleIndex) {
				UI_Title [a].SetActive (true);
			} else {
				UI_Title [a].SetActive (false);
			}
		}
	}
}
