using UnityEngine;

/// <summary>
/// Shakes rotateObject about z on a loop. It pauses the shake at rotateAngle while the
/// SnappingObjects component reports LM_Editable, and resumes when that turns false.
/// </summary>
public class animateSetRotate : MonoBehaviour {

	public GameObject rotateObject;
	
	public float rotateAngle;
	/// <summary>
	/// Ensures each change of the editable state triggers only one stop or restart, instead of one
	/// every frame.
	/// </summary>
	private int editObject = 0; //0 run , 1 = stop

	// Use this for initialization
	void Start () {
		shakeObject ();
	}
	
	// Update is called once per frame
	void Update () {
		// Requires a SnappingObjects component on this same object.
		if(gameObject.GetComponent<SnappingObjects> ().LM_Editable == true){
			if(editObject == 0) stopShaking ();
		}
		else{
			if(editObject == 1) shakeObject ();
		}
	}

	public  void shakeObject(){
		iTween.ShakeRotation (rotateObject, iTween.Hash("time", 1.5f, "delay", 3.0f, "z", 5.0f, "looptype", iTween.LoopType.loop, "oncompletetarget", gameObject, "oncomplete", "setRotate"));
		editObject = 0;
	}
	
	public void setRotate(){
		rotateObject.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, rotateAngle);
	}
	
	public void stopShaking(){
		iTween.Stop (rotateObject);
		// Stopping can leave the object at a shaken angle, so the resting angle is set again here.
		rotateObject.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, rotateAngle);
		editObject = 1;
	}

}
