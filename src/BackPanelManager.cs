/*
 * Toggles the checker overlay for one grid cell in a checkerboard pattern: it is shown when
 * exactly one of columnIndex and rowIndex is odd, e.g. (0,1) on and (1,1) off.
 */
using UnityEngine;

public class BackPanelManager : MonoBehaviour {

	public int columnIndex = 0;
	public int rowIndex = 0;

	public GameObject backPanelChecker;

	public void setChecker () {
		if (columnIndex % 2 == 0) {
			if (rowIndex % 2 == 0) {
				backPanelChecker.SetActive (false);
			} else {
				backPanelChecker.SetActive (true);
			}
		} else {
			if (rowIndex % 2 == 0) {
				backPanelChecker.SetActive (true);
			} else {
				backPanelChecker.SetActive (false);
			}
		}
	}
}
