/*
 * Confirms or cancels placement of a planet tile whose SnappingTile is this panel's parent.
 * saveAlign freezes the tile and prunes the tile group, keeping the highest tile ID per sector in
 * ascending sector order. It sends them as an "id:sector" list with the purchase request.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditTileManager : MonoBehaviour
{
	private List<float> tilePostionList = new List<float>();
	/// <summary>
	/// Sorted by sector so the list is built in ascending sector order.
	/// </summary>
	private SortedDictionary<float, int> tilePostionIDDic = new SortedDictionary<float, int>();

	public void saveAlign(){
		SoundManager.instance.playCommonSound(0);
		
		transform.parent.GetComponent<BoxCollider>().enabled = false;
		transform.parent.GetComponent<SnappingTile>().enabled = false;

		string tileJson = string.Empty;
		
		float tileTargetPositionSector = transform.parent.GetComponent<SnappingTile>().TilePositionSector;
		int maxSector = GameStateManager.instance.getMyPlanetSector();

		GameObject myTileObjects = BackgroundManager.instance.myTileObjects;
		
		for(int i = 0; i < myTileObjects.transform.childCount; i++) {
			bool isNewTile = myTileObjects.transform.GetChild(i).GetComponent<SnappingTile>().newTile;
			float tilePostionSector = myTileObjects.transform.GetChild(i).GetComponent<SnappingTile>().TilePositionSector;
			int tileID = myTileObjects.transform.GetChild(i).GetComponent<SnappingTile>().TileID;

			// Removes older tiles on the target sector, while the tile being placed survives
			// through its newTile flag. It also removes any tile outside sectors 1 to maxSector-1.
			// Destroy is deferred, so the loop's indices stay valid.
			if( (tilePostionSector == tileTargetPositionSector && !isNewTile) || tilePostionSector < 1 || tilePostionSector > (maxSector-1) ){
				Destroy(myTileObjects.transform.GetChild(i).gameObject);
			}else{
				// Among tiles on one sector the highest ID wins: IDs 3 and 5 at sector 2 plus ID 4
				// at sector 7 give "5:2,4:7".
				if(tilePostionIDDic.ContainsKey(tilePostionSector)){
					if(tilePostionIDDic[tilePostionSector] < tileID){
						tilePostionIDDic[tilePostionSector] = tileID;
					}	
				}else{
					tilePostionIDDic.Add(tilePostionSector, tileID);
				}
				
			}
		}

		foreach(KeyValuePair<float, int> myTileItem in tilePostionIDDic){
			tileJson += myTileItem.Value.ToString() + ":" + myTileItem.Key.ToString() + ",";
		}
		
		// Trims the trailing comma; an empty list stays empty.
		if(tileJson.Length > 2 && tileJson.Substring(tileJson.Length-1 ,1) == ","){tileJson = tileJson.Substring(0, tileJson.Length-1);}
		
		string tileProductCode = transform.parent.GetComponent<SnappingTile>().ProductID;

		StartCoroutine( ServerDataManager.instance.buyPlanetItem(tileProductCode, 0, tileJson, tileTargetPositionSector) );
		
		this.transform.localScale = Vector3.zero;

		// Destroying this object stops its coroutines, including the purchase request if it is
		// still running after 3.5 seconds.
		Destroy(this.gameObject, 3.5f);
	}

	/// <summary>
	/// Removes the whole tile being placed, and this panel with it.
	/// </summary>
	public void cancelAlign(){
		SoundManager.instance.playCommonSound(0);
		Destroy(transform.parent.gameObject);
	}
	
}
