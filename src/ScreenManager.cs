/*
 * Sets up the puzzle view in landscape with a fixed camera size and the horizontal UI, then places
 * the column manager according to the level's row count. Awake stores this component as the static
 * instance, so the last one awakened wins.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour {
	
	public static ScreenManager instance;
	public Camera mainCamera;
	public GameObject ColumnManager;
	public GameObject HorizontalUI;
	public GameObject VerticalUI;
	public GameObject BGContainer;

	static string   currentOrientation = "Landscape";
	void Awake()
	{
		instance = this;
	}
	
	void Start () 
	{	
		mainCamera.orthographicSize = 3.1f;
		
		HorizontalUI.SetActive(true);
		
		//POSITIONS THE COLUMN MANANGER ACCORDINGLY IN LANDSCAPE MODE
		if(LevelStructure.instance.numberOfRows == 9){
			ColumnManager.transform.localPosition = new Vector3(0.95f, 2.55f, 0f);
		}else if(LevelStructure.instance.numberOfRows == 8){
			ColumnManager.transform.localPosition = new Vector3(0.95f, 2.3f, 0f);
		}else if(LevelStructure.instance.numberOfRows == 7){
			ColumnManager.transform.localPosition = new Vector3(0.95f, 2.1f, 0f);
		}else if(LevelStructure.instance.numberOfRows == 6){
			ColumnManager.transform.localPosition = new Vector3(0.95f, 1.65f, 0f);
		}else if(LevelStructure.instance.numberOfRows <= 5){
			ColumnManager.transform.localPosition = new Vector3(0.95f, 1.4f, 0f);
		}
		
	}
	
	void Update () 
	{
		
	}
	
}
