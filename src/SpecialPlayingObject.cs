using UnityEngine;

/// <summary>
/// Sits beside the PlayingObject of a special piece; AssignBurst fires it, marking the pieces it
/// reaches for removal (and firing the special pieces among them).
/// </summary>
public class SpecialPlayingObject : MonoBehaviour {

	internal bool fired;

	/// <summary>
	/// fruit is the kind a universal piece takes away (the piece it was swapped with); 0 takes the
	/// most common kind on the board. The other pieces ignore it.
	/// </summary>
	public void AssignBurst(int fruit) {
		if (fired) {
			return;
		}
		fired = true;
		PlayingObject item = GetComponent<PlayingObject>();
		item.brust = true;
		GameOperations board = GameOperations.instance;
		int c = item.columnIndex, r = item.rowIndex;
		int lastColumn = LevelStructure.instance.numberOfColumns - 1, lastRow = LevelStructure.instance.numberOfRows - 1;
		switch (item.objectType) {
		case ObjectType.Horizontal:
			board.burstArea(0, lastColumn, r, r);
			break;
		case ObjectType.Vertical:
			board.burstArea(c, c, 0, lastRow);
			break;
		case ObjectType.Cross:
			board.burstArea(0, lastColumn, r, r);
			board.burstArea(c, c, 0, lastRow);
			break;
		case ObjectType.Explosive:
			board.burstArea(c - 1, c + 1, r - 1, r + 1);
			break;
		case ObjectType.HorizontalBlast:
			board.burstArea(0, lastColumn, r - 1, r + 1);
			break;
		case ObjectType.VerticalBlast:
			board.burstArea(c - 1, c + 1, 0, lastRow);
			break;
		case ObjectType.KingCross:
			board.burstArea(0, lastColumn, r - 1, r + 1);
			board.burstArea(c - 1, c + 1, 0, lastRow);
			break;
		case ObjectType.KingExplosive:
			board.burstArea(c - 2, c + 2, r - 2, r + 2);
			break;
		case ObjectType.Universal:
			board.burstFruit((FruitType)fruit);
			break;
		}
	}
}
