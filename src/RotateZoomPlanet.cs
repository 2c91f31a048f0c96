/*
 * Drives an orthographic camera over a rotating planet from touch and mouse gestures. Gesture
 * handlers, subscribed only while the component is enabled, store rotation and zoom speeds. Update
 * applies those speeds each frame: it turns the planet, turns two background layers at smaller
 * rates for parallax, and scales both camera sizes and the camera height. It then decays the
 * speeds so motion eases out. Start caches the starting sizes, position, edge width and rotation
 * limit.
 */
using UnityEngine;

public class RotateZoomPlanet : MonoBehaviour {
	

	private float dist;  
	private float distBG;  

	private float vposition;

	private float orbitSpeedX;
	private float orbitSpeedY;
	private float zoomSpeed;
	private float rotXSpeedModifier = 0.03f;
	private float rotYSpeedModifier = 0.03f;
	private float zoomSpeedModifier = 35f;
	private float panSpeedModifier = 1f;
	
	public float zoomMin = 10f;
	public float zoomMax = 15.5f;
	public float vpositionModifier = 0.008f;
	public float vpositionMin = -0.8f;
	public float vpositionMax = 4.8f;

	private float rotateSpeedX = 0f;
	private float rotateSpeedY = 0f;
	private float planetRotationMax = 180f;

	public Transform txPlanet;
	public Transform middleBG;
	public Transform farBG;

	public Camera backgroundCamera;

	internal bool isStationary = true;

	public bool snapDrag;
	private int resoultionWidth;
	private int horizontalEdge;
	private float dragPositionX;

	private bool instruction;


	void Start ()
	{
		dist = GetComponent<Camera>().orthographicSize;
		distBG = backgroundCamera.orthographicSize;
		vposition = this.gameObject.transform.localPosition.y;
		resoultionWidth = Screen.width;
		// The edge strips used by snapDrag scrolling are 10% of the screen width, e.g. 108 pixels
		// on a 1080-wide screen.
		horizontalEdge = (int)(resoultionWidth * .1f);

		planetRotationMax = setPlanetRotationMax (GameStateManager.instance.getMyPlanetSector ());
		print ("=========== planetRotationMax : " + planetRotationMax + ", getMyPlanetSector:" + GameStateManager.instance.getMyPlanetSector ());
	}
	
	void OnEnable ()
	{
		Gesture.onDraggingE += OnDragging;
		Gesture.onMFDraggingE += OnMFDragging;
		Gesture.onPinchE += OnPinch;
	}
	
	void OnDisable ()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onMFDraggingE -= OnMFDragging;
		Gesture.onPinchE -= OnPinch;
	}


	public float setPlanetRotationMax (int mySector)
	{
		// The float cast keeps the division from truncating; sector 60 gives 60/120*360-12 = 168
		// degrees, and sector 120 gives 348.
		return (float)mySector / 120 * 360 - 12;
	}
	
	
	void Update ()
	{
		float rotX = transform.rotation.eulerAngles.x;
		float rotY = transform.rotation.eulerAngles.y;

		float planetRotZ = txPlanet.transform.eulerAngles.z;
		float middleBGRotZ = middleBG.transform.eulerAngles.z;
		float farBGRotZ = farBG.transform.eulerAngles.z;

		if (rotX > 180) {
			rotX -= 360;
		}

		if (snapDrag) {
			// With snapDrag, the planet turns 0.8 degrees per frame only while the pointer sits in
			// the left or right edge strip.
			if (Input.mousePosition.x < horizontalEdge) {
				
				txPlanet.transform.rotation = Quaternion.Euler (0, 0, Mathf.Clamp (planetRotZ - 0.8f, 0, planetRotationMax));

			} else if (Input.mousePosition.x > resoultionWidth - horizontalEdge) {
				
				txPlanet.transform.rotation = Quaternion.Euler (0, 0, Mathf.Clamp (planetRotZ + 0.8f, 0, planetRotationMax));

			}

		} else {

			// Each layer is clamped between 0 and its own share of the limit, so the backgrounds
			// stop where the planet stops.
			txPlanet.transform.rotation = Quaternion.Euler (0, 0, Mathf.Clamp (planetRotZ - orbitSpeedY, 0, planetRotationMax));
			middleBG.transform.rotation = Quaternion.Euler (0, 0, Mathf.Clamp (middleBGRotZ - (orbitSpeedY * 0.2f), 0, planetRotationMax * 0.2f));
			farBG.transform.rotation = Quaternion.Euler (0, 0, Mathf.Clamp (farBGRotZ - (orbitSpeedY * 0.07f), 0, planetRotationMax * 0.07f));
		}
		
		// Camera size, background size and height all follow the same zoomSpeed, each at its own
		// rate and within its own range.
		dist += Time.deltaTime * zoomSpeed * 0.01f;
		dist = Mathf.Clamp(dist, zoomMin, zoomMax);
		GetComponent<Camera>().orthographicSize = dist;

		distBG += Time.deltaTime * zoomSpeed * 0.003f;
		distBG = Mathf.Clamp(distBG, 10, 11.5f);
		backgroundCamera.orthographicSize = distBG;

		vposition += Time.deltaTime * zoomSpeed * vpositionModifier;
		vposition = Mathf.Clamp(vposition, vpositionMin, vpositionMax);
		this.gameObject.transform.localPosition = new Vector3 (0, vposition, -10);

		// Each factor shrinks the speed per frame in proportion to frame time; at 60 fps
		// orbitSpeedY keeps about 95% of its value per frame.
		orbitSpeedX *= 1 - (Time.deltaTime * 12);
		orbitSpeedY *= 1 - (Time.deltaTime * 3);
		zoomSpeed *= 1 - (Time.deltaTime * 4);
		zoomSpeed += Input.GetAxis("Mouse ScrollWheel") * 500f * zoomSpeedModifier;
	}
	
	void OnDragging (DragInfo dragInfo)  //mouse 1 button and one finger
	{
		if (dragInfo.isMouse && dragInfo.index == 1) {
			OnMFDragging(dragInfo);
		} else {
			// Drag deltas become speeds rather than direct rotations; a 100-pixel horizontal drag
			// sets orbitSpeedY to 3, which turns the planet 3 degrees in the next frame before
			// decay.
			orbitSpeedX = -dragInfo.delta.y * rotXSpeedModifier;
			orbitSpeedY = dragInfo.delta.x * rotYSpeedModifier;
		}



		// Any movement hides the landmark, tour agency and modal panels and marks the camera as
		// moving.
		if (Mathf.Abs (dragInfo.delta.x) + Mathf.Abs (dragInfo.delta.y) > 0) {
			isStationary = false;
			PlanetGUIControl.instance.LandmarkInfo.SetActive (false);
			PlanetGUIControl.instance.TourAgencyInfo.SetActive (false);
			PlanetGUIControl.instance.Planet_Modal.SetActive(false);

		} else {
			isStationary = true;
		}


	}
	
	void OnPinch (PinchInfo pinfo)
	{
		zoomSpeed += pinfo.magnitude * zoomSpeedModifier;
	}

	void OnMFDragging (DragInfo dragInfo)  //mouse 2 button and two fingers
	{
		Quaternion rot = Quaternion.Euler (0, transform.rotation.eulerAngles.y, 0);
		Vector3 dirZ = transform.InverseTransformDirection (rot * Vector3.forward * -dragInfo.delta.y);
		Vector3 dirX = transform.InverseTransformDirection (rot * Vector3.right * -dragInfo.delta.x);
		
	}

}
