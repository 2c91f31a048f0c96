/*
 * Shows its object name as a label and loads the scene numbered by that name.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	
	public int levelNo = 0;

	void Start () {
		transform.Find("Text").GetComponent<TextMesh>().text = name;
	}
	
	void OnMouseDown() {
		Application.LoadLevel(int.Parse(this.name));
	}
}
