/*
 * Drives an orthographic planet view from drag, pinch and scroll-wheel input. The gesture
 * callbacks only set speed values, and Update turns those speeds into a clamped planet rotation
 * about z, counter-rotating background layers, camera zoom and a vertical camera offset, then
 * decays the speeds. The allowed rotation range comes from a sector count converted by
 * setPlanetRotationMax. It is stored in Start and by resetPlanetSector, setPlanetAngleForTile and
 * the last branch of setPlanetInitAngle. GameStateManager.instance must exist before Start runs,
 * and the static instance refers to whichever component woke last.
 */
using UnityEngine;
using Holoville.HOTween;

public class RotateZoomPlanetAxis : MonoBehaviour
{
    public static RotateZoomPlanetAxis instance;
    
    public bool isMyPlanet;
    /// <summary>
    /// Current main-camera orthographic size, seeded from the camera in Start and moved by
    /// zoomSpeed each frame.
    /// </summary>
    private float dist;
    private float distBG;
    /// <summary>
    /// Grows with zooming, clamped 0 to 6.5, and in drag mode pulls both ends of the rotation range
    /// in by its value.
    /// </summary>
    private float zoomLimitAngle;
    private float vposition;
    private float orbitSpeedX;
    private float orbitSpeedY;
    /// <summary>
    /// Zoom velocity fed by pinch and the scroll wheel; positive values enlarge the orthographic
    /// size, and it decays every frame.
    /// </summary>
    private float zoomSpeed;
    private float rotateSpeedX;
    private float rotateSpeedY;
    private float rotXSpeedModifier = 0.03f;
    private float rotYSpeedModifier = 0.03f;
    private float zoomSpeedModifier = 35f;
    private float panSpeedModifier = 1f;

    public float zoomMin = 10f;
    public float zoomMax = 15.5f;
    public float vpositionModifier = 0.009f;
    public float vpositionMin = -0.8f;
    public float vpositionMax = 3.5f;
    public float vpositionBG = 2.3f;
    public float vpositionAdd = 3f;
    
    public Transform objectBG;
    public Transform middleBG;
    public Transform farBG;
    public Transform farShopBG;
    public Camera backgroundCamera;
    public Camera mainCamera;
    
    public bool snapDrag;
    
    private int resoultionWidth;
    private int horizontalEdge;
    
    private float dragPositionX;

    /// <summary>
    /// Rotation range in degrees; it stays 180 unless Start (own planet only) or one of the setters
    /// below replaces it.
    /// </summary>
    private float planetRotationMax = 180f;
    internal bool isStationary = true;

	void Awake()
	{
        instance = this;
    }

    void Start()
    {
        dist = mainCamera.orthographicSize;
        distBG = backgroundCamera.orthographicSize;
        vposition = gameObject.transform.localPosition.y;

        resoultionWidth = Screen.width;
        // Each snapDrag edge zone is a tenth of the width, e.g. 108 px on a 1080 px screen, so the
        // right zone starts past 972 px.
        horizontalEdge = (int)(resoultionWidth * 0.1f);

        if(isMyPlanet)
        {
            planetRotationMax = setPlanetRotationMax(GameStateManager.instance.getMyPlanetSector());
        }
    }

    void OnEnable()
    {
        // The same three handlers are removed in OnDisable, so a disabled object stops reacting to
        // gestures.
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

    #region Set Camera
    public void setPlanetInitAngle(int MySectorMax = 0,bool newLandmark = false)
    {
        // For New Tile-Landmark
        if(GameStateManager.instance.getNewLandmarkID() != string.Empty)
        {
            // Turns the planet to the far end of a range two sectors past MySectorMax, with the
            // layers at the full 0.2 and 0.07 factors that Update also uses for them.
            float planetAngle = setPlanetRotationMax(MySectorMax + 2);
            transform.rotation = Quaternion.Euler(0, 0, -planetAngle);
            middleBG.transform.rotation =  Quaternion.Euler(0, 0, planetAngle * 0.2f);
            farBG.transform.rotation = Quaternion.Euler(0, 0, planetAngle * 0.07f);
            // Clearing the pending ID means the next call no longer takes this branch; the key
            // below is cleared the same way.
            GameStateManager.instance.setNewLandmarkID(string.Empty);
        }
        // For New landmark
        else if(GameStateManager.instance.getNewLMKey() != 0)
        {
            float planetAngle = setPlanetRotationMax(MySectorMax + 2);
            transform.rotation = Quaternion.Euler(0, 0, -planetAngle);
            middleBG.transform.rotation =  Quaternion.Euler(0, 0, planetAngle * 0.2f);
            farBG.transform.rotation = Quaternion.Euler(0, 0, planetAngle * 0.07f);
            GameStateManager.instance.setNewLMKey(0);
        }
		else if(newLandmark)
		{
			float planetAngle = setPlanetRotationMax(MySectorMax + 2);
			transform.rotation = Quaternion.Euler(0, 0, -planetAngle);
			middleBG.transform.rotation =  Quaternion.Euler(0, 0, planetAngle * 0.2f);
			farBG.transform.rotation = Quaternion.Euler(0, 0, planetAngle * 0.07f);
		}
        else
        {
            if(isMyPlanet)
            {

                planetRotationMax = setPlanetRotationMax(GameStateManager.instance.getMyPlanetSector());
            }
            else
            {
                // A friend's planet takes its limit from the friend's sector count instead of the own
                // sector count.
                planetRotationMax = setPlanetRotationMax(GameStateManager.instance.getFriendMemberInfo((int)GameStateManager.MEMBER_INFO.MEMBER_SECTOR)); 
            }
                
            // Starts halfway through the range, and the layers use 0.1 and 0.035, half of 0.2 and
            // 0.07, to stay in step. E.g. sector 21 gives 31.5, so the planet sits at -15.75,
            // middleBG at 3.15 and farBG at about 1.10.
            transform.rotation = Quaternion.Euler(0, 0, -planetRotationMax / 2f);
            middleBG.transform.rotation =  Quaternion.Euler(0, 0, planetRotationMax * 0.1f);
            farBG.transform.rotation = Quaternion.Euler(0, 0, planetRotationMax * 0.035f);
        }		
    }
	
    /// <summary>
    /// Stores the range for the given position and turns the planet to its far end,
    /// -planetRotationMax, while the layers take the 0.1 and 0.035 factors.
    /// </summary>
    public void setPlanetAngleForTile(int position)
	{
		planetRotationMax = setPlanetRotationMax(position);
        transform.rotation = Quaternion.Euler(0, 0, -planetRotationMax);
        middleBG.transform.rotation =  Quaternion.Euler(0, 0, planetRotationMax * 0.1f);
		farBG.transform.rotation = Quaternion.Euler(0, 0, planetRotationMax * 0.035f);
	}
	
	/// <summary>
	/// Recomputes only the range from the own sector count and leaves every rotation as it is.
	/// </summary>
	public void resetPlanetSector()
	{		
        planetRotationMax = setPlanetRotationMax(GameStateManager.instance.getMyPlanetSector());
	}

    /// <summary>
    /// Maps a sector count to degrees with 210 sectors to a full turn, minus 4.5: 21 gives
    /// 21/210*360 - 4.5 = 31.5, and 210 gives 355.5. It only returns the value; callers decide
    /// whether to store it.
    /// </summary>
    public float setPlanetRotationMax(int mySector)
    {
        return ((float)mySector / 210f * 360f) - 4.5f;
    }

    #endregion

    void Update()
    {
        float xAngle = this.transform.rotation.eulerAngles.x;
        float yAngle = this.transform.rotation.eulerAngles.y;
        float zAngle = this.transform.eulerAngles.z;    
        float middleZ = middleBG.transform.eulerAngles.z;
        float farZ = farBG.transform.eulerAngles.z;
        float farShopX = farShopBG.transform.localPosition.x;

        // Euler angles come back in 0..360, and folding them to -180..180 lets the planet's
        // negative rotations be compared directly, e.g. 350 becomes -10.
        if (zAngle > 180f)
        {
            zAngle -= 360f;
        }

        // Grows at the same rate as dist. E.g. a range of 31.5 at the 6.5 maximum leaves -25 to
        // -6.5 in drag mode.
        this.zoomLimitAngle = this.zoomLimitAngle + (Time.deltaTime * this.zoomSpeed * 0.01f);
        this.zoomLimitAngle = Mathf.Clamp(this.zoomLimitAngle,0,6.5f);
        // In snapDrag mode the drag speed is ignored, and the planet creeps 0.7 degrees per frame
        // while the pointer stays in the left or right edge zone.
        if (this.snapDrag)
        {
            if (Input.mousePosition.x < horizontalEdge)
            {
                if(zAngle >= -180f && zAngle <= 0f)
                {
                    this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(zAngle + .7f,(-planetRotationMax - this.zoomLimitAngle),0 -this.zoomLimitAngle));
                }
                else
                {
                    this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(zAngle + .7f ,360f - planetRotationMax + this.zoomLimitAngle, 180.1f));
                }
            }
            else if (Input.mousePosition.x > resoultionWidth - horizontalEdge)
            {
                if(zAngle >= -180f && zAngle <= 0f)
                {
				    this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(zAngle - .7f ,(-planetRotationMax + this.zoomLimitAngle),0 - this.zoomLimitAngle));
                }
                else
                {
                    this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(zAngle - .7f  ,360f - planetRotationMax + this.zoomLimitAngle, 180.1f));
                }               
            }
        }
        else
        {
            bool isTriggerZoom = false;
            // Negative angles are clamped to the range directly. Positive ones are the wrap-around
            // side and are bounded in 0..360 terms, where 360 - planetRotationMax is the same
            // angle as -planetRotationMax.
            if(zAngle >= -180f && zAngle <= 0f)
            {
                this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp( zAngle + this.orbitSpeedY, (-planetRotationMax + this.zoomLimitAngle), 0 - this.zoomLimitAngle));
            }
            else
            {
                this.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(zAngle + this.orbitSpeedY, 360f - planetRotationMax + this.zoomLimitAngle, 180.1f));
            }            

            if(!isTriggerZoom)
            {
                // Parallax: middleBG and farBG turn opposite to the planet at 0.2 and 0.07 of its
                // speed, and farShopBG slides sideways at 0.1. Each is capped by the matching
                // share of the range, farShopBG at plus or minus range/20.
                middleBG.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(middleZ - (orbitSpeedY * 0.2f), 0,planetRotationMax * 0.2f));
                farBG.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(farZ - (orbitSpeedY * 0.07f), 0, planetRotationMax * 0.07f));
                farShopBG.transform.localPosition = new Vector3 (Mathf.Clamp(farShopX + (orbitSpeedY * 0.1f), -(planetRotationMax / 20f) ,planetRotationMax / 20f), 0, 0);
            }
        }

        // The zoom velocity moves three values at different rates: main camera size
        // (zoomMin..zoomMax), background camera size (9.7..12) and camera height
        // (vpositionMin..vpositionMax).
        this.dist = this.dist + (Time.deltaTime * this.zoomSpeed * 0.01f);
        this.dist = Mathf.Clamp(this.dist, this.zoomMin, this.zoomMax);
        this.mainCamera.orthographicSize = this.dist;
        this.distBG = this.distBG + (Time.deltaTime * this.zoomSpeed * 0.00268f);
        this.distBG = Mathf.Clamp(this.distBG, 9.7f, 12f);
        this.backgroundCamera.orthographicSize = this.distBG;
        this.vposition = this.vposition + (Time.deltaTime * this.zoomSpeed * this.vpositionModifier);
        this.vposition = Mathf.Clamp(this.vposition, this.vpositionMin, this.vpositionMax);
        this.mainCamera.transform.localPosition = new Vector3(0f, this.vposition, -10f);
        // The background object moves against the camera height; with the defaults a height of 0
        // places it at -(0+3)/2.3, about -1.30.
        this.objectBG.transform.localPosition = new Vector3(0f, -(this.vposition + this.vpositionAdd) / this.vpositionBG,0f);
        // Damping scales with frame time: at 60 fps orbitSpeedY keeps about 1 - 0.0167*5 = 0.917
        // of its value per frame, so a flick has almost died out after a second.
        this.orbitSpeedX *= 1- (Time.deltaTime * 12f);
        this.orbitSpeedY *=  1- (Time.deltaTime * 5f);
        this.zoomSpeed *= 1 - (Time.deltaTime*4);
        // Scroll input is added after the decay, so it takes full effect next frame. A wheel axis
        // of 0.1 adds 0.1*500*35 = 1750, which moves dist by about 0.29 in one 60 fps frame.
        this.zoomSpeed = this.zoomSpeed + (Input.GetAxis("Mouse ScrollWheel") * 500f * this.zoomSpeedModifier);
    }

    /// <summary>
    /// Replaces the orbit speeds with the latest drag delta instead of adding to them, so a drag
    /// sets a velocity that Update then decays. A non-zero delta marks the view as moving and, on
    /// the own planet, closes the landmark panel. A zero delta marks it stationary.
    /// </summary>
    void OnDragging(DragInfo dragInfo)
    {
        if (dragInfo.isMouse && dragInfo.index == 1)
        { // Middle Btn
            OnMFDragging(dragInfo);
        }
        else
        { // Left Btn
            this.orbitSpeedX = -dragInfo.delta.y * this.rotXSpeedModifier;
            this.orbitSpeedY = dragInfo.delta.x * this.rotYSpeedModifier;
        }
        
        if(Mathf.Abs(dragInfo.delta.x) + Mathf.Abs(dragInfo.delta.y) > 0f)
        {
            isStationary = false;
            
            if(isMyPlanet)
            {
                // Close Landmark Info
                PlanetGUIControl.instance.CloseLandmarkInfo();
            }
        }
        else
        {
            isStationary = true;
        }
    }

    void OnPinch(PinchInfo pinfo)
    {
        // Pinch feeds the same zoom velocity as the scroll wheel, scaled by 35 rather than 500*35.
        this.zoomSpeed = this.zoomSpeed + (pinfo.magnitude * this.zoomSpeedModifier);
    }

    void OnMFDragging(DragInfo dragInfo)
    {
        Quaternion quat = Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0);
        Vector3 zDir = this.transform.InverseTransformDirection(quat * Vector3.forward * -dragInfo.delta.y);
        Vector3 xDir = this.transform.InverseTransformDirection(quat * Vector3.right * -dragInfo.delta.x);
    }

}
