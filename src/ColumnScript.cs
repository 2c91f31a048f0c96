using UnityEngine;
using System.Collections;

/// <summary>
/// One column of the board, added at run time by ColumnManager (which sets columnIndex after
/// AddComponent, so the column is built in Start). Both lists are indexed by row, row 0 at the top,
/// and hold null where a cell is empty.
/// </summary>
public class ColumnScript : MonoBehaviour {

	internal int columnIndex;
	internal PlayingObject[] playingObjectsScript;
	internal ArrayList playingObjectsScriptList = new ArrayList();
	internal GameObject[] jellyObjects;

	IEnumerator Start() {
		while (GameManager.instance.playingObjectPrefabs == null) {
			yield return null;
		}
		LevelStructure level = LevelStructure.instance;
		ColumnStructure structure = level.columnStructures[columnIndex];
		GameOperations board = GameOperations.instance;
		int rows = level.numberOfRows;
		playingObjectsScript = new PlayingObject[rows];
		jellyObjects = new GameObject[rows];
		for (int r = 0; r < rows; r++) {
			playingObjectsScriptList.Add(null);
		}
		for (int r = 0; r < rows; r++) {
			if (structure.itemAvailability[r] == 0) {
				continue;
			}
			GameObject panel = (GameObject)Instantiate(GameManager.instance.backPanelPrefab);
			panel.transform.parent = transform;
			panel.transform.localPosition = board.cellPosition(r) + new Vector3(0f, 0f, 1f);
			BackPanelManager checker = panel.GetComponent<BackPanelManager>();
			checker.columnIndex = columnIndex;
			checker.rowIndex = r;
			checker.setChecker();

			if (structure.jelly[r] != 0) {
				jellyObjects[r] = (GameObject)Instantiate(GameManager.instance.jellyPrefab);
				jellyObjects[r].transform.parent = transform;
				jellyObjects[r].transform.localPosition = board.cellPosition(r) + new Vector3(0f, 0f, 0.5f);
			}

			ObstacleType obstacle = (ObstacleType)structure.obstacles[r];
			PlayingObject item;
			if (GameOperations.isBlocker(obstacle)) {
				item = board.newObstacle(obstacle);
			} else {
				FruitType fruit = structure.itemFruitType[r] != 0 ? (FruitType)structure.itemFruitType[r] : board.pickStartFruit(columnIndex, r);
				item = board.newFruit(fruit);
				item.obstacleType = obstacle;
			}
			setItem(r, item);
			item.transform.localPosition = board.cellPosition(r);
		}

		// Startup items: slot 1 a cross, 2 an explosive, 3 a universal piece.
		if (level.startupItemsIndex != null) {
			for (int k = 0; k < level.startupItemsIndex.GetLength(0); k++) {
				if (level.startupItemsIndex[k, 0] != columnIndex) {
					continue;
				}
				PlayingObject item = playingObjectsScript[level.startupItemsIndex[k, 1]];
				int type = level.startupitemType[k];
				board.makeSpecial(item, type == 1 ? ObjectType.Cross : type == 2 ? ObjectType.Explosive : ObjectType.Universal);
				level.startupitemObject.Add(item.gameObject);
			}
		}
	}

	internal void setItem(int row, PlayingObject item) {
		playingObjectsScript[row] = item;
		playingObjectsScriptList[row] = item;
		if (item == null) {
			return;
		}
		item.columnIndex = columnIndex;
		item.rowIndex = row;
		item.name = "Piece" + columnIndex + "," + row;	// a piece is named by its cell
		item.transform.parent = transform;
	}

	/// <summary>
	/// The smart basket's pick: plain pieces of that fruit, bare or carrying the butterfly.
	/// </summary>
	public void AssignBrustToAllItemsOfFruitBasket(FruitType fruit) {
		foreach (PlayingObject item in playingObjectsScript) {
			if (item && item.fruitType == fruit && item.objectType == ObjectType.NormalObject && (item.obstacleType == ObstacleType.None || item.obstacleType == ObstacleType.Butterfly)) {
				item.brust = true;
			}
		}
	}
}
