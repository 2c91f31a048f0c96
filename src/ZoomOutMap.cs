/*
 * Zooms scrollingObject between half and full scale with momentum. Pinch gestures and the mouse
 * wheel add to zoomSpeed, and each Update shrinks the scale by that speed.
 */
using UnityEngine;

public class ZoomOutMap : MonoBehaviour {

    internal float ObjSize;
    private float ObjPosition;
    public static ZoomOutMap instance;
    public GameObject scrollingObject;


    private float zoomSpeed;

    float zoomMin = 0.5f;
	float zoomMax = 1f;

	float zoomSpeedModifier = 0.15f;

    void Awake()
    {
		instance = this;
    }

	void Start ()
	{
		ObjSize = 1;
		ObjPosition = 0;
	}


	void OnEnable() {
		Gesture.onPinchE += OnPinch;
	}
	
	void OnDisable() {
		Gesture.onPinchE -= OnPinch;
	}

	/// <summary>
	/// Positive speed zooms out. Each frame the speed loses its deltaTime fraction, and one wheel
	/// unit adds 4.5.
	/// </summary>
	void Update()
	{
		ObjSize -= Time.deltaTime * zoomSpeed * 0.01f;
		ObjSize = Mathf.Clamp(ObjSize, zoomMin, zoomMax);
		scrollingObject.transform.localScale = new Vector3(ObjSize, ObjSize, 1);
		zoomSpeed *= (1f - Time.deltaTime);
		zoomSpeed += Input.GetAxis("Mouse ScrollWheel") * 30f * zoomSpeedModifier;
	}
	
	void OnPinch(PinchInfo pinfo) {
		zoomSpeed += pinfo.magnitude * zoomSpeedModifier;
	}

}
