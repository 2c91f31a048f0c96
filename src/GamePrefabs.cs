using UnityEngine;

/// <summary>
/// The effect and score prefabs of the puzzle scene, set in the inspector.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
	public static GamePrefabs instance;

	public GameObject[] effectItemUniversal;	// [1] basket trail
	public GameObject effectShuffle;			// carries a ParticleSystem
	public GameObject effectStartupItem;
	public GameObject effectJoyMode;
	public GameObject effectJoyScore;
	public GameObject effectUIScoreUpPanel;
	public GameObject[] effectUIStarBurst;		// [0] HUD star, [1] result star
	public GameObject scoreObject;				// carry a tk2dTextMesh
	public GameObject scoreJoyObject;

	void Awake(){
		instance = this;
	}
}
