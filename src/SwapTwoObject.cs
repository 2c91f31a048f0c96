/*
 * Turns taps and drags on board pieces into moves. pressObject and dragObject pick the pair of
 * pieces, swapTwoObjects checks it, and swapRoutine animates the swap, undoing it unless a special
 * fires or a match forms. selectedObject carries a tapped piece over to the next tap. dragDone
 * makes one gesture yield at most one move or one item use. While an item is armed, presses go to
 * applyItem, which picks the slingshot, basket or exchange by the item type. Both routines set
 * GameManager.isBusy first, so isInputLocked refuses input while the pieces move.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Takes the player's moves from the pieces' input: a drag from a piece towards a neighbour, or a
/// tap on a piece then on its neighbour, swaps the two (swapTwoObjects). While an in-game item is
/// armed, a tap applies the item to the piece instead.
/// </summary>
public class SwapTwoObject : MonoBehaviour {

	public static SwapTwoObject instance;

	public float dragDistance = 30f;	// screen pixels a drag must cover to count as a swap

	/// <summary>
	/// Read here but not set here. While it is true, presses apply the armed item and drags are
	/// ignored.
	/// </summary>
	internal bool InGameItemPreApply;
	/// <summary>
	/// Set by the first exchange tap. Together with exchangeObject it lets the second tap be told
	/// apart from the first.
	/// </summary>
	internal bool InGameItemExchange;

	/// <summary>
	/// The piece tapped last, waiting for a tap on a neighbour. It is cleared when a move starts.
	/// </summary>
	PlayingObject selectedObject;
	PlayingObject exchangeObject;
	/// <summary>
	/// Reset on every press and set once the press or drag has acted, so the drag events that
	/// follow in the same gesture are ignored.
	/// </summary>
	bool dragDone;

	void Awake() {
		instance = this;
	}

	bool isInputLocked() {
		return GameManager.instance.isBusy || PuzzleUIManager.instance.isFinish
			|| PuzzleGUIControl.instance.Game_Modal.activeSelf || PuzzleGUIControl.instance.Container_Modal.activeSelf
			|| PuzzleGUIControl.instance.popUpContainerOpen;
	}

	/// <summary>
	/// A tap on a neighbour of the selected piece swaps the two. A tap on any other piece, or on
	/// the same one, makes it the selection.
	/// </summary>
	internal void pressObject(PlayingObject item) {
		dragDone = false;
		if (isInputLocked()) {
			return;
		}
		if (InGameItemPreApply) {
			dragDone = true;
			applyItem(item);
			return;
		}
		if (selectedObject && selectedObject != item && GameOperations.isNeighbour(selectedObject, item)) {
			PlayingObject first = selectedObject;
			selectedObject = null;
			dragDone = true;
			swapTwoObjects(first, item);
			return;
		}
		selectedObject = item;
	}

	/// <summary>
	/// A drag shorter than dragDistance leaves the press as a tap. The longer axis of delta picks
	/// the direction. Example: delta (40, -10) gives c - 1, and delta (5, 35) has a magnitude of
	/// about 35.4, is vertical, and gives r - 1, toward row 0 at the top.
	/// </summary>
	internal void dragObject(PlayingObject item, Vector3 delta) {
		if (dragDone || InGameItemPreApply || delta.magnitude < dragDistance) {
			return;
		}
		dragDone = true;
		selectedObject = null;
		// Column 0 is on the right and row 0 at the top.
		int c = item.columnIndex, r = item.rowIndex;
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
			c += delta.x > 0 ? -1 : 1;
		} else {
			r += delta.y > 0 ? -1 : 1;
		}
		PlayingObject other = GameOperations.instance.getObject(c, r);
		// No piece at the target means no move, but dragDone stays set for the rest of the
		// gesture.
		if (other) {
			swapTwoObjects(item, other);
		}
	}

	/// <summary>
	/// A move: swaps two neighbouring pieces, and swaps them back if that makes no match.
	/// </summary>
	public void swapTwoObjects(PlayingObject first, PlayingObject second) {
		GameOperations board = GameOperations.instance;
		// dragObject does no lock check of its own, so the lock is tested here, together with
		// adjacency and whether each piece can move.
		if (isInputLocked() || InGameItemPreApply || !GameOperations.isNeighbour(first, second) || !board.canSwap(first) || !board.canSwap(second)) {
			return;
		}
		StartCoroutine(swapRoutine(first, second));
	}

	IEnumerator swapRoutine(PlayingObject first, PlayingObject second) {
		GameOperations board = GameOperations.instance;
		// Set before the animation so that isInputLocked blocks new input during the waits. Each
		// wait is 0.05 s longer than the 0.2 s exchange.
		GameManager.instance.isBusy = true;
		board.StopShowingHint();
		board.exchangeObjects(first, second, 0.2f);
		yield return new WaitForSeconds(0.25f);

		// fireSpecials runs first. When it fires, the swap counts as a move even without a match,
		// and the match checks are skipped.
		if (!fireSpecials(first, second) && !board.hasMatchAt(first) && !board.hasMatchAt(second)) {
			// No match, so the pieces are swapped back, input is freed and the hint is scheduled
			// again in 5 s. No move is spent.
			board.exchangeObjects(first, second, 0.2f);
			yield return new WaitForSeconds(0.25f);
			GameManager.instance.isBusy = false;
			board.Invoke("ShowHint", 5f);
			yield break;
		}

		board.ButterFlyMoveCount++;
		StartCoroutine(PuzzleUIManager.instance.subMoveCount());
		if (PuzzleGUIControl.instance.isTutorial && GameObject.Find("Tutorial_Puzzle")) {
			GameObject.Find("Tutorial_Puzzle").GetComponent<TutorialPuzzleController>().destoryTutorial();
		}
		// The board needs the swapped pair before CheckBoardState runs.
		board.swappedObjects = new PlayingObject[] { first, second };
		board.CheckBoardState();
	}

	/// <summary>
	/// A universal piece swapped with anything, or two special pieces swapped together, fire at once.
	/// </summary>
	bool fireSpecials(PlayingObject first, PlayingObject second) {
		SpecialPlayingObject a = first.GetComponent<SpecialPlayingObject>();
		SpecialPlayingObject b = second.GetComponent<SpecialPlayingObject>();
		if (first.objectType != ObjectType.Universal && second.objectType != ObjectType.Universal && (a == null || b == null)) {
			return false;
		}
		if (a != null) {
			a.AssignBurst((int)second.fruitType);
		}
		if (b != null) {
			b.AssignBurst((int)first.fruitType);
		}
		return true;
	}

	/// <summary>
	/// Item types 2, 3 and 4 are the slingshot, the basket and the exchange, and each adds to
	/// inGameItemUseCount at its own index. Any other type, or a piece that fails its check, leaves
	/// the tap unused and the item still armed.
	/// </summary>
	void applyItem(PlayingObject item) {
		int itemType = PuzzleGUIControl.instance.ItemUse_Panel.GetComponent<ItemUseManager>().itemType;
		if (itemType == 2 && !GameOperations.isBadge(item)) {
			useSlingShot(item);
		} else if (itemType == 3 && item.fruitType != FruitType.None) {
			useBasket(item);
		} else if (itemType == 4 && GameOperations.instance.canSwap(item)) {
			useExchange(item);
		}
	}

	void useSlingShot(PlayingObject item) {
		// Opening Game_Modal locks input through isInputLocked while the shot flies. The target is
		// parented to the piece so that it follows the piece.
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		GameManager.instance.temp_SlingShotTarget = (GameObject)Instantiate(GameManager.instance.slingShotTargetPrefab, item.transform.position, Quaternion.identity);
		GameManager.instance.temp_SlingShotTarget.transform.parent = item.transform;
		GameObject slingShot = (GameObject)Instantiate(GameManager.instance.slingShotPrefab, new Vector3(0.95f, -4f, 0f), Quaternion.identity);
		PuzzleUIManager.instance.inGameItemUseCount[2]++;
		closeItem();
		slingShot.GetComponent<InGameItemManager>().MoveToTargetShot(item.transform.position, item.gameObject);
	}

	void useBasket(PlayingObject item) {
		PuzzleGUIControl.instance.Game_Modal.SetActive(true);
		GameObject basket = (GameObject)Instantiate(GameManager.instance.basketPrefab, new Vector3(0.95f, 5.5f, 0f), Quaternion.identity);
		PuzzleUIManager.instance.inGameItemUseCount[3]++;
		closeItem();
		basket.GetComponent<InGameBasketManager>().StartFruitBasket(item.fruitType);
	}

	/// <summary>
	/// The exchange item: the first tap marks a piece, the second swaps it with any other piece.
	/// </summary>
	void useExchange(PlayingObject item) {
		// The first tap, or a tap with no piece marked, marks this piece and puts the marker and
		// the trail on it.
		if (!InGameItemExchange || !exchangeObject) {
			InGameItemExchange = true;
			exchangeObject = item;
			GameManager.instance.temp_Exchange = (GameObject)Instantiate(GameManager.instance.exchangePrefab, item.transform.position, Quaternion.identity);
			GameManager.instance.temp_Exchange.transform.parent = item.transform;
			GameManager.instance.temp_ExchangeTrail1 = (GameObject)Instantiate(GameManager.instance.exchangeTrailPrefab, item.transform.position, Quaternion.identity);
			return;
		}
		// Tapping the marked piece again does nothing.
		if (item == exchangeObject) {
			return;
		}
		// On the second tap the markers are removed, the item is used locally and on the server,
		// the counts are updated, and only then does the exchange start. Any two pieces can be
		// exchanged.
		Destroy(GameManager.instance.temp_Exchange);
		Destroy(GameManager.instance.temp_ExchangeTrail1);
		GameStateManager.instance.useMyPuzzleItemByPID("PU_GITEM5");
		StartCoroutine(ServerDataManager.instance.usePuzzleItemInGame(5));
		PuzzleGUIControl.instance.updateInGameItems();
		PuzzleUIManager.instance.inGameItemUseCount[4]++;
		closeItem();
		StartCoroutine(exchangeRoutine(exchangeObject, item));
		exchangeObject = null;
	}

	/// <summary>
	/// Unlike swapRoutine, this never swaps the pieces back and spends no move count.
	/// </summary>
	IEnumerator exchangeRoutine(PlayingObject first, PlayingObject second) {
		GameManager.instance.isBusy = true;
		GameOperations.instance.StopShowingHint();
		GameOperations.instance.exchangeObjects(first, second, 0.3f);
		yield return new WaitForSeconds(0.35f);
		GameOperations.instance.swappedObjects = new PlayingObject[] { first, second };
		GameOperations.instance.CheckBoardState();
	}

	void closeItem() {
		PuzzleGUIControl.instance.closePlayingItemAll();
		// The item background is hidden unless joy mode is on.
		if (PuzzleGUIControl.instance.BG_Joymode.activeSelf && !PuzzleUIManager.instance.isJoyMode) {
			PuzzleGUIControl.instance.hideItemUseBG();
		}
	}
}
