/*
 * Creates one child column per level column, gives each its index, and spaces them one gap plus
 * 0.01 apart, centred on this transform, with column 0 at the right.
 */
using UnityEngine;

public class ColumnManager : MonoBehaviour {

	public static ColumnManager instance;
	
	internal ColumnScript[] gameColumns;
	internal int numberOfColumns;
	
	void Awake()
	{
		instance = this;
	}
	void Start () 
	{
		numberOfColumns=LevelStructure.instance.numberOfColumns;
		gameColumns=new ColumnScript[numberOfColumns];
		for(int i=0;i<gameColumns.Length;i++)
		{
			GameObject go=new GameObject();
			gameColumns[i]=go.AddComponent<ColumnScript>();
			go.transform.parent=transform;
			go.name="Column "+i;
		}
		
		float posX=5f/2;
		float suffix=GameManager.instance.gapBetweenObjects+0.01f;
		
		// With an odd count, the middle column sits at x 0: for 5 columns and a step of 1.01, the
		// columns sit at 2.02, 1.01, 0, -1.01 and -2.02. An even count shifts everything by half a
		// step, so 4 columns sit at 1.515 to -1.515.
		if(numberOfColumns%2==1)
		{
			posX=(numberOfColumns/2)*(suffix);
		}
		else
		{
			posX=(numberOfColumns/2)*(suffix)-(suffix/2);
		}
			
		for(int i=0;i<gameColumns.Length;i++)
		{
			if(i<numberOfColumns)
			{
				gameColumns[i].columnIndex=i;
				gameColumns[i].transform.localPosition=new Vector3(posX-i*(suffix),0,0);
			}
			else
			{
				Destroy(gameColumns[i].gameObject);
			}
		}
		
		ColumnScript[] newGameColumns=new ColumnScript[numberOfColumns];

		for(int i=0;i<numberOfColumns;i++)
		{
			newGameColumns[i]=gameColumns[i];
		}
		gameColumns=newGameColumns;
	}
	
}
