using UnityEngine;
using Holoville.HOTween;

using System.Collections;
using System.Collections.Generic;


public class UniflowGallery : MonoBehaviour
{
    public const string mc_oZoomMaterialPath = "mat_UniflowThumbnailAlwaysVisible";
    public const string mc_oThumbnailPrefabPath = "prefab_UniflowThumbnail";
    public const string mc_oBackgroundPrefabPath = "prefab_UniflowBackground";
    public const string mc_oGizmoIconPath = "icon_Uniflow.png";

    public enum EUniflowGalleryLayout
    {
        Horizontal,
        Vertical,
        DiagonalUpLeft,
        DiagonalUpRight,
        JukeboxLeft,
        JukeboxRight
    }

    public delegate bool OnThumbnailClickEvent(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailClicked);
    public delegate void OnSelectedThumbnailUpdate(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailPrevious, UniflowThumbnail a_rThumbnailSelected);
    public delegate void OnThumbnailZoomInEffectStart(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailZoomedIn);
    public delegate void OnThumbnailZoomInEffectEnd(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailZoomedIn);
    public delegate void OnThumbnailZoomOutEffectStart(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailZoomedOut);
    public delegate void OnThumbnailZoomOutEffectEnd(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailZoomedOut);
    public delegate bool OnRecenteringEvent(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailFrom, UniflowThumbnail a_rThumbnailTo);
    public delegate void OnRecenteringEffectStart(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailFrom, UniflowThumbnail a_rThumbnailTo);
    public delegate void OnRecenteringEffectEnd(UniflowGallery a_rGallery, UniflowThumbnail a_rThumbnailSelected);

    // Material assigned to the thumbnail mesh to reveal it behind the background
    public static Material ms_oZoomedThumbnailMaterial;

    public List<Texture2D> photoList;
    public List<GameObject> objectList;
    public List<GameObject> objectSubList;
    public List<GameObject> rollingMapList;

    public List<GameObject> rollMapScrollObject;
    public List<GameObject> rollMapScrollView;
    public List<GameObject> rollMapPrefabList;
    // common
    [HideInInspector] public Vector3 leftFlippingPosition;
    [HideInInspector] public Vector3 leftFlippingRotation;
    [HideInInspector] public float leftFlippingScale;
    [HideInInspector] public Vector3 centeredFlippingPosition;
    [HideInInspector] public Vector3 centeredFlippingRotation;
    [HideInInspector] public float centeredFlippingScale;
    [HideInInspector] public Vector3 rightFlippingPosition;
    [HideInInspector] public Vector3 rightFlippingRotation;
    [HideInInspector] public float rightFlippingScale;

    // Default start thumbnail index
    [HideInInspector, SerializeField]
    private int m_iSelectedThumbnailAtStart;
    [HideInInspector, SerializeField]
    private int m_iSelectedThumbnailIndex;
    [HideInInspector, SerializeField]
    private EUniflowGalleryLayout m_eGalleryLayout;
    
	public bool zoomThumbnailOnClick = true;

    public Color ambientColor = Color.grey;

    private OnSelectedThumbnailUpdate m_dOnSelectedThumbUpdateHandler;
    private OnThumbnailClickEvent m_dOnThumbClickEventHandler;
    private OnThumbnailZoomInEffectStart m_dOnThumbZoomInEffectStartHandler;
    private OnThumbnailZoomInEffectEnd m_dOnThumbZoomInEffectEndHandler;
    private OnThumbnailZoomOutEffectStart m_dOnThumbZoomOutEffectStartHandler;
    private OnThumbnailZoomOutEffectEnd m_dOnThumbZoomOutEffectEndHandler;
    private OnRecenteringEvent m_dOnRecenteringEventHandler;
    private OnRecenteringEffectStart m_dOnRecenteringEffectStartHandler;
    private OnRecenteringEffectEnd m_dOnRecenteringEffectEndHandler;

    [HideInInspector, SerializeField]
    private float m_fPlaneColliderHalfSize = 1.5f;
    [HideInInspector, SerializeField]
    private float m_fThumbnailRatio = 1;

    private float m_fScrollingThreshold = 7f; //in pixel
    private float m_fMinDistanceToSwipe = 175f; // in pixel
    private float m_fSwipeLowPassFilter = 10f; // in pixel

    [HideInInspector, SerializeField]
    private float m_fThumbnailSpacing = 0.35f;
    private float m_fRecenteringDuration = 0.25f;
    private float m_fFlippingDuration = 0.45f;
    private float m_fZoomingDuration = 0.4f;
    private bool m_bCanScroll = true; //e.g. in Zoom situation or SnapThumb

    // Scrolling values
    private List<UniflowThumbnail> m_rThumbnails;
    private int m_iThumbnailCount;
    private UIEffectTransformRelativeCoords m_rUIEffectRecentring;
    private Vector3 m_f3BasePosition;
    private float m_fScrollingOffset;
    private float m_fSwipeScrollingFactor = 0.2f;
    private bool m_bIsRecenteringPending = false;
    private bool m_bZoomMode;
    private bool m_bIsUserScrolling;
    private bool m_bIsUserSwipePending;
    private bool m_bUserScrolledEnough;
    private bool m_bUserInput;
    private int m_iIndexScrollingStartedOn;
    private float m_fSwipeMovement;
    private float m_fMaxScrollingThresholdToNextThumbnail;
    private Vector3 m_f3FirstInputPosition;
    private Vector3 m_f3PreviousInputPosition;

    // Shortcuts
    private Transform m_rCachedTransform;
    private float m_fCachedScaledRightMagnitude;

    // Saved values
    private float m_fSavedThumbnailSpacing;
    private Vector3 m_f3SavedLocalBasePosition;
    private Vector3 m_f3ZoomModeWorldPosition;
    private Quaternion m_oSavedLocalRotation;
    private Quaternion m_oZoomModeWorldRotation;

    private GameObject m_rGalleryBackground;
    private GameObject m_rThumbnailPrefab;
    private GameObject m_rGalleryBackgroundPrefab;
    public GameObject mapSelect;
    public GameObject mapModal;

    /**
     * @brief Preview image at start
     * @param [in] a_iStartThumbnailIndex: Index to be selected as thumbnail at start
     * @sa OnThumbnailClickEvent 
     */
    public int selectedThumbnailAtStart
    {
        get
        {
            return m_iSelectedThumbnailAtStart;
        }
        set
        {
            // The value is clamped to the last photo index. An empty list allows only 0.
            int iLastThumbnail = photoList.Count;
            if (iLastThumbnail > 0)
                --iLastThumbnail;
            m_iSelectedThumbnailAtStart = Mathf.Clamp(value, 0, iLastThumbnail);
        }
    }

    /**
     * Currently selected thumbnail
     * @sa OnSelectedThumbnailUpdate
     */
    public int selectedThumbnail
    {
        get
        {
            return m_iSelectedThumbnailIndex;
        }
        set
        {
            if (m_bCanScroll)
            {
                // A new selection only takes effect while scrolling is allowed. Otherwise it is
                // ignored.
                int iNewThumbnailIndex = Mathf.Clamp(value, 0, m_iThumbnailCount - 1);
                StartRecentering(iNewThumbnailIndex);
            }
        }
    }

    /**
     * @brief Width ratio of the thumbnails composing the gallery
     * @param [in] a_fThumbnailRatio: The new width ration to store
     * @sa thumbnailSpacing
     */
    public float thumbnailRatio
    {
        get
        {
            return m_fThumbnailRatio;
        }
        set
        {
            // Clamping to Epsilon keeps the ratio positive and never zero, because it scales the
            // thumbnail width.
            m_fThumbnailRatio = Mathf.Clamp(value, float.Epsilon, float.MaxValue);
        }
    }

    /**
     * @brief Space between two thumbnails, relative to the scale of the gallery transform (in its "y axis")
     * @param [in] a_fThumbnailSpacing: The new spacing to store
     * @sa thumbnailRatio
     */
    public float thumbnailSpacing
    {
        get
        {
            return m_fThumbnailSpacing;
        }
        set
        {
            m_fThumbnailSpacing = Mathf.Clamp(value, float.Epsilon, float.PositiveInfinity);
        }
    }

    /**
     * @brief Size of the plane used to detect user inputs
     * @param [in] a_fColliderSize: New size of the user input detection plane
     * @sa OnThumbnailClickEvent onThumbnailClickEventHandler
     * @sa OnRecenteringEvent onRecenteringEventHandler
     */
    public float planeColliderSize
    {
        get
        {
            return m_fPlaneColliderHalfSize * 2;
        }
        set
        {
            // The property reports the full size but stores half of it, which is the distance
            // tested against the gallery axis.
            m_fPlaneColliderHalfSize = Mathf.Clamp(0.5f * value, float.Epsilon, float.PositiveInfinity);
        }
    }

    /**
     * @brief Layout of the gallery
     * @param [in] a_iGalleryLayout:
     * @sa leftFlippingPosition 
     * @sa rightFlippingPosition
     * @sa leftFlippingRotation 
     * @sa rightFlippingRotation
     */
    public EUniflowGalleryLayout galleryLayout
    {
        get
        {
            return m_eGalleryLayout;
        }
        set
        {
            // Initialise scale and rotation so only position matters
            leftFlippingPosition = Vector3.zero;
            centeredFlippingPosition = Vector3.zero;
            rightFlippingPosition = Vector3.zero;
            leftFlippingRotation = Vector3.zero;
            centeredFlippingRotation = Vector3.zero;
            rightFlippingRotation = Vector3.zero;
            leftFlippingScale = 0;
            centeredFlippingScale = 0;
            rightFlippingScale = 0;

            switch (value)
            {
                case EUniflowGalleryLayout.Horizontal:
                    {
                        leftFlippingPosition.x = -0.75f;
                        leftFlippingRotation.y = -80;
                        centeredFlippingPosition.z = -0.5f;
                        rightFlippingPosition.x = 0.75f;
                        rightFlippingRotation.y = 80;
                        break;
                    }

                case EUniflowGalleryLayout.Vertical:
                    {
                        leftFlippingPosition.x = -0.75f;
                        leftFlippingRotation.y = -80;
                        leftFlippingRotation.z = -90;
                        centeredFlippingPosition.z = -0.5f;
                        centeredFlippingRotation.z = -90;
                        rightFlippingPosition.x = 0.75f;
                        rightFlippingRotation.y = 80;
                        rightFlippingRotation.z = -90;
                        break;
                    }
                case EUniflowGalleryLayout.DiagonalUpLeft:
                    {
                        leftFlippingPosition.x = -0.75f;
                        leftFlippingRotation.y = -80;
                        centeredFlippingPosition.z = -0.5f;
                        centeredFlippingRotation.z = -45;
                        rightFlippingPosition.x = 0.75f;
                        rightFlippingRotation.y = 80;
                        break;
                    }
                case EUniflowGalleryLayout.DiagonalUpRight:
                    {
                        leftFlippingPosition.x = -0.75f;
                        leftFlippingRotation.y = -80;
                        centeredFlippingPosition.z = -0.5f;
                        centeredFlippingRotation.z = 45;
                        rightFlippingPosition.x = 0.75f;
                        rightFlippingRotation.y = 80;
                        break;
                    }
                case EUniflowGalleryLayout.JukeboxLeft:
                    {
                        leftFlippingPosition.x = -0.75f;
                        leftFlippingRotation.y = -90;
                        leftFlippingRotation.z = -270;
                        centeredFlippingPosition.z = 1.5f;
                        centeredFlippingRotation.y = -90;
                        rightFlippingPosition.x = 0.75f;
                        rightFlippingRotation.y = -90;
                        rightFlippingRotation.z = -270;
                        break;
                    }
                case EUniflowGalleryLayout.JukeboxRight:
                    {
                        leftFlippingPosition.x = -0.75f;
                        leftFlippingRotation.y = -90;
                        leftFlippingRotation.z = -270;
                        centeredFlippingPosition.z = -1.5f;
                        centeredFlippingRotation.y = -90;
                        rightFlippingPosition.x = 0.75f;
                        rightFlippingRotation.y = -90;
                        rightFlippingRotation.z = -270;
                        break;
                    }
            }
            m_eGalleryLayout = value;
        }
    }

    /**
     * @brief Called when the selected thumbnail is updated
     */
	public OnSelectedThumbnailUpdate onSelectedThumbnailUpdateHandler
    {
        get
        {
            return m_dOnSelectedThumbUpdateHandler;
        }
        set
        {
            m_dOnSelectedThumbUpdateHandler = value;
        }
    }

    /**
     * @brief Callback function once a thumbnail is clicked
     */
    public OnThumbnailClickEvent onThumbnailClickEventHandler
    {
        get
        {
            return m_dOnThumbClickEventHandler;
        }
        set
        {
            m_dOnThumbClickEventHandler = value;
        }
    }

    /**
     * @brief Callback function called when the zoom in animation of a thumbnail starts
     */
    public OnThumbnailZoomInEffectStart onThumbnailZoomInEffectStartHandler
    {
        get
        {
            return m_dOnThumbZoomInEffectStartHandler;
        }
        set
        {
            m_dOnThumbZoomInEffectStartHandler = value;
        }
    }

    /**
     * @brief Callback function called when the zoom in animation of a thumbnail ends
     */
    public OnThumbnailZoomInEffectEnd onThumbnailZoomInEffectEndHandler
    {
        get
        {
            return m_dOnThumbZoomInEffectEndHandler;
        }
        set
        {
            m_dOnThumbZoomInEffectEndHandler = value;
        }
    }

    /**
     * @brief Callback function called when the zoom out animation of a thumbnail starts
     */
    public OnThumbnailZoomOutEffectStart onThumbnailZoomOutEffectStartHandler
    {
        get
        {
            return m_dOnThumbZoomOutEffectStartHandler;
        }
        set
        {
            m_dOnThumbZoomOutEffectStartHandler = value;
        }
    }

    /**
     * @brief Callback function called when the zoom out animation of a thumbnail ends
     */
    public OnThumbnailZoomOutEffectEnd onThumbnailZoomOutEffectEndHandler
    {
        get
        {
            return m_dOnThumbZoomOutEffectEndHandler;
        }
        set
        {
            m_dOnThumbZoomOutEffectEndHandler = value;
        }
    }

    /**
     * @brief Callback function called when the gallery is trying to scroll
     */
    public OnRecenteringEvent onRecenteringEventHandler
    {
        get
        {
            return m_dOnRecenteringEventHandler;
        }
        set
        {
            m_dOnRecenteringEventHandler = value;
        }
    }

    /**
     * @brief Callback function called when the gallery is recentering itself
     */
    public OnRecenteringEffectStart onRecenteringEffectStartHandler
    {
        get
        {
            return m_dOnRecenteringEffectStartHandler;
        }
        set
        {
            m_dOnRecenteringEffectStartHandler = value;
        }
    }

    /**
     * @brief Callback function called when the gallery ends recentering itself
     */
    public OnRecenteringEffectEnd onRecenteringEffectEndHandler
    {
        get
        {
            return m_dOnRecenteringEffectEndHandler;
        }
        set
        {
            m_dOnRecenteringEffectEndHandler = value;
        }
    }

    /**
     * @brief Tells whether the current thumbnails is zoomed or not
     */
    public bool isZoomed
    {
        get
        {
            return m_bZoomMode;
        }
    }

    /**
     * @brief Indicates whether the user is scrolling or not
     */
    public bool isScrolling
    {
        get
        {
            return m_bIsUserScrolling;
        }
    }

    /**
     * @brief Duration of the thumbnail flipping effect
     */
    public float flippingDuration
    {
        get
        {
            return m_fFlippingDuration;
        }
    }
    
    /**
     * @brief Duration of the zooming in and out animation on the thumbnails
     * @sa OnThumbnailClickEvent onThumbnailClickEventHandler
     */
    public float zoomingDuration
    {
        get
        {
            return m_fZoomingDuration;
        }
    }

    // properties without setters
    private Vector3 localRight
    {
        get
        {
            // The right axis is converted into parent space and normalized, because localPosition
            // is expressed in parent space. Without a parent, the world right axis is already the
            // right space.
            if (m_rCachedTransform.parent != null)
            {
                Vector3 f3Right = m_rCachedTransform.parent.InverseTransformDirection(m_rCachedTransform.right).normalized;
                return f3Right;
            }
            return m_rCachedTransform.right;
        }
    }
    
    /**
     * @brief Unity Awake method; used to make initializations 
     */
    public void Awake()
    {
        // load materials
        if (ms_oZoomedThumbnailMaterial == null)
        {
            ms_oZoomedThumbnailMaterial = Resources.Load(mc_oZoomMaterialPath, typeof(Material)) as Material;
        }

        // Second: init variables
        m_rCachedTransform = transform;
        m_f3BasePosition = m_rCachedTransform.localPosition;
        // This is the length of the local scale's x component, so it equals the absolute x scale.
        // Every conversion between an index and an offset multiplies by it, which keeps the
        // spacing relative to the gallery's scale.
        m_fCachedScaledRightMagnitude = Vector3.Scale(m_rCachedTransform.localScale, Vector3.right).magnitude;

        // Third: add internally used components
        m_rUIEffectRecentring = gameObject.AddComponent<UIEffectTransformRelativeCoords>();
        m_rUIEffectRecentring.Init();
        m_rUIEffectRecentring.effectEndedDelegate += EndOfRecenteringEffect;

        // Fourth: load thumbnail prefab and add each thumbnail to gallery
        m_rThumbnailPrefab = Resources.Load(mc_oThumbnailPrefabPath, typeof(GameObject)) as GameObject;
        m_iThumbnailCount = photoList.Count;
        m_rThumbnails = new List<UniflowThumbnail>();
        for (int iIndex = 0; iIndex < m_iThumbnailCount; ++iIndex)
        {
            // Attached objects are used only when their count matches the number of photos.
            // objectSubList must then also be at least that long, because it is written at each
            // index.
            if(objectList.Count == m_iThumbnailCount)
                AddThumbnailToGallery(m_rThumbnailPrefab, iIndex, objectList[iIndex]);
            else
                AddThumbnailToGallery(m_rThumbnailPrefab, iIndex);
        }

        // Fifth: load the background prefab and add it to the scene
        m_rGalleryBackgroundPrefab = Resources.Load(mc_oBackgroundPrefabPath, typeof(GameObject)) as GameObject;
        m_rGalleryBackground = Instantiate(m_rGalleryBackgroundPrefab, Vector3.zero, m_rGalleryBackgroundPrefab.transform.localRotation) as GameObject; //as Background prefabs

        UniflowZoomBackground rBackground = m_rGalleryBackground.GetComponent<UniflowZoomBackground>();
        rBackground.Init(this);
        m_rGalleryBackground.active = false; //deactivate

        // Sixth: initialize variables needed for scrolling
        m_fMaxScrollingThresholdToNextThumbnail = m_rThumbnailPrefab.GetComponent<Renderer>().bounds.size.x;
    }

    public virtual void Start()
    {
        m_f3PreviousInputPosition = Input.mousePosition;

        // A nonzero puzzle status opens on the map before the current map level. Otherwise the
        // last opened map is used, which is stored one-based, or the current map level when no map
        // is stored. None of these values are clamped, so they must be valid indices.
        if (GameStateManager.instance.getMyPuzzleStatus() != 0) {
            m_iSelectedThumbnailAtStart = GameStateManager.instance.getMyMapLevel(0) - 1; 
        } else if (GameStateManager.instance.getNowRollingMapID() == 0) {
            m_iSelectedThumbnailAtStart = GameStateManager.instance.getMyMapLevel(0);
        } else { //Default
            m_iSelectedThumbnailAtStart = GameStateManager.instance.getNowRollingMapID() - 1;
        }

        m_iSelectedThumbnailIndex = m_iSelectedThumbnailAtStart;

        m_fScrollingOffset = ThumbnailIndex2ScrollingOffset(m_iSelectedThumbnailIndex);
        // Thumbnails are snapped into position instantly: the ones before the selection flip left,
        // the ones after flip right, and the selected one is centred. With index 0 the first range
        // is empty and the loop does nothing.
        UpdateUnselectedThumbnails(0, m_iSelectedThumbnailIndex - 1, UniflowThumbnail.EThumbnailFlippingAnimation.Left, true);
        UpdateUnselectedThumbnails(m_iSelectedThumbnailIndex + 1, m_iThumbnailCount - 1, UniflowThumbnail.EThumbnailFlippingAnimation.Right, true);
        UpdateSelectedThumb(m_iSelectedThumbnailIndex, true);
        m_rCachedTransform.localPosition = CurrentGalleryLocalPosition();
    }

    /// <summary>
    /// Call this to customize the index to show 
    /// </summary>
    /// <param name="thumbIndex">Index.</param>
    public void moveThumbSelected(int thumbIndex = 0) {
        m_f3PreviousInputPosition = Input.mousePosition;

        // The index is not clamped, so an out-of-range index throws when the thumbnails are
        // indexed.
        m_iSelectedThumbnailIndex = thumbIndex; 

        m_fScrollingOffset = ThumbnailIndex2ScrollingOffset(m_iSelectedThumbnailIndex);
        UpdateUnselectedThumbnails(0, m_iSelectedThumbnailIndex - 1, UniflowThumbnail.EThumbnailFlippingAnimation.Left, true);
        UpdateUnselectedThumbnails(m_iSelectedThumbnailIndex + 1, m_iThumbnailCount - 1, UniflowThumbnail.EThumbnailFlippingAnimation.Right, true);
        UpdateSelectedThumb(m_iSelectedThumbnailIndex, true);
        m_rCachedTransform.localPosition = CurrentGalleryLocalPosition();


    }

    /**
     * @brief Unity LateUpdate method; used to apply user inputs and animations 
     */
    private void LateUpdate()
    {
        Vector3 f3RawInputMovement = Vector3.zero;
        Vector3 f3RawInputPosition = Vector3.zero;
        switch (Application.platform)
        {
            //consoles
            case RuntimePlatform.PS3:
            case RuntimePlatform.XBOX360:
                Debug.LogWarning("/!\\ !!! Uniflow Gallery: consoles are not supported !!! /!\\");
                break;

            // mobile
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                if (Input.touchCount > 0)
                {
                    Touch oTouch = Input.touches[0];
                    if (!m_bUserInput)
                    {
                        // The previous position is reset on touch-down, so the first frame reports
                        // no movement instead of a jump from the last touch.
                        m_f3PreviousInputPosition.x = oTouch.position.x;
                        m_f3PreviousInputPosition.y = oTouch.position.y;
                        m_f3PreviousInputPosition.z = 0;
                        m_f3FirstInputPosition = m_f3PreviousInputPosition;
                    }
                    m_bUserInput = true;
                    f3RawInputPosition.x = oTouch.position.x;
                    f3RawInputPosition.y = oTouch.position.y;
                    f3RawInputMovement = f3RawInputPosition - m_f3PreviousInputPosition;
                    m_f3PreviousInputPosition = f3RawInputPosition;
                }
                else
                {
                    m_bUserInput = false;
                }
                break;

            // desktop
            default:
                if (Input.GetMouseButton(0))
                {
                    if (!m_bUserInput)
                    {
                        m_f3FirstInputPosition = Input.mousePosition;
                    }
                    m_bUserInput = true;
                    f3RawInputPosition = Input.mousePosition;
                    f3RawInputMovement = f3RawInputPosition - m_f3PreviousInputPosition;
                }
                else
                {
                    m_bUserInput = false;
                }
                // On desktop the previous position is updated every frame, even when no button is
                // held. This gives a first-frame movement of zero when the button goes down.
                m_f3PreviousInputPosition = Input.mousePosition;
                break;
        }
        
        float fScrollingMovement = ManageInputScrolling(f3RawInputPosition, f3RawInputMovement, m_bUserInput);
        ScrollGallery(fScrollingMovement);
        UpdateGallery();
    }
    
    /**
     * @brief Adds a thumbnail as "child" of the gallery
     * @param [in] a_rThumbnailPrefab: prefab of the thumbnail to add
     * @param [in] a_iIndex: index of the thumbnail in the gallery
     * @param [in] objectAttached: object to instantiate as a child of the thumbnail, or null
     */
    public GameObject AddThumbnailToGallery(GameObject a_rThumbnailPrefab, int a_iIndex, GameObject objectAttached = null)
    {
        // Instantiate and define hierarchy
        GameObject rGO = Instantiate(a_rThumbnailPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        // Connect UniflowThumbnail
        UniflowThumbnail rUni = rGO.GetComponent<UniflowThumbnail>();
        if (rUni == null)
        {
            rUni = rGO.AddComponent<UniflowThumbnail>();
        }

        // Set parent
        rGO.transform.parent = m_rCachedTransform;

        // Set scale
        Vector3 f3ThumbnailScale = new Vector3(m_fThumbnailRatio, 1, 1);
        rGO.transform.localScale = Vector3.Scale(f3ThumbnailScale, a_rThumbnailPrefab.transform.localScale);

        // Set position
        rGO.transform.localPosition = ThumbnailLocalPositionFromIndex(a_iIndex);

        // Set rotation
        rGO.transform.localRotation = a_rThumbnailPrefab.transform.rotation;
        
        // Instantiate a material for the "zoom in" effect
        Material zoomMat = Instantiate(ms_oZoomedThumbnailMaterial) as Material;
        zoomMat.mainTexture = photoList[a_iIndex];
        
        // Assign texture and material
        rGO.GetComponent<Renderer>().material.mainTexture = photoList[a_iIndex];
        rUni.Init(this, a_iIndex, zoomMat);
        m_rThumbnails.Add(rUni);
        
        // Disable if needed
        if (!this.enabled || !gameObject.active)
        {
            rGO.SetActiveRecursively(false);
        }

        //object Attached
        if (objectAttached != null)
        {
            GameObject rGO2 = Instantiate(objectAttached, Vector3.zero, Quaternion.identity) as GameObject;
            rGO2.transform.parent = rGO.transform;
            rGO2.transform.localPosition = Vector3.zero;

            objectSubList[a_iIndex] = rGO2;
        }
        return rGO;
    }

    /**
     * @brief Updates unselected thumbnails between two indexes with the required flipping animation
     * @param [in] a_iStartIndex: beginning of the range
     * @param [in] a_iEndIndex: end of the range
     * @param [in] a_eThumbnailAnimation: flipping animation to apply on the specified range
     * @param [in] a_bForceEndOfAnimation: true to instantly go to the end of the animation, false to animate the change
     */
    private void UpdateUnselectedThumbnails(int a_iStartIndex, int a_iEndIndex, UniflowThumbnail.EThumbnailFlippingAnimation a_eThumbnailAnimation, bool a_bForceEndOfAnimation)
    {
        for (int iIndex = a_iStartIndex; iIndex <= a_iEndIndex; ++iIndex)
        {
            UniflowThumbnail rThumbnail = m_rThumbnails[iIndex];
            rThumbnail.Flip(a_eThumbnailAnimation, a_bForceEndOfAnimation);
            rThumbnail.selected = false;
        }
    }

    /**
     * @brief Update the selected thumbnail at the specified index
     * @param [in] a_iThumbIndex: index of the thumbnail that has to get updated
     * @param [in] a_bForceEndOfAnimation: true to instantly go to the end of the animation, false to animate the change
     */
    private void UpdateSelectedThumb(int a_iThumbIndex, bool a_bForceEndOfAnimation)
    {
        UniflowThumbnail rSelectedThumbnail = m_rThumbnails[a_iThumbIndex];
        rSelectedThumbnail.Flip(UniflowThumbnail.EThumbnailFlippingAnimation.Centered, a_bForceEndOfAnimation);
        rSelectedThumbnail.selected = true;
    }

    /**
     * @brief Manages user inputs
     * @param [in] a_f3RawInputPosition: raw (e.g. touch of mouse) input position
     * @param [in] a_f3RawInputMovement: raw (last movement e.g. touch of mouse) input movement 
     * @param [in] a_bUserInput: whether the user touches the interface or not
     * @return the scrolling movement of the gallery
     */
    private float ManageInputScrolling(Vector3 a_f3RawInputPosition, Vector3 a_f3RawInputMovement, bool a_bUserInput)
    {
        float fScrollingMovement = 0;
        m_bIsUserScrolling = false;
        if (a_bUserInput)
        {
            Camera rCamera = Camera.main;
            Vector3 f3LastInputPosition = a_f3RawInputPosition - a_f3RawInputMovement;

            // Get position relative to gallery
            Ray oRay = rCamera.ScreenPointToRay(f3LastInputPosition);
            Ray oRay2 = rCamera.ScreenPointToRay(a_f3RawInputPosition);

            // Get plane facing the camera and containing the gallery, compute hit on it
            Vector3 f3ToCamera = m_rCachedTransform.position - rCamera.transform.position;
            // The two cross products build a plane that contains the gallery's right axis and is
            // turned as far toward the camera as possible. Both input rays hit it close to square
            // on.
            Vector3 f3TmpNormal1 = Vector3.Cross(m_rCachedTransform.right, f3ToCamera);
            Vector3 f3TmpNormal2 = Vector3.Cross(m_rCachedTransform.right, f3TmpNormal1);
            Plane oPlane = new Plane(f3TmpNormal2.normalized, m_rCachedTransform.position);
            float fRayEnter;
            float fRayEnterInput;
            if (oPlane.Raycast(oRay, out fRayEnter) && oPlane.Raycast(oRay2, out fRayEnterInput))
            {                
                // The drag counts as a scroll only after the pointer has moved 7 pixels from where
                // it was first pressed. The start index is recorded on each frame until then, so
                // it holds the index at the moment the drag became a scroll.
                if(!m_bUserScrolledEnough)
                {
                    m_bUserScrolledEnough = Vector3.Distance(m_f3FirstInputPosition, a_f3RawInputPosition) >= m_fScrollingThreshold;
                    m_iIndexScrollingStartedOn = m_iSelectedThumbnailIndex;
                }
                Vector3 f3PreviousHit = oRay.origin + oRay.direction * fRayEnter;

                // Compute user ray hit and local position
                Vector3 f3RayHit = oRay2.origin + oRay2.direction * fRayEnterInput;

                Vector3 f3Diff = f3RayHit - m_rCachedTransform.position;
                Vector3 f3ProjectedDiff = m_rCachedTransform.position + Vector3.Project(f3Diff, m_rCachedTransform.right);
                float fDistance = Vector3.Distance(f3ProjectedDiff, f3RayHit);

                // Input is accepted only within the half-size of the collider on either side of
                // the gallery's axis, measured on that plane. A drag outside this band does not
                // scroll.
                if (fDistance <= m_fPlaneColliderHalfSize)
                {
                    // Compute scrolling offset
                    Vector3 f3ScrollingMovement = f3RayHit - f3PreviousHit;
                    fScrollingMovement = Vector3.Dot(f3ScrollingMovement, m_rCachedTransform.right);
                    m_bIsUserScrolling = m_bUserScrolledEnough;

                    // check our custom touch based on x only
                    float fMouseSpeed = a_f3RawInputMovement.magnitude / Time.deltaTime;

                    if (fMouseSpeed >= m_fMinDistanceToSwipe)
                    {
                        m_bIsUserSwipePending = true;
                        // The swipe velocity is measured along the gallery's right axis in world
                        // units per second. It carries a sign.
                        m_fSwipeMovement = fScrollingMovement / Time.deltaTime;
                    }
                    else if (fMouseSpeed >= m_fSwipeLowPassFilter)
                    {
                        m_bIsUserSwipePending = false;
                    }


                }
            }
        } else
        {
            // Releasing the input resets the scroll threshold, so the next press starts as a tap
            // until it moves far enough.
            m_bUserScrolledEnough = false;
        }
        return fScrollingMovement;
    }
       
    /**
     * @brief Scrolls the gallery
     * @param [in] a_fScrollingMovement: amount of scrolling
     */
    public void ScrollGallery(float a_fScrollingMovement)
    {
        if(m_bCanScroll) //if Gallery can scroll
        {
            if (m_bIsUserScrolling)
            {
                if (m_rUIEffectRecentring.isPlaying)
                {
                    StopRecentering();
                }

                // Accumulate scrolling offset
                m_fScrollingOffset += a_fScrollingMovement;
                if (m_bZoomMode)
                {
                    // In zoom mode the offset is held between the last thumbnail's offset and 0,
                    // so the view cannot drift past either end.
                    m_fScrollingOffset = Mathf.Clamp(m_fScrollingOffset, ThumbnailIndex2ScrollingOffset(m_iThumbnailCount - 1), 0);
                }

                // Update gallery position
                Vector3 f3LocalPosition = CurrentGalleryLocalPosition();
                Vector3 f3Offset = (f3LocalPosition - m_f3BasePosition);
                m_rCachedTransform.localPosition = f3LocalPosition;

                // Update effect final position
                m_rUIEffectRecentring.finalPositionOffset = f3Offset;
                // Setting this flag makes the frame after release snap back to a thumbnail.
                m_bIsRecenteringPending = true;
            }
            else
            {
                if (m_bIsRecenteringPending || m_bIsUserSwipePending)
                {
                    int iNewThumbnailIndex = m_iSelectedThumbnailIndex;
                    if (m_bIsUserSwipePending)
                    {
                        if (m_bZoomMode)
                        {
                            float fRecentringDuration = m_fRecenteringDuration;
                            float fCurrentLocalXPosition = CurrentScrolling();
                            float fNextThumbnailXPosition = ThumbnailIndex2ScrollingOffset(iNewThumbnailIndex);

                            float fIndexOffset = fNextThumbnailXPosition - fCurrentLocalXPosition;
                            int iIndexOffset = (int)Mathf.Sign(fIndexOffset);
                            int iMovementDirection = (int)Mathf.Sign(m_fSwipeMovement);

                            // In zoom mode, the gallery moves one index against the sign of the
                            // swipe, because offsets decrease as the index increases. It does this
                            // only when the gallery sits exactly on the thumbnail or is moving
                            // away from it.
                            if (fIndexOffset == 0 || iIndexOffset != iMovementDirection)
                            {
                                iNewThumbnailIndex -= iMovementDirection;

                                iNewThumbnailIndex = Mathf.Clamp(iNewThumbnailIndex, 0, m_iThumbnailCount - 1);

                                float fNewIndexOffset = ThumbnailIndex2ScrollingOffset(iNewThumbnailIndex) - fCurrentLocalXPosition;
                                if (fNewIndexOffset != 0)
                                {
                                    // The duration is shortened so that the easing covers the
                                    // remaining distance no slower than the swipe speed. It is
                                    // never longer than the default recenter duration.
                                    float fNeededDuration = Mathf.Abs(fNewIndexOffset / m_fSwipeMovement);
                                    fRecentringDuration = Mathf.Min(fNeededDuration, fRecentringDuration);
                                }
                            }

                            StartRecentering(iNewThumbnailIndex, fRecentringDuration, gkInterpolate.EaseType.EaseOutSine);
                        }
                        else
                        {
                            // Outside zoom mode, the gallery projects where the swipe would carry
                            // it, as velocity × recenter duration × 0.2, and snaps to the nearest
                            // thumbnail at that point.
                            float fScrollMovement = m_fSwipeMovement * m_fRecenteringDuration * m_fSwipeScrollingFactor;

                            float fCurrentOffset = CurrentScrolling() + fScrollMovement;
                            iNewThumbnailIndex = ScrollingOffset2ThumbnailIndex(fCurrentOffset);

                            StartRecentering(iNewThumbnailIndex);
                        }

                        m_bIsUserSwipePending = false;
                        m_fSwipeMovement = 0;
                    }
                    else
                    {
                        // 0.5 to setup the threshold to half the size of a thumbnail
                        float fOffset = m_fCachedScaledRightMagnitude * m_fThumbnailSpacing;
                        float fCurrentLocalXPosition = CurrentScrolling();
                        float fIndexOffset = ThumbnailIndex2ScrollingOffset(m_iSelectedThumbnailIndex) - fCurrentLocalXPosition;
                        int iIndexOffset = (int)Mathf.Sign(fIndexOffset);
                        
                        int iMovedIndices = m_iSelectedThumbnailIndex - m_iIndexScrollingStartedOn;
                        int iMovementIndexOffset = (int)Mathf.Sign(iMovedIndices);

                        if (fOffset > m_fMaxScrollingThresholdToNextThumbnail)
                        {
                            fOffset = m_fMaxScrollingThresholdToNextThumbnail;
                        }
                        fOffset *= 0.5f;
                        // The gallery moves to a neighbour only when the drag left the centre by
                        // at least the threshold. A smaller drag recenters on the current index.
                        if (fIndexOffset != 0 && Mathf.Abs(fIndexOffset) >= fOffset)
                        {
                            // The selection steps only if no index change happened during this
                            // drag, or if the remaining offset points in the same direction as the
                            // change. This stops a drag that already crossed into a new thumbnail
                            // from jumping one more.
                            if(iMovedIndices == 0 || iIndexOffset == iMovementIndexOffset)
                            {
                                iNewThumbnailIndex += iIndexOffset;
                                iNewThumbnailIndex = Mathf.Clamp(iNewThumbnailIndex, 0, m_iThumbnailCount - 1);
                            }
                        }
                        StartRecentering(iNewThumbnailIndex);
                    }
                }
            }
        }
    }

    /**
     * @brief Updates the gallery : animates thumbnails when needed
     */
    private void UpdateGallery()
    {
        int iLastIndex = m_iSelectedThumbnailIndex;
        float fCurrentLocalXPosition = CurrentScrolling();
        // The selection is derived from the actual position on every frame. This is what fires the
        // flips and the selection callback while the gallery scrolls.
        m_iSelectedThumbnailIndex = ScrollingOffset2ThumbnailIndex(fCurrentLocalXPosition);

        if (m_iSelectedThumbnailIndex != iLastIndex)
        {
            UpdateSelectedThumb(m_iSelectedThumbnailIndex, false);
            // Only the thumbnails passed since the last frame are flipped, so a fast scroll across
            // several indices updates all of them.
            if (iLastIndex < m_iSelectedThumbnailIndex)
            {
                UpdateUnselectedThumbnails(iLastIndex, m_iSelectedThumbnailIndex - 1, UniflowThumbnail.EThumbnailFlippingAnimation.Left, false);
            }
            else
            {
                UpdateUnselectedThumbnails(m_iSelectedThumbnailIndex + 1, iLastIndex, UniflowThumbnail.EThumbnailFlippingAnimation.Right, false);
            }
            if (m_dOnSelectedThumbUpdateHandler != null)
                m_dOnSelectedThumbUpdateHandler(this, m_rThumbnails[iLastIndex], m_rThumbnails[m_iSelectedThumbnailIndex]);
        }
    }

    private IEnumerator MapGUIChange(int thumbIndex = 0)
    {
        if (mapSelect != null) {
            if (GameStateManager.instance.getMyPuzzleLevel() == 1 && GameStateManager.instance.getTutorialStep() == 3 && GameObject.Find("Episode_Map")) {
                    GameObject.Find("Episode_Map").GetComponent<EpisodeController>().UI_Finger.SetActive (false);
            }

            SoundManager.instance.playMapSound(0);

            // Open the thumbnails
            GameStateManager.instance.setOpenedRollingMapID(thumbIndex);
            mapModal.SetActive(true);
            // The gallery is disabled while the map is open. showupMapGUI turns it back on.
            gameObject.GetComponent<UniflowGallery>().enabled = false;

            GameObject rollMapPrefab = (GameObject)GameObject.Instantiate(rollMapPrefabList[thumbIndex], new Vector3(0, -50, 0), Quaternion.identity);
            rollMapPrefab.SetActive(false);
            // This short wait lets the preview be spawned inactive before it is shown and animated
            // up.
            yield return new WaitForSeconds(0.07f);

            rollMapPrefab.SetActive(true);
            iTween.MoveBy(rollMapPrefab, iTween.Hash("time", 0.45f, "y", 1.5f, "easetype", iTween.EaseType.easeOutCubic));

            // The map starts with zero scale and above its target position, then drops and grows
            // with elastic easing.
            rollingMapList[thumbIndex].transform.localScale = new Vector3(0, 0.5f, 0);
            rollingMapList[thumbIndex].transform.localPosition = new Vector3(-15, 400, 0);
            rollingMapList[thumbIndex].SetActive(true);
            RollingMapManager.instance.ObjSize = 1.0f; 
            RollingMapManager.instance.scrollingObject = rollMapScrollObject[thumbIndex];
            RollingMapManager.instance.scrollingView = rollMapScrollView[thumbIndex];
            RollingMapManager.instance.setScrollPosition(thumbIndex, 0, false);

            yield return new WaitForSeconds(0.5f);

            Destroy(rollMapPrefab);

            HOTween.Kill(rollingMapList[thumbIndex].transform);
            HOTween.To(rollingMapList[thumbIndex].transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-15, -9, 0), false).Ease(EaseType.EaseInCubic));

            yield return new WaitForSeconds(0.023f);

            HOTween.To(rollingMapList[thumbIndex].transform, 1.35f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1), false).Ease(EaseType.EaseOutElastic));

            SoundManager.instance.playMapSound(1);
            SoundManager.instance.playMapSound(9);

            yield return new WaitForSeconds(0.45f);

            mapSelect.SetActive(false);
            MapGUIControl.instance.Container_Guage.SetActive(false);

            // During tutorial step 3 of puzzle level 1, map scrolling is frozen and the finger
            // hint moves on.
            if (GameStateManager.instance.getMyPuzzleLevel() == 1 && GameStateManager.instance.getTutorialStep() == 3 && GameObject.Find("Episode_Map")) {
                yield return new WaitForSeconds(0.5f);
                RollingMapManager.instance.scrollingView.GetComponent<UIScrollView>().enabled = false;
                GameObject.Find("Episode_Map").GetComponent<EpisodeController>().moveFingerPassport();
            }
        } 
    }

    public void CloseThumbnailZoom()
    {
        bool bShouldZoom = false;
        // thumbnail zooming conditions 
        if (!m_bIsUserScrolling && !m_rUIEffectRecentring.isPlaying && !m_bUserScrolledEnough)
        {
            bShouldZoom = ShouldZoom();
        }
        if (bShouldZoom)
        {
            if (m_rUIEffectRecentring.isPlaying)
            {
                StopRecentering();
            }

            m_bIsUserSwipePending = false;
            m_bZoomMode = false;
            m_bCanScroll = true;

            if (mapSelect != null) {
                // The open map is shrunk to nothing, and its id is passed to rollingMapDeActivate
                // so that the correct list entry is deactivated.
                HOTween.To(rollingMapList[GameStateManager.instance.getOpenedRollingMapID()].transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0), false).Ease(EaseType.EaseInBack).OnComplete(rollingMapDeActivate, GameStateManager.instance.getOpenedRollingMapID()));
                SoundManager.instance.playMapSound(2);
                // showupMapGUI runs before the 0.25 s shrink finishes. It resets the opened id to
                // 0, which is why the id was captured for the tween beforehand.
                Invoke("showupMapGUI", 0.2f);
            }
        }
    }


    private void showupMapGUI()
    {
        GameStateManager.instance.setOpenedRollingMapID(0);
        mapSelect.SetActive(true);
        MapGUIControl.instance.Container_Guage.SetActive(true);

        gameObject.GetComponent<UniflowGallery>().enabled = true;
        mapModal.SetActive(false);
    }

    private void rollingMapDeActivate(TweenEvent data)
    {
        if (RollingMapManager.instance.scrollingObject != null)
        {
            iTween.Stop(RollingMapManager.instance.scrollingObject.GetComponent<ScrollObjectManager>().carrierObject);
            RollingMapManager.instance.scrollingObject.transform.localPosition = Vector3.zero;
            RollingMapManager.instance.ObjSize = 1.0f;
            RollingMapManager.instance.scrollingView.GetComponent<UIScrollView>().ResetPosition();
            // The scroll view's panel and position are restored so that the next map opens in its
            // default framing.
            RollingMapManager.instance.scrollingView.GetComponent<UIPanel>().clipOffset = new Vector2(51, 0);
            RollingMapManager.instance.scrollingView.GetComponent<UIPanel>().clipSoftness.Set(7,7);
            RollingMapManager.instance.scrollingView.transform.localPosition = new Vector3(-60, 0, 0);

        }
        // The index comes from the OnComplete parameters, which are boxed as an object array.
        rollingMapList[(int)((object[])data.parms)[0]].SetActive(false);
    }

    /**
     * @brief Starts the zoom animation for the selected thumbnails
     * @sa OnThumbnailClickEvent onThumbnailClickEventHandler
     */
    public void SetupThumbnailZoom()
    {
        bool bShouldZoom = false;
        // thumbnail zooming conditions 
        if (!m_bIsUserScrolling && !m_rUIEffectRecentring.isPlaying && !m_bUserScrolledEnough)
        {
            bShouldZoom = ShouldZoom();
        }

        if (bShouldZoom)
        {
            if (m_rUIEffectRecentring.isPlaying)
            {
                StopRecentering();
            }

            m_bIsUserSwipePending = false;

            if (!m_bZoomMode)
            {
                m_bZoomMode = false;

                // Only unlocked maps open, and only they stop the scrolling. objectSubList at the
                // selected index must hold a MainMapControl.
                if(objectSubList[m_iSelectedThumbnailIndex].GetComponent<MainMapControl>().isLocked == false){
                    m_bCanScroll= false;
                    StartCoroutine(MapGUIChange(m_iSelectedThumbnailIndex));
                }
            }

        }
    }

    public void CloseThumbnailZoom2()
    {
        bool bShouldZoom = false;
        // thumbnail zooming conditions 
        if (!m_bIsUserScrolling && !m_rUIEffectRecentring.isPlaying && !m_bUserScrolledEnough)
        {
            bShouldZoom = ShouldZoom();
        }

        if (bShouldZoom)
        {
            if (m_rUIEffectRecentring.isPlaying)
            {
                StopRecentering();
            }

            m_bIsUserSwipePending = false;
            UniflowThumbnail rSelectedThumbnail = m_rThumbnails[m_iSelectedThumbnailIndex];

            //Show Episode GUI
            if (mapSelect != null) {
                mapSelect.SetActive(true);
                MapGUIControl.instance.Container_Guage.SetActive(true);
            }

            m_bZoomMode = false;
            m_bCanScroll = false;
            // The base position and spacing saved when zooming in are restored before the
            // thumbnails are placed again at their unzoomed positions.
            m_f3BasePosition = m_f3SavedLocalBasePosition;
            m_fThumbnailSpacing = m_fSavedThumbnailSpacing;
            m_fScrollingOffset = ThumbnailIndex2ScrollingOffset(m_iSelectedThumbnailIndex);

            UniflowZoomBackground rBackground = m_rGalleryBackground.GetComponent<UniflowZoomBackground>();
            rBackground.FadeOut();

            // put each thumbnail back to their original position
            for (int iIndex = 0; iIndex < m_iThumbnailCount; ++iIndex)
            {
                UniflowThumbnail rThumbnail = m_rThumbnails[iIndex];
                rThumbnail.Replace(ThumbnailLocalPositionFromIndex(iIndex));
                rThumbnail.isZoomed = false;
            }
            UpdateUnselectedThumbnails(0, m_iSelectedThumbnailIndex - 1, UniflowThumbnail.EThumbnailFlippingAnimation.Left, true);
            UpdateUnselectedThumbnails(m_iSelectedThumbnailIndex + 1, m_iThumbnailCount - 1, UniflowThumbnail.EThumbnailFlippingAnimation.Right, true);
            UpdateSelectedThumb(m_iSelectedThumbnailIndex, true);

            // Put gallery back to its original position
            m_rCachedTransform.localRotation = m_oSavedLocalRotation; 
            m_rCachedTransform.localPosition = CurrentGalleryLocalPosition();

            m_rUIEffectRecentring.startPosition = m_f3BasePosition;
            m_rUIEffectRecentring.startRotation = m_rCachedTransform.localRotation;
            m_rUIEffectRecentring.finalPositionOffset = m_fScrollingOffset * localRight;
            rSelectedThumbnail.ZoomOut(m_f3ZoomModeWorldPosition, m_oZoomModeWorldRotation);
            if (m_dOnThumbZoomOutEffectStartHandler != null)
                m_dOnThumbZoomOutEffectStartHandler(this, rSelectedThumbnail);

        }
    }

    /**
     * @brief Turns the gallery in "zoom" mode (no scrolling possible and bigger thumbnails)
     * @sa OnThumbnailZoomInEffectEnd onThumbnailZoomInEffectEndHandler
     */
    public void PostZoomInSetup()
    {
        if (m_bZoomMode)
        {
            Camera rCam = Camera.main;
            UniflowThumbnail rSelectedThumbnail = m_rThumbnails[m_iSelectedThumbnailIndex];
            Transform targetTransform = rSelectedThumbnail.gameObject.transform;
            // The thumbnail is detached while the gallery is moved and rotated, so it keeps its
            // world pose. It is then reattached.
            targetTransform.parent = null;

            // Save the gallery initial position and rotation
            m_f3SavedLocalBasePosition = m_f3BasePosition;
            m_oSavedLocalRotation = m_rCachedTransform.localRotation;

            // Compute base position delta to set the selected thumbnail in front of the camera
            Vector3 f3Delta = m_f3ZoomModeWorldPosition - ThumbnailWorldPositionFromIndex(m_iSelectedThumbnailIndex);
            if (m_rCachedTransform.parent != null)
            {
                m_f3BasePosition += m_rCachedTransform.parent.InverseTransformDirection(f3Delta);
            }
            else
            {
                m_f3BasePosition += f3Delta;
            }
            // The gallery is turned half a revolution about the thumbnail's up axis.
            m_rCachedTransform.localRotation = Quaternion.AngleAxis(180, targetTransform.up) * targetTransform.localRotation;
            m_rCachedTransform.localPosition = CurrentGalleryLocalPosition();

            targetTransform.parent = m_rCachedTransform;

            // Compute thumbnail spacing to place next or previous thumbnails in front of the camera
            m_fSavedThumbnailSpacing = m_fThumbnailSpacing;
            // When the camera is narrower than a scaled thumbnail, the thumbnails sit edge to
            // edge. Otherwise the spacing is one frustum width at the thumbnail's distance, so the
            // neighbouring thumbnails lie just off screen.
            if (rCam.aspect <= m_fThumbnailRatio * m_rCachedTransform.localScale.x)
            {
                float fThumbnailWidth = m_rThumbnailPrefab.GetComponent<Renderer>().bounds.extents.x * m_fThumbnailRatio;
                m_fThumbnailSpacing = 2.0f * fThumbnailWidth;
            }
            else
            {
                float fHorizontalTangent = Mathf.Tan(UniflowUtils.HorizontalFOV(rCam) * 0.5f);
                float fThumbnailHalfHeight = m_rThumbnailPrefab.GetComponent<Renderer>().bounds.extents.y * m_rCachedTransform.localScale.y;
                float fDistance = UniflowUtils.DistanceToCameraFromFrustumHeight(rCam, fThumbnailHalfHeight);
                
                // horizontal FOV = vertical FOV * cam aspect
                // thumbnailWidth * thumbnailSpacing = fHorizontalTangent * distRight * 2
                m_fThumbnailSpacing = 2.0f * (fHorizontalTangent * fDistance / m_fCachedScaledRightMagnitude);
            }

            m_fScrollingOffset = ThumbnailIndex2ScrollingOffset(m_iSelectedThumbnailIndex);

            // put all thumbnail in their environnement
            for (int iIndex = 0; iIndex < m_iThumbnailCount; ++iIndex)
            {
                UniflowThumbnail rThumbnail = m_rThumbnails[iIndex];
                rThumbnail.Flip(UniflowThumbnail.EThumbnailFlippingAnimation.Zoom, true);
                rThumbnail.Replace(ThumbnailLocalPositionFromIndex(iIndex));
                rThumbnail.isZoomed = true;
            }

            // put them back to their position
            m_rCachedTransform.localPosition = CurrentGalleryLocalPosition();
            m_rUIEffectRecentring.startPosition = m_f3BasePosition; 
            m_rUIEffectRecentring.startRotation = m_rCachedTransform.localRotation;
            m_rUIEffectRecentring.finalPositionOffset = m_fScrollingOffset * localRight;

            if (m_dOnThumbZoomInEffectEndHandler != null)
                m_dOnThumbZoomInEffectEndHandler(this, m_rThumbnails[m_iSelectedThumbnailIndex]);
        }
    }

    /**
     * @brief Callback function called when the OnThumbnailZoomOutEffectEnd callback has to be triggered
     */
    public void PostZoomOutSetup()
    {
        m_bCanScroll = true;
        if (m_dOnThumbZoomOutEffectEndHandler != null)
            m_dOnThumbZoomOutEffectEndHandler(this, m_rThumbnails[m_iSelectedThumbnailIndex]);
    }

    /**
     * @brief Enables or disables the gallery background
     * @param [in] a_bEnable: true to enable, false to disable
     */
    private void ToggleGalleryBackground(bool a_bEnable)
    {
        if (a_bEnable)
        {
            Vector3 f3LastThumbnailLocalPosition = ThumbnailLocalPositionFromIndex(m_iThumbnailCount - 1);
            // The background is centred halfway along the row of thumbnails and placed just behind
            // them. Its width is one thumbnail ratio per thumbnail.
            Vector3 f3Position = f3LastThumbnailLocalPosition * 0.5f;
            f3Position.z += 0.1f; 
            Vector3 f3NumThumbnailScale = Vector3.one;

            f3NumThumbnailScale.x = m_fThumbnailRatio * m_iThumbnailCount;
            m_rGalleryBackground.transform.localPosition = f3Position;
            m_rGalleryBackground.transform.localScale = f3NumThumbnailScale;
            m_rGalleryBackground.active = true;
        } else
        {
            m_rGalleryBackground.active = false;
        }
    }
    
    /**
     * @brief Callback function to test whether the thumbnails should zoom in and out or not
     */
    private bool ShouldZoom()
    {
        bool bDelegateReturn = zoomThumbnailOnClick;
        if (m_dOnThumbClickEventHandler != null)
        {
            // When any click handler is registered, the handlers decide and the
            // zoomThumbnailOnClick field is ignored.
            bDelegateReturn = true;
            UniflowThumbnail rThumbnail = m_rThumbnails[m_iSelectedThumbnailIndex];
            foreach (OnThumbnailClickEvent dOnThumbClick in m_dOnThumbClickEventHandler.GetInvocationList())
            {
                bool bTmp = dOnThumbClick(this, rThumbnail);
                bDelegateReturn = bDelegateReturn && bTmp;
            }
        }
        return bDelegateReturn;
    }

    /** 
     * @brief Indexes the recentering and ensures the thumbnail animations for gallery scrolling 
     * @param [in] a_iThumbnailIndex: index of the thumbnails to recenter on
     */
    private void StartRecentering(int a_iThumbnailIndex)
    {
        SoundManager.instance.playMapSound(8);
        StartRecentering(a_iThumbnailIndex, m_fRecenteringDuration, gkInterpolate.EaseType.EaseOutCirc);
    }
    
    /** 
     * @brief Starts the recentering and ensures the thumbnail animations for gallery scrolling 
     * @param [in] a_iThumbnailIndex: index of the thumbnails to recenter on
     * @param [in] a_fRecenteringDuration: duration of the recentering effect
     * @param [in] a_eEasing: recentering easing
     */
    private void StartRecentering(int a_iThumbnailIndex, float a_fRecenteringDuration, gkInterpolate.EaseType a_eEasing)
    {
        if (ShouldRecenter(a_iThumbnailIndex))
        {
            if (m_rUIEffectRecentring.isPlaying)
            {
                // If a recenter is already running, the offset is taken from the live position
                // rather than the old target, so the new recenter starts where the gallery is.
                m_fScrollingOffset = CurrentScrolling();
            }
            float fNewScroolingoffset = ThumbnailIndex2ScrollingOffset(a_iThumbnailIndex);
                
            // The effect is paused and jumped to its end with the current offset so that its start
            // matches the gallery's live position. Then the new target, duration and easing are
            // set, and the effect restarts from there.
            m_rUIEffectRecentring.Pause();
            m_rUIEffectRecentring.time = m_rUIEffectRecentring.duration;
            m_rUIEffectRecentring.finalPositionOffset = m_fScrollingOffset * localRight;
            m_rUIEffectRecentring.time = m_rUIEffectRecentring.duration;
            m_rUIEffectRecentring.finalPositionOffset = fNewScroolingoffset * localRight;
            m_rUIEffectRecentring.duration = a_fRecenteringDuration;
            m_rUIEffectRecentring.easing = a_eEasing;
            m_rUIEffectRecentring.Restart();
            
            if (m_dOnRecenteringEffectStartHandler != null)
                m_dOnRecenteringEffectStartHandler(this, m_rThumbnails[m_iSelectedThumbnailIndex], m_rThumbnails[a_iThumbnailIndex]);
        }

        // The pending flag is cleared even when a handler vetoed the recenter, so the next frame
        // does not ask again without new input.
        m_bIsRecenteringPending = false;
    }

    /** 
     * @brief Stops the recentering effect on the gallery 
     */
    private void StopRecentering()
    {
        m_fScrollingOffset = CurrentScrolling();
        m_rUIEffectRecentring.Pause();
        m_bIsRecenteringPending = false;
        if (m_dOnRecenteringEffectEndHandler != null)
            m_dOnRecenteringEffectEndHandler(this, m_rThumbnails[m_iSelectedThumbnailIndex]);
    }

    /**
     * @brief Callback function to indicate that the recentering effect has ended
     * @param [in] a_bEffectPlayedForward: indicates wether the effect was played forward or backward
     */
    void EndOfRecenteringEffect(bool a_bEffectPlayedForward)
    {
        m_bIsRecenteringPending = false;
        m_fScrollingOffset = CurrentScrolling();
        if (m_dOnRecenteringEffectEndHandler != null)
            m_dOnRecenteringEffectEndHandler(this, m_rThumbnails[m_iSelectedThumbnailIndex]);
    }

    /** 
     * @brief Callback function before recentering so the end user can change it 
     */
    private bool ShouldRecenter(int a_iThumbnailIndex)
    {
        // All click and recenter handlers are called, even after one returns false. The result is
        // false if any handler returns false.
        bool bDelegateReturn = true;
        if (m_dOnRecenteringEventHandler != null)
        {
            UniflowThumbnail rThumbnailFrom = m_rThumbnails[m_iSelectedThumbnailIndex];
            UniflowThumbnail rThumbnailTo = m_rThumbnails[a_iThumbnailIndex];
            foreach (OnRecenteringEvent dCanRecenterEvent in m_dOnRecenteringEventHandler.GetInvocationList())
            {
                bool bTmp = dCanRecenterEvent(this, rThumbnailFrom, rThumbnailTo);
                bDelegateReturn = bDelegateReturn && bTmp;
            }
        }
        return bDelegateReturn;
    }

    /**
     * @brief Position of the current "selected" thumbnail on a float value basis
     */
    private float CurrentThumbnailFloatIndex()
    {
        float fCurrentLocalXPosition = CurrentScrolling();
        // The spacing is negative so that the ratio comes out as a positive index, for the same
        // reason as in ThumbnailIndex2ScrollingOffset.
        float fSpacing = -m_fThumbnailSpacing * m_fCachedScaledRightMagnitude;
        
        return fCurrentLocalXPosition / fSpacing;
    }
    
    /**
     * @brief Computes the 3D local position of the thumbnail from its index
     * @param [in] a_iThumbnailIndex thumbnail index 
     */
    private Vector3 ThumbnailLocalPositionFromIndex(int a_iThumbnailIndex)
    {
        return a_iThumbnailIndex * m_fThumbnailSpacing * Vector3.right;
    }
    
    /**
     * @brief Computes the 3D world position of the thumbnail from its index
     * @param [in] a_iThumbnailIndex: index of the thumbnail
     */
    private Vector3 ThumbnailWorldPositionFromIndex(int a_iThumbnailIndex)
    {
        return m_rCachedTransform.localToWorldMatrix.MultiplyPoint(ThumbnailLocalPositionFromIndex(a_iThumbnailIndex));
    }
    
    /**
     * @brief Computes the local position of the gallery depending on the scrolling. 
     */
    private Vector3 CurrentGalleryLocalPosition()
    {
        // The gallery moves along its own right axis expressed in parent space, so scrolling keeps
        // working when the gallery is rotated or parented.
        return m_f3BasePosition + m_fScrollingOffset * localRight;
    }

    /**
     * Computes the index of the thumbnail that is closest to a certain scrolling amount
     * @param [in] a_fScrollingOffset: value of the scrolling amount (lower than 0)
     */
    private int ScrollingOffset2ThumbnailIndex(float a_fScrollingOffset)
    {
        // Any offset at or above zero maps to thumbnail 0, because the gallery never scrolls past
        // the first thumbnail in the positive direction.
        if (a_fScrollingOffset < 0)
        {
            float fSpacing = -m_fThumbnailSpacing * m_fCachedScaledRightMagnitude;
            // Shifting by half a spacing makes FloorToInt round to the nearest thumbnail. With a
            // spacing of -0.7, the offset -1.0 becomes -1.35, and -1.35 / -0.7 = 1.93 floors to 1.
            // The offset -1.1 floors to 2.
            float fOffset = a_fScrollingOffset + fSpacing * 0.5f;
            // The clamp keeps a scroll past the last thumbnail on the last index. An empty gallery
            // gives Clamp(x, 0, -1), which returns 0, and the thumbnail lists can then be indexed
            // out of range.
            return Mathf.Clamp(Mathf.FloorToInt(fOffset / fSpacing), 0, m_iThumbnailCount - 1);
        }
        return 0;
    }
    
    /**
     * @brief Computes the scrolling offset corresponding to a specified thumbnail index
     * @param [in] a_iThumbnailIndex: index of the thumbnail to obtain the scrolling offset from
     */
    private float ThumbnailIndex2ScrollingOffset(int a_iThumbnailIndex)
    {
        // Scroll offsets are zero or negative and grow more negative with the index. With spacing
        // 0.35 and a right scale of 2, index 3 maps to -3 * 0.35 * 2 = -2.1.
        return -a_iThumbnailIndex * m_fThumbnailSpacing * m_fCachedScaledRightMagnitude;
    }
    
    /**
     * @brief Current scrolling offset of the gallery along its right axis
     */
    private float CurrentScrolling()
    {
        Vector3 f3LocalPosition = m_rCachedTransform.localPosition - m_f3BasePosition;
        // The upper clamp at 0 matches the index mapping, where positive scrolling is treated as
        // the first thumbnail. No lower bound is applied here, so a scroll past the end is limited
        // only when the offset is mapped to an index.
        return Mathf.Clamp(Vector3.Dot(localRight, f3LocalPosition), float.NegativeInfinity, 0);
    }
    
    /**
     * @brief Draws the lines used to detect user inputs in the scene editor view
     */
    private void OnDrawGizmos()
    {
        Camera rCam = Camera.main;
        Vector3 f3Position = transform.position;
        Vector3 f3Right = transform.right;
        Vector3 f3Delta = f3Position - rCam.transform.position;
        Vector3 f3ShiftedPosition = f3Position + Vector3.Project(-f3Delta, f3Right);
        Vector3 f3Normal = Vector3.Cross(f3Right, f3Delta);
        f3Normal = f3Normal.normalized;

        // The green lines show the input band, at ±half-size around the gallery axis.
        Vector3 f3Top = f3ShiftedPosition + m_fPlaneColliderHalfSize * f3Normal;
        Vector3 f3Bottom = f3ShiftedPosition - m_fPlaneColliderHalfSize * f3Normal;

        Gizmos.color = Color.green;
        Gizmos.DrawLine(f3Bottom - 5 * f3Right, f3Bottom + 5 * f3Right);
        Gizmos.DrawLine(f3Top - 5 * f3Right, f3Top + 5 * f3Right); 
        
        Vector3 f3Scale = transform.localScale;
        f3Scale.x *= m_fThumbnailRatio;
        f3Scale.y *= 1;
        f3Scale.z *= 0.1f;
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(Vector3.zero, f3Scale);
    }

}
