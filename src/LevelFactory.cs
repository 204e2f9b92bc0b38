/*
 * Builds square word-search grids and searches grids for word paths. GenerateMap resets shared
 * static state, then keeps clearing the grid and placing each word as a chain of 8-neighbour cells
 * until every word fits, and returns the grid as JSON. Letters stack in each column from row 0
 * upward, and a letter inserted into a column pushes the letters at and above it up one row. The
 * solving methods take a grid, find every path for a word, remove one path's cells so the letters
 * above drop down, and recurse on the remaining words, backtracking on failure. Generation and the
 * answer check share the static grid, counters and size, so InitiateMap or GenerateMap must run
 * before them.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

/// <summary>
/// 关卡工厂用于生成MapInfo和Solution。MapInfo以json格式返回，Solution返回页面交互所用的MapInfo
/// <para>在生成mapinfo时，使用 map格式进行存储,通过写入顺序来控制可以查到的顺序</para>
/// <para></para>
/// MapForGen与MapInfo的关系？
/// <para>MapInfo以Json形式返回，MapForGen在LevelFacotry内以二维数组形式保存，将MapInfo中的queue转换为二维数组MapForGen进行处理</para>
/// <para>GetSolution使用的就是MapForGen格式，然后通过映射回MapInfo返回</para>
/// <para>对MapInfo的信息进行基本检查a </para>
/// </summary>
public class LevelFactory : MonoBehaviour
{
	/// <summary>
	/// 生成的关卡queue，二维数组格式
	/// </summary>
	private static char[,] MapForGen;
    /// <summary>
    /// 用于给关卡排除错误答案的queue，通过加入单词的流程控制检查顺序
    /// </summary>
    private static char[,] MapForCheck;
	/// <summary>
	/// 生成关卡时每列填的单词数量
	/// </summary>
	private static int[] fillCountInLines;
	/// <summary>
	/// 生成关卡时每列填的最上的位置的Index
	/// </summary>
	private static int[] highestPosInLines;

	/// <summary>
	/// Default word set; GenerateMap and SetMap overwrite it, and MapInfoToJson and
	/// CheckBadAnswerEntrance read whatever it holds.
	/// </summary>
	private static string[] words = { "Hi", "Studio", "Games" };

	/// <summary>
	/// Working copy of words for the answer check; each CheckStage compares its own list's Count
	/// with this Count to tell whether a word has already been removed.
	/// </summary>
	private static List<string> wordList = new List<string>();

	/// <summary>
	/// 当前单词列填入关卡时的开始位置
	/// </summary>
	private static CharVector2 curWordStartPos;
	/// <summary>
	/// 关卡的大小，二维数组边长
	/// </summary>
	private static int mapSize = 4;

	/// <summary>
	/// A single generator shared by every random pick of roots, path cells and write direction.
	/// </summary>
	private static System.Random randomInt = new System.Random();
	/// <summary>
	/// 当前的单词在关卡中使用的位置
	/// </summary>
	private static List<CharVector2> curWordPos = new List<CharVector2>();

	/// <summary>
	/// Marks an empty cell; it is the same character as LevelInfo.NULL_CHAR, so generated queues
	/// use LevelInfo's empty-cell mark.
	/// </summary>
	private static char nullChar = '-';

	/// <summary>
	/// Numbers each CheckStage call for the console log; GenerateMap sets it back to 0.
	/// </summary>
	private static int CheckStageID = 0;

	#region  BuildLevel

	/// <summary>
	/// 生成关卡入口
	/// </summary>
	/// <returns></returns>
	public static JSONNode GenerateMap(int mapSize, string[] words)
	{
		// Parameters go into static fields because every helper below reads mapSize and words from
		// there rather than from arguments.
		CheckStageID = 0;
		LevelFactory.mapSize = mapSize;
		LevelFactory.words = words;
		// Each attempt starts from an empty grid and places every word again; if any word finds no
		// path the whole grid is discarded. Words with more letters than the grid has cells can
		// never fit, so they give null instead of an endless retry.
		int letterCount = 0;
		foreach (string word in words)
			letterCount += word.Length;
		if (letterCount > mapSize * mapSize)
			return null;
		while (true)
		{
			InitiateMap();
			bool success = true;
			for (int i = 0; i < LevelFactory.words.Length; i++)
			{
				if (!FillNewWord(LevelFactory.words[i]))
				{
					success = false;
					break;
				}
			}
			if (!success)
				continue;
			else
				break;
		}

		return MapInfoToJson();
	}

	/// <summary>
	/// 初始化关卡
	/// </summary>
	public static void InitiateMap()
	{
		// Allocates a fresh grid and column counters for the current mapSize; highestPosInLines is
		// reset per word in FillNewWord instead.
		MapForGen = new char[mapSize, mapSize];
		fillCountInLines = new int[mapSize];

		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				MapForGen[i, j] = nullChar;
			}
		}
	}

	/// <summary>
	/// 往关卡中填入一个单词
	/// </summary>
	/// <param name="word"></param>
	/// <returns></returns>
	public static bool FillNewWord(string word)
	{
		// Placement runs in two phases: first a path is reserved only in the counters, with cells
		// linked through Child, and only after the whole path is found are letters written into
		// MapForGen.
		curWordStartPos = null;
		//获取从那个位置开始填单词
		List<CharVector2> rootList = GetRootList();
		// For each column this holds the highest row the current word has reserved, with -1
		// meaning none; later letters in that column must go higher, because inserting at or below
		// an earlier letter would push that letter up and off its path.
		highestPosInLines = new int[mapSize];
		for (int i = 0; i < mapSize; i++)
		{
			highestPosInLines[i] = -1;
		}
		int wordLength = word.Length;
		while (rootList.Count != 0)
		{
			// The root is reserved like a path cell, and all of that is undone if no path grows
			// from it, so the counters stay equal to the committed letters.
			CharVector2 root = rootList[GetRandomInt(rootList.Count)];
			curWordPos.Add(root);
			highestPosInLines[root.y] = root.x;
			fillCountInLines[root.y]++;
			curWordStartPos = root;
			if (FillWordRecursion(0, root, wordLength))
				break;
			curWordPos.Remove(root);
			curWordStartPos = null;
			highestPosInLines[root.y] = -1;
			fillCountInLines[root.y]--;
			rootList.Remove(root);
		}
		// An empty list means every root failed; the reservations have been undone and GenerateMap
		// then throws the whole grid away.
		if (rootList.Count == 0)
		{
			return false;
		}
		// Picks whether the word is written forwards or backwards along the path; for "Hi" with
		// direction true, 'i' goes at the root and 'H' at its child.
		bool direction = GetRandomInt(2) == 0 ? true : false;
		for (int i = 0; i < wordLength; i++)
		{
			// When the target cell already holds a letter, the column from that row up is shifted
			// one row higher first. Example: column bottom-up A,-,- with a reservation at row 0
			// gives fillCount 2, j=2 skips the empty row 1, j=1 copies A to row 1, and the new
			// letter then goes into row 0.
			if (MapForGen[curWordStartPos.x, curWordStartPos.y] != nullChar)
			{
				for (int j = fillCountInLines[curWordStartPos.y]; j > curWordStartPos.x; j--)
				{
					if (MapForGen[j - 1, curWordStartPos.y] != nullChar)
					{
						MapForGen[j, curWordStartPos.y] = MapForGen[j - 1, curWordStartPos.y];
					}
				}
			}
			if (direction)
				MapForGen[curWordStartPos.x, curWordStartPos.y] = word[wordLength - 1 - i];
			else
				MapForGen[curWordStartPos.x, curWordStartPos.y] = word[i];
			// Follows the Child links set by FillWordRecursion, so letters are written in path
			// order.
			curWordStartPos = curWordStartPos.Child;
		}
		curWordPos.Clear();
		return true;
	}

	/// <summary>
	/// 在向关卡填入单词的流程中，使用递归的方式填入
	/// </summary>
	/// <param name="ParerntCharIndex"></param>
	/// <param name="ParentPos"></param>
	/// <returns></returns>
	static bool FillWordRecursion(int ParentCharIndex, CharVector2 ParentPos, int wordLength)
	{
		// Index wordLength-1 is the last letter, so reaching it means every letter has a reserved
		// cell.
		if (ParentCharIndex == wordLength - 1)
		{
			return true;
		}
		List<CharVector2> ChildList = new List<CharVector2>();
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				// A neighbour is accepted when it is on the grid, its column is neither full nor
				// blocked by WillCutMap, its row is not above the column's current top (fillCount
				// includes reservations, so no gap is left), and it is above this word's own
				// highest cell there; that last test also excludes the parent cell itself.
				if (ParentPos.x + i >= 0 && ParentPos.x + i < mapSize && ParentPos.y + j >= 0 && ParentPos.y + j < mapSize && !LineIsFull(ParentPos.y + j) && !WillCutMap(ParentPos.y + j) && ParentPos.x + i <= fillCountInLines[ParentPos.y + j] && ParentPos.x + i > highestPosInLines[ParentPos.y + j])
				{
					ChildList.Add(new CharVector2(ParentPos.x + i, ParentPos.y + j));
				}
			}
		}
		if (ChildList.Count == 0)
		{
			return false;
		}
		while (ChildList.Count != 0)
		{
			CharVector2 Child = ChildList[GetRandomInt(ChildList.Count)];
			curWordPos.Add(Child);
			highestPosInLines[Child.y] = Child.x;
			fillCountInLines[Child.y]++;
			ParentPos.Child = Child;
			if (FillWordRecursion(ParentCharIndex + 1, Child, wordLength))
				break;
			curWordPos.Remove(Child);
			ParentPos.Child = null;
			// On failure the column's highest mark is rebuilt from the cells still on this word's
			// path, or -1 if none remain, since the failed child may have been the only one there.
			int x = -1;
			for (int i = 0; i < curWordPos.Count; i++)
			{
				if (curWordPos[i].y == Child.y && curWordPos[i].x > x)
				{
					x = curWordPos[i].x;
				}
			}
			highestPosInLines[Child.y] = x;
			fillCountInLines[Child.y]--;
			ChildList.Remove(Child);
		}
		// The list is non-empty only when the loop ended through break, that is when a deeper call
		// completed the word.
		if (ChildList.Count == 0)
		{
			return false;
		}
		else
			return true;
	}

	public static void PrintMap()
	{
		// Row mapSize-1 is printed first, so row 0, where letters settle, appears at the bottom.
		for (int i = mapSize - 1; i >= 0; i--)
		{
			for (int j = 0; j < mapSize; j++)
			{
				Console.Write(MapForGen[i, j] + "  ");
			}
			Console.WriteLine();
		}
		Console.WriteLine();
		Console.WriteLine();
	}

	#region  GenerateTool
	/// <summary>
	/// 获取目前可以填写当前单词的所有位置
	/// </summary>
	/// <returns></returns>
	public static List<CharVector2> GetRootList()
	{
		List<CharVector2> result = new List<CharVector2>();
		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				// The same column tests as for path cells; a row-0 cell is always a start, and a
				// higher cell only when the cell below it is filled.
				if (!LineIsFull(j) && !WillCutMap(j))
				{
					if (i == 0)
					{
						result.Add(new CharVector2(i, j));
						continue;
					}
					if (MapForGen[i - 1, j] != nullChar)
					{
						result.Add(new CharVector2(i, j));
						continue;
					}
				}
			}
		}
		return result;
	}

	public static bool LineIsFull(int VerticalIndex)
	{
		return fillCountInLines[VerticalIndex] == mapSize;
	}

	/// <summary>
	/// A column with one free cell left is blocked unless it is an edge column or a neighbour
	/// column is already full. Example with mapSize 4: column 1 holding 3 letters, next to columns
	/// 0 and 2 with 2 letters each, returns true.
	/// </summary>
	public static bool WillCutMap(int VerticalIndex)
	{
		if (fillCountInLines[VerticalIndex] == mapSize - 1)
		{
			if (VerticalIndex == 0 || VerticalIndex == mapSize - 1)
				return false;
			if (fillCountInLines[VerticalIndex - 1] == mapSize || fillCountInLines[VerticalIndex + 1] == mapSize)
				return false;
			return true;
		}
		return false;
	}

	public static int GetRandomInt(int y)
	{
		return randomInt.Next(y);
	}

	#endregion
	#endregion

	#region  Solve

	public static bool GetSolution(char[,] map, int mapSize, List<string> words, List<CharVector2>[] solutionLists)
	{
		solutionLists = new List<CharVector2>[words.Count];
		List<string> wordList = new List<string>();
		int i = 0;
		while (i < words.Count)
		{
			solutionLists[i] = new List<CharVector2>();
			wordList.Add(words[i]);
			i++;
		}
		bool retry = false;
		while (wordList.Count > 0)
		{
			if (retry)
				return false;
			retry = true;
		}
		return true;
	}

	public static void GetSolutionRecursion(char[,] map, int size, string word, List<CharVector2> wordPosList, int BeforeCharIndex, CharVector2 ParentPos)
	{


	}


	public static void FindWordInMap(char[,] map, int mapSize, string word)
	{

	}

	/// <summary>
	/// 检查关卡中，是否一个格子分属两个答案单词，也就是不唯一的答案
	/// </summary>
	public static bool CheckBadAnswerEntrance()
	{
		// Copies the words and the generated grid into the check state and starts the staged
		// search from the full word list.
		Console.WriteLine("CheckBadAnswerEntrance");
		wordList.Clear();
		for (int i = 0; i < words.Length; i++)
		{
			wordList.Add(words[i]);
		}
		bool useFirstWord = false;
		bool BadMap = false;
		MapForCheck = new char[mapSize, mapSize];
		ReplaceMap(MapForGen, ref MapForCheck);
		return CheckStage(ref useFirstWord, wordList, ref BadMap);
	}

	/// <summary>
	/// check关卡中是否存在不唯一解，使用递归档的方式
	/// </summary>
	/// <param name="useFirstWord"></param>
	/// <param name="LastWordList"></param>
	/// <returns></returns>
	static bool CheckStage(ref bool useFirstWord, List<string> LastWordList, ref bool BadMap)
	{
		// Each stage keeps a snapshot of MapForCheck in thisStepMap and restores it before every
		// attempt, so removals made deeper in the search never leak into sibling attempts.
		int StageId = CheckStageID++;
		Console.WriteLine("\nNewCheckStage ID: " + StageId);
		Console.WriteLine("WordListCount: " + LastWordList.Count);
		if (LastWordList.Count == 0)
		{
			return true;
		}
		bool useWordInThisStep = false;
		char[,] thisStepMap = new char[mapSize, mapSize];
		ReplaceMap(MapForCheck, ref thisStepMap);

		List<string> thisStepWordList = new List<string>();
		for (int i = 0; i < LastWordList.Count; i++)
		{
			thisStepWordList.Add(LastWordList[i]);
		}
		List<CharVector2> WordPosList = new List<CharVector2>();
		for (int i = 0; i < LastWordList.Count; i++)
		{
			//每次匹配一个单词前复原map
			ReplaceMap(thisStepMap, ref MapForCheck);
			List<CharVector2> startList = new List<CharVector2>();
			string word = LastWordList[i];
			// The current word is left out of the list passed to deeper stages, so they look only
			// for the other words; it is added back after all its starts are tried, at the end of
			// the list.
			thisStepWordList.Remove(word);
			FindCharFromMap(startList, word[0]);
			while (startList.Count != 0)
			{
				ReplaceMap(thisStepMap, ref MapForCheck);
				WordPosList.Clear();
				// useFirstWord is true only when this stage's list is shorter than the full list,
				// that is when at least one word has already been removed above it.
				if (LastWordList.Count < wordList.Count)
				{
					useFirstWord = true;
				}
				else
				{
					useFirstWord = false;
				}
				CharVector2 start = startList[0];
				WordPosList.Add(start);
				Console.WriteLine("\nCheckStage ID:  " + StageId);
				Console.WriteLine("Find:  " + word);
				if (!FindWordRecursion(thisStepMap, WordPosList, word, 0, start, word.Length, ref useFirstWord, ref useWordInThisStep, ref BadMap, thisStepWordList))
				{
					if (useFirstWord)
					{
						if (BadMap)
						{
							//如果匹配到最后一个单词，发现可以解，还在继续匹配新的解
							return false;
						}
					}
				}
				startList.Remove(start);
			}
			thisStepWordList.Add(word);
		}
		if (!useWordInThisStep)
		{
			//如果单词链中没有一个有效的有解的单词，代表当前检查的地图配置就是唯一解
			if (useFirstWord)
				BadMap = true;
		}
		return true;
	}

	/// <summary>
	/// 递归查找答案
	/// </summary>
	/// <param name="thisStepMap"></param>
	/// <param name="WordPosList"></param>
	/// <param name="Word"></param>
	/// <param name="BeforeCharIndex"></param>
	/// <param name="ParentPos"></param>
	/// <param name="wordLength"></param>
	/// <param name="useFirstWord"></param>
	/// <param name="useWordInThisStep"></param>
	/// <param name="badAnswer"></param>
	/// <param name="LastWordList"></param>
	/// <returns></returns>
	public static bool FindWordRecursion(char[,] thisStepMap, List<CharVector2> WordPosList, string Word, int BeforeCharIndex, CharVector2 ParentPos, int wordLength, ref bool useFirstWord, ref bool useWordInThisStep, ref bool badAnswer, List<string> LastWordList)
	{
		List<CharVector2> childList = new List<CharVector2>();
		// Candidates are neighbours holding the next letter that are not already on this path;
		// with none, the method returns true, which here means "no stop requested" rather than
		// "found".
		FindCharAround(WordPosList, childList, ParentPos, Word[BeforeCharIndex + 1]);
		Console.WriteLine(childList.Count + "  " + Word[BeforeCharIndex + 1] + "  Around  " + Word[BeforeCharIndex]);
		if (childList.Count == 0)
		{
			return true;
		}
		while (childList.Count != 0)
		{
			CharVector2 child = childList[0];
			WordPosList.Add(child);
			//找到第一条解法后在地图中删除这个单词
			if (BeforeCharIndex == wordLength - 2)
			{
				// A complete path removes its cells with gravity from MapForCheck and starts a new
				// stage on the remaining words; afterwards MapForCheck is restored from the stage
				// snapshot so the next candidate sees the unchanged grid.
				useWordInThisStep = true;
				RemoveWord(WordPosList, ref MapForCheck, mapSize);
				Console.WriteLine("Delete:  " + Word);
				PrintCheckAnswerMap();
				CheckStage(ref useFirstWord, LastWordList, ref badAnswer);
				ReplaceMap(thisStepMap, ref MapForCheck);
				// Once badAnswer is set, false is returned up through every recursion level to
				// CheckStage, which then returns false as well.
				if (badAnswer)
				{
					return false;
				}
			}
			else if (!FindWordRecursion(thisStepMap, WordPosList, Word, BeforeCharIndex + 1, child, wordLength, ref useFirstWord, ref useWordInThisStep, ref badAnswer, LastWordList))
			{
				return false;
			}
			WordPosList.Remove(child);
			childList.Remove(child);
		}
		return true;
	}

	#region  CheckBadAnswerTool

	/// <summary>
	/// 获取某个格子周围的指定字符的格子（有判断格子是否已经位于单词链中）
	/// </summary>
	/// <param name="WordPosList">单词链表</param>
	/// <param name="centerPos">要取得的格子的中心点</param>
	/// <param name="findChar"></param>
	/// <returns></returns>
	public static bool FindCharAround(List<CharVector2> WordPosList, List<CharVector2> saveList, CharVector2 centerPos, char findChar)
	{
		// Scans the 8 neighbours of centerPos in MapForCheck; results are appended to saveList
		// without clearing it, and the return value reports whether saveList holds anything at
		// all.
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (centerPos.x + i >= 0 && centerPos.x + i < mapSize && centerPos.y + j >= 0 && centerPos.y + j < mapSize)
				{
					if (i != 0 || j != 0)
					{
						if (MapForCheck[centerPos.x + i, centerPos.y + j] == findChar)
						{
							bool isCorrect = true;
							for (int k = 0; k < WordPosList.Count; k++)
							{
								if (WordPosList[k].x == centerPos.x + i && WordPosList[k].y == centerPos.y + j)
								{
									isCorrect = false;
									break;
								}
							}
							if (isCorrect)
							{
								saveList.Add(new CharVector2(centerPos.x + i, centerPos.y + j));
							}
						}
					}
				}
			}
		}
		return saveList.Count > 0;
	}

	/// <summary>
	/// 寻找地图中和目标字符匹配的格子
	/// </summary>
	/// <param name="saveList"></param>
	/// <param name="findChar"></param>
	/// <returns></returns>
	public static bool FindCharFromMap(List<CharVector2> saveList, char findChar)
	{
		// Appends every cell in MapForCheck equal to findChar, scanning row 0 first and each row
		// left to right.
		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				if (MapForCheck[i, j] == findChar)
				{
					saveList.Add(new CharVector2(i, j));
				}
			}
		}
		return saveList.Count > 0;
	}

	public static void PrintCheckAnswerMap()
	{
		for (int i = mapSize - 1; i >= 0; i--)
		{
			for (int j = 0; j < mapSize; j++)
			{
				Console.Write(MapForCheck[i, j] + "  ");
			}
			Console.WriteLine();
		}
		Console.WriteLine();
		Console.WriteLine();
	}
	#endregion

	#endregion



	#region  GetSimpleLevelSolution

	/// <summary>
	/// [On] 将map转换成页面交互所用的mapinfo
	/// </summary>
	public void SetMap()
	{
		// An instance method that overwrites the static word set and grid; index i*mapSize+j reads
		// the string row by row, so MapForGen must already be allocated and the string must hold
		// at least mapSize squared characters.
		words = new string[] { "KINDOM", "TIGER", "DRAGON", "PHALANX" };
		string map = @"HPLKNTAAAOGINDGEXROI-RDMN";
		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				MapForGen[i, j] = map[i * mapSize + j];
			}
		}
	}

	/// <summary>
	/// [On] 生成关卡唯一解保存进level info
	/// </summary>
	public void MapInfo()
	{
		string map = string.Empty;
		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				// Flattens the grid row by row, from row 0, into a single string for the log.
				map += MapForGen[i, j];
			}
		}
		print("MapInfo : " + map);
		
	}

	public static JSONNode MapInfoToJson()
	{
		JSONNode jsn = JSONNode.Parse("{}");
		string map = string.Empty;
		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				// The queue is the grid flattened row by row from row 0, stored under the queue
				// key that LevelInfo.FromJson reads.
				map += MapForGen[i, j];
			}
		}
		jsn["queue"] = map;
		// Words are stored in reverse order: {"Hi","Studio","Games"} becomes
		// ["Games","Studio","Hi"].
		for (int i = words.Length - 1; i >= 0; i--)
		{
			jsn["words"][words.Length - 1 - i] = words[i];
		}
		return jsn;
	}

	/// <summary>
	/// [On] 是否关卡被卡死(不能获得答案)
	/// </summary>
	/// <returns></returns>
	public static bool ifMapStuck(char[,] map, int size, List<string> words, CharArrayType type = CharArrayType.Square)
	{
		// Returns false as soon as any one word can be traced from any cell holding its first
		// letter, and true only when no word has a path on this grid.
		List<CharVector2> initPosList = new List<CharVector2>();
		List<CharVector2> restList = new List<CharVector2>();
		CharVector2 start = null;
		for (int i = 0; i < words.Count; i++)
		{
			// GetCharFromMap replaces initPosList with a new list, so positions from the previous
			// word are dropped.
			GetCharFromMap(ref initPosList, words[i][0], map, size);
			while (initPosList.Count > 0)
			{
				restList.Clear();
				start = initPosList[0];
				restList.Add(start);
				if (FindSingleWord(map, size, words[i], restList, 0, start, type))
				{
					return false;
				}
				restList.Remove(start);
				initPosList.Remove(start);
			}
		}
		return true;
	}

	public static bool FindSingleWord(char[,] map, int size, string word, List<CharVector2> wordPosList, int BeforeCharIndex, CharVector2 ParentPos, CharArrayType type = CharArrayType.Square)
	{
		List<CharVector2> childList = new List<CharVector2>();
		// Depth-first search that stops at the first complete path, leaving that path in
		// wordPosList.
		GetCharAround(ref childList, ref wordPosList, ParentPos, word[BeforeCharIndex + 1], map, size, type);
		if (childList.Count == 0)
		{
			return false;
		}
		while (childList.Count > 0)
		{
			CharVector2 child = childList[0];
			wordPosList.Add(child);
			if (BeforeCharIndex == word.Length - 2)
			{
				return true;
			}
			else
			{
				if (FindSingleWord(map, size, word, wordPosList, BeforeCharIndex + 1, child, type))
				{
					return true;
				}
				wordPosList.Remove(child);
				childList.Remove(child);
			}
		}
		return false;
	}

	/// <summary>
	/// [On]
	/// </summary>
	/// <param name="result"></param>
	/// <param name="words"></param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public static bool GetSimpleLevelSolutionEntrance(ref List<List<CharVector2>> result, string[] words, char[,] map, int size, CharArrayType type = CharArrayType.Square)
	{
		// Result receives one path per word, in the order of the words array, when the search
		// succeeds.
		result = new List<List<CharVector2>>();
		List<string> restWords = new List<string>();
		for (int i = 0; i < words.Length; i++)
		{
			restWords.Add(words[i]);
		}
		if (GetSimpleLevelSolution(ref result, ref restWords, map, size, type))
		{
			return true;
		}
		Debug.Log("Can't Find Solution.");
		return false;
	}

	/// <summary>
	/// [Re] 2019/8/23 - 22:10：没有解时，应该return回溯上一层，不一定直接回溯第一层
	/// </summary>
	/// <param name="result"></param>
	/// <param name="restWords"></param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public static bool GetSimpleLevelSolution(ref List<List<CharVector2>> result, ref List<string> restWords, char[,] map, int size, CharArrayType type = CharArrayType.Square)
	{
		List<List<CharVector2>> solutionsOfFirstWord = new List<List<CharVector2>>();
		// Always solves restWords[0] first, so the word order can decide whether a solution is found.
		GetWordSolutionEntrance(ref solutionsOfFirstWord, restWords[0], map, size, type);
		if (solutionsOfFirstWord.Count == 0) //child has no solution
		{
			return false;
		}
		while (solutionsOfFirstWord.Count > 0)
		{
			// Each candidate path is taken in turn: the word leaves the front of restWords, a copy
			// of the grid has that path removed with gravity, and the rest of the words are solved
			// on the copy. Example with words A and B: path 1 of A is kept only if B has a path on
			// the grid without it, otherwise path 2 of A is tried.
			List<CharVector2> solutionParentNode = solutionsOfFirstWord[0];
			result.Add(solutionParentNode);
			string resutWord = restWords[0];
			restWords.RemoveAt(0);
			//所有单词都成功找到解，中断递归并返回结果
			if (restWords.Count == 0)
			{
				return true;
			}
			// 复制一个map在去掉刚匹配到的单词后的结果，传递给child节点
			char[,] mapInParent = CopyMap(map, size);
			RemoveWord(solutionParentNode, ref mapInParent, size);
			if (GetSimpleLevelSolution(ref result, ref restWords, mapInParent, size, type))
			{
				return true;
			}
			// Putting the word back at the front restores restWords exactly, so the next candidate
			// and the caller see the list they started with.
			restWords.Insert(0, resutWord);
			//当前节点的解不能完成其他单词单词的解，child返回失败，移除当前节点并回溯到当前节点的其它解法
			result.Remove(solutionParentNode);
			solutionsOfFirstWord.Remove(solutionParentNode);
		}
		return false;
	}

	/// <summary>
	/// [On] 获取一个单词可能存在的所有答案,大概是一个图的二叉树算法
	/// </summary>
	/// <param name="result">单词解法</param>
	/// <param name="target">关卡中的目标单词</param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	public static void GetWordSolutionEntrance(ref List<List<CharVector2>> results, string target, char[,] map, int size, CharArrayType type = CharArrayType.Square)
	{
		// Collects every path of target from every cell holding its first letter; when that letter
		// is absent, results stays empty.
		results = new List<List<CharVector2>>();
		List<CharVector2> posList = new List<CharVector2>();
		if (!GetCharFromMap(ref posList, target[0], map, size))
		{
			return;
		}
		while (posList.Count > 0)
		{
			List<List<CharVector2>> saveList = new List<List<CharVector2>>();
			List<CharVector2> round = new List<CharVector2>();
			CharVector2 start = posList[0];
			GetWordSolutionFromRoot(start, target, 0, map, size, ref round, ref saveList, type);
			for (int i = 0; i < saveList.Count; i++)
			{
				results.Add(saveList[i]);
			}
			posList.Remove(start);
		}
	}

	/// <summary>
	/// [On]递归形式尝试所有可能的路径
	/// </summary>
	/// <param name="root">起点</param>
	/// <param name="target">关卡中的目标单词</param>
	/// <param name="index">用于下一步递归的关卡中目标单词中需要查询的下标</param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	/// <param name="solutionResult">每一次递归的都加入一个节点，这个节点所有可能的子节点继续递归，失败就继续查询这个节点的其他的可能，失败就回溯到上一个节点的其他可能</param>
	/// <param name="solutionResults">递归到子节点发现匹配完所有单词后将子节点中顺次加入解法集中结果集中</param>
	public static void GetWordSolutionFromRoot(CharVector2 root, string target, int index, char[,] map, int size, ref List<CharVector2> solutionResult, ref List<List<CharVector2>> solutionResults, CharArrayType type = CharArrayType.Square)
	{
		if (index == 0)
		{
			// Starting at index 0 makes a new path holding only the root, so paths from different
			// roots never share a list.
			solutionResult = new List<CharVector2>();
			solutionResult.Add(root);
		}
		List<CharVector2> childList = new List<CharVector2>();
		//寻找start周围所有可能的路径
		GetCharAround(ref childList, ref solutionResult, root, target[index + 1], map, size, type);
		if (childList.Count == 0)
		{
			return;
		}
		while (childList.Count > 0)
		{
			CharVector2 child = childList[0];
			solutionResult.Add(child);
			//如果索引匹配完全，代表这就是一个可以找到的解法
			if (index == target.Length - 2)
			{
				// A copy is stored because solutionResult keeps changing as the search backtracks.
				solutionResults.Add(new List<CharVector2>(solutionResult));
			}
			else
			{
				GetWordSolutionFromRoot(child, target, index + 1, map, size, ref solutionResult, ref solutionResults, type);
			}
			// Taking the child off the path after each branch lets the next candidate reuse the
			// same list.
			solutionResult.Remove(child);
			childList.Remove(child);
		}
	}

	#region Commen Used Tool
	/// <summary>
	/// [On] 向地图中删除一个单词
	/// </summary>
	/// <param name="removeList"></param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	public static void RemoveWord(List<CharVector2> removeList, ref char[,] map, int size)
	{
		for (int i = 0; i < removeList.Count; i++)
		{
			// The path cells are emptied first, then each column index i is compacted toward row
			// 0. Example: bottom-up A,-,B,- becomes A,B,-,-; at j=1 the B from row 2 is swapped
			// down, and at j=2 nothing filled remains above, so j=size ends that column.
			map[removeList[i].x, removeList[i].y] = nullChar;
		}
		for (int i = 0; i < size; i++)  //行
		{
			for (int j = 0; j < size - 1; j++)  //寻找空缺的位置上移
			{
				if (map[j, i] == nullChar)
				{
					for (int loop = j + 1; loop < size; loop++)
					{
						if (map[loop, i] != nullChar)
						{
							char temp = map[loop, i];
							map[loop, i] = map[j, i];
							map[j, i] = temp;
							break;
						}
						else if (loop == size - 1)
						{
							j = size;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies mapSize by mapSize cells using the static mapSize, not the arrays' own sizes, so both
	/// arrays must be at least that large.
	/// </summary>
	public static void ReplaceMap(char[,] template, ref char[,] duplicate)
	{
		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				duplicate[i, j] = template[i, j];
			}
		}
	}

	public static char[,] CopyMap(char[,] template, int size)
	{
		char[,] duplicate = new char[size, size];
		for (int i = 0; i < size; i++)
		{
			for (int j = 0; j < size; j++)
			{
				duplicate[i, j] = template[i, j];
			}
		}
		return duplicate;
	}

	/// <summary>
	///  [On]
	/// </summary>
	/// <param name="result"></param>
	/// <param name="ignoreList"></param>
	/// <param name="center"></param>
	/// <param name="target"></param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	/// <returns></returns>
	public static bool GetCharAround(ref List<CharVector2> result, ref List<CharVector2> ignoreList, CharVector2 center, char target, char[,] map, int size, CharArrayType type = CharArrayType.Square)
	{
		// Matches neighbours holding target, skipping cells in ignoreList (the path so far) and
		// steps that AccordingMapRule rejects for the grid type.
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (center.x + i >= 0 && center.x + i < size && center.y + j >= 0 && center.y + j < size)
				{
					if (i != 0 || j != 0)
					{
						if (map[center.x + i, center.y + j] == target)
						{
							bool isCorrect = true;
							for (int k = 0; k < ignoreList.Count; k++)
							{
								if (ignoreList[k].x == center.x + i && ignoreList[k].y == center.y + j)
								{
									isCorrect = false;
									break;
								}
							}
							if (!AccordingMapRule(center.y, i, j, type))
							{
								continue;
							}
							if (isCorrect)
							{
								result.Add(new CharVector2(center.x + i, center.y + j));
							}
						}
					}
				}
			}
		}
		return result.Count > 0;
	}

	public static bool AccordingMapRule(int column, int x, int y, CharArrayType type = CharArrayType.Square)
	{
		// In a honeycomb grid a step that changes column is limited by the starting column's
		// parity: from an odd column the row may not decrease, from an even column it may not
		// increase. Example: from column 3 the neighbours (x-1,y-1) and (x-1,y+1) are dropped,
		// leaving 6 of 8.
		if (type == CharArrayType.Honeycomb)
		{
			if (y != 0)
			{
				//如果列数为 奇数 ， 检查  横坐标（x,0）除起点，非左斜方向
				if (column % 2 == 1)
				{
					if (x == -1)
					{
						return false;
					}
				}
				//如果列数为 偶数 ， 检查  横坐标（x,0）除起点，非右斜方向
				else
				{
					if (x == 1)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// [On] 在关卡中，获取中心块周边匹配目标字符的块
	/// </summary>
	/// <param name="result"></param>
	/// <param name="center"></param>
	/// <param name="target"></param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	/// <returns></returns>
	public static bool GetCharAround(ref List<CharVector2> result, CharVector2 center, char target, char[,] map, int size)
	{
		// Unlike the other overload this skips neither path cells nor honeycomb rules, and appends
		// to result without clearing it.
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (center.x + i >= 0 && center.x + i < size && center.y + j >= 0 && center.y + j < size)
				{
					if (i != 0 || j != 0)
					{
						if (map[center.x + i, center.y + j] == target)
						{
							result.Add(new CharVector2(center.x + i, center.y + j));
						}
					}
				}
			}
		}
		return result.Count > 0;
	}

	/// <summary>
	///  [On] 在关卡中找到匹配目标字符的所有格子
	/// </summary>
	/// <param name="result"></param>
	/// <param name="target"></param>
	/// <param name="map"></param>
	/// <param name="size"></param>
	/// <returns></returns>
	public static bool GetCharFromMap(ref List<CharVector2> result, char target, char[,] map, int size)
	{
		// Allocates a new list, so anything the caller passed in result is discarded.
		result = new List<CharVector2>();
		for (int i = 0; i < size; i++)
		{
			for (int j = 0; j < size; j++)
			{
				if (map[i, j] == target)
				{
					result.Add(new CharVector2(i, j));
				}
			}
		}
		return result.Count > 0;
	}
	#endregion

	#endregion

}
