using UnityEngine;

/// <summary>
/// The layout of one board column, on the LevelColumnObject prefab. LevelStructure fills every array
/// with one entry per row (row 0 at the top) from the level data.
/// </summary>
public class ColumnStructure : MonoBehaviour {

	public int[] itemAvailability;	// 0 no cell, otherwise a cell
	public int[] jelly;				// layers of jelly under the cell
	public int[] obstacles;			// (int)ObstacleType
	public int[] itemFruitType;		// (int)FruitType of a fixed fruit, 0 random
}
