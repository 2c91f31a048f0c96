/*
 * Moves a butterfly sprite across the puzzle grid and attaches it to a board object. Start reads a
 * local x for each column and a y for each row, picks a target cell from the level's butterfly
 * position list, and flies in from a fixed point beside the grid. moveFirst later picks the next
 * cell and flies there from the previous one. When the picked object is plain, both prefer a
 * listed cell holding a fruit, and both end in attachToFruit, which parents the butterfly to the
 * object in that cell. GameOperations flags and counters track whether the butterfly is moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ButterFlyMove : MonoBehaviour {

	/// <summary>
	/// Animation objects indexed by the type passed to showButterFlyAni: 0 is shown while flying
	/// and 1 once attached.
	/// </summary>
	public GameObject[] bufferFlyAni;
	
	private int B_NumberOfRows;
	private int B_NumberOfColumns;
	
	/// <summary>
	/// Local x of each column and y of each row, indexed by the cell indices used below.
	/// </summary>
	private float[] X_PositionArray;
	private float[] Y_PositionArray;
	
	private int moveCount;
	
	private Vector3[] path = new Vector3[1];
	
	/// <summary>
	/// Previous and next target cells as [column index, row index].
	/// </summary>
	internal int[] oldPosition = new int[2];
	internal int[] newPosition = new int[2];
	
	IEnumerator Start()
	{
		// A column of -1 makes the first showButterFlyAni(0) face the flipped way.
		newPosition[0] = -1;
		showButterFlyAni(0);
		B_NumberOfRows=LevelStructure.instance.numberOfRows;
		B_NumberOfColumns=LevelStructure.instance.numberOfColumns;
		X_PositionArray = new float[B_NumberOfColumns];
		Y_PositionArray = new float[B_NumberOfRows];
		
		for(int i=0;i<B_NumberOfColumns;i++)
		{
			X_PositionArray[i] = ColumnManager.instance.gameColumns[i].transform.localPosition.x;
		}
		
		for(int i=0;i<B_NumberOfRows;i++)
		{
			// Rows go downward from 0 by the object gap; with a gap of 0.8, row 2 sits at y =
			// -1.6.
			Y_PositionArray[i] = -GameManager.instance.gapBetweenObjects * i;
		}
		
		int rndPos = Random.Range(0,LevelStructure.instance.butterFlyPosition.Count-1);
		
		int X_posindex = LevelStructure.instance.butterFlyPosition[rndPos][0];
		int Y_posindex = LevelStructure.instance.butterFlyPosition[rndPos][1];
		
		// The column may not yet hold an object at this row, so the lookup below waits, polling
		// every 0.01 s, until the column's list is long enough.
		if(Y_posindex>=ColumnManager.instance.gameColumns[X_posindex].playingObjectsScriptList.Count)
		{
			while(true)
			{
				if(Y_posindex<ColumnManager.instance.gameColumns[X_posindex].playingObjectsScriptList.Count)
					break;
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		PlayingObject playobject=null;
		// For an empty slot, Start keeps drawing random listed cells until one holds an object.
		if(ColumnManager.instance.gameColumns[X_posindex].playingObjectsScriptList[Y_posindex] == null)
		{
			while(true)
			{
				rndPos = Random.Range(0,LevelStructure.instance.butterFlyPosition.Count-1);
				
				X_posindex = LevelStructure.instance.butterFlyPosition[rndPos][0];
				Y_posindex = LevelStructure.instance.butterFlyPosition[rndPos][1];
				
				if(ColumnManager.instance.gameColumns[X_posindex].playingObjectsScriptList[Y_posindex] != null)
				{
					playobject=(PlayingObject)ColumnManager.instance.gameColumns[X_posindex].playingObjectsScriptList[Y_posindex];
					break;
				}
				yield return new WaitForSeconds(0.01f);
			}
		}
		else
		{
			playobject=(PlayingObject)ColumnManager.instance.gameColumns[X_posindex].playingObjectsScriptList[Y_posindex];
		}
		
		// A plain object (normal, no fruit, no obstacle) is replaced by the first listed cell,
		// other than oldPosition, that holds a fruit; if there is none, the plain cell is kept.
		if(playobject.objectType==ObjectType.Normal && playobject.fruitType == FruitType.None && playobject.obstacleType == ObstacleType.None)
		{
			int _iTempNewX_PositionInDex = 0;
			int _iTempNewY_PositionInDex = 0;
			
			for(int i=0;i<LevelStructure.instance.butterFlyPosition.Count;i++)
			{
				_iTempNewX_PositionInDex = LevelStructure.instance.butterFlyPosition[i][0];
				_iTempNewY_PositionInDex = LevelStructure.instance.butterFlyPosition[i][1];
				
				if(_iTempNewX_PositionInDex != oldPosition[0] || _iTempNewY_PositionInDex != oldPosition[1])
				{
					if(ColumnManager.instance.gameColumns[_iTempNewX_PositionInDex].playingObjectsScriptList[_iTempNewY_PositionInDex] != null &&
					   ((PlayingObject)ColumnManager.instance.gameColumns[_iTempNewX_PositionInDex].playingObjectsScriptList[_iTempNewY_PositionInDex]).fruitType != FruitType.None)
					{
						X_posindex = _iTempNewX_PositionInDex;
						Y_posindex = _iTempNewY_PositionInDex;
						break;
					}
				}
			}
		}
		// In this tutorial case, the target is always column 5, row 4.
		if(GameStateManager.instance.getMyPuzzleStartAt()==5 && GameStateManager.instance.getPuzzleTutorial() <5)
		{
			X_posindex = 5;
			Y_posindex = 4;
		}
		

		
		// On the first moveFirst call oldPosition still holds this cell, so that flight is
		// measured from here.
		oldPosition[0] = X_posindex;
		oldPosition[1] = Y_posindex;
		
		transform.localPosition= new Vector3(-2.7f,1,0);
		
		// Flight time scales with distance at 0.2 s per unit, so a 5-unit flight takes 1 s after
		// the 1 s delay.
		float distInitNew = Vector2.Distance(new Vector2(-2.7f,1),new Vector2(X_PositionArray[X_posindex],Y_PositionArray[Y_posindex]));
		
		// Wait until the board is not busy before flying in.
		while(true)
		{
			if(!GameManager.instance.isBusy)
				break;
			yield return new WaitForSeconds(0.01f);
		}
		StartCoroutine(SoundManager.instance.playPuzzleSoundDelay(24,0.7f));
		GameOperations.instance.isButterFlyMoving=true;
		GameOperations.instance.ButterFlyMoveCount++;
		// attachToFruit receives the column and row as the tween's parameters.
		HOTween.To(transform,distInitNew*0.2f,new TweenParms().Prop("localPosition",new Vector3(X_PositionArray[X_posindex],Y_PositionArray[Y_posindex],0),false)	
				          .Ease(EaseType.Linear).Delay(1.0f)
						       .OnComplete(new TweenDelegate.TweenCallbackWParms(attachToFruit),X_posindex,Y_posindex));
	
	}

	public IEnumerator moveFirst()
	{
		// Reparenting puts the butterfly in the column manager's space, the same space the column
		// x values were read in.
		transform.parent = LevelStructure.instance.ColumnManager.transform;
		int rndPos = Random.Range(0,LevelStructure.instance.butterFlyPosition.Count-1);
		
		int X_posindex = LevelStructure.instance.butterFlyPosition[rndPos][0];
		int Y_posindex = LevelStructure.instance.butterFlyPosition[rndPos][1];
		if(moveCount==0)
		{
			newPosition[0] = X_posindex;
			newPosition[1] = Y_posindex;
		}
		else
		{
			oldPosition[0] = newPosition[0];
			oldPosition[1] = newPosition[1];
			newPosition[0] = X_posindex;
			newPosition[1] = Y_posindex;
			// If the last cell comes up again, it is replaced by the entry 7 places further on,
			// wrapping around; with 10 entries, index 5 becomes 2.
			if(oldPosition[0] == newPosition[0] && oldPosition[1] == newPosition[1])
			{
				int difference = 7;
				int newIndex =  (rndPos+difference) % LevelStructure.instance.butterFlyPosition.Count;
				newPosition[0] = LevelStructure.instance.butterFlyPosition[newIndex][0];
				newPosition[1] = LevelStructure.instance.butterFlyPosition[newIndex][1];
			}
		}
		
		PlayingObject playobject=null;
		
		if(newPosition[1]>=ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList.Count)
		{
			while(true)
			{
				if(newPosition[1]<ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList.Count)
					break;
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		// For an empty or plain slot, the loop switches to the entry 7 after rndPos. rndPos does
		// not change inside the loop, so that same entry is polled every 0.1 s until it holds an
		// object.
		if(ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList[newPosition[1]] == null || 
		   (((PlayingObject)ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList[newPosition[1]]).objectType==ObjectType.Normal &&
	        ((PlayingObject)ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList[newPosition[1]]).fruitType==FruitType.None &&
	        ((PlayingObject)ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList[newPosition[1]]).obstacleType==ObstacleType.None))
		{
			while(true)
			{
				int difference = 7;
				int newIndex = (rndPos+difference) % LevelStructure.instance.butterFlyPosition.Count;
				newPosition[0] = LevelStructure.instance.butterFlyPosition[newIndex][0];
				newPosition[1] = LevelStructure.instance.butterFlyPosition[newIndex][1];
				
				if(ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList[newPosition[1]] != null)
				{
					playobject=(PlayingObject)ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList[newPosition[1]];
					break;
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			playobject=(PlayingObject)ColumnManager.instance.gameColumns[newPosition[0]].playingObjectsScriptList[newPosition[1]];
		}
		
		// Same fruit preference as in Start, skipping the previous cell.
		if(playobject.objectType==ObjectType.Normal && playobject.fruitType == FruitType.None && playobject.obstacleType == ObstacleType.None)
		{
			int _iTempNewX_PositionInDex = 0;
			int _iTempNewY_PositionInDex = 0;
			
			for(int i=0;i<LevelStructure.instance.butterFlyPosition.Count;i++)
			{
				_iTempNewX_PositionInDex = LevelStructure.instance.butterFlyPosition[i][0];
				_iTempNewY_PositionInDex = LevelStructure.instance.butterFlyPosition[i][1];
				
				if(_iTempNewX_PositionInDex != oldPosition[0] || _iTempNewY_PositionInDex != oldPosition[1])
				{
					if(ColumnManager.instance.gameColumns[_iTempNewX_PositionInDex].playingObjectsScriptList[_iTempNewY_PositionInDex] != null &&
					   ((PlayingObject)ColumnManager.instance.gameColumns[_iTempNewX_PositionInDex].playingObjectsScriptList[_iTempNewY_PositionInDex]).fruitType != FruitType.None)
					{
						newPosition[0] = _iTempNewX_PositionInDex;
						newPosition[1] = _iTempNewY_PositionInDex;
						break;
					}
				}
			}
		}
		
		showButterFlyAni(0);
		
		// Flight time is 0.22 s per unit between the old and new cell, with no start delay.
		float distOldNew = Vector2.Distance(new Vector2(X_PositionArray[oldPosition[0]],Y_PositionArray[oldPosition[1]]),new Vector2(X_PositionArray[newPosition[0]],Y_PositionArray[newPosition[1]]));
		path[0] = new Vector3(X_PositionArray[newPosition[0]],Y_PositionArray[newPosition[1]],0);
		GameOperations.instance.isButterFlyMoving=true;
		HOTween.To(transform,distOldNew*0.22f,new TweenParms().Prop("localPosition",path[0],false)	
				          .Ease(EaseType.Linear)
						       .OnComplete(new TweenDelegate.TweenCallbackWParms(attachToFruit),newPosition[0],newPosition[1]));
		
		// Once moveCount is nonzero, later calls move newPosition into oldPosition; GameOperations
		// gets the same count.
		moveCount++;
		GameOperations.instance.ButterFlyMoveCount=moveCount;
	}
	
	/// <summary>
	/// Tween completion callback: switches to the attached animation, makes this butterfly the only
	/// entry in the quest list, and attaches it to the column and row passed as tween parameters.
	/// </summary>
	void attachToFruit(TweenEvent data)
	{
		showButterFlyAni(1);
		GameOperations.instance.QuestButterFlyList.Clear();
		GameOperations.instance.QuestButterFlyList.Add(gameObject);
		StartCoroutine(setButterFlyAttached((int)((object[])data.parms)[0],(int)((object[])data.parms)[1]));
		
	}
	
	/// <summary>
	/// Reads playingObjectsScript every 0.15 s until the cell holds an object, then parents the
	/// butterfly to it so it follows that object. Only then is isButterFlyMoving cleared.
	/// </summary>
	IEnumerator setButterFlyAttached(int posX,int posY)
	{
		while(true)
		{
			if(ColumnManager.instance.gameColumns[posX].playingObjectsScript[posY] != null)
			{
				transform.parent = ColumnManager.instance.gameColumns[posX].playingObjectsScript[posY].gameObject.transform;
				GameOperations.instance.isButterFlyMoving=false;
				break;
			}
			
			yield return new WaitForSeconds(0.15f);

		}
	}
	
	/// <summary>
	/// Type 0 also sets facing: yaw 180 when heading to a lower column index or before any move,
	/// else 0, both tilted -20 on z. Type 2 also plays a sound.
	/// </summary>
	public void showButterFlyAni(int type=0)
	{
		if(type==0)
		{
			if(newPosition[0] < oldPosition[0] || newPosition[0]==-1)
			{
				bufferFlyAni[0].transform.eulerAngles = new Vector3(0,180,-20);
			}
			else
			{
				bufferFlyAni[0].transform.eulerAngles = new Vector3(0,0,-20);
			}
		}
		else if(type==2)
		{
			SoundManager.instance.playPuzzleSound(23);
		}
		
		// Only the entry at index type is activated and restarted from frame 0; every other entry
		// is hidden.
		for(int i=0;i<bufferFlyAni.Length;i++)
		{
			if(i==type)
			{
				bufferFlyAni[i].SetActive(true);
				bufferFlyAni[i].GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
			}
			else
			{
				bufferFlyAni[i].SetActive(false);
			}
		}
	}
}
