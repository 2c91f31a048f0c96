/*
 * Plays the slingshot item. The object tweens to a target, plays its animation on arrival, and
 * later bursts the selected board object. MoveToTargetShot is the entry point: it consumes the
 * item and picks one of two finishing coroutines, depending on whether the target has a
 * SpecialPlayingObject. Both paths destroy the temporary target marker, remove burst items, refill
 * the board through GameOperations, close the modal, slide the slingshot down and destroy it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class InGameItemManager : MonoBehaviour {

	public tk2dSpriteAnimator SlingShotAni;
	/// <summary>
	/// Set at once by MoveToTargetShot and read by the finishing coroutines only after their delay.
	/// </summary>
	private GameObject _selectedObject;
	
	public void MoveToTargetShot(Vector3 position, GameObject selectedObject)
	{
		SoundManager.instance.playPuzzleSound (34);
		StartCoroutine (SoundManager.instance.playPuzzleSoundDelay (35, 1.2f));

		// The tween starts after 0.2s and lasts 0.7s, so SlingShotPlay runs at about 0.9s, before
		// either burst at 1.4s or 1.7s.
		HOTween.To (transform, 0.7f, new TweenParms().Prop ("position", position).Ease (EaseType.EaseOutBack).Delay (0.2f).OnComplete(SlingShotPlay));
		_selectedObject = selectedObject;

		// Special pieces burst at 1.4s, ordinary pieces at 1.7s.
		if(selectedObject.GetComponent<SpecialPlayingObject>() != null)
		{
			StartCoroutine (ItemBurstAndFinish (1.4f));
		}
		else
		{
			StartCoroutine (ObjectBurstAndFinish (1.7f));
		}

		GameStateManager.instance.useMyPuzzleItemByPID ("PU_GITEM3");
		StartCoroutine(ServerDataManager.instance.usePuzzleItemInGame (3));
		PuzzleGUIControl.instance.updateInGameItems ();
	}

	public void SlingShotPlay()
	{
		SlingShotAni.Play();
	}

	public IEnumerator ItemBurstAndFinish(float delay=0){
		
		yield return new WaitForSeconds(delay);
		
		Destroy(GameManager.instance.temp_SlingShotTarget);
		
		// The type is read before AssignBurst runs, so the timing is based on the piece as it was
		// before bursting.
		ObjectType specialObjectType = _selectedObject.GetComponent<PlayingObject>().objectType;
		_selectedObject.GetComponent<SpecialPlayingObject>().AssignBurst(0);
		
		// The wait grows with the size of the special effect, and types not listed keep 1.0s. For
		// example, Explosive removes items at 1.1s and refills at 1.2s.
		float interval = 1.0f;
		if(specialObjectType == ObjectType.Horizontal || specialObjectType == ObjectType.Vertical || specialObjectType == ObjectType.Cross)
		{
			interval = 0.8f;
		}
		else if(specialObjectType == ObjectType.Explosive)
		{
			interval = 1.1f;
		}
		else if(specialObjectType == ObjectType.HorizontalBlast || specialObjectType == ObjectType.VerticalBlast || specialObjectType == ObjectType.KingCross)
		{
			interval = 1.2f;
		}
		else if(specialObjectType == ObjectType.KingExplosive)
		{
			interval = 1.3f;
		}
		
		GameOperations.instance.Invoke ("RemoveBurstItems", interval);
		
		StartCoroutine(GameOperations.instance.AddMissingItems (interval + 0.1f));

		// The modal closes 0.7s after the burst, so for intervals above 0.7s it closes before
		// RemoveBurstItems runs.
		yield return new WaitForSeconds (0.7f);
		
		PuzzleGUIControl.instance.Game_Modal.SetActive (false);
		
		HOTween.To (transform, 0.3f, new TweenParms().Prop ("position", new Vector3 (transform.position.x, -4, 0)).Ease (EaseType.EaseInBack));
		// The 3.1s destroy outlasts the 0.3s slide-down.
		Destroy (gameObject, 3.1f);
		
	}

	public IEnumerator ObjectBurstAndFinish(float delay=0){
		
		yield return new WaitForSeconds(delay);
		
		Destroy (GameManager.instance.temp_SlingShotTarget);
		
		
		// Box2, Box3, Leaf2, Leaf3 and Stump2 are not flagged to burst; every other obstacle type,
		// including None, is flagged.
		if (_selectedObject.GetComponent<PlayingObject> ().obstacleType != ObstacleType.Box2 &&
				_selectedObject.GetComponent<PlayingObject> ().obstacleType != ObstacleType.Box3 &&
				_selectedObject.GetComponent<PlayingObject> ().obstacleType != ObstacleType.Leaf3 &&
				_selectedObject.GetComponent<PlayingObject> ().obstacleType != ObstacleType.Leaf2 &&
				_selectedObject.GetComponent<PlayingObject> ().obstacleType != ObstacleType.Stump2
			) {
			_selectedObject.GetComponent<PlayingObject> ().brust = true;
		}
		
		// All eight obstacle types here get CheckObstaclesSpecial, so Box1, Leaf1 and Stump1 are
		// both flagged and checked, while the other five are only checked.
		if (_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Box1 ||
				_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Box2 ||
				_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Box3 ||
				_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Leaf3 ||
				_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Leaf2 ||
				_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Leaf1 ||
				_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Stump1 ||
				_selectedObject.GetComponent<PlayingObject> ().obstacleType == ObstacleType.Stump2
			) 
		{
			_selectedObject.GetComponent<PlayingObject> ().CheckObstaclesSpecial ();
		}


		SoundManager.instance.playPuzzleSound (36);
		
		// Removal at 0.1s, a direct board check after 0.1s, and the refill at 0.2s.
		GameOperations.instance.Invoke ("RemoveBurstItems", 0.1f);
		
		StartCoroutine(GameOperations.instance.AddMissingItems (0.2f));
		
		yield return new WaitForSeconds(0.1f);
		
		GameOperations.instance.CheckBoardState ();
		
		yield return new WaitForSeconds (0.7f);
		
		PuzzleGUIControl.instance.Game_Modal.SetActive (false);
		
		HOTween.To (transform, 0.3f, new TweenParms().Prop ("position", new Vector3 (transform.position.x, -4, 0)).Ease (EaseType.EaseInBack));
		Destroy (gameObject, 3.1f);
		
	}

}
