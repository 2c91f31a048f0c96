using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The board's settings and prefabs, and the busy flag that the HUD and the butterfly wait on.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager instance;

	public float gapBetweenObjects = 0.66f;
	public EaseType customEaseOutBack = EaseType.EaseOutBack;

	public GameObject backPanelPrefab;			// carries a BackPanelManager
	public GameObject jellyPrefab;
	public GameObject slingShotPrefab;			// carries an InGameItemManager
	public GameObject slingShotTargetPrefab;
	public GameObject basketPrefab;				// carries an InGameBasketManager
	public GameObject exchangePrefab;
	public GameObject exchangeTrailPrefab;

	// Loaded by LevelStructure from Resources: entry i is the i-th kind of fruit or badge of the level.
	internal GameObject[] playingObjectPrefabs;
	internal GameObject[] questBadgePrefab;

	// True from a swap or an item until the board has settled.
	internal bool isBusy;

	internal GameObject temp_SlingShotTarget;
	internal GameObject temp_Exchange;
	internal GameObject temp_ExchangeTrail1;

	void Awake() {
		instance = this;
	}
}
