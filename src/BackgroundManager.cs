/*
 * Builds and animates the circular planet scenery: background tiles, the planet's limit markers,
 * middle and far backdrop layers, bought or friend tiles, and a sky that cycles through four timed
 * phases. Awake caches the polar grid and its radius. Start then lays out tiles and backdrops on
 * the grid's 210 sectors and applies the current sky phase without animation. From then on,
 * checkPlanetBGSky runs every 5 seconds and starts iTween fades when the phase changes. Each fade
 * calls one of the setAlpha methods by name on every update. Edit mode (showEditTilesAll) and
 * planet expansion reuse the same grid alignment to add or move the tiles.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using Facebook.Unity;

public class BackgroundManager : MonoBehaviour {
    /// <summary>
    /// Singleton reference, assigned in Awake, that other scripts use to reach this manager.
    /// </summary>
    public static BackgroundManager instance;
	/// <summary>
	/// True when showing the player's own planet; this picks GameStateManager's sector and BG data
	/// over the friend data in friendItem.
	/// </summary>
	public  bool isMyPlanet = false;
    public GameObject PolarGrid;
	public GameObject TileObjects, myTileObjects;
	public GameObject basicTilePrefab, limitTilePrefab, editTilePrefab, editColliderPrefab;
	public GameObject middleBGPrefab, farBGPrefab;
    public GameObject[] middleBGShopPrefab, farBGShopPrefab; 
	public GameObject middleBG, farBG, farShopBG;
    public GameObject starParticle;
    private GameObject starBGInstance; 

	public tk2dSprite[] skyBG;
	public tk2dSprite skyMoon;
	public GameObject[] sunBeam;
	public tk2dSprite[] sunBeamSprite;
	public tk2dSprite[] movingCloud, fixedCloud;
	
	/// <summary>
	/// Widths in grid sectors: basic tiles span 3, edit tiles 1, and backdrop pieces 10.
	/// </summary>
	private int tileUnitWidth = 3, tileEditUnitWidth = 1, BGUnitWidth = 10;
	private int polarSectorTile, polarSectorEditTile;
	private int polarSectorBG;
	private int planetSector;

    /// <summary>
    /// LM_Editable records whether edit tiles are shown. showEditTilesAll reads it and flips it,
    /// and it starts false, so the first call always builds the tiles.
    /// </summary>
    internal bool LM_Editable;
    internal bool LM_EditPanelOpen;
    internal bool LM_SwapReady;
    internal float LM_SwapPosition;
    internal GameObject LM_SwapObject;
    internal GameObject LM_SwapReturnObject;
    internal GameObject LM_EditObject;
    internal float LM_SwapReturnPosition;

    /// <summary>
    /// The tile arrays are kept so later calls can move or destroy these objects. instance_edit and
    /// instance_editOutSector are only allocated once edit mode is first turned on.
    /// </summary>
    private GameObject[] instance_limitbg, instance_edit, instance_editOutSector; 
    private GameObject[] instance_fbg, instance_mbg;
    /// <summary>
    /// Non-empty when a friend's planet uses a shop backdrop; the value is matched against field 3
    /// of the PetBGInfo entries.
    /// </summary>
    internal string friendItem = string.Empty;

	/// <summary>
	/// Backdrop anchors that Awake places at plus or minus the grid radius on local Y.
	/// </summary>
	public Transform[] adjustYBagroundPos, adjustYBagroundNeg;
    float adjustYbyPolarRadius;
    private GFPolarGrid fgpolar;

	/// <summary>
	/// Must run before Start, which relies on fgpolar and on the sector counts set here.
	/// </summary>
	void Awake(){
        instance = this;
        // 210 sectors divided by a tile width of 3 gives 70 basic tiles around the planet.
        polarSectorTile = 210 / tileUnitWidth;
		polarSectorEditTile = 210;
		polarSectorBG = 3;
		fgpolar = PolarGrid.GetComponent<GFPolarGrid>();
		adjustYbyPolarRadius = PolarGrid.GetComponent<GFPolarGrid>().radius;

        // Places each anchor at the grid radius, e.g. radius 12 gives local Y of 12 for the
        // positive set and -12 for the negative set.
        for (int i = 0; i < adjustYBagroundPos.Length; i++){
			adjustYBagroundPos[i].localPosition = new Vector3(0, adjustYbyPolarRadius, 0);
		}
		for (int i = 0; i < adjustYBagroundNeg.Length; i++){
			adjustYBagroundNeg[i].localPosition = new Vector3(0, -adjustYbyPolarRadius, 0);
		}
	}

	/// <summary>
	/// Builds the whole scene once. The backdrop arrays are allocated here, so the assign methods
	/// cannot be called before Start has run.
	/// </summary>
	void Start () {
		if(isMyPlanet){
			planetSector = GameStateManager.instance.getMyPlanetSector();
			// If the stored tile data is the "-" marker, the tiles are fetched through the server
			// coroutine. If it is any other non-blank string, they are built from it directly.
			if(GameStateManager.instance.getTileData() == "-" && GameStateManager.instance.getTileData().Split(',')[0].Split(':').Length < 2) {
				StartCoroutine(ServerDataManager.instance.getPlanetTileData(0));
			} else if(GameStateManager.instance.getTileData() != "-" && GameStateManager.instance.getTileData().Trim() != string.Empty) {
				assignTileObjects();
			}
		}
        // Basic tiles are local to Start and are never moved or destroyed later.
        GameObject[] instance_bg = new GameObject[polarSectorTile];   
        
        // Five middle pieces but only three far pieces, each 10 sectors wide.
        instance_mbg = new GameObject[polarSectorBG+2];
		instance_fbg = new GameObject[polarSectorBG];
		instance_limitbg = new GameObject[2];
		
		// Places basic tiles at sectors 0.5, 3.5, 6.5 … 207.5, which covers all 210 sectors.
		for(int i=0; i<polarSectorTile; i++){
			instance_bg[i] = Instantiate(basicTilePrefab) as GameObject;
			instance_bg[i].transform.rotation = Quaternion.identity;
			instance_bg[i].transform.parent = TileObjects.transform;
			SnappingBG snapbg = instance_bg[i].GetComponent<SnappingBG>();
			snapbg.grid = fgpolar;
			fgpolar.AlignSectorTransform(instance_bg[i].transform, (i*tileUnitWidth)+0.5f);
		}		
		// The player's own planet uses the default backdrop unless a shop BG is stored, and it
		// always gets limit markers.
		if (isMyPlanet){	
			if (GameStateManager.instance.getMyBG() == string.Empty) {
                assignDefaultBGObjects(true);
            }else{
                assignShopBGObjects(true);
            }				
    		for(int i=0; i<2; i++){
				instance_limitbg[i] = Instantiate(limitTilePrefab) as GameObject;
				instance_limitbg[i].transform.rotation = Quaternion.identity;
				instance_limitbg[i].transform.parent = TileObjects.transform;
				SnappingBG snapbg = instance_limitbg[i].GetComponent<SnappingBG>();
				snapbg.grid = fgpolar;
				// The two limit markers sit just past the owned sectors. With planetSector 30 they
				// go to 31.5 and 33.5.
				fgpolar.AlignSectorTransform(instance_limitbg[i].transform, (i*2)+1.5f+planetSector);
			}
		}else{
            // A friend's planet picks its backdrop from friendItem. Its limit markers come later
            // through assignLimitTileObjects.
            if (friendItem != string.Empty)
                assignShopBGObjects(true);
            else
                assignDefaultBGObjects(true);
		}	
	    // A pending new landmark opens edit mode straight away so it can be placed.
	    if(GameStateManager.instance.getNewLandmarkID() != string.Empty){
			showEditTilesAll ();
		}
		
		// The phase moves forward one step every 120 seconds from the stored start value and wraps
		// after 4. For example, a start of 2 after 300 s gives 2 + 2.5 = 4.5, truncated to 4,
		// which is phase 0.
		int BGIndex = (((int)(GameStateManager.instance.getPlanetBGInitTime() + Time.realtimeSinceStartup / 120) % 4));
        GameStateManager.instance.setPlanetBGCurrentTime(BGIndex);
        setPlanetBGSky (BGIndex);
		// The shop backdrop's colour only needs setting when a shop backdrop exists; farShopBG has
		// no child otherwise.
		if ((isMyPlanet && GameStateManager.instance.getMyBG() != string.Empty) || (!isMyPlanet && friendItem != string.Empty))
            setShopBGSky(BGIndex);

        // First check after 5 s, then every 5 s; the string must match the method name exactly.
        InvokeRepeating("checkPlanetBGSky", 5.0f, 5.0f);
	}
		
	/// <summary>
	/// With initPlanet false, the new middle pieces take the positions and rotations of the ones
	/// being replaced, so a backdrop swap keeps the current layout.
	/// </summary>
	public void assignDefaultBGObjects(bool initPlanet = true){
        // Saved per slot; slots that were null keep Vector3.zero.
        Vector3[] beforePosition = new Vector3[instance_mbg.Length];
        Vector3[] beforeRotation = new Vector3[instance_mbg.Length];
        // Removes the shop far backdrop, since the default far pieces take its place.
        if (farShopBG.transform.childCount > 0)
            Destroy(farShopBG.transform.GetChild(0).gameObject);
        
        // Reads each transform before Destroy, because the object is only removed at the end of
        // the frame and its values are still valid here.
        for (int i = 0; i < instance_mbg.Length; i++) {
            if (instance_mbg[i] != null) {
                beforePosition[i] = instance_mbg[i].transform.localPosition;
                beforeRotation[i] = instance_mbg[i].transform.localEulerAngles;
                Destroy(instance_mbg[i]);
            }
        }
        // Same layout as the far pieces, plus two more middle pieces, placed at 0.1, 10.1 … 40.1.
        for (int i = 0; i < polarSectorBG+2; i++){
			instance_mbg[i] = Instantiate(middleBGPrefab) as GameObject;
			instance_mbg[i].transform.rotation = Quaternion.identity; 
			instance_mbg[i].transform.parent = middleBG.transform;
            if (initPlanet)
            {
                SnappingBG snapmbg = instance_mbg[i].GetComponent<SnappingBG>();
                snapmbg.grid = fgpolar;
                fgpolar.AlignSectorTransform(instance_mbg[i].transform, (i * BGUnitWidth) + 0.1f);
            }
            else {
                instance_mbg[i].transform.localPosition = beforePosition[i];
                instance_mbg[i].transform.localEulerAngles = beforeRotation[i]; 
            }
		}
		
		// The far pieces are always snapped to the grid, whatever initPlanet is.
		for(int i=0; i<polarSectorBG; i++){
			instance_fbg[i] = Instantiate(farBGPrefab) as GameObject;
			instance_fbg[i].transform.rotation = Quaternion.identity;
			instance_fbg[i].transform.parent = farBG.transform;
			SnappingBG snapfbg = instance_fbg[i].GetComponent<SnappingBG>();
			snapfbg.grid = fgpolar;
			fgpolar.AlignSectorTransform(instance_fbg[i].transform, (i*BGUnitWidth)+0.1f);
		}
	}

    /// <summary>
    /// Replaces every middle and far piece with the shop backdrop matching friendItem (when set) or
    /// the player's stored BG. The prefab comes from the bgIndex slot of the shop prefab arrays.
    /// </summary>
    public void assignShopBGObjects(bool initPlanet = true) {
        Vector3[] beforePosition = new Vector3[instance_mbg.Length];
        Vector3[] beforeRotation = new Vector3[instance_mbg.Length];
        if (farShopBG.transform.childCount > 0)
            Destroy(farShopBG.transform.GetChild(0).gameObject);
        
        for (int i = 0; i < instance_mbg.Length; i++) {
            if (instance_mbg[i] != null) {
                beforePosition[i] = instance_mbg[i].transform.localPosition;
                beforeRotation[i] = instance_mbg[i].transform.localEulerAngles;
                Destroy(instance_mbg[i]);
            }
        }
        // The default far pieces are destroyed, so setAlphaFarBG must skip them while a shop
        // backdrop is active; its condition checks the same fields.
        for (int j = 0; j < instance_fbg.Length; j++) {
            if (instance_fbg[j] != null) {
                Destroy(instance_fbg[j]);
            }
        }
        
        // Loaded and parsed again on every call.
        TextAsset jsonFile = (TextAsset)Resources.Load("GameInfo/PetBGInfo", typeof(TextAsset));    
        JSONNode shopPetBG = JSONNode.Parse(jsonFile.text);
        // bgIndex counts only the entries whose field 0 starts with "BG". It becomes the
        // zero-based position among those entries and indexes the prefab arrays.
        int bgIndex = -1;
        // Example: entries [pet, BG x, pet, BG y] with a match on BG y gives bgIndex 1. With no
        // match, it ends at the last BG entry's position; with no BG entries at all it stays -1.
        for (int i = 0; i < shopPetBG.Count; i++) {
            if (shopPetBG[i][0].Value.Substring(0, 2) == "BG") {
                bgIndex++;
                if(friendItem != string.Empty){
                    if (shopPetBG[i][3].Value == friendItem) {
                        break;
                    }
                }else{
                    if (shopPetBG[i][3].Value == GameStateManager.instance.getMyBG()) {
                        break;
                    }
                }
            }
        }

        // With -1, only destruction happens and no backdrop is built.
        if(bgIndex >= 0){
            // A single far backdrop is used, not three sector pieces. It is the child that
            // setShopBGSky and checkPlanetBGSky reach through GetChild(0).
            GameObject instance_fBG = Instantiate(farBGShopPrefab[bgIndex]) as GameObject;
            instance_fBG.transform.parent = farShopBG.transform;
            instance_fBG.transform.rotation = Quaternion.identity;
            // Pushed 10 units deeper along local Z under farShopBG.
            instance_fBG.transform.localPosition = new Vector3(0, 0, 10f);
            for (int i = 0; i < polarSectorBG+2; i++){
				instance_mbg[i] = Instantiate(middleBGShopPrefab[bgIndex]) as GameObject;
				instance_mbg[i].transform.rotation = Quaternion.identity; 
				instance_mbg[i].transform.parent = middleBG.transform;
                if (initPlanet) {
                    SnappingBG snapmbg = instance_mbg[i].GetComponent<SnappingBG>();
                    snapmbg.grid = fgpolar;
                    fgpolar.AlignSectorTransform(instance_mbg[i].transform, (i * BGUnitWidth) + 0.1f);
                }else {
                    instance_mbg[i].transform.localPosition = beforePosition[i];
                    instance_mbg[i].transform.localEulerAngles = beforeRotation[i]; 
                }
			}
        }

        // A friend's shop backdrop gets its colour at once, using the same 120 s phase formula as
        // Start.
        if (!isMyPlanet && friendItem != string.Empty) {
            int BGIndex = (((int)(GameStateManager.instance.getPlanetBGInitTime() + Time.realtimeSinceStartup / 120) % 4));
            setShopBGSky(BGIndex);
        }
    }

    /// <summary>
    /// Parses the tile data as comma-separated "id:sector" pairs and places one static tile per
    /// sector.
    /// </summary>
    public void assignTileObjects(){
        string[] contentTiles = GameStateManager.instance.getTileData().Split(',');
        SortedDictionary<float, int> allTiles = new SortedDictionary<float, int>();

        // A pair is kept only if it has exactly two parts, a non-zero id, and a sector no higher
        // than planetSector + 1. Where sectors repeat, the highest id wins.
        for(int j = 0; j < contentTiles.Length; j++){
			string[] tileinfo = contentTiles[j].Split(':');
			// Example with planetSector 30: "3:10.5,7:10.5,0:4.5,2:99" keeps only {10.5: 7}.
			if(tileinfo.Length == 2 && ((planetSector+1) >= float.Parse(tileinfo[1])) && int.Parse(tileinfo[0]) != 0){
                if(allTiles.ContainsKey(float.Parse(tileinfo[1]))){
                    if(allTiles[float.Parse(tileinfo[1])] < int.Parse(tileinfo[0])){
                        allTiles[float.Parse(tileinfo[1])] = int.Parse(tileinfo[0]);
                    }
                }else{
                    allTiles.Add(float.Parse(tileinfo[1]), int.Parse(tileinfo[0]));
                }
            }
        }

        // SortedDictionary makes the tiles get created in ascending sector order.
        foreach (KeyValuePair<float, int> sectorTile in allTiles)  {
            // The id is zero-padded to two digits, so id 7 loads "TilePrefab07".
            GameObject instanceTiles = (GameObject)Instantiate(Resources.Load("TileObject/TilePrefab" + sectorTile.Value.ToString("D2"), typeof(GameObject)));
            instanceTiles.name = "TilePrefab" + sectorTile.Value.ToString("D2");
            instanceTiles.transform.rotation = Quaternion.identity;
            instanceTiles.transform.parent = myTileObjects.transform;
            // Placed as fixed scenery: the background snapper is on, the draggable tile snapper is
            // off, and the collider is disabled so it cannot be picked.
            instanceTiles.GetComponent<SnappingBG>().enabled = true; instanceTiles.GetComponent<SnappingTile>().enabled = false;
            instanceTiles.GetComponent<BoxCollider>().enabled = false;
            SnappingBG ssnap = instanceTiles.GetComponent<SnappingBG>();
            ssnap.grid = fgpolar;
            instanceTiles.GetComponent<SnappingTile>().TilePositionSector = sectorTile.Key;
            fgpolar.AlignSectorTransform(instanceTiles.transform, sectorTile.Key);
		}           
	}

    /// <summary>
    /// Sets planetSector to the friend's sector before placing the two markers at sector + 1.5 and
    /// + 3.5. It reuses the array that Start allocated.
    /// </summary>
    public void assignLimitTileObjects() {
        // assignFriendTileObjects uses whatever planetSector holds, so calling this first bounds
        // friend tiles by the friend's sector.
        planetSector = GameStateManager.instance.getFriendMemberInfo((int)GameStateManager.MEMBER_INFO.MEMBER_SECTOR);
        for (int i = 0; i < 2; i++){
			instance_limitbg[i] = Instantiate(limitTilePrefab) as GameObject;
			instance_limitbg[i].transform.rotation = Quaternion.identity;
			instance_limitbg[i].transform.parent = TileObjects.transform;
			SnappingBG snapbg = instance_limitbg[i].GetComponent<SnappingBG>();
			snapbg.grid = fgpolar;
			fgpolar.AlignSectorTransform(instance_limitbg[i].transform, (i*2)+1.5f+planetSector);
		}
    }

    /// <summary>
    /// Friend version of assignTileObjects. It does not remove duplicate sectors, so every valid
    /// pair creates its own tile.
    /// </summary>
    public void assignFriendTileObjects(string tile_data) {
        string[] contentTiles = tile_data.Split(',');
        for(int j = 0; j < contentTiles.Length; j++){
			string[] tileinfo = contentTiles[j].Split(':');
            int temp_int;
            // Skips ids that are not integers or are 0 before any further parsing.
            if(!int.TryParse(tileinfo[0], out temp_int) || int.Parse(tileinfo[0]) == 0){continue;}
            // The Length check comes first, so tileinfo[1] is only read when it exists.
            if (tileinfo.Length == 2 && ((planetSector + 1) >= float.Parse(tileinfo[1])) && int.Parse(tileinfo[0]) != 0){
                if (tileinfo.Length == 2) {
                    // A tile is only created if a prefab exists for that id, so unknown ids are
                    // skipped.
                    if(Resources.Load("TileObject/TilePrefab" + int.Parse(tileinfo[0]).ToString("D2")) != null){
                        GameObject instanceTiles = (GameObject)Instantiate(Resources.Load("TileObject/TilePrefab" + int.Parse(tileinfo[0]).ToString("D2"), typeof(GameObject)));
                        instanceTiles.name = "TilePrefab" + int.Parse(tileinfo[0]).ToString("D2");

                        instanceTiles.transform.rotation = Quaternion.identity;
                        instanceTiles.transform.parent = myTileObjects.transform;
                        instanceTiles.GetComponent<SnappingBG>().enabled = true; instanceTiles.GetComponent<SnappingTile>().enabled = false;
                        instanceTiles.GetComponent<BoxCollider>().enabled = false;
                        SnappingBG ssnap = instanceTiles.GetComponent<SnappingBG>();
                        ssnap.grid = fgpolar;
                        instanceTiles.GetComponent<SnappingTile>().TilePositionSector = float.Parse(tileinfo[1]);
                        fgpolar.AlignSectorTransform(instanceTiles.transform, float.Parse(tileinfo[1]));
                    }
                }
            }
        }    
    }

    /// <summary>
    /// Creates a newly bought tile in editable form (draggable snapper and collider on, with an
    /// edit panel). By default it sits in the tile slot at the camera's current angle.
    /// </summary>
    public void assignSingleTileObject(string product_id, float addPosition = 0f) {
        TextAsset jsonFile = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));    
        JSONNode shopItemInfo = JSONNode.Parse(jsonFile.text);

        // Field 0 of the product's ShopItemInfo entry is the tile prefab number.
        int tile_id = shopItemInfo[product_id][0].AsInt;

        GameObject instanceTiles = (GameObject)Instantiate(Resources.Load("TileObject/TilePrefab" + tile_id.ToString("D2"), typeof(GameObject)));
        instanceTiles.name = "TilePrefab" + tile_id.ToString("D2");
        instanceTiles.transform.rotation = Quaternion.identity;
        instanceTiles.transform.parent = myTileObjects.transform;

        // The edit panel is made a child of the tile and set 10 units along negative local Z.
        GameObject instanceEditPanel = (GameObject)Instantiate(Resources.Load("TileObject/TileEditPanel", typeof(GameObject)));
        instanceEditPanel.name = "TileEditPanel";
        instanceEditPanel.transform.parent = instanceTiles.transform;
        instanceEditPanel.transform.eulerAngles = Vector3.zero;
        instanceEditPanel.transform.localPosition = new Vector3(0, 0, -10);
        
        // The reverse of the static setup used by assignTileObjects, so the tile can be dragged
        // and selected.
        instanceTiles.GetComponent<SnappingBG>().enabled = false; 
        instanceTiles.GetComponent<SnappingTile>().enabled = true;
        instanceTiles.GetComponent<BoxCollider>().enabled = true;
        SnappingTile ssnap = instanceTiles.GetComponent<SnappingTile>();
        ssnap.grid = fgpolar;
        // The camera axis's Z rotation is inverted so it points at the sector currently facing the
        // viewer.
        float planetRotateAngle = GameObject.Find("MainCameraAxis").transform.eulerAngles.z; 
        planetRotateAngle = 360 - planetRotateAngle;

        // Converts degrees to the grid's 210 sectors, then snaps down to a 3-wide slot centre. A
        // camera angle of 300 gives 60°, then 35 sectors, then 11 × 3 + 1.5 = 34.5.
        float rotate_degree = 210f * planetRotateAngle / 360.0f;
        float setDegree = Mathf.Floor(rotate_degree / 3f) * 3f + 1.5f; 
        // Wraps past the end: a camera angle of 0 gives 360°, then 210, then slot 211.5, which
        // wraps to 1.5.
        setDegree = setDegree > 210f ? setDegree - 210f : setDegree;
        // A non-zero addPosition replaces the computed slot completely, so sector 0 cannot be
        // requested this way.
        if (addPosition != 0)
            setDegree = addPosition;

        // Marks the tile as unplaced for SnappingTile.
        ssnap.newTile = true;
        ssnap.TilePositionSector = setDegree;
        fgpolar.AlignSectorTransform(instanceTiles.transform, setDegree);
        fgpolar.RotateTransform(instanceTiles.transform);
        // Offsets the tile by -0.1 on local Z from its aligned position.
        instanceTiles.transform.localPosition -= new Vector3(0, 0, 0.1f);
    }

    /// <summary>
    /// Called every 5 s by InvokeRepeating. It only starts transitions when the phase has changed
    /// since the stored value.
    /// </summary>
    void checkPlanetBGSky() {
        int BGIndex = (((int)(GameStateManager.instance.getPlanetBGInitTime() + Time.realtimeSinceStartup / 120) % 4));
        // Storing the new phase right after starting the fades keeps the next check from starting
        // them again.
        if (GameStateManager.instance.getPlanetBGCurrentTime() != BGIndex) {
            setPlanetBGObject(BGIndex);
            GameStateManager.instance.setPlanetBGCurrentTime(BGIndex);
            // The shop far backdrop fades its own colour; setAlphaFarBG ignores it.
            if ((isMyPlanet && GameStateManager.instance.getMyBG() != string.Empty) || (!isMyPlanet && friendItem != string.Empty))
                farShopBG.transform.GetChild(0).GetComponent<farBGManager>().setfadeColorFarBG(BGIndex);
        }
    }

    /// <summary>
    /// Needs the child created by assignShopBGObjects under farShopBG.
    /// </summary>
    void setShopBGSky(int BGIndex) {
        farShopBG.transform.GetChild(0).GetComponent<farBGManager>().setInitColorFarBG(BGIndex); 
    }

    /// <summary>
    /// Applies a phase instantly. skyBG[1] is the base sky and skyBG[0] an overlay whose alpha
    /// decides which of the two sprites shows.
    /// </summary>
    void setPlanetBGSky (int BGIndex){
        // Phase 0: the overlay is invisible so the base shows, the sun beams are on, and clouds
        // and far backdrop are fully opaque.
        if (BGIndex == 0) {
            skyBG[0].SetSprite("BGSky_3");
            skyBG[1].SetSprite("BGSky_0"); 
            skyBG[0].color = new Vector4(1, 1, 1, 0);
            sunBeam[0].SetActive(true);
            sunBeam[1].SetActive(true);
            setAlphaMovingCloud(1f);
            setAlphaFixedCloud(1f);
            setAlphaFarBG(1f); 
            setAlphaMoon(0);
        }else if (BGIndex == 1) {
            skyBG[0].SetSprite("BGSky_1");
            skyBG[1].SetSprite("BGSky_0"); 
            skyBG[0].color = new Vector4(1, 1, 1, 1);
            sunBeam[0].SetActive(false);
            sunBeam[1].SetActive(false);
            setAlphaMovingCloud(1f);
            setAlphaFixedCloud(1f);
            setAlphaFarBG(1f); 
            setAlphaMoon(0); 
        }else if (BGIndex == 2) {
            skyBG[0].SetSprite("BGSky_1");
            skyBG[1].SetSprite("BGSky_2"); 
            skyBG[0].color = new Vector4(1, 1, 1, 0);
            sunBeam[0].SetActive(false);
            sunBeam[1].SetActive(false);
            setAlphaMovingCloud(0.4f);
            setAlphaFixedCloud(0.5f);
            setAlphaFarBG(0.6f); 
            setAlphaMoon(0); 
        }else if (BGIndex == 3) {
            skyBG[0].SetSprite("BGSky_3");
            skyBG[1].SetSprite("BGSky_2"); 
            skyBG[0].color = new Vector4(1, 1, 1, 1);
            sunBeam[0].SetActive(false);
            sunBeam[1].SetActive(false);
            setAlphaMovingCloud(0f);
            setAlphaFixedCloud(0.4f);
            setAlphaFarBG(0.8f); 
            setAlphaMoon(1f); 
            // Created at a fixed world position and kept so that later phases can destroy it.
            starBGInstance = Instantiate(starParticle, new Vector3(0, 1, 15), Quaternion.identity) as GameObject; 
        }
	}

    /// <summary>
    /// Animated version of setPlanetBGSky. Each fade starts from the level the previous phase's
    /// transition ends on, e.g. moving clouds end phase 2 at 0.5 and phase 3 fades them from 0.5 to
    /// 0.
    /// </summary>
    void setPlanetBGObject(int BGIndex) {
        // The overlay fades out to reveal the new base. The beams are switched on at alpha 0 first
        // and then faded in, so they do not pop in.
        if (BGIndex == 0) {
            skyBG[0].SetSprite("BGSky_3");
            skyBG[1].SetSprite("BGSky_0");
            spriteFadeOut("setAlpha");
            sunBeam[0].SetActive(true);
            sunBeam[1].SetActive(true); 
            setAlphaBeam(0); 
            spriteFadeIn("setAlphaBeam");
            spriteFadeFromTo("setAlphaMovingCloud", 0, 1f);
            spriteFadeFromTo("setAlphaFixedCloud", 0.4f, 1f);
            spriteFadeFromTo("setAlphaFarBG", 0.8f, 1f);
            // Moon fades over 6 s. The stars are destroyed after 10 s so they overlap the moon
            // fade.
            spriteFadeFromTo("setAlphaMoon", 1f, 0, 6f);
            if (starBGInstance != null) 
                Destroy(starBGInstance, 10f); 
        }else if (BGIndex == 1) {
            skyBG[0].SetSprite("BGSky_1");
            skyBG[1].SetSprite("BGSky_0");
            spriteFadeIn("setAlpha"); 
            if (sunBeam[0].activeSelf) {
                spriteFadeOut("setAlphaBeam", 8f); 
            }
            setAlphaMoon(0); 
            if (starBGInstance != null)
                Destroy(starBGInstance); 
        }else if (BGIndex == 2) {
            skyBG[0].SetSprite("BGSky_1");
            skyBG[1].SetSprite("BGSky_2");
            spriteFadeOut("setAlpha");
            spriteFadeFromTo("setAlphaMovingCloud", 1f, 0.5f);
            spriteFadeFromTo("setAlphaFixedCloud", 1f, 0.3f);
            spriteFadeFromTo("setAlphaFarBG", 1f, 0.5f);
            // In phase 2 the beams are hidden at once and their alpha is set to near 0 quickly.
            if (sunBeam[0].activeSelf) {
                sunBeam[0].SetActive(false);
                spriteFadeOut("setAlphaBeam", 0.01f);
            }
            setAlphaMoon(0);
            if (starBGInstance != null)
                Destroy(starBGInstance);
        }else if (BGIndex == 3) {
            skyBG[0].SetSprite("BGSky_3");
            skyBG[1].SetSprite("BGSky_2");
            spriteFadeIn("setAlpha");
            spriteFadeFromTo("setAlphaMovingCloud", 0.5f, 0f);
            spriteFadeFromTo("setAlphaFixedCloud", 0.3f, 0.4f);
            spriteFadeFromTo("setAlphaFarBG", 0.5f, 0.8f);
            // The moon fades in over 10 s, faster than the default 15 s.
            spriteFadeFromTo("setAlphaMoon", 0, 1f, 10f);
            if (sunBeam[0].activeSelf) {
                sunBeam[0].SetActive(false);
                spriteFadeOut("setAlphaBeam", 0.1f);
            }
            // Creates a new star object; the next phase change is what destroys it.
            starBGInstance = Instantiate(starParticle, new Vector3(0, 1, 15), Quaternion.identity) as GameObject; 
        }
	}

    /// <summary>
    /// Each helper starts a linear iTween value tween on this GameObject. The tweened float is sent
    /// each update to the method named callName, so the name must match one of the setAlpha methods
    /// below.
    /// </summary>
    void spriteFadeOut(string callName, float time = 15f) {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "easetype", "linear", "onupdate", callName));
    }

    void spriteFadeIn(string callName) {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 15f, "easetype", "linear", "onupdate", callName));
    }

    /// <summary>
    /// Default duration is 15 s; a shorter time is given where a quicker change is needed.
    /// </summary>
    void spriteFadeFromTo(string callName, float from, float to, float time = 15f) {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", from, "to", to, "time", time, "easetype", "linear", "onupdate", callName));
    }

    /// <summary>
    /// Sets only the overlay sky's alpha; the base sky stays opaque.
    /// </summary>
    void setAlpha(float newAlpha) {
        skyBG[0].color = new Vector4(1, 1, 1, newAlpha);
    }

    /// <summary>
    /// Both beam sprites always share one alpha.
    /// </summary>
    void setAlphaBeam(float newAlpha) {
        sunBeamSprite[0].color = new Vector4(1, 1, 1, newAlpha);
        sunBeamSprite[1].color = new Vector4(1, 1, 1, newAlpha);
    }

    void setAlphaMovingCloud(float newAlpha) {
        for (int i = 0; i < movingCloud.Length; i++) {
            movingCloud[i].color = new Vector4(1, 1, 1, newAlpha); 
        }
    }

    void setAlphaFixedCloud(float newAlpha) {
        for (int i = 0; i < fixedCloud.Length; i++) {
            fixedCloud[i].color = new Vector4(1, 1, 1, newAlpha); 
        }
    }

    /// <summary>
    /// Only the default far pieces are dimmed. The same condition as assignShopBGObjects avoids
    /// touching pieces that were destroyed.
    /// </summary>
    void setAlphaFarBG(float newAlpha) {
        // Each far piece carries its sprite on its first child.
        if((isMyPlanet && GameStateManager.instance.getMyBG() == string.Empty) || (!isMyPlanet && friendItem == string.Empty)){
            for (int i = 0; i < instance_fbg.Length; i++) {
                instance_fbg[i].transform.GetChild(0).GetComponent<tk2dSprite>().color = new Vector4(1, 1, 1, newAlpha);
            }
        }
    }

    void setAlphaMoon(float newAlpha) {
        skyMoon.color = new Vector4(1, 1, 1, newAlpha); 
    }

    /// <summary>
    /// Toggles landmark edit mode by creating or destroying one edit tile per owned sector plus two
    /// out-of-range colliders.
    /// </summary>
    public void showEditTilesAll(){
		// Turning off: an open landmark panel is closed first, then the edit tiles and colliders
		// are destroyed.
		if (LM_Editable){
            LM_Editable = false;
            // The panel is closed only if it is not already in edit-tiles mode, and the reference
            // is cleared after.
            if (LM_EditObject != null && LM_EditObject.GetComponent<EditPanelManager>().isShowEditTiles == false) {
                LM_EditObject.GetComponent<EditPanelManager>().isShowEditTiles = true;
                LM_EditObject.GetComponent<EditPanelManager>().closeEditPanel();
                LM_EditObject = null;
            }

            // After destroying each tile, any open "LM_EditPanel" has its parent's open flag
            // reset.
            if(instance_edit.Length > 0){
				for(int i=0; i<instance_edit.Length; i++){
					Destroy(instance_edit[i]);
                    if(GameObject.Find("LM_EditPanel"))
                        GameObject.Find("LM_EditPanel").transform.parent.gameObject.GetComponent<SnappingObjects>().LM_EditPanelOpenSelf = false;
				}
			}
			if(instance_editOutSector.Length > 0){
				for(int i=0; i<instance_editOutSector.Length; i++){
					Destroy(instance_editOutSector[i]);
				}
			}
		}else{
            // Turning on: edit tiles are 1 sector wide at 0.5, 1.5 … up to the owned sector count.
            LM_Editable = true;
			instance_edit = new GameObject[GameStateManager.instance.getMyPlanetSector()];
			for(int i=0; i<GameStateManager.instance.getMyPlanetSector(); i++){
				instance_edit[i] = Instantiate(editTilePrefab) as GameObject;
				instance_edit[i].transform.rotation = Quaternion.identity;
				instance_edit[i].transform.parent = TileObjects.transform;
				SnappingBG snapbg = instance_edit[i].GetComponent<SnappingBG>();
				snapbg.grid = fgpolar;
				fgpolar.AlignSectorTransform(instance_edit[i].transform, (i*tileEditUnitWidth)+0.5f);
			}

			// Two colliders, one on each side of the owned range.
			instance_editOutSector = new GameObject[2];
			for(int i=0; i<1; i++){
				instance_editOutSector[i] = Instantiate(editColliderPrefab) as GameObject;
				instance_editOutSector[i].transform.rotation = Quaternion.identity;
				instance_editOutSector[i].transform.parent = TileObjects.transform;
				SnappingBG snapbg = instance_editOutSector[i].GetComponent<SnappingBG>();
				snapbg.grid = fgpolar;
				// The lower-side collider sits at a fixed sector 206.5, near the end of the
				// 210-sector circle.
				fgpolar.AlignSectorTransform(instance_editOutSector[i].transform, 206.5f);
			}
			for(int i=1; i<2; i++){
				instance_editOutSector[i] = Instantiate(editColliderPrefab) as GameObject;
				instance_editOutSector[i].transform.rotation = Quaternion.identity;
				instance_editOutSector[i].transform.parent = TileObjects.transform;
				SnappingBG snapbg = instance_editOutSector[i].GetComponent<SnappingBG>();
				snapbg.grid = fgpolar;
				// The upper-side collider goes just past the owned sectors, e.g. sector 30 gives
				// 33.5.
				fgpolar.AlignSectorTransform(instance_editOutSector[i].transform, GameStateManager.instance.getMyPlanetSector()+3.5f);
			}
		}
	}
	
	// expand planet and landmarks
	public void expandPlanetSector(){
        // Moves the existing limit markers to the new owned sector count, then realigns the
        // landmark limit post and camera bounds. It needs the markers made by Start or
        // assignLimitTileObjects.
        SoundManager.instance.playPlanetSound (2);
        // Same offsets as in Start (+1.5 and +3.5), now using the updated sector count.
        for (int i = 0; i < 2; i++){
            instance_limitbg[i].transform.rotation = Quaternion.identity;
            instance_limitbg[i].transform.parent = TileObjects.transform;
            SnappingBG snapbg = instance_limitbg[i].GetComponent<SnappingBG>();
            snapbg.grid = fgpolar;
            fgpolar.AlignSectorTransform(instance_limitbg[i].transform, (i * 2) + 1.5f + GameStateManager.instance.getMyPlanetSector());
            snapbg.resetAlign();
        }
        // The landmark limit post sits one sector past the owned range.
        SnappingObjects snapobj = LandmarkManager.instance.LimitPostObject.GetComponent<SnappingObjects>();
        fgpolar.AlignSectorTransform(LandmarkManager.instance.LimitPostObject.transform, GameStateManager.instance.getMyPlanetSector()+1f);
        snapobj.resetAlign();
        // The camera's rotation limits depend on the sector count, so they are reset after
        // expansion; the modal then closes with no delay.
        PlanetGUIControl.instance.CameraContainer.GetComponent<RotateZoomPlanetAxis>().resetPlanetSector();
        StartCoroutine(PlanetGUIControl.instance.hidePlanetModal(0f));
    }
}
