/*
 * Lets a tile be dragged around a polar grid in steps of three sectors, each centered in its step.
 * Start snaps the tile and applies its YOffset. While the mouse is down, FixedUpdate follows the
 * mouse ray and stores the chosen sector in TilePositionSector, which resetAlign2 can later use to
 * restore the tile.
 */
using UnityEngine;

public class SnappingTile : MonoBehaviour
{
    public GFPolarGrid grid;
    public Collider gridCollider;
    public float YOffset;
    public int TileID;
    public bool newTile;
    public string ProductID;
	public float TilePositionSector;

    private Transform cachedTransform;
    private RotateZoomPlanetAxis objRotateZoomPlanet;
    private DragDetector objDragDetector;
    private bool beingDragged = false;
    private float snapSector;

    void Start()
    {
        cachedTransform = this.transform;
        if (grid)
        {
            gridCollider = grid.gameObject.GetComponent<Collider>();
            if (gridCollider)
            {
                grid.AlignRotateTransform(cachedTransform);
                cachedTransform.position = CalculateOffsetY(YOffset);
            }
        }

        objDragDetector = GameObject.Find("Gesture").GetComponent<DragDetector>();
        objRotateZoomPlanet = GameObject.Find("MainCameraAxis").GetComponent<RotateZoomPlanetAxis>();
    }
	/// <summary>
	/// Restores the tile from TilePositionSector. It sets cachedTransform itself, so it works even
	/// before Start runs.
	/// </summary>
	public void resetAlign2 () {
		cachedTransform = this.transform;
		// Rounds the stored sector to one decimal before aligning. For example, 4.4999 becomes 4.5.
		TilePositionSector = Mathf.Round(TilePositionSector * 10) / 10.0f;
		grid.AlignSectorTransform(cachedTransform, TilePositionSector);
		grid.RotateTransform(cachedTransform);
		cachedTransform.position = CalculateOffsetY(YOffset);
	}
    /// <summary>
    /// Destroys the whole tile object.
    /// </summary>
    public void cancelAlign()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Pauses camera dragging so the press moves the tile instead.
    /// </summary>
    void OnMouseDown()
    {
        beingDragged = true;
        objRotateZoomPlanet.snapDrag = true;
        objRotateZoomPlanet.isStationary = true;
        objDragDetector.enabled = false;
    }

    void OnMouseUp()
    {
        beingDragged = false;
        objRotateZoomPlanet.snapDrag = false;
        objDragDetector.enabled = true;
    }

    void FixedUpdate()
    {
        if (beingDragged)
        {
            DragObject();
        }
    }

    private void DragObject()
    {
        if (!grid || !gridCollider) return;

        Vector3 rayInfo = ShootRay();
        // Snaps to the middle of a three-sector step. For example, a sector of 7.2 gives
        // Floor(2.4) × 3 + 1.5 = 7.5.
        snapSector = (Mathf.Floor(grid.World2Sector(rayInfo, GFAngleMode.radians) / 3) * 3) + 1.5f;

        // Steps outside the range above 1 and below the planet's sector count are ignored, so the
        // tile stays where it was.
        if (snapSector > 1 && snapSector < GameStateManager.instance.getMyPlanetSector())
        {
            grid.AlignSectorTransform(cachedTransform, snapSector);
            grid.RotateTransform(cachedTransform);
            cachedTransform.position = CalculateOffsetY(YOffset);
            TilePositionSector = snapSector;
        }
    }

    private Vector3 ShootRay()
    {
        RaycastHit hit;
        gridCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 90);

        if (hit.collider != null)
        {
            return hit.point;
        }

        return cachedTransform.position;
    }

    /// <summary>
    /// Lowers the first grid coordinate by the given offset.
    /// </summary>
    private Vector3 CalculateOffsetY(float offset)
    {
        Vector3 gridCoords = grid.WorldToGrid(cachedTransform.position);
        gridCoords.x -= offset;
        return grid.GridToWorld(gridCoords);
    }
}
