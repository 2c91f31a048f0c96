/*
 * Computes path positions around a polar grid, one lower and one upper position per sector plus
 * start, end and two way points. Each point comes from a prefab aligned to a grid sector, shifted
 * in grid x by CalculateOffsetY and then moved by a negative z. The results are kept as Vector3
 * values in the public fields. makeHOTPath runs at Start on the own planet and otherwise must be
 * called from outside; it also schedules TransportManager. resetHOTPath rebuilds the points for
 * the own planet's current sector count.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CharacterMovePath : MonoBehaviour
{
	internal Transform[] movePath;

	public Vector3[] pathPosition;
	public Vector3[] pathPositionUp;
	public Vector3 startPosition;
	public Vector3 startWayPosition;
	public Vector3 endPosition;
	public Vector3 endWayPosition;
	
	public GameObject PolarGridPath;
	public GameObject PathPrefab;

	/// <summary>
	/// Grid-x shift for the sector rows; the upper row uses this minus 0.011.
	/// </summary>
	public float offsetY = 0.068f;
	private float term = 0.005f;

	public GameObject character;

	private float percentage;

	void Start() {
		if(LandmarkManager.instance.isMyPlanet) makeHOTPath();
	}

	/// <summary>
	/// The sector count comes from the own planet or from the friend's member info. One prefab
	/// instance per sector serves both rows: it is placed for pathPosition, then re-aligned and
	/// moved for pathPositionUp. Only the stored Vector3 keeps the first position, and the object
	/// ends at the second.
	/// </summary>
	public void makeHOTPath() {
		int sector;
		GFPolarGrid grid = PolarGridPath.GetComponent("GFPolarGrid") as GFPolarGrid;
		if(LandmarkManager.instance.isMyPlanet){
			sector = GameStateManager.instance.getMyPlanetSector();
		}else{
			sector = GameStateManager.instance.getFriendMemberInfo((int)GameStateManager.MEMBER_INFO.MEMBER_SECTOR);
		}
		pathPosition = new Vector3[sector];
		pathPositionUp = new Vector3[sector];

		GameObject prefab;
		//create sector points
		for (int i = 0; i < sector; i ++) {
			prefab = Instantiate(PathPrefab) as GameObject;
			prefab.name = "HOTPoint_D"+i;
			grid.AlignSectorTransform(prefab.transform, i);
			prefab.transform.parent = this.gameObject.transform;
			prefab.transform.position = CalculateOffsetY(grid, prefab.transform, offsetY);
			prefab.transform.position -= new Vector3(0, 0, 1.7f);
			pathPosition[i] = prefab.transform.position;

			// Re-aligning first starts the upper point from the sector's grid spot instead of
			// stacking shifts. With the default offsetY of 0.068 the rows shift 0.068 and 0.057 in
			// grid x, and z drops by 1.7 and 1.2.
			grid.AlignSectorTransform(prefab.transform, i);
			prefab.transform.parent = this.gameObject.transform;
			prefab.transform.position = CalculateOffsetY(grid, prefab.transform, offsetY - 0.011f);
			prefab.transform.position -= new Vector3(0, 0, 1.2f);
			pathPositionUp[i] = prefab.transform.position;
			
		}
		//create outside points
		prefab = Instantiate(PathPrefab) as GameObject;
		prefab.name = "HOTPoint_WayStart";
		// Fixed sector indices 209 and 205 place the start points whatever the sector count, while
		// the end points follow it at sector+1 and sector+4. Start and end use a grid-x shift of
		// 0.13 instead of offsetY.
		grid.AlignSectorTransform(prefab.transform, 209);
		prefab.transform.parent = this.gameObject.transform;
		prefab.transform.position = CalculateOffsetY(grid, prefab.transform, offsetY);
		prefab.transform.position -= new Vector3(0, 0, 2f);
		startWayPosition = prefab.transform.position;
	
		prefab = Instantiate(PathPrefab) as GameObject;
		prefab.name = "HOTPoint_Start";
		grid.AlignSectorTransform(prefab.transform, 205);
		prefab.transform.parent = this.gameObject.transform;
		prefab.transform.position = CalculateOffsetY(grid, prefab.transform, 0.13f);
		prefab.transform.position -= new Vector3(0, 0, 2);
		startPosition = prefab.transform.position;

		prefab = Instantiate(PathPrefab) as GameObject;
		prefab.name = "HOTPoint_WayEnd";
		grid.AlignSectorTransform(prefab.transform, sector+1);
		prefab.transform.parent = this.gameObject.transform;
		prefab.transform.position = CalculateOffsetY(grid, prefab.transform, offsetY);
		prefab.transform.position -= new Vector3(0, 0, 2);
		endWayPosition = prefab.transform.position;

		prefab = Instantiate(PathPrefab) as GameObject;
		prefab.name = "HOTPoint_End";
		grid.AlignSectorTransform(prefab.transform, sector+4);
		prefab.transform.parent = this.gameObject.transform;
		prefab.transform.position = CalculateOffsetY(grid, prefab.transform, 0.13f);
		prefab.transform.position -= new Vector3(0, 0, 2);
		endPosition = prefab.transform.position;

		// Transport is started after a random delay of 0 to 5 seconds, scheduled only after every
		// position above is assigned.
		float transportRandomPoint = UnityEngine.Random.Range(0f,5f);
		TransportManager.instance.Invoke("initTransport", transportRandomPoint);
	}

	/// <summary>
	/// Always uses the own planet's sector count. Destroy is deferred to the end of the frame, so
	/// GetChild(i) stays valid through the loop, and the count taken beforehand excludes the
	/// children created below. "HOTPoint_WayStart" is not rebuilt, so startWayPosition keeps its
	/// last value, and transport is not rescheduled.
	/// </summary>
	public void resetHOTPath() {
		GameObject prefab;
		int sector = GameStateManager.instance.getMyPlanetSector();
		int childLength= this.gameObject.transform.childCount;
		GFPolarGrid grid = PolarGridPath.GetComponent("GFPolarGrid") as GFPolarGrid;

		for(int i = 0; i < childLength; i++){
			Destroy(this.gameObject.transform.GetChild(i).gameObject);
		}
		
		pathPosition = new Vector3[sector];
		pathPositionUp = new Vector3[sector];

		for (int i = 0; i < sector; i ++) {
			prefab = Instantiate(PathPrefab) as GameObject;
			prefab.name = "HOTPoint_D"+i;
			grid.AlignSectorTransform(prefab.transform, i);
			prefab.transform.parent = this.gameObject.transform;
			prefab.transform.position = CalculateOffsetY(grid, prefab.transform, offsetY);
			prefab.transform.position -= new Vector3(0, 0, 1.7f);
			pathPosition[i] = prefab.transform.position;
			
			grid.AlignSectorTransform(prefab.transform, i);
			prefab.transform.parent = this.gameObject.transform;
			prefab.transform.position = CalculateOffsetY(grid, prefab.transform, offsetY - 0.011f);
			prefab.transform.position -= new Vector3(0, 0, 1.2f);
			pathPositionUp[i] = prefab.transform.position;
			
		}

		prefab = Instantiate(PathPrefab) as GameObject;
		prefab.name = "HOTPoint_Start";
		grid.AlignSectorTransform(prefab.transform, 205);
		prefab.transform.parent = this.gameObject.transform;
		prefab.transform.position = CalculateOffsetY(grid, prefab.transform, 0.13f);
		prefab.transform.position -= new Vector3(0, 0, 2);
		startPosition = prefab.transform.position;

		prefab = Instantiate(PathPrefab) as GameObject;
		prefab.name = "HOTPoint_End";
		grid.AlignSectorTransform(prefab.transform, sector+4);
		prefab.transform.parent = this.gameObject.transform;
		prefab.transform.position = CalculateOffsetY(grid, prefab.transform, 0.13f);
		prefab.transform.position -= new Vector3(0, 0, 2);
		endPosition = prefab.transform.position;

		prefab = Instantiate(PathPrefab) as GameObject;
		prefab.name = "HOTPoint_WayEnd";
		grid.AlignSectorTransform(prefab.transform, sector+1);
		prefab.transform.parent = this.gameObject.transform;
		prefab.transform.position = CalculateOffsetY(grid, prefab.transform, offsetY);
		prefab.transform.position -= new Vector3(0, 0, 2);
		endWayPosition = prefab.transform.position;
	}

	/// <summary>
	/// Builds Transform-based points rather than Vector3 values. Each is reset to identity
	/// rotation, parented and stored in movePath before being aligned, shifted by offsetY and moved
	/// 1.5 on z.
	/// </summary>
	private void makePathPoints() {
		//make PathPoint
		GFPolarGrid grid = PolarGridPath.GetComponent("GFPolarGrid") as GFPolarGrid;
		int sector = GameStateManager.instance.getMyPlanetSector();
		GameObject[] movePoints = new GameObject[sector];
		movePath = new Transform[sector];
		for (int i = 0; i < sector; i ++) {
			movePoints[i] = Instantiate(PathPrefab) as GameObject;
			movePoints[i].name = "PathPoint" + i;

			movePoints[i].transform.rotation = Quaternion.identity;
			movePoints[i].transform.parent = this.gameObject.transform;
			movePath[i] = movePoints[i].transform;
			grid.AlignSectorTransform(movePoints[i].transform, i);
			movePoints[i].transform.position = CalculateOffsetY(grid, movePoints[i].transform, offsetY);
			movePoints[i].transform.position -= new Vector3(0, 0, 1.5f);
			
			
		}
	}

	/// <summary>
	/// Converts to grid space, subtracts the offset from x and converts back. A point at grid x 5.0
	/// with offset 0.068 ends at grid x 4.932, with its other grid coordinates unchanged.
	/// </summary>
	private Vector3 CalculateOffsetY(GFPolarGrid grid, Transform cachedTransform, float offset) {
		Vector3 gridPos = grid.WorldToGrid(cachedTransform.position);
		gridPos.x -= offset;
		return grid.GridToWorld(gridPos);
	}
}
