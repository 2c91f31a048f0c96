/*
 * Rotates a separate planet transform and zooms a 2D Toolkit camera from drag, pinch and scroll
 * input. The gesture callbacks set speed values, and Update applies them to txPlanet's z rotation
 * and the camera's ZoomFactor, then decays them. Start must run before Update, because it finds
 * the object named "Main Camera" and uses its first tk2dCamera component.
 */
using UnityEngine;

public class RotateZoomPlanetTK2D : MonoBehaviour {
    private float dist;
    private float orbitSpeedX;
	private float orbitSpeedY;
    private float zoomSpeed;
    private float rotateSpeedX;
	private float rotateSpeedY;
    
    
    public Transform txPlanet;
    
    public bool snapDrag;
    
    private int resoultionWidth;
    private int horizontalEdge;
    
    private float dragPositionX;
    
    private tk2dCamera[] TK2DCamera;
    private bool instruction;

	void Start () 
    {  
        TK2DCamera = GameObject.Find("Main Camera").GetComponents<tk2dCamera>();
        dist = TK2DCamera[0].ZoomFactor;
        
        resoultionWidth = Screen.width;
        // Each snapDrag edge zone is a tenth of the screen width.
        horizontalEdge = (int)(resoultionWidth * 0.1f);
	}

    void OnEnable()
    {
        Gesture.onDraggingE += OnDragging;
        Gesture.onMFDraggingE += OnMFDragging;
        Gesture.onPinchE += OnPinch;
    }


    void OnDisable()
    {
        Gesture.onDraggingE -= OnDragging;
        Gesture.onMFDraggingE -= OnMFDragging;
        Gesture.onPinchE -= OnPinch;
    }

    public float rotXSpeedModifier = 0.25f;
    public float rotYSpeedModifier = 0.25f;
    public float zoomSpeedModifier = 35f;
    
    public float minRotX = -20f;
    public float maxRotX = 70f;
    public float panSpeedModifier = 1f;

    void Update () 
    {          
        float xAngle = this.transform.rotation.eulerAngles.x;
        float yAngle = this.transform.rotation.eulerAngles.y;
        float zAngle = this.txPlanet.eulerAngles.z;        
        
        if (xAngle > 180f)
        {
            xAngle -= 360f;
        }
        
        Quaternion quat = Quaternion.Euler(0, yAngle, 0) * Quaternion.Euler(0, orbitSpeedY, 0);
        Quaternion quatx = Quaternion.Euler(Mathf.Clamp(xAngle + orbitSpeedX, minRotX, maxRotX), 0, 0);

        if (snapDrag)
        {
            if (Input.mousePosition.x < horizontalEdge)
            {
                 // In snapDrag mode the planet turns 0.6 degrees per frame while the pointer sits
                 // in an edge zone, negative on the left and positive on the right.
                 txPlanet.transform.rotation = Quaternion.Euler(0, 0, zAngle - .6f);
            }
            else if (Input.mousePosition.x > resoultionWidth - horizontalEdge)
            {
                txPlanet.transform.rotation = Quaternion.Euler(0, 0, zAngle + .6f);
            }
        }
        else
        {
            // Turns opposite to the horizontal drag speed, with no clamp on the angle.
            txPlanet.transform.rotation = Quaternion.Euler(0, 0, zAngle - orbitSpeedY);
        }

        // A positive zoomSpeed lowers the zoom factor, kept within 0.65 to 1; a speed of 1750 at
        // 60 fps lowers it by about 0.029 per frame.
        dist = dist - (Time.deltaTime * this.zoomSpeed * 0.001f);
        dist = Mathf.Clamp(dist, 0.65f, 1f);
        TK2DCamera[0].ZoomFactor = dist;
        
        orbitSpeedX *= 1- (Time.deltaTime * 12f);
        // Horizontal speed decays at 3 per second, slower than the 12 used for vertical speed.
        orbitSpeedY *=  1- (Time.deltaTime * 3);
        zoomSpeed *= 1 - (Time.deltaTime*4);

        zoomSpeed += Input.GetAxis("Mouse ScrollWheel") * 500 * zoomSpeedModifier;
    }



    void OnDragging(DragInfo dragInfo)
    {
        if (dragInfo.isMouse && dragInfo.index == 1)
        { // Middle Btn
            OnMFDragging(dragInfo);
        }
        else
        { // Left Btn
            // Each drag replaces the speeds; with the 0.25 modifier a 10 px horizontal drag
            // becomes 2.5 degrees per frame before decay.
            orbitSpeedX = -dragInfo.delta.y * rotXSpeedModifier;
            orbitSpeedY = dragInfo.delta.x * rotYSpeedModifier;
        }
    }



    void OnPinch(PinchInfo pinfo)
    {
        this.zoomSpeed += pinfo.magnitude * zoomSpeedModifier;
    }

    void OnMFDragging(DragInfo dragInfo)
    {
        
        Quaternion quat = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0);
        Vector3 zDir = this.transform.InverseTransformDirection(quat * Vector3.forward * -dragInfo.delta.y);
        Vector3 xDir = this.transform.InverseTransformDirection(quat * Vector3.right * -dragInfo.delta.x);

    }

}
