/*
 * Checks the game's core logic without any screens. It covers reading level JSON into LevelInfo,
 * and building grids from a letter queue. It also covers finding and removing word paths with
 * LevelFactory, the honeycomb move rule, base-32 codes, calendar-day spans and the cell-size and
 * bounds arithmetic of CharLayoutUtil. MapOf lays a queue into a grid the same way the level data
 * tests do, so that LevelFactory sees the grid the game builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Shares the "Game" collection with the other test classes, so xUnit runs them one after another
/// rather than side by side over the same game state.
/// </summary>
[Collection("Game")]
public class CoreLogicTests
{
	/// <summary>
	/// Fills the grid row by row: letter i goes to [i / size, i % size]. With "abcdefghi" and size
	/// 3, 'e' (i = 4) lands at [1, 1]. A queue shorter than size * size leaves the remaining cells
	/// as '\0'.
	/// </summary>
	static char[,] MapOf(string queue, int size)
	{
		var map = new char[size, size];
		for (int i = 0; i < queue.Length; i++)
		{
			map[i / size, i % size] = queue[i];
		}
		return map;
	}

	[Fact]
	public void LevelInfoReadsModeSizeWordsAndTrace()
	{
		var level = new LevelInfo();
		// The short keys "gm", "q", "ms", "s" and "t" are read here, and the long keys
		// "game_mode", "queue" and "words" in the second level must work as well. "3|2" yields
		// column 3 and row 2, while mapSize 3 matches the nine-letter queue.
		Assert.True(level.FromJson("{\"gm\":\"xht\",\"q\":\"abcdefghi\",\"ms\":\"3|2\",\"s\":\"don't go.\",\"t\":\"[ab##]\"}"));
		Assert.Equal(CharArrayType.Honeycomb, level.arrayType);
		Assert.Equal(ClueType.Theme, level.clueType);
		Assert.Equal(3, level.mapSize);
		Assert.Equal(3, level.namedMapSize.column);
		Assert.Equal(2, level.namedMapSize.row);
		// Looking the size up in a HashSet only passes if MapSize's equality and hash agree for
		// equal column and row.
		Assert.Contains(new MapSize(3, 2), new HashSet<MapSize> { level.namedMapSize });
		Assert.Equal(new[] { "don't", "go." }, level.wordsOrig);
		Assert.Equal(new[] { "dont", "go" }, level.words);
		// "dont" keeps letters 0, 1, 2 and 4 of "don't", skipping the apostrophe at index 3, so
		// each cleaned letter can be mapped back to the shown word.
		Assert.Equal(new[] { 0, 1, 2, 4 }, level.charIndicesInOrig[0]);
		Assert.Equal("ab", level.trace);

		var saying = new LevelInfo();
		Assert.True(saying.FromJson("{\"game_mode\":\"sss\",\"queue\":\"abcd\",\"words\":[\"ab\",\"cd\"]}"));
		Assert.Equal(CharArrayType.Square, saying.arrayType);
		Assert.Equal(ClueType.Saying, saying.clueType);
		Assert.Equal(2, saying.namedMapSize.row);
	}

	[Fact]
	public void LevelInfoRefusesANonSquareQueueAndAWordOverTenLetters()
	{
		var notSquare = new LevelInfo();
		// Five letters cannot form a square grid, so the level is refused and mapSize is left at
		// 0.
		Assert.False(notSquare.FromJson("{\"queue\":\"abcde\",\"words\":[\"ab\"]}"));
		Assert.Equal(0, notSquare.mapSize);

		// A single eleven-letter word in words_seq is refused, while the same letters split by '-'
		// into two five-letter words are accepted.
		Assert.False(new LevelInfo().FromJson("{\"queue\":\"abcd\",\"words_seq\":\"abcdefghijk\"}"));
		Assert.True(new LevelInfo().FromJson("{\"queue\":\"abcd\",\"words_seq\":\"abcde-fghij\"}"));
	}

	[Fact]
	public void GeneratedMapIsClearedWordByWordAlongItsSolution()
	{
		JSONNode jsn = LevelFactory.GenerateMap(4, new[] { "cat", "dog", "sun" });
		var level = new LevelInfo(jsn);
		// The words are expected back in the reverse of the order they were passed in.
		Assert.Equal(new[] { "sun", "dog", "cat" }, level.words);
		var map = MapOf(level.queue, level.mapSize);

		var solution = new List<List<CharVector2>>();
		// Each solution path must spell one of the level's words. Removing the paths in order lets
		// the letters fall in between, and every cell must end as '-'.
		Assert.True(LevelFactory.GetSimpleLevelSolutionEntrance(ref solution, level.words, map, level.mapSize));
		Assert.Equal(3, solution.Count);
		foreach (var path in solution)
		{
			string word = new string(path.Select(p => map[p.x, p.y]).ToArray());
			Assert.Contains(word, level.words);
			LevelFactory.RemoveWord(path, ref map, level.mapSize);
		}
		Assert.All(map.Cast<char>(), c => Assert.Equal('-', c));

		// Ten letters can not fit the nine cells of a 3x3 grid.
		Assert.Null(LevelFactory.GenerateMap(3, new[] { "abcde", "fghij" }));
	}

	[Fact]
	public void RemovedLettersLetTheLettersAboveFall()
	{
		// Row 0 is the bottom: column 0 holds a,b,c from the bottom up.
		var map = new char[3, 3] { { 'a', 'x', '-' }, { 'b', 'y', '-' }, { 'c', '-', '-' } };
		// Removing 'a' at [0,0] drops 'b' and 'c' one row down column 0 and leaves '-' on top.
		// Removing 'y' at [1,1] has only '-' above it, so that cell becomes '-' and 'x' below
		// stays.
		LevelFactory.RemoveWord(new List<CharVector2> { new CharVector2(0, 0), new CharVector2(1, 1) }, ref map, 3);
		Assert.Equal('b', map[0, 0]);
		Assert.Equal('c', map[1, 0]);
		Assert.Equal('-', map[2, 0]);
		Assert.Equal('x', map[0, 1]);
		Assert.Equal('-', map[1, 1]);
	}

	[Fact]
	public void MapIsStuckOnlyWhenNoWordLeftCanBeTraced()
	{
		// Row 0 reads a, b, - and row 1 reads -, -, c. "ab" lies on two neighbouring cells, so the
		// map is not stuck. 'a' at [0,0] and 'c' at [1,2] are not neighbours, so with only "ac"
		// left it is stuck.
		var map = MapOf("ab-" + "--c" + "---", 3);
		Assert.False(LevelFactory.ifMapStuck(map, 3, new List<string> { "ab" }));
		Assert.True(LevelFactory.ifMapStuck(map, 3, new List<string> { "ac" }));
	}

	[Fact]
	public void HoneycombRefusesOneDiagonalOfEachColumn()
	{
		// With first argument 1 the pair -1, 1 is refused and 1, 1 passes. With 2 the pair 1, -1
		// is refused and 1, 0 passes. The same refused move is allowed on a square grid.
		Assert.False(LevelFactory.AccordingMapRule(1, -1, 1, CharArrayType.Honeycomb));
		Assert.True(LevelFactory.AccordingMapRule(1, 1, 1, CharArrayType.Honeycomb));
		Assert.False(LevelFactory.AccordingMapRule(2, 1, -1, CharArrayType.Honeycomb));
		Assert.True(LevelFactory.AccordingMapRule(2, 1, 0, CharArrayType.Honeycomb));
		Assert.True(LevelFactory.AccordingMapRule(1, -1, 1, CharArrayType.Square));
	}

	[Fact]
	public void Base32CodesGoBothWays()
	{
		Assert.Equal("6", GameUtils.Base10To32(0));
		Assert.Equal("B6", GameUtils.Base10To32(32));
		Assert.Equal(123456, GameUtils.Base32To10(GameUtils.Base10To32(123456)));
		// A code that cannot be read back gives -1, while any number must survive the round trip.
		Assert.Equal(-1, GameUtils.Base32To10("B0"));
	}

	[Fact]
	public void DateSpanCountsCalendarDays()
	{
		// Two minutes across midnight count as one day, and 22 hours within one date count as
		// none, so whole calendar dates are counted rather than elapsed time.
		Assert.Equal(1, GameUtils.DateSpanDays(new DateTime(2026, 12, 1, 23, 59, 0), new DateTime(2026, 12, 2, 0, 1, 0)));
		Assert.Equal(0, GameUtils.DateSpanDays(new DateTime(2026, 12, 2, 0, 1, 0), new DateTime(2026, 12, 2, 23, 0, 0)));
	}

	[Fact]
	public void LayoutBoundsAndCellSizesMatch()
	{
		// Three cells of 100 plus two gaps of 10 give 320. Asking for the cell size back from
		// those bounds must return 100 on both axes.
		Vector2 bounds = CharLayoutUtil.CalcSquareLayoutBounds(new Vector2(3, 3), new Vector2(100, 100), new Vector2(10, 10));
		Assert.Equal(320f, bounds.x, 3);
		Vector2 cell = CharLayoutUtil.CalcQuareCellSize(1, new Vector2(3, 3), bounds, new Vector2(10, 10));
		Assert.Equal(100f, cell.x, 3);
		Assert.Equal(100f, cell.y, 3);

		Vector2 hexCell = new Vector2(100 / CharLayoutUtil.COS_30, 100);
		// The expected height 350 is three cell heights of 100 plus 50. Deriving the cell size
		// back from these bounds must return the width 100 / COS_30 and height 100 that were put
		// in.
		Vector2 hexBounds = CharLayoutUtil.CalcHoneycombLayoutBounds(new Vector2(3, 3), hexCell);
		Assert.Equal(350f, hexBounds.y, 3);
		Vector2 back = CharLayoutUtil.CalcHeneycombCellSize(2, new Vector2(3, 3), hexBounds);
		Assert.Equal(hexCell.x, back.x, 3);
		Assert.Equal(hexCell.y, back.y, 3);

		// With spacing, the cell size worked out for 500 by 500 bounds must rebuild bounds of
		// exactly 500.
		Vector2 spaced = CharLayoutUtil.CalcHeneycombCellSize(1, new Vector2(4, 4), new Vector2(500, 500), new Vector2(10, 10));
		Assert.Equal(500f, CharLayoutUtil.CalcHoneycombLayoutBounds(new Vector2(4, 4), spaced, new Vector2(10, 10)).x, 3);
	}
}
