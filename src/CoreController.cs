/*
 * Runs one level's letter grid. InitLevel fills pooled tiles and answer boxes from a LevelInfo,
 * and a swipe gathers neighbouring tiles in _selected. When the swipe matches a word still left, a
 * coroutine reveals its boxes, removes its letters from the char map through LevelFactory,
 * animates the fall and saves the record. Hints and the full solve use LevelFactory's solution of
 * the words left, and the word order is permuted until one order solves. _busy during those
 * coroutines and inputEnabled both gate input through IsInteractable. InitLevel must come before
 * any other call; it first returns the previous level's tiles, so a level can restart in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The letter grid and the answers of one level. A cell's CharItem holds x = row (0 at the bottom)
/// and y = column, as LevelFactory's char map [row, column] does.
/// </summary>
public class CoreController : MonoBehaviour
{
	/// <summary>
	/// One tile look, meant for grids no bigger than maxMapSize.
	/// </summary>
	[Serializable]
	public class CharBtnStyleSegment
	{
		/// <summary>The largest grid size this look is for.</summary>
		public int maxMapSize;
		public Sprite sprite;
		public Sprite solutionSprite;
		public Sprite pressedSprite;
		public int fontSize;
		public Vector2 fontPosOffset;
	}

	[Serializable]
	public class CharButtonStyle
	{
		public Color textColor = new Color(0.2f, 0.2f, 0.2f, 1);
		public Color pressedTextColor = new Color(1, 1, 1, 1);
		public Color textSlnColor = new Color(1, 1, 1, 1);
		/// <summary>
		/// SelectSegment takes the first segment that fits, so the list must be sorted by ascending
		/// maxMapSize. With no segments _segment becomes -1, and currSegment then fails.
		/// </summary>
		public CharBtnStyleSegment[] segments = new CharBtnStyleSegment[0];
		private int _segment;

		public CharBtnStyleSegment currSegment
		{
			get { return segments[_segment]; }
		}

		/// <summary>
		/// Example: with maxMapSize values 5, 7 and 9, size 6 selects index 1, while size 10 fits
		/// none and falls back to the last, index 2.
		/// </summary>
		public void SelectSegment(int mapSize)
		{
			_segment = segments.Length - 1;
			for (int i = 0; i < segments.Length; i++)
			{
				if (mapSize <= segments[i].maxMapSize)
				{
					_segment = i;
					break;
				}
			}
		}
	}

	[SerializeField] private CellPool m_CellPool = null;
	[SerializeField] private RectTransform m_CharContainer = null;
	[SerializeField] private RectTransform m_AnswerContainer = null;
	/// <summary>
	/// The grid is fitted into this area; its width-to-height ratio also picks the layout mode in
	/// InitLevel.
	/// </summary>
	[SerializeField] private Vector2 m_BoardSize = new Vector2(960, 960);
	[SerializeField] private Vector2 m_CellSpacing = new Vector2(12, 12);
	[SerializeField] private CharButtonStyle m_SquareStyle = new CharButtonStyle();
	[SerializeField] private CharButtonStyle m_HexagonStyle = new CharButtonStyle();
	[SerializeField] private Vector2 m_AnswerBoxSize = new Vector2(64, 64);
	[SerializeField] private float m_AnswerSpacing = 6;
	[SerializeField] private float m_WordSpacing = 40;
	[SerializeField] private float m_AnswerWidth = 1000;
	[SerializeField] private float m_ExitTime = 0.3f;
	[SerializeField] private float m_FallTime = 0.25f;

	/// <summary>
	/// onWordRightFinished fires once the fall has ended and input is free again, while onWordRight
	/// fires as soon as the word is taken.
	/// </summary>
	public UnityEvent<int> onWordRightFinished { get; } = new UnityEvent<int>();
	public UnityEvent<int> onWordRight { get; } = new UnityEvent<int>();
	/// <summary>
	/// Fires when a swipe would grow longer than the longest word still left.
	/// </summary>
	public UnityEvent onCharClickOverstepped { get; } = new UnityEvent();
	/// <summary>
	/// Passes the word index and the letter's index in the word's original spelling.
	/// </summary>
	public UnityEvent<int, int> onLetterRevealed { get; } = new UnityEvent<int, int>();
	public UnityEvent onPressedStrChanged { get; } = new UnityEvent();

	public Action<int> charPressedSoundAction { get; set; }
	public Action<int, bool> wordRightSoundAction { get; set; }
	public Action<LevelRecord> saveRecordAction { get; set; }

	/// <summary>
	/// Set after each cleared word, and only true while words remain and LevelFactory finds no way
	/// to clear them from the current map.
	/// </summary>
	public bool isStuck { get; private set; }
	/// <summary>PlayScreen turns the grid's input off while a dialog of the win flow is up.</summary>
	public bool inputEnabled { get; set; }

	private LevelInfo _level;
	private LevelRecord _record;
	private int _size;
	private char[,] _map;
	private CharButton[,] _buttons;
	/// <summary>
	/// Marks the cells whose tiles show the solution look; RefreshSolving rebuilds it.
	/// </summary>
	private bool[,] _solving;
	private CharBlockType _blockType;
	private CharButtonStyle _style;
	private bool[] _found;
	/// <summary>
	/// Start of each word's letters in the flat record.revealed array. Words of lengths 3, 4 and 2
	/// get offsets 0, 3 and 7, for 9 flags in all.
	/// </summary>
	private int[] _letterOffset;
	private List<AnswerBox>[] _answerBoxes;
	private readonly List<CharItem> _selected = new List<CharItem>();
	/// <summary>
	/// True while a found word or the solve animation plays; input is refused meanwhile.
	/// </summary>
	private bool _busy;
	private float _answerHeight;

	public LevelInfo level
	{
		get { return _level; }
	}

	public LevelRecord record
	{
		get { return _record; }
	}

	public char[,] charMap
	{
		get { return _map; }
	}

	/// <summary>
	/// The selected letters joined in swipe order, rebuilt on each read.
	/// </summary>
	public string pressedStr
	{
		get
		{
			string s = string.Empty;
			foreach (CharItem c in _selected) s += c.value;
			return s;
		}
	}

	public void Init()
	{
		inputEnabled = true;
	}

	/// <summary>
	/// Builds the grid and the answer boxes of a level; a record of this level brings its revealed
	/// letters back.
	/// </summary>
	public void InitLevel(LevelInfo level, LevelRecord record)
	{
		UninitLevel();
		_level = level;
		_size = level.mapSize;
		bool hex = level.arrayType == CharArrayType.Honeycomb;
		_blockType = hex ? CharBlockType.Hexagon : CharBlockType.Square;
		_style = hex ? m_HexagonStyle : m_SquareStyle;
		_style.SelectSegment(_size);

		Vector2 mapSize = new Vector2(_size, _size);
		// The first argument is 1 when the honeycomb's aspect ratio is at least the board's (or,
		// for squares, when the board is not wider than tall), otherwise 2.
		Vector2 cellSize = hex
			? CharLayoutUtil.CalcHeneycombCellSize(CharLayoutUtil.CalcHoneycombAspectRatio(mapSize) >= m_BoardSize.x / m_BoardSize.y ? 1 : 2, mapSize, m_BoardSize, m_CellSpacing)
			: CharLayoutUtil.CalcQuareCellSize(m_BoardSize.x <= m_BoardSize.y ? 1 : 2, mapSize, m_BoardSize, m_CellSpacing);

		_map = new char[_size, _size];
		_buttons = new CharButton[_size, _size];
		_solving = new bool[_size, _size];
		RectTransform[] transforms = new RectTransform[_size * _size];
		// Top row first, so the hierarchy lists the grid as it is seen.
		for (int r = _size - 1; r >= 0; r--)
		{
			for (int c = 0; c < _size; c++)
			{
				// level.queue is read row by row from row 0, so with size 4 the cell at row 3,
				// column 1 takes queue[13].
				CharItem item = new CharItem(r, c, level.queue[r * _size + c]);
				_map[r, c] = item.value;
				CharButton btn = m_CellPool.FetchCharButton(_blockType);
				btn.transform.SetParent(m_CharContainer);
				btn.gameObject.SetActive(true);
				btn.Init(this, item, cellSize, _style);
				btn.clickTrigger.onDown.AddListener(OnCharDown);
				btn.hoverTrigger.onEnter.AddListener(OnCharEnter);
				// PointerUp is hooked on the click trigger's object through EventTriggerUtil;
				// UninitLevel removes every PointerUp listener there.
				EventTriggerUtil.AddListener(btn.clickTrigger.gameObject, EventTriggerType.PointerUp, OnCharUp);
				_buttons[r, c] = btn;
				transforms[r * _size + c] = btn.transform as RectTransform;
			}
		}
		if (hex)
			CharLayoutUtil.LayoutHoneycomb(m_CharContainer, transforms, _size, cellSize, m_CellSpacing);
		else
			CharLayoutUtil.LayoutSquare(m_CharContainer, transforms, _size, cellSize, m_CellSpacing);
		// Positions are marked only after layout, so origPos is the laid-out place that
		// DropLetters moves tiles to and from.
		foreach (CharButton btn in _buttons) btn.MarkOrigPos();

		int n = level.words.Length;
		_found = new bool[n];
		_letterOffset = new int[n];
		_answerBoxes = new List<AnswerBox>[n];
		int total = 0;
		for (int w = 0; w < n; w++)
		{
			// Offsets count words[w] letters, but one box is made per letter of wordsOrig[w];
			// GetBox maps between the two through charIndicesInOrig.
			_letterOffset[w] = total;
			total += level.words[w].Length;
			_answerBoxes[w] = new List<AnswerBox>();
			foreach (char ch in level.wordsOrig[w])
			{
				AnswerBox box = m_CellPool.FetchAnswerBox(_blockType);
				box.transform.SetParent(m_AnswerContainer);
				box.gameObject.SetActive(true);
				(box.transform as RectTransform).sizeDelta = m_AnswerBoxSize;
				box.SetData(new AnswerCharItem { value = ch });
				_answerBoxes[w].Add(box);
			}
		}

		// A record is replaced when it is missing or sized for another word list: 3 words of 9
		// letters in all need 3 hinted counters and 9 revealed flags.
		if (record == null || record.hinted == null || record.hinted.Length != n || record.revealed.Length != total)
		{
			record = new LevelRecord { hinted = new int[n], revealed = new bool[total] };
		}
		_record = record;
		for (int w = 0; w < n; w++)
		{
			for (int k = 0; k < level.words[w].Length; k++)
			{
				if (_record.revealed[_letterOffset[w] + k])
				{
					AnswerBox box = GetBox(w, k);
					box.data.hinted = true;
					box.UpdateView();
				}
			}
		}

		// RefreshSolving comes last, as it reads _found, _map, _record and the cleared selection.
		_selected.Clear();
		_busy = false;
		isStuck = false;
		RebuildAnswerLayout();
		RefreshSolving();
	}

	/// <summary>Tiles and boxes go back to the pool.</summary>
	public void UninitLevel()
	{
		// Nothing is out yet the first time InitLevel calls this, since _level is still null.
		if (_level == null) return;
		StopAnimations();
		foreach (CharButton btn in _buttons)
		{
			btn.clickTrigger.onDown.RemoveListener(OnCharDown);
			btn.hoverTrigger.onEnter.RemoveListener(OnCharEnter);
			EventTriggerUtil.RemoveAllListeners(btn.clickTrigger.gameObject, EventTriggerType.PointerUp);
			btn.gameObject.SetActive(false);
			m_CellPool.BackCharButton(btn, _blockType);
		}
		foreach (List<AnswerBox> boxes in _answerBoxes)
		{
			foreach (AnswerBox box in boxes)
			{
				box.gameObject.SetActive(false);
				m_CellPool.BackAnswerBox(box, _blockType);
			}
		}
		_selected.Clear();
		// With _level null, IsInteractable stays false until the next InitLevel.
		_level = null;
	}

	public void StopAnimations()
	{
		// Stopping the coroutines can cut DoWordRight or DoSolve short, so _busy is reset here or
		// input would stay locked.
		StopAllCoroutines();
		if (_buttons != null)
		{
			foreach (CharButton btn in _buttons) AY_Tween.Stop(btn.gameObject, true);
		}
		_busy = false;
	}

	public bool IsAllWordRight()
	{
		// False before any level is built; for a level with no words the empty array gives true.
		return _found != null && Array.TrueForAll(_found, f => f);
	}

	public bool IsInteractable()
	{
		return _level != null && !_busy && inputEnabled;
	}

	public void GetAnswerBoxes(int wordIdx, List<AnswerBox> result)
	{
		result.AddRange(_answerBoxes[wordIdx]);
	}

	/// <summary>Words side by side, wrapped into centred lines m_AnswerWidth wide.</summary>
	public void RebuildAnswerLayout()
	{
		if (_level == null) return;
		float boxW = m_AnswerBoxSize.x;
		List<List<int>> lines = new List<List<int>>();
		List<float> widths = new List<float>();
		for (int w = 0; w < _answerBoxes.Length; w++)
		{
			// A word is its boxes plus the gaps between them: 5 boxes of 64 with spacing 6 give 5
			// × 70 − 6 = 344.
			float ww = _answerBoxes[w].Count * (boxW + m_AnswerSpacing) - m_AnswerSpacing;
			int last = lines.Count - 1;
			// A word opens a new line when it is the first one or would push the line past
			// m_AnswerWidth; a word wider than that still gets a line of its own.
			if (last < 0 || widths[last] + m_WordSpacing + ww > m_AnswerWidth)
			{
				lines.Add(new List<int>());
				widths.Add(ww);
			}
			else
			{
				widths[last] += m_WordSpacing + ww;
			}
			lines[lines.Count - 1].Add(w);
		}
		float lineH = m_AnswerBoxSize.y + m_AnswerSpacing;
		for (int li = 0; li < lines.Count; li++)
		{
			// Box anchors are their centres, so the first centre sits half a box inside the line's
			// left edge: for width 344, x = (64 − 344) / 2 = −140, and the fifth box lands on 140.
			float x = (boxW - widths[li]) / 2;
			// Lines go down from the container's top, with the first row centred half a box below
			// it.
			float y = -li * lineH - m_AnswerBoxSize.y / 2;
			foreach (int w in lines[li])
			{
				foreach (AnswerBox box in _answerBoxes[w])
				{
					(box.transform as RectTransform).anchoredPosition = new Vector2(x, y);
					x += boxW + m_AnswerSpacing;
				}
				// After a word, the box gap just added is swapped for the word gap.
				x += m_WordSpacing - m_AnswerSpacing;
			}
		}
		// Each line counts one answer spacing below it, the last line too.
		_answerHeight = lines.Count * lineH;
	}

	public float GetAnswerLayoutHeight()
	{
		return _answerHeight;
	}

	#region swipe
	private void OnCharDown(CharItem item)
	{
		if (!IsInteractable() || item.IsNullChar() || item.IsHoldChar()) return;
		// Pressing a tile drops any swipe still open, unchecked, before the new one starts.
		OnFinishSwipe(false);
		Select(item);
	}

	private void OnCharEnter(CharItem item)
	{
		// Entering tiles only matters once a press has started a swipe.
		if (_selected.Count == 0 || !IsInteractable()) return;
		int idx = _selected.IndexOf(item);
		if (idx >= 0)
		{
			// Going back onto the letter before the last takes the last one back.
			if (idx == _selected.Count - 2)
			{
				CharItem last = _selected[_selected.Count - 1];
				_selected.RemoveAt(_selected.Count - 1);
				ButtonOf(last).SetCurrState(RestState(last));
				OnSelectionChanged();
			}
			return;
		}
		// A tile joins only if it holds a letter and LevelFactory's rule for this array type
		// counts it as a neighbour of the last tile; offsets over one row or column fail early.
		if (item.IsNullChar() || item.IsHoldChar() || !IsNeighbour(_selected[_selected.Count - 1], item)) return;
		// Example: with words of 4 and 6 letters left, entering a seventh tile fires
		// onCharClickOverstepped and adds nothing.
		if (_selected.Count >= LongestWordLeft())
		{
			onCharClickOverstepped.Invoke();
			return;
		}
		Select(item);
	}

	private void OnCharUp(BaseEventData data)
	{
		OnFinishSwipe(true);
	}

	/// <summary>Ends the swipe: checked, a word not found yet is taken; anything else is dropped.</summary>
	public void OnFinishSwipe(bool value)
	{
		if (_selected.Count == 0) return;
		// A copy is taken because _selected is cleared before DoWordRight uses the tiles.
		List<CharItem> cells = new List<CharItem>(_selected);
		// Unchecked swipes match nothing. Only words not found yet are compared, so swiping a
		// found word again drops it.
		int word = value ? MatchWord(pressedStr) : -1;
		_selected.Clear();
		if (word >= 0)
		{
			StartCoroutine(DoWordRight(word, cells));
		}
		else
		{
			foreach (CharItem c in cells) ButtonOf(c).SetCurrState(RestState(c));
		}
		onPressedStrChanged.Invoke();
	}

	private void Select(CharItem item)
	{
		_selected.Add(item);
		ButtonOf(item).SetCurrState(_solving[item.x, item.y] ? CharButton.State.PressedAndSolving : CharButton.State.Pressed);
		OnSelectionChanged();
	}

	private void OnSelectionChanged()
	{
		onPressedStrChanged.Invoke();
		if (charPressedSoundAction != null) charPressedSoundAction(_selected.Count);
	}

	private bool IsNeighbour(CharItem from, CharItem to)
	{
		int dr = to.x - from.x;
		int dc = to.y - from.y;
		if (Math.Abs(dr) > 1 || Math.Abs(dc) > 1) return false;
		// The start tile's column goes to LevelFactory together with the row and column offsets.
		return LevelFactory.AccordingMapRule(from.y, dr, dc, _level.arrayType);
	}

	private int LongestWordLeft()
	{
		int max = 0;
		foreach (int w in WordsLeft()) max = Math.Max(max, _level.words[w].Length);
		return max;
	}

	private int MatchWord(string str)
	{
		foreach (int w in WordsLeft())
		{
			if (_level.words[w] == str) return w;
		}
		return -1;
	}
	#endregion

	#region right word
	private IEnumerator DoWordRight(int word, List<CharItem> cells)
	{
		_busy = true;
		_found[word] = true;
		// The count already includes this word.
		int foundCount = Array.FindAll(_found, f => f).Length;
		onWordRight.Invoke(word);
		if (wordRightSoundAction != null) wordRightSoundAction(foundCount, IsAllWordRight());
		foreach (CharItem c in cells) ButtonOf(c).PlayAnim(CharButton.EXIT, m_ExitTime);
		foreach (AnswerBox box in _answerBoxes[word])
		{
			box.data.revealed = true;
			box.UpdateView();
		}
		yield return new WaitForSeconds(m_ExitTime);

		// before is the map with the word's cells emptied but no fall applied; RemoveWord applies
		// the fall to _map, and DropLetters compares the two.
		char[,] before = LevelFactory.CopyMap(_map, _size);
		List<CharVector2> removeList = new List<CharVector2>();
		foreach (CharItem c in cells)
		{
			removeList.Add(new CharVector2(c.x, c.y));
			before[c.x, c.y] = LevelInfo.NULL_CHAR;
		}
		LevelFactory.RemoveWord(removeList, ref _map, _size);
		DropLetters(before);

		if (IsAllWordRight()) _record.isSolved = true;
		List<string> wordsLeft = new List<string>();
		foreach (int w in WordsLeft()) wordsLeft.Add(_level.words[w]);
		// The stuck test runs only while words remain, so a solved grid never reads as stuck.
		isStuck = wordsLeft.Count > 0 && LevelFactory.ifMapStuck(_map, _size, wordsLeft, _level.arrayType);
		RefreshSolving();
		yield return new WaitForSeconds(m_FallTime);

		_busy = false;
		// The record is saved only after the fall, and once isSolved may have been set.
		if (saveRecordAction != null) saveRecordAction(_record);
		onWordRightFinished.Invoke(word);
	}

	/// <summary>
	/// Shows the char map on the tiles; a letter that fell starts at the cell it came from.
	/// RemoveWord keeps each column's letters in order, so the i-th letter left of "before" lands
	/// on row i.
	/// </summary>
	private void DropLetters(char[,] before)
	{
		// Per column, from[i] gets the row of the i-th letter left in before, and dest counts
		// them. For a column reading A, empty, B, empty from row 0, from is 0, 2 and dest is 2:
		// the tile of row 1 starts at row 2's place and moves down. Rows from dest up hold emptied
		// cells and do not move.
		for (int c = 0; c < _size; c++)
		{
			int dest = 0;
			int[] from = new int[_size];
			for (int r = 0; r < _size; r++)
			{
				from[r] = r;
				if (before[r, c] != LevelInfo.NULL_CHAR) from[dest++] = r;
			}
			for (int r = 0; r < _size; r++)
			{
				CharButton btn = _buttons[r, c];
				btn.Reset();
				// Each button stays at its cell and takes the letter now there; only its animated
				// start point shows the fall.
				btn.data.value = _map[r, c];
				btn.UpdateCharDisplay();
				if (r < dest && from[r] != r)
				{
					Vector3 target = btn.origPos;
					btn.transform.localPosition = _buttons[from[r], c].origPos;
					AY_Tween.MoveTo(btn.gameObject, AY_Tween.Hash("position", target, "islocal", true, "time", m_FallTime));
				}
			}
		}
	}
	#endregion

	#region hints
	/// <summary>
	/// Shows the next hidden letter of the first word left, in the order LevelFactory solves the
	/// grid. False when every letter is shown already.
	/// </summary>
	public bool RevealLetter()
	{
		if (!IsInteractable()) return false;
		List<int> left = WordsLeft();
		// Solution is called for its side effect: it puts "left" in a solvable order, and that
		// order decides which word is hinted first.
		Solution(left);
		foreach (int w in left)
		{
			for (int k = 0; k < _level.words[w].Length; k++)
			{
				// The first hidden letter in word order is revealed; each call reveals at most one
				// letter, counted in hinted[w].
				if (_record.revealed[_letterOffset[w] + k]) continue;
				_record.revealed[_letterOffset[w] + k] = true;
				_record.hinted[w]++;
				AnswerBox box = GetBox(w, k);
				box.data.hinted = true;
				box.UpdateView();
				RefreshSolving();
				onLetterRevealed.Invoke(w, _level.charIndicesInOrig[w][k]);
				if (saveRecordAction != null) saveRecordAction(_record);
				return true;
			}
		}
		return false;
	}

	/// <summary>Clears the words left along LevelFactory's solution, as if swiped. False when there is none.</summary>
	public bool Solve()
	{
		if (!IsInteractable()) return false;
		// Any open swipe is dropped first, so its tiles do not stay pressed.
		OnFinishSwipe(false);
		List<int> left = WordsLeft();
		List<List<CharVector2>> paths = Solution(left);
		if (paths == null) return false;
		// isHintSolved is set before the animation starts and is saved with the record by
		// DoWordRight.
		_record.isHintSolved = true;
		StartCoroutine(DoSolve(left, paths));
		return true;
	}

	private IEnumerator DoSolve(List<int> left, List<List<CharVector2>> paths)
	{
		_busy = true;
		for (int k = 0; k < left.Count; k++)
		{
			List<CharItem> cells = new List<CharItem>();
			foreach (CharVector2 p in paths[k])
			{
				cells.Add(_buttons[p.x, p.y].data);
				_buttons[p.x, p.y].SetCurrState(CharButton.State.PressedAndSolving);
			}
			// The paths were found together on the current map, and each later path fits the grid
			// left after the words before it, which is how DoWordRight leaves it.
			yield return StartCoroutine(DoWordRight(left[k], cells));
			// DoWordRight clears _busy when it ends, so it is set again to keep input locked
			// between words.
			_busy = true;
		}
		_busy = false;
	}

	/// <summary>
	/// Tiles of revealed letters show the solution look along the current solution. A later word's
	/// path lies in the grid left after the words before it, so the tiles are followed as they fall.
	/// </summary>
	private void RefreshSolving()
	{
		List<int> left = WordsLeft();
		List<List<CharVector2>> paths = Solution(left);
		bool[,] marks = new bool[_size, _size];
		// at maps each cell holding a letter to the tile's data there; as paths are consumed the
		// tiles left are shifted down, so a later path's cells still lead to the tiles now on
		// screen.
		CharItem[,] at = new CharItem[_size, _size];
		foreach (CharButton btn in _buttons)
		{
			if (_map[btn.data.x, btn.data.y] != LevelInfo.NULL_CHAR) at[btn.data.x, btn.data.y] = btn.data;
		}
		for (int k = 0; paths != null && k < left.Count; k++)
		{
			for (int j = 0; j < paths[k].Count; j++)
			{
				CharItem tile = at[paths[k][j].x, paths[k][j].y];
				// Position j on a path is letter j of the word, which is how its revealed flag is
				// found.
				if (_record.revealed[_letterOffset[left[k]] + j]) marks[tile.x, tile.y] = true;
				at[paths[k][j].x, paths[k][j].y] = null;
			}
			// As LevelFactory.RemoveWord: each column's tiles keep their order from row 0.
			for (int c = 0; c < _size; c++)
			{
				int dest = 0;
				for (int r = 0; r < _size; r++)
				{
					CharItem tile = at[r, c];
					at[r, c] = null;
					if (tile != null) at[dest++, c] = tile;
				}
			}
		}
		_solving = marks;
		foreach (CharButton btn in _buttons)
		{
			// Tiles in the open swipe keep their pressed look.
			if (!_selected.Contains(btn.data)) btn.SetCurrState(RestState(btn.data));
		}
	}

	/// <summary>
	/// LevelFactory's paths of the words left, in the order of "left". When the listed order has no
	/// solution the other orders are tried, and "left" is put in the first order that solves.
	/// </summary>
	private List<List<CharVector2>> Solution(List<int> left, int fixedCount = 0)
	{
		// No words left gives null, which RefreshSolving treats as no marks and Solve as a
		// failure.
		if (left.Count == 0) return null;
		if (fixedCount == left.Count)
		{
			List<string> words = new List<string>();
			for (int i = 0; i < left.Count; i++) words.Add(_level.words[left[i]]);
			List<List<CharVector2>> result = new List<List<CharVector2>>();
			return LevelFactory.GetSimpleLevelSolution(ref result, ref words, _map, _size, _level.arrayType) ? result : null;
		}
		// Backtracking over orders: the first fixedCount entries are held, each later entry is
		// tried in the next slot, and a failed try is swapped back. For three words, [0, 1, 2] is
		// tried first, then [0, 2, 1], [1, 0, 2] and so on, up to 6 calls to LevelFactory. On
		// success "left" keeps the order that worked.
		for (int i = fixedCount; i < left.Count; i++)
		{
			Swap(left, fixedCount, i);
			List<List<CharVector2>> paths = Solution(left, fixedCount + 1);
			if (paths != null) return paths;
			Swap(left, fixedCount, i);
		}
		return null;
	}

	private static void Swap(List<int> list, int a, int b)
	{
		int t = list[a];
		list[a] = list[b];
		list[b] = t;
	}
	#endregion

	private List<int> WordsLeft()
	{
		List<int> left = new List<int>();
		for (int w = 0; w < _found.Length; w++)
		{
			if (!_found[w]) left.Add(w);
		}
		return left;
	}

	private AnswerBox GetBox(int word, int letter)
	{
		// Letter k of the word is mapped to its box in the original spelling.
		return _answerBoxes[word][_level.charIndicesInOrig[word][letter]];
	}

	private CharButton ButtonOf(CharItem item)
	{
		return _buttons[item.x, item.y];
	}

	private CharButton.State RestState(CharItem item)
	{
		// The look a tile returns to when it is not pressed.
		return _solving[item.x, item.y] ? CharButton.State.NormalAndSolving : CharButton.State.Normal;
	}
}
