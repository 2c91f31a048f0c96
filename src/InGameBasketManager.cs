/*
 * Runs a one-shot board effect. The basket slides in, and every normal fruit of one type whose
 * obstacle is None or Butterfly is burned and tagged with a trailing effect. Those pieces are then
 * pulled into the basket, burst, and the board is rechecked. StartFruitBasket consumes the item
 * and starts a chain of coroutines: getFruitToBasket, ShowEffectByItem, moveToBasket, and then
 * enrichBasket and AssignBrustToAll, each started by the one before it. The fruit type is carried
 * in _fruitType and otherFruit, and the spawned effects are kept in electricEffectList so
 * AssignBrustToAll can destroy them.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class InGameBasketManager : MonoBehaviour {

	/// <summary>
	/// Each of the six arrays needs at least indices 0 and 1. enrichBasket activates the pair of
	/// arrays 1 to 6 for Strawberry, Watermelon, Orange, Grape, Banana and Coconut, in that order.
	/// </summary>
	public GameObject[] _selectedFruit1;
	public GameObject[] _selectedFruit2;
	public GameObject[] _selectedFruit3;
	public GameObject[] _selectedFruit4;
	public GameObject[] _selectedFruit5;
	public GameObject[] _selectedFruit6;

	private GameObject _selectedObject;

	private FruitType _fruitType;
	/// <summary>
	/// Set by ShowEffectByItem and read later by enrichBasket and AssignBrustToAll, so those two
	/// only see the right type because they start after it.
	/// </summary>
	private FruitType otherFruit;

	/// <summary>
	/// Holds the tail-effect objects made by universalTailEffect until AssignBrustToAll destroys
	/// them.
	/// </summary>
	private System.Collections.ArrayList electricEffectList;
	
	/// <summary>
	/// The slide-in waits 0.05s and lasts 0.5s, so it ends at 0.55s, before the fruit run starts at
	/// 0.7s. The item is then consumed locally and on the server, and the in-game item UI is
	/// refreshed.
	/// </summary>
	public void StartFruitBasket(FruitType fruitType)
	{
		SoundManager.instance.playPuzzleSound (32);
		
		HOTween.To (transform, 0.5f, new TweenParms().Prop ("position", new Vector3 (0.95f, 0, 0)).Ease (EaseType.EaseOutBack).Delay (0.05f));
		_fruitType = fruitType;

		electricEffectList = new System.Collections.ArrayList();
		
		StartCoroutine (getFruitToBasket (0.7f));
		
		GameStateManager.instance.useMyPuzzleItemByPID ("PU_GITEM4");
		StartCoroutine(ServerDataManager.instance.usePuzzleItemInGame (4));
		PuzzleGUIControl.instance.updateInGameItems ();
	}
	
	IEnumerator getFruitToBasket(float delay = 0f)
	{
		yield return new WaitForSeconds (delay);

		SoundManager.instance.playPuzzleSound (33);

		// Started without yielding, so the 1.5s wait below runs alongside the whole effect chain
		// rather than after it.
		StartCoroutine(ShowEffectByItem (_fruitType));
		yield return new WaitForSeconds(1.5f);
		
		PuzzleGUIControl.instance.Game_Modal.SetActive (false);
	
		// With the default 0.7s delay, the destroy is scheduled 2.2s after StartFruitBasket and
		// fires at about 5.3s.
		Destroy (gameObject, 3.1f);
	}
	
	IEnumerator ShowEffectByItem(FruitType _otherFruitType)
	{
		electricEffectList = new System.Collections.ArrayList();
		otherFruit = _otherFruitType;
		
		int count = 0;
		for (int i = 0; i < ColumnManager.instance.gameColumns.Length; i++) {
			for(int j = 0 ; j < ColumnManager.instance.gameColumns[i].playingObjectsScriptList.Count; j++)
			{
				PlayingObject playObject = (PlayingObject)ColumnManager.instance.gameColumns[i].playingObjectsScriptList[j];
				// moveToBasket repeats this same test, so both passes pick the same pieces while
				// the board is unchanged. The 0.015s wait per match staggers them: for example, 10
				// matches take about 0.15s, plus 0.1s more before moveToBasket starts.
				if(playObject && playObject.fruitType == _otherFruitType && playObject.objectType == ObjectType.NormalObject)
				{
					if(playObject.obstacleType == ObstacleType.None || playObject.obstacleType == ObstacleType.Butterfly)
					{
						Transform target = playObject.transform;
					
						universalTailEffect(target, count++);
						playObject.Burn();
						yield return new WaitForSeconds(0.015f);
					}
				}
			}//end-of-for-loop-J
		}//end-of-for-loop-I
		
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(moveToBasket(_otherFruitType));
	}
	
	/// <summary>
	/// Spawns the effect 0.3 below the basket and parents it to the piece. It then tweens over 0.1s
	/// to the piece's position as captured now; being parented, it follows the piece when
	/// moveToBasket moves it.
	/// </summary>
	private void universalTailEffect(Transform target, int count)
	{
		GameObject effectObj = Instantiate (GamePrefabs.instance.effectItemUniversal[1]) as GameObject;
		
		effectObj.transform.position = transform.position + new Vector3 (0, -0.3f, 0);
		effectObj.transform.parent = target;
		
		
		float t = 0.1f;
		HOTween.To(effectObj.transform, t, new TweenParms().Prop("position", target.position).Ease (EaseType.EaseInSine));
		
		electricEffectList.Add (effectObj);
		
	}
	
	IEnumerator moveToBasket(FruitType _otherFruitType)
	{
		// enrichBasket runs alongside the pull-in below and reads otherFruit, which
		// ShowEffectByItem has already set.
		StartCoroutine (enrichBasket ());
		for (int i = 0; i < ColumnManager.instance.gameColumns.Length; i++) {
			for(int j = 0 ; j < ColumnManager.instance.gameColumns[i].playingObjectsScriptList.Count; j++)
			{
				PlayingObject playObject = (PlayingObject)ColumnManager.instance.gameColumns[i].playingObjectsScriptList[j];
				if(playObject && playObject.fruitType == _otherFruitType && playObject.objectType == ObjectType.NormalObject)
				{
					if(playObject.obstacleType == ObstacleType.None || playObject.obstacleType == ObstacleType.Butterfly)
					{
						// Every matching piece flies over 0.3s to 0.5 below the basket.
						HOTween.To (playObject.transform, 0.3f, new TweenParms().Prop ("position", transform.position + new Vector3(0, -0.5f, 0)).Ease (EaseType.EaseInBack));
						
						yield return new WaitForSeconds(0.015f);
					}
				}
			}
		}
		// Starts once the last tween has begun, not once it has finished.
		StartCoroutine (AssignBrustToAll ());
	}

	/// <summary>
	/// Shows the first object of the matching pair after 0.2s and the second after another 0.2s.
	/// For any other fruit type nothing is shown.
	/// </summary>
	IEnumerator enrichBasket()
	{
		yield return new WaitForSeconds (0.2f);
		
		if (otherFruit == FruitType.Strawberry)
		{
			_selectedFruit1[0].SetActive(true);
			yield return new WaitForSeconds(0.2f);
			_selectedFruit1[1].SetActive(true);
		}
		else if (otherFruit == FruitType.Watermelon)
		{
			_selectedFruit2[0].SetActive(true);
			yield return new WaitForSeconds(0.2f);
			_selectedFruit2[1].SetActive(true);
		}
		else if (otherFruit == FruitType.Orange)
		{
			_selectedFruit3[0].SetActive(true);
			yield return new WaitForSeconds(0.2f);
			_selectedFruit3[1].SetActive(true);
		}
		else if (otherFruit == FruitType.Grape)
		{
			_selectedFruit4[0].SetActive(true);
			yield return new WaitForSeconds(0.2f);
			_selectedFruit4[1].SetActive(true);
		}
		else if (otherFruit == FruitType.Banana)
		{
			_selectedFruit5[0].SetActive(true);
			yield return new WaitForSeconds(0.2f);
			_selectedFruit5[1].SetActive(true);
		}
		else if (otherFruit == FruitType.Coconut)
		{
			_selectedFruit6[0].SetActive(true);
			yield return new WaitForSeconds(0.2f);
			_selectedFruit6[1].SetActive(true);
		}
	}

	IEnumerator AssignBrustToAll()
	{
		yield return new WaitForSeconds (0.2f);
		
		for(int i = 0 ; i < electricEffectList.Count; i++)
		{
			// Each effect is destroyed 0.2s from now. Because the effects are parented to pieces,
			// this is done before the pieces are burst.
			Destroy((GameObject)electricEffectList[i], 0.2f);
		}
		
		for (int i = 0; i < ColumnManager.instance.gameColumns.Length; i++) {
			
			ColumnManager.instance.gameColumns[i].AssignBrustToAllItemsOfFruitBasket(otherFruit);
			
		}
		
		// Called by method name through Invoke, so CheckBoardState runs 0.35s after the burst is
		// assigned.
		GameOperations.instance.Invoke ("CheckBoardState", 0.35f);
		
		yield return new WaitForSeconds (0.5f);
		
		// After 0.5s the basket leaves upward to y 5.5.
		HOTween.To (transform, 0.5f, new TweenParms().Prop ("position", new Vector3 (0.95f, 5.5f, 0)).Ease (EaseType.EaseInBack));
	}

}
