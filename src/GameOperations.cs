using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// The match-3 rules: finds matches and makes special pieces of the longer and crossing ones,
/// removes and scores burst pieces, refills from above and cascades until the board settles,
/// shuffles a board with no move left, shows the idle hint, spawns the quest butterfly, and runs
/// the end of a cleared level (checkRemainedItem).
/// </summary>
public class GameOperations : MonoBehaviour {

	public static GameOperations instance;

	public GameObject butterFlyPrefab;	// carries a ButterFlyMove

	internal List<GameObject> QuestButterFlyList = new List<GameObject>();
	internal bool isButterFlyMoving;
	internal int ButterFlyMoveCount;
	internal bool checkRemainedItemStart;
	// The two pieces of the last move: a special piece made by the move goes where one of them is.
	internal PlayingObject[] swappedObjects;

	const float burstTime = 0.3f;
	const float fallTime = 0.3f;

	bool isResolving, recheck;
	float fillsPendingUntil;
	PlayingObject[] hintObjects;
	Vector3[] hintScales;

	void Awake() {
		instance = this;
	}

	IEnumerator Start() {
		// The columns build themselves; the first check (a board with no move is shuffled) waits
		// for them and for the opening modal.
		while (ColumnManager.instance == null || ColumnManager.instance.gameColumns == null) {
			yield return null;
		}
		foreach (ColumnScript column in ColumnManager.instance.gameColumns) {
			while (column.playingObjectsScript == null) {
				yield return null;
			}
		}
		while (PuzzleGUIControl.instance.Container_Modal.activeSelf) {
			yield return new WaitForSeconds(0.1f);
		}
		CheckBoardState();
	}

	#region Board
	int columnCount { get { return ColumnManager.instance.gameColumns.Length; } }
	int rowCount { get { return LevelStructure.instance.numberOfRows; } }

	internal PlayingObject getObject(int c, int r) {
		if (c < 0 || r < 0 || c >= columnCount || r >= rowCount || ColumnManager.instance.gameColumns[c].playingObjectsScript == null) {
			return null;
		}
		return ColumnManager.instance.gameColumns[c].playingObjectsScript[r];
	}

	internal Vector3 cellPosition(int r) {
		return new Vector3(0f, -GameManager.instance.gapBetweenObjects * r, 0f);
	}

	internal static bool isBadge(PlayingObject item) {
		return item.objectType == ObjectType.Normal && item.fruitType == FruitType.None && item.obstacleType == ObstacleType.None && !item.brust;
	}

	// Obstacles that stand in a cell instead of a piece; matches beside them take a layer off.
	internal static bool isBlocker(ObstacleType obstacle) {
		return obstacle != ObstacleType.None && obstacle != ObstacleType.Ice1 && obstacle != ObstacleType.Mesh1 && obstacle != ObstacleType.Butterfly;
	}

	static bool isLeaf(ObstacleType obstacle) {
		return obstacle == ObstacleType.Leaf1 || obstacle == ObstacleType.Leaf2 || obstacle == ObstacleType.Leaf3;
	}

	// Pieces that stay where they are when the pieces around them fall (the others fall past them).
	static bool isFixed(PlayingObject item) {
		return item.obstacleType != ObstacleType.None && item.obstacleType != ObstacleType.Butterfly && !isLeaf(item.obstacleType);
	}

	// Badges only fall: moved sideways out of their column they could never leave the board.
	internal bool canSwap(PlayingObject item) {
		return item && !item.brust && !isBadge(item) && (item.obstacleType == ObstacleType.None || item.obstacleType == ObstacleType.Butterfly);
	}

	internal static bool isNeighbour(PlayingObject a, PlayingObject b) {
		return Mathf.Abs(a.columnIndex - b.columnIndex) + Mathf.Abs(a.rowIndex - b.rowIndex) == 1;
	}

	static bool isSpecial(PlayingObject item) {
		return item.GetComponent<SpecialPlayingObject>() != null;
	}

	FruitType matchFruit(PlayingObject item) {
		if (item == null || item.brust || item.objectType == ObjectType.Universal || isBlocker(item.obstacleType)) {
			return FruitType.None;
		}
		return item.fruitType;
	}

	internal FruitType[,] snapshot() {
		FruitType[,] grid = new FruitType[columnCount, rowCount];
		for (int c = 0; c < columnCount; c++) {
			for (int r = 0; r < rowCount; r++) {
				grid[c, r] = matchFruit(getObject(c, r));
			}
		}
		return grid;
	}

	static int sameCount(FruitType[,] grid, int c, int r, int dc, int dr) {
		int n = 0;
		for (int x = c + dc, y = r + dr; x >= 0 && y >= 0 && x < grid.GetLength(0) && y < grid.GetLength(1) && grid[x, y] == grid[c, r]; x += dc, y += dr) {
			n++;
		}
		return n;
	}

	static bool lineAt(FruitType[,] grid, int c, int r) {
		if (grid[c, r] == FruitType.None) {
			return false;
		}
		return sameCount(grid, c, r, 1, 0) + sameCount(grid, c, r, -1, 0) >= 2 || sameCount(grid, c, r, 0, 1) + sameCount(grid, c, r, 0, -1) >= 2;
	}

	internal bool hasMatchAt(PlayingObject item) {
		return lineAt(snapshot(), item.columnIndex, item.rowIndex);
	}

	// A swap that makes a match, or fires a universal piece or two special pieces: {c, r, c2, r2}.
	internal int[] findMoveOn(FruitType[,] grid) {
		for (int c = 0; c < columnCount; c++) {
			for (int r = 0; r < rowCount; r++) {
				PlayingObject item = getObject(c, r);
				if (!canSwap(item)) {
					continue;
				}
				for (int d = 0; d < 2; d++) {
					int c2 = c + 1 - d, r2 = r + d;
					PlayingObject other = getObject(c2, r2);
					if (!canSwap(other)) {
						continue;
					}
					bool found = item.objectType == ObjectType.Universal || other.objectType == ObjectType.Universal || isSpecial(item) && isSpecial(other);
					FruitType kept = grid[c, r];
					grid[c, r] = grid[c2, r2];
					grid[c2, r2] = kept;
					found = found || lineAt(grid, c, r) || lineAt(grid, c2, r2);
					grid[c2, r2] = grid[c, r];
					grid[c, r] = kept;
					if (found) {
						return new int[] { c, r, c2, r2 };
					}
				}
			}
		}
		return null;
	}

	internal FruitType pickStartFruit(int c, int r) {
		FruitType[,] grid = snapshot();
		List<FruitType> fruits = new List<FruitType>();
		foreach (GameObject prefab in GameManager.instance.playingObjectPrefabs) {
			grid[c, r] = prefab.GetComponent<PlayingObject>().fruitType;
			if (!lineAt(grid, c, r)) {
				fruits.Add(grid[c, r]);
			}
		}
		return fruits.Count > 0 ? fruits[Random.Range(0, fruits.Count)] : FruitType.None;
	}

	/// <summary>
	/// A new piece of that fruit (a random one for None) from the level's fruit prefabs.
	/// </summary>
	internal PlayingObject newFruit(FruitType fruit) {
		GameObject[] prefabs = GameManager.instance.playingObjectPrefabs;
		GameObject prefab = prefabs[Random.Range(0, prefabs.Length)];
		foreach (GameObject candidate in prefabs) {
			if (fruit != FruitType.None && candidate.GetComponent<PlayingObject>().fruitType == fruit) {
				prefab = candidate;
			}
		}
		PlayingObject item = ((GameObject)Instantiate(prefab)).GetComponent<PlayingObject>();
		item.objectType = ObjectType.NormalObject;
		item.obstacleType = ObstacleType.None;
		return item;
	}

	internal PlayingObject newObstacle(ObstacleType obstacle) {
		PlayingObject item = new GameObject("Obstacle").AddComponent<PlayingObject>();
		item.objectType = ObjectType.Normal;
		item.fruitType = FruitType.None;
		item.obstacleType = obstacle;
		return item;
	}

	internal void makeSpecial(PlayingObject item, ObjectType type) {
		item.objectType = type;
		if (type == ObjectType.Universal) {
			item.fruitType = FruitType.None;
		}
		if (!isSpecial(item)) {
			item.gameObject.AddComponent<SpecialPlayingObject>();
		}
	}

	internal void moveObject(PlayingObject item, int c, int r, float time) {
		if (getObject(item.columnIndex, item.rowIndex) == item) {
			ColumnManager.instance.gameColumns[item.columnIndex].setItem(item.rowIndex, null);
		}
		ColumnManager.instance.gameColumns[c].setItem(r, item);
		HOTween.Kill(item.transform);
		HOTween.To(item.transform, time, new TweenParms().Prop("localPosition", cellPosition(r)).Ease(EaseType.EaseOutQuad));
	}

	internal void exchangeObjects(PlayingObject a, PlayingObject b, float time) {
		int c = a.columnIndex, r = a.rowIndex;
		moveObject(a, b.columnIndex, b.rowIndex, time);
		moveObject(b, c, r, time);
	}
	#endregion

	#region Match and burst
	/// <summary>
	/// Settles the board (called directly or by Invoke): removes the matches and burst pieces,
	/// scores and refills until nothing more happens, then shuffles a board with no move left and
	/// ends a cleared turn level.
	/// </summary>
	public void CheckBoardState() {
		if (isResolving) {
			recheck = true;
			return;
		}
		StartCoroutine(resolveBoard());
	}

	IEnumerator resolveBoard() {
		isResolving = true;
		GameManager.instance.isBusy = true;
		StopShowingHint();
		int shuffles = 0;
		while (true) {
			recheck = false;
			markMatches();
			fireSpecials();
			if (hasBurst()) {
				yield return new WaitForSeconds(burstTime);
				RemoveBurstItems();
			}
			collectBadges();
			if (fillHoles()) {
				yield return new WaitForSeconds(fallTime + 0.05f);
				continue;
			}
			if (recheck || Time.time < fillsPendingUntil) {
				yield return null;
				continue;
			}
			if (PuzzleUIManager.instance.isFinish || shuffles == 3 || findMoveOn(snapshot()) != null) {
				break;
			}
			shuffles++;
			PuzzleGUIControl.instance.Container_Modal.SetActive(true);
			PuzzleGUIControl.instance.openShufflePopUp();
			yield return new WaitForSeconds(1f);
			yield return shuffleBoard();
			StartCoroutine(PuzzleGUIControl.instance.closeShuffleDialog());
		}
		isResolving = false;
		GameManager.instance.isBusy = false;
		if (PuzzleUIManager.instance.isFinish && PuzzleUIManager.instance.isSuccess && LevelStructure.instance.questType == 1 && !checkRemainedItemStart) {
			StartCoroutine(checkRemainedItem(0));
		} else {
			Invoke("ShowHint", 5f);
		}
	}

	/// <summary>
	/// Marks every run of three or more for removal. A run of four makes a line piece, of five or
	/// more a universal piece; crossing runs make an explosive (5 pieces), cross (6), blast (7),
	/// king cross (8) or king explosive (9 or more) piece. Obstacles beside a match lose a layer.
	/// </summary>
	void markMatches() {
		FruitType[,] grid = snapshot();
		int columns = columnCount, rows = rowCount;
		int[,] across = new int[columns, rows], down = new int[columns, rows];
		for (int c = 0; c < columns; c++) {
			for (int r = 0; r < rows; r++) {
				if (grid[c, r] == FruitType.None) {
					continue;
				}
				int length = 1 + sameCount(grid, c, r, 1, 0) + sameCount(grid, c, r, -1, 0);
				across[c, r] = length >= 3 ? length : 0;
				length = 1 + sameCount(grid, c, r, 0, 1) + sameCount(grid, c, r, 0, -1);
				down[c, r] = length >= 3 ? length : 0;
			}
		}

		bool[,] done = new bool[columns, rows];
		List<PlayingObject> hit = new List<PlayingObject>();
		for (int c = 0; c < columns; c++) {
			for (int r = 0; r < rows; r++) {
				if (done[c, r] || across[c, r] == 0 && down[c, r] == 0) {
					continue;
				}
				// The group: the runs joined through the cells they share.
				List<int[]> group = new List<int[]>();
				Queue<int[]> open = new Queue<int[]>();
				open.Enqueue(new int[] { c, r });
				done[c, r] = true;
				while (open.Count > 0) {
					int[] cell = open.Dequeue();
					group.Add(cell);
					for (int d = 0; d < 4; d++) {
						int dc = d == 0 ? 1 : d == 1 ? -1 : 0, dr = d == 2 ? 1 : d == 3 ? -1 : 0;
						int x = cell[0] + dc, y = cell[1] + dr;
						int[,] runs = dc != 0 ? across : down;
						if (x < 0 || y < 0 || x >= columns || y >= rows || done[x, y] || runs[cell[0], cell[1]] == 0 || runs[x, y] == 0 || grid[x, y] != grid[c, r]) {
							continue;
						}
						done[x, y] = true;
						open.Enqueue(new int[] { x, y });
					}
				}

				int longest = 0;
				bool horizontal = false, hasAcross = false, hasDown = false;
				int[] crossing = null;
				foreach (int[] cell in group) {
					int a = across[cell[0], cell[1]], b = down[cell[0], cell[1]];
					hasAcross |= a > 0;
					hasDown |= b > 0;
					if (a > longest) { longest = a; horizontal = true; }
					if (b > longest) { longest = b; horizontal = false; }
					if (a > 0 && b > 0) crossing = cell;
				}
				ObjectType special = specialFor(group.Count, hasAcross && hasDown, longest, horizontal);
				PlayingObject keep = null;
				if (special != ObjectType.NormalObject) {
					if (swappedObjects != null) {
						foreach (PlayingObject moved in swappedObjects) {
							if (moved && !isSpecial(moved) && group.Exists(cell => cell[0] == moved.columnIndex && cell[1] == moved.rowIndex)) keep = moved;
						}
					}
					if (keep == null && crossing != null && !isSpecial(getObject(crossing[0], crossing[1]))) {
						keep = getObject(crossing[0], crossing[1]);
					}
					for (int i = 0; keep == null && i < group.Count; i++) {
						PlayingObject candidate = getObject(group[(i + group.Count / 2) % group.Count][0], group[(i + group.Count / 2) % group.Count][1]);
						if (!isSpecial(candidate) && canSwap(candidate)) keep = candidate;
					}
				}
				foreach (int[] cell in group) {
					PlayingObject item = getObject(cell[0], cell[1]);
					if (item == keep) {
						makeSpecial(item, special);
					} else {
						item.brust = true;
					}
					for (int d = 0; d < 4; d++) {
						PlayingObject next = getObject(cell[0] + (d == 0 ? 1 : d == 1 ? -1 : 0), cell[1] + (d == 2 ? 1 : d == 3 ? -1 : 0));
						if (next && !next.brust && isBlocker(next.obstacleType) && !hit.Contains(next)) hit.Add(next);
					}
				}
			}
		}
		foreach (PlayingObject item in hit) {
			hitObstacle(item);
		}
		swappedObjects = null;
	}

	static ObjectType specialFor(int count, bool crossing, int longest, bool horizontal) {
		if (!crossing) {
			if (longest >= 5) return ObjectType.Universal;
			if (longest == 4) return horizontal ? ObjectType.Horizontal : ObjectType.Vertical;
			return ObjectType.NormalObject;
		}
		if (count <= 5) return ObjectType.Explosive;
		if (count == 6) return ObjectType.Cross;
		if (count == 7) return horizontal ? ObjectType.HorizontalBlast : ObjectType.VerticalBlast;
		if (count == 8) return ObjectType.KingCross;
		return ObjectType.KingExplosive;
	}

	void hitObstacle(PlayingObject item) {
		if (item.obstacleType == ObstacleType.Construction) {
			item.brust = true;
		} else {
			item.CheckObstaclesSpecial();
		}
	}

	void fireSpecials() {
		for (int c = 0; c < columnCount; c++) {
			for (int r = 0; r < rowCount; r++) {
				PlayingObject item = getObject(c, r);
				if (item && item.brust && isSpecial(item)) {
					item.GetComponent<SpecialPlayingObject>().AssignBurst(0);
				}
			}
		}
	}

	bool hasBurst() {
		for (int c = 0; c < columnCount; c++) {
			for (int r = 0; r < rowCount; r++) {
				PlayingObject item = getObject(c, r);
				if (item && item.brust) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A special piece reaching a cell: obstacles lose a layer, badges stay, other pieces burst
	/// (special ones fire in turn).
	/// </summary>
	internal void burstCell(int c, int r) {
		PlayingObject item = getObject(c, r);
		if (item == null || item.brust || isBadge(item)) {
			return;
		}
		if (isBlocker(item.obstacleType)) {
			hitObstacle(item);
			return;
		}
		item.brust = true;
		item.Burn();
		if (isSpecial(item)) {
			item.GetComponent<SpecialPlayingObject>().AssignBurst(0);
		}
	}

	internal void burstArea(int fromColumn, int toColumn, int fromRow, int toRow) {
		for (int c = Mathf.Max(fromColumn, 0); c <= Mathf.Min(toColumn, columnCount - 1); c++) {
			for (int r = Mathf.Max(fromRow, 0); r <= Mathf.Min(toRow, rowCount - 1); r++) {
				burstCell(c, r);
			}
		}
	}

	// Every piece of the fruit; None takes the most common fruit on the board.
	internal void burstFruit(FruitType fruit) {
		FruitType[,] grid = snapshot();
		if (fruit == FruitType.None) {
			Dictionary<FruitType, int> counts = new Dictionary<FruitType, int>();
			foreach (FruitType f in grid) {
				if (f == FruitType.None) continue;
				counts[f] = counts.ContainsKey(f) ? counts[f] + 1 : 1;
				if (fruit == FruitType.None || counts[f] > counts[fruit]) fruit = f;
			}
		}
		for (int c = 0; c < columnCount; c++) {
			for (int r = 0; r < rowCount; r++) {
				if (grid[c, r] == fruit && fruit != FruitType.None) burstCell(c, r);
			}
		}
	}

	/// <summary>
	/// Removes every piece marked brust: scores it, counts it (with the jelly under it and the
	/// butterfly on it) and empties its cell.
	/// </summary>
	public void RemoveBurstItems() {
		for (int c = 0; c < columnCount; c++) {
			ColumnScript column = ColumnManager.instance.gameColumns[c];
			ColumnStructure structure = LevelStructure.instance.columnStructures[c];
			for (int r = 0; r < rowCount; r++) {
				PlayingObject item = getObject(c, r);
				if (item == null || !item.brust) {
					continue;
				}
				ButterFlyMove butterFly = item.GetComponentInChildren<ButterFlyMove>();
				if (butterFly != null) {
					collectButterFly(butterFly);
				}
				PuzzleUIManager.instance.AddScore(0);
				PuzzleGUIControl.instance.showScoreObject(100, item.transform.position, true);
				PuzzleUIManager.instance.ItemCollectCount(item.objectType == ObjectType.NormalObject ? ObjectType.Fruit : item.objectType, item.fruitType, item.obstacleType);
				if (structure.jelly[r] > 0) {
					structure.jelly[r]--;
					if (structure.jelly[r] == 0) {
						Destroy(column.jellyObjects[r]);
						PuzzleUIManager.instance.ItemCollectCount(ObjectType.Fruit, FruitType.None, ObstacleType.None, true);
					}
				}
				column.setItem(r, null);
				Destroy(item.gameObject);
				PuzzleUIManager.instance._DestroyCount++;
			}
		}
	}

	// Badges that have reached the out row of an out column leave the board.
	void collectBadges() {
		LevelStructure level = LevelStructure.instance;
		if (level.questGoalType != 3 && level.bonusType != 4) {
			return;
		}
		foreach (int c in level.questBadgeOutColumns) {
			int r = level.questBadgeOutRowIndex[c];
			PlayingObject item = getObject(c, r);
			if (item == null || !isBadge(item)) {
				continue;
			}
			ColumnManager.instance.gameColumns[c].setItem(r, null);
			HOTween.To(item.transform, 0.4f, new TweenParms().Prop("localPosition", cellPosition(rowCount + 1)).Ease(EaseType.EaseInBack));
			Destroy(item.gameObject, 0.45f);
			PuzzleUIManager.instance._BadgeFallOutCount++;
			PuzzleUIManager.instance.subBadgeCount();
		}
	}
	#endregion

	#region Refill
	/// <summary>
	/// After the delay, drops the pieces into the empty cells and fills the rest from above, then
	/// checks the board again.
	/// </summary>
	public IEnumerator AddMissingItems(float delay) {
		fillsPendingUntil = Mathf.Max(fillsPendingUntil, Time.time + delay + fallTime + 0.1f);
		GameManager.instance.isBusy = true;
		yield return new WaitForSeconds(delay);
		if (fillHoles()) {
			yield return new WaitForSeconds(fallTime + 0.05f);
		}
		CheckBoardState();
	}

	bool fillHoles() {
		bool changed = false;
		for (int c = 0; c < columnCount; c++) {
			changed |= fillColumn(c);
		}
		return changed;
	}

	bool fillColumn(int c) {
		ColumnScript column = ColumnManager.instance.gameColumns[c];
		ColumnStructure structure = LevelStructure.instance.columnStructures[c];
		List<int> slots = new List<int>();
		for (int r = rowCount - 1; r >= 0; r--) {
			PlayingObject item = column.playingObjectsScript[r];
			if (structure.itemAvailability[r] != 0 && !(item != null && isFixed(item))) {
				slots.Add(r);
			}
		}
		bool changed = false;
		int filled = 0;
		foreach (int r in slots) {
			PlayingObject item = column.playingObjectsScript[r];
			if (item == null) {
				continue;
			}
			if (slots[filled] != r) {
				moveObject(item, c, slots[filled], fallTime);
				changed = true;
			}
			filled++;
		}
		for (int i = filled; i < slots.Count; i++) {
			PlayingObject item = spawnObject(c);
			column.setItem(slots[i], item);
			item.transform.localPosition = new Vector3(0f, GameManager.instance.gapBetweenObjects * (i - filled + 1), 0f);
			HOTween.To(item.transform, fallTime, new TweenParms().Prop("localPosition", cellPosition(slots[i])).Ease(EaseType.EaseOutQuad));
			changed = true;
		}
		return changed;
	}

	// A new piece entering column c from above: a badge or a falling leaf when one is due, else a fruit.
	PlayingObject spawnObject(int c) {
		LevelStructure level = LevelStructure.instance;
		PuzzleUIManager ui = PuzzleUIManager.instance;
		if ((level.questGoalType == 3 || level.bonusType == 4) && System.Array.IndexOf(level.questBadgeInColumns, c) >= 0) {
			ui._newFruitBadgeColumnInCount++;
			int total = level.questGoalType == 3 ? level.questGoalValue : level.bonusLimit;
			int interval = level.questBadgeInterval[Mathf.Min(ui._BadgeInCount, level.questBadgeInterval.Length - 1)];
			if (ui._newFruitBadgeColumnInCount >= interval && ui._BadgeInCount < total && (level.questBadgeInWhenOut == 0 || ui._BadgeInCount == ui._BadgeFallOutCount)) {
				ui._newFruitBadgeColumnInCount = 0;
				GameObject badge = (GameObject)Instantiate(GameManager.instance.questBadgePrefab[ui._BadgeInCount % GameManager.instance.questBadgePrefab.Length]);
				ui._BadgeInCount++;
				PlayingObject item = badge.GetComponent<PlayingObject>();
				if (item == null) {
					item = badge.AddComponent<PlayingObject>();
				}
				item.objectType = ObjectType.Normal;
				item.fruitType = FruitType.None;
				item.obstacleType = ObstacleType.None;
				return item;
			}
		}
		if (level.obstacleLeafInterval > 0 && System.Array.IndexOf(level.obstacleLeafInColumns, c) >= 0) {
			ui._newFruitLeafColumnInCount++;
			if (ui._newFruitLeafColumnInCount >= level.obstacleLeafInterval) {
				ui._newFruitLeafColumnInCount = 0;
				return newObstacle(ObstacleType.Leaf1 + (level.obstacleLeafType - 1));
			}
		}
		return newFruit(FruitType.None);
	}
	#endregion

	#region Hint and shuffle
	public void ShowHint() {
		if (GameManager.instance.isBusy || SwapTwoObject.instance.InGameItemPreApply || PuzzleUIManager.instance.isFinish) {
			return;
		}
		int[] move = findMoveOn(snapshot());
		if (move == null) {
			return;
		}
		StopShowingHint();
		hintObjects = new PlayingObject[] { getObject(move[0], move[1]), getObject(move[2], move[3]) };
		hintScales = new Vector3[2];
		for (int i = 0; i < 2; i++) {
			hintScales[i] = hintObjects[i].transform.localScale;
			HOTween.To(hintObjects[i].transform, 0.4f, new TweenParms().Prop("localScale", hintScales[i] * 1.15f).Loops(-1, LoopType.Yoyo));
		}
	}

	public void StopShowingHint() {
		CancelInvoke("ShowHint");
		if (hintObjects == null) {
			return;
		}
		for (int i = 0; i < hintObjects.Length; i++) {
			if (hintObjects[i]) {
				HOTween.Kill(hintObjects[i].transform);
				hintObjects[i].transform.localScale = hintScales[i];
			}
		}
		hintObjects = null;
	}

	/// <summary>
	/// The shuffle item: rearranges the movable pieces, then checks the board.
	/// </summary>
	public IEnumerator ShuffleFruits(float delay) {
		yield return new WaitForSeconds(delay);
		while (isResolving) {
			yield return null;
		}
		GameManager.instance.isBusy = true;
		StopShowingHint();
		yield return shuffleBoard();
		CheckBoardState();
	}

	// Puts the movable pieces in a new order that has a move and no match ready (tries 100 orders).
	IEnumerator shuffleBoard() {
		List<PlayingObject> items = new List<PlayingObject>();
		List<int[]> cells = new List<int[]>();
		for (int c = 0; c < columnCount; c++) {
			for (int r = 0; r < rowCount; r++) {
				PlayingObject item = getObject(c, r);
				if (canSwap(item) && !isBadge(item)) {
					items.Add(item);
					cells.Add(new int[] { c, r });
				}
			}
		}
		FruitType[,] grid = snapshot();
		for (int tries = 0; tries < 100; tries++) {
			for (int i = items.Count - 1; i > 0; i--) {
				int j = Random.Range(0, i + 1);
				PlayingObject kept = items[i];
				items[i] = items[j];
				items[j] = kept;
			}
			for (int i = 0; i < items.Count; i++) {
				grid[cells[i][0], cells[i][1]] = matchFruit(items[i]);
			}
			bool ready = false;
			foreach (int[] cell in cells) {
				ready |= lineAt(grid, cell[0], cell[1]);
			}
			if (!ready && findMoveOn(grid) != null) {
				break;
			}
		}
		for (int i = 0; i < items.Count; i++) {
			moveObject(items[i], cells[i][0], cells[i][1], 0.3f);
		}
		yield return new WaitForSeconds(0.35f);
	}
	#endregion

	#region Butterfly and end of level
	/// <summary>
	/// Adds the quest butterfly to the board at once (it flies to a fruit once the board is idle).
	/// </summary>
	public void spawnButterFly(float delay) {
		GameObject butterFly = (GameObject)Instantiate(butterFlyPrefab);
		butterFly.transform.parent = LevelStructure.instance.ColumnManager.transform;
		QuestButterFlyList.Clear();
		QuestButterFlyList.Add(butterFly);
		if (delay > 0f) {
			butterFly.SetActive(false);
			StartCoroutine(showButterFly(butterFly, delay));
		}
	}

	IEnumerator showButterFly(GameObject butterFly, float delay) {
		yield return new WaitForSeconds(delay);
		butterFly.SetActive(true);
	}

	// The butterfly on a removed piece is caught: counted, sent off, and another comes while the
	// goal is not reached.
	void collectButterFly(ButterFlyMove butterFly) {
		butterFly.transform.parent = LevelStructure.instance.ColumnManager.transform;
		PuzzleUIManager.instance.ItemCollectCount(ObjectType.Fruit, FruitType.None, ObstacleType.Butterfly);
		butterFly.showButterFlyAni(2);
		HOTween.To(butterFly.transform, 0.8f, new TweenParms().Prop("localPosition", new Vector3(-2.7f, 1f, 0f)).Ease(EaseType.EaseInSine));
		Destroy(butterFly.gameObject, 0.9f);
		if (PuzzleUIManager.instance._CollectItemCount[18] < LevelStructure.instance.butterFlyGoalCount[0]) {
			spawnButterFly(1f);
		}
	}

	/// <summary>
	/// The end of a cleared level: fires the special pieces left on the board, then turns the
	/// turns or seconds left into score (which sends the play record).
	/// </summary>
	public IEnumerator checkRemainedItem(int delay) {
		checkRemainedItemStart = true;
		StopShowingHint();
		yield return new WaitForSeconds(1f + delay);
		while (true) {
			while (GameManager.instance.isBusy) {
				yield return new WaitForSeconds(0.2f);
			}
			List<SpecialPlayingObject> specials = new List<SpecialPlayingObject>();
			for (int c = 0; c < columnCount; c++) {
				for (int r = 0; r < rowCount; r++) {
					PlayingObject item = getObject(c, r);
					if (item && !item.brust && isSpecial(item)) {
						specials.Add(item.GetComponent<SpecialPlayingObject>());
					}
				}
			}
			if (specials.Count == 0) {
				break;
			}
			foreach (SpecialPlayingObject special in specials) {
				special.AssignBurst(0);
			}
			CheckBoardState();
			yield return new WaitForSeconds(0.2f);
		}
		if (PuzzleGUIControl.instance.isGuestPlay) {
			PuzzleGUIControl.instance.showGuestFinishPopup(1);
		} else if (LevelStructure.instance.questType == 1) {
			StartCoroutine(PuzzleUIManager.instance.remainTurnToScore(0.5f));
		} else {
			StartCoroutine(PuzzleUIManager.instance.remainTimeToScore(0.5f));
		}
	}
	#endregion
}
