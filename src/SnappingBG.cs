/*
 * Aligns this object to a polar grid in Start, when the grid and its collider exist, and again on
 * resetAlign. Each time it then shifts the object by YOffset along the grid's x coordinate.
 */
using UnityEngine;

public class SnappingBG : MonoBehaviour {

	public GFPolarGrid grid;
	
	public Collider gridCollider;
	public float YOffset;
	
	Transform cachedTransform;
    internal bool tileEdit = false;

	
	void Start () {
		cachedTransform = transform;		
		
		if (grid)
		{
			//set up the collider so we can drag on it
			gridCollider = grid.gameObject.GetComponent<Collider>();
			
			if (gridCollider)
			{
				grid.AlignRotateTransform(cachedTransform);
				cachedTransform.position = CalculateOffsetY(YOffset);
				
			}
		}
	}
	
	/// <summary>
	/// Converts to grid space, subtracts offset from x and converts back, so the shift follows the
	/// grid rather than the world axes.
	/// </summary>
	Vector3 CalculateOffsetY(float offset)
	{
		Vector3 converted = grid.WorldToGrid(cachedTransform.position);
		converted.x -= offset;
		return grid.GridToWorld(converted);
	}
	
	public void resetAlign()
	{
		grid.AlignRotateTransform(cachedTransform);
		cachedTransform.position = CalculateOffsetY(YOffset);
	}
}
