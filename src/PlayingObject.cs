using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// One piece on the board: a fruit (NormalObject), a special piece, an obstacle (Normal with an
/// obstacleType) or a badge (Normal, no fruit, no obstacle). The engine's input messages on its
/// collider hand taps and drags to SwapTwoObject.
/// </summary>
public class PlayingObject : MonoBehaviour {

	public FruitType fruitType;
	public ObjectType objectType = ObjectType.NormalObject;
	public ObstacleType obstacleType = ObstacleType.None;

	// Marked for removal by the next RemoveBurstItems.
	internal bool brust;
	internal int columnIndex, rowIndex;

	Vector3 pressPosition;

	void OnMouseDown() {
		pressPosition = Input.mousePosition;
		SwapTwoObject.instance.pressObject(this);
	}

	void OnMouseDrag() {
		SwapTwoObject.instance.dragObject(this, Input.mousePosition - pressPosition);
	}

	/// <summary>
	/// The flash of a piece that is about to go.
	/// </summary>
	public void Burn() {
		HOTween.To(transform, 0.15f, new TweenParms().Prop("localScale", transform.localScale * 1.2f).Loops(2, LoopType.Yoyo));
	}

	/// <summary>
	/// Takes one layer off a box, leaf or stump. The last layer is counted and the piece is marked
	/// for removal.
	/// </summary>
	public void CheckObstaclesSpecial() {
		if (obstacleType == ObstacleType.Box3 || obstacleType == ObstacleType.Box2 || obstacleType == ObstacleType.Leaf3 || obstacleType == ObstacleType.Leaf2 || obstacleType == ObstacleType.Stump2) {
			obstacleType = obstacleType - 1;
		} else if (obstacleType == ObstacleType.Box1 || obstacleType == ObstacleType.Leaf1 || obstacleType == ObstacleType.Stump1) {
			PuzzleUIManager.instance.ItemCollectCount(objectType, fruitType, obstacleType);
			obstacleType = ObstacleType.None;
			brust = true;
		}
	}
}
