/*
 * Moves the object around its starting local position. X follows a sine wave at speed and Y one at
 * twice that speed, tracing a figure-eight scaled by strength.
 */
using UnityEngine;

public class SineCosineMovement : MonoBehaviour {

	public Vector2 startOffset;
	public Vector2 strength;
	public float speed;

	Vector3 startPos;

	// Use this for initialization
	void Start () {
		startPos = this.transform.localPosition;
	
	}
	
	// Update is called once per frame
	void Update () {
		// Z is always set to 0, whatever the starting local Z.
		this.transform.localPosition = new Vector3 (startPos.x + Mathf.Sin(Time.time*speed+startOffset.x)*strength.x,
			startPos.y +Mathf.Sin(Time.time*speed*2.0f+startOffset.y)*strength.y,0);
	
	}
}
