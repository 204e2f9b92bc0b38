/*
 * Drives the play screen end to end through the shared game fixture. Each test starts the game and
 * reaches a level the way the menus would. It then plays by sending pointer events to letter tiles
 * found by row and column, or along paths the level solver plans. Results are read back from the
 * core controller (letter map, answer boxes, pressed string, record) and from the player and item
 * manager. The fixed waits let animations and screen changes finish before anything is asserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("Game")]
public class PlayTests : GameFixture
{
	static PlayScreen Current
	{
		// The cast is unchecked, so reading this throws whenever the current screen is not the
		// play screen.
		get { return (PlayScreen)vm.GetCurrScreen(); }
	}

	/// <summary>Starts the game, then opens a practice level as the level screen does.</summary>
	static PlayScreen OpenPractice(int level)
	{
		StartGame();
		CloseDialogs();
		// Module, pack and sub-level are all set before the screen change, in the level screen's
		// order, so the play screen loads the chosen level.
		player.SetCurrModule(GameModule.Practice);
		int pack, sub;
		// Splits the flat practice level number into a pack and a sub-level within that pack.
		GameApp.levelMgr.ConvertFromPracLevel(level, out pack, out sub);
		player.SelectPracPack(pack);
		player.SelectPracSubLevel(sub);
		vm.GotoScreen("PlayScreen", null);
		// Half a second lets the new screen finish entering before Current is read.
		Wait(0.5f);
		return Current;
	}

	/// <summary>Starts the game, then opens today's daily level of pack 1 as the group screen does.</summary>
	static PlayScreen OpenDaily()
	{
		StartGame();
		CloseDialogs();
		player.SetCurrModule(GameModule.Daily);
		player.SelectPack(1);
		player.InitDaily();
		// InitDaily runs after the pack is chosen, and the group is set before the screen change
		// that reads it.
		player.selectedGroup = 1;
		vm.GotoScreen("PlayScreen", null);
		Wait(0.5f);
		return Current;
	}

	/// <summary>
	/// Keeps closing the top dialog by its default action until Dialog reads as empty, because one
	/// dialog can sit over another.
	/// </summary>
	static void CloseDialogs()
	{
		while (Dialog != "") vm.CloseCurrDialogByDef();
	}

	static CharButton Tile(PlayScreen s, int row, int col)
	{
		// data.x is matched against the row and data.y against the column. First throws if no tile
		// has that cell.
		return s.GetComponentsInChildren<CharButton>().First(b => b.data.x == row && b.data.y == col);
	}

	/// <summary>Press the first cell, enter the others, release on the pressed one.</summary>
	static void Swipe(PlayScreen s, params (int r, int c)[] cells)
	{
		// The press and the release both go to the first tile's click trigger, and the cells in
		// between are entered through their hover triggers. The one-second wait lets a found word
		// leave and the tiles above it fall.
		GameObject pressed = Tile(s, cells[0].r, cells[0].c).clickTrigger.gameObject;
		Send(pressed, ExecuteEvents.pointerDownHandler);
		foreach (var cell in cells.Skip(1))
		{
			Send(Tile(s, cell.r, cell.c).hoverTrigger.gameObject, ExecuteEvents.pointerEnterHandler);
		}
		Send(pressed, ExecuteEvents.pointerUpHandler);
		Wait(1f);
	}

	/// <summary>Swipes the first word left along the solver's path.</summary>
	static void SwipeNextWord(PlayScreen s)
	{
		CoreController core = s.coreController;
		// Keeps only the words whose answer boxes are not all revealed, so the solver plans just
		// for what is left.
		var left = Enumerable.Range(0, core.level.words.Length).Where(w => !Shown(s, w)).Select(w => core.level.words[w]).ToArray();
		List<List<CharVector2>> paths = null;
		// The solver fills paths and must report success. Swiping paths[0] clears one word, so two
		// calls clear two words in the solver's order.
		Assert.True(LevelFactory.GetSimpleLevelSolutionEntrance(ref paths, left, core.charMap, core.level.mapSize, core.level.arrayType));
		Swipe(s, paths[0].Select(p => (p.x, p.y)).ToArray());
	}

	/// <summary>Swipes the word along its first path in the grid.</summary>
	static void SwipeWord(PlayScreen s, string word)
	{
		CoreController core = s.coreController;
		List<List<CharVector2>> paths = null;
		// Unlike SwipeNextWord, the solver's result is not checked, so a word with no path makes
		// paths[0] throw.
		LevelFactory.GetWordSolutionEntrance(ref paths, word, core.charMap, core.level.mapSize, core.level.arrayType);
		Swipe(s, paths[0].Select(p => (p.x, p.y)).ToArray());
	}

	static List<AnswerBox> Boxes(PlayScreen s, int word)
	{
		var boxes = new List<AnswerBox>();
		s.coreController.GetAnswerBoxes(word, boxes);
		return boxes;
	}

	static bool Shown(PlayScreen s, int word)
	{
		// All is true on an empty list, so a word with no boxes counts as shown.
		return Boxes(s, word).All(b => b.data.revealed);
	}

	static string Row(PlayScreen s, int row)
	{
		string str = "";
		// Concatenates charMap across mapSize columns. Empty cells appear as whatever character
		// the map holds, as in "-OO".
		for (int c = 0; c < s.coreController.level.mapSize; c++) str += s.coreController.charMap[row, c];
		return str;
	}

	static int Hints
	{
		get { return AY_ItemMgr.GetItemCount("hint"); }
	}

	[Fact]
	public void PracticeLevelIsPlayedToItsWinBySwipesAndTheNextLevelOpens()
	{
		PlayScreen s = OpenPractice(1);
		Assert.Equal(1, s.level.id);
		Assert.Equal("XWD", Row(s, 0));

		// XOG along the top row is no word: nothing changes.
		Swipe(s, (2, 0), (2, 1), (2, 2));
		Assert.Equal("XWD", Row(s, 0));
		Assert.Equal("XOG", Row(s, 2));
		// A swipe that spells no word leaves the middle tile back in its Normal state.
		Assert.Equal(CharButton.State.Normal, Tile(s, 2, 1).currState);

		// A tile pressed without transition and reset shows its bottom image opaque again.
		Tile(s, 2, 1).SetCurrState(CharButton.State.Pressed, false);
		// One step between setting the state and Reset lets the pressed state take effect first.
		Steps(1);
		Tile(s, 2, 1).Reset();
		Steps(1);
		Assert.Equal(1f, Tile(s, 2, 1).transform.Find("Content/AnimArea/Bottom").GetComponent<UnityEngine.UI.Image>().color.a);

		// WAX leaves; the X on top of column 0 and the B, O of column 1 fall.
		Swipe(s, (0, 1), (1, 0), (0, 0));
		Assert.True(Shown(s, 1));
		Assert.Equal("XBD", Row(s, 0));
		Assert.Equal("-OO", Row(s, 1));
		Assert.Equal("--G", Row(s, 2));
		// The fallen B is now at cell (0,1). The emptied cell (2,0) keeps its tile but has no Text
		// child at all.
		Assert.Equal("B", Tile(s, 0, 1).GetComponentsInChildren<UnityEngine.UI.Text>()[0].text);
		Assert.False(Tile(s, 2, 0).GetComponentsInChildren<UnityEngine.UI.Text>().Any());

		SwipeNextWord(s);
		SwipeNextWord(s);
		Wait(3f);
		Assert.Equal(2, player.topPracLevel);
		Assert.Equal(2, Current.level.id);
		// The level that opens after the win starts unsolved.
		Assert.False(Current.coreController.IsAllWordRight());
	}

	[Fact]
	public void LastLevelOfAPackGivesThePackRewardAndThePassedBanner()
	{
		PlayScreen s = OpenPractice(3);
		int hints = Hints;
		SwipeNextWord(s);
		SwipeNextWord(s);
		Wait(2.6f);
		Assert.NotNull(vm.GetDialog("LevelPassedDialog"));
		// Finishing practice level 3 gives the pack reward of one hint. Afterwards level 4 opens
		// in pack 2, so level 3 is pack 1's last.
		Assert.Equal(hints + 1, Hints);
		Assert.Equal(1, ((PracWinInfo)player.lastWinInfo).packReward);
		Wait(1.5f);
		// Pack 1 is not in req_rate_packs, and the questionnaire is on and not done yet.
		Assert.Equal("QuestionnaireDialog", vm.GetCurrDialogName());
		// Closing the questionnaire can lead to another dialog, so dialogs are closed twice with a
		// wait in between.
		CloseDialogs();
		Wait(1f);
		CloseDialogs();
		Wait(0.5f);
		Assert.Equal(4, Current.level.id);
		Assert.Equal(2, player.selectPracPack);
	}

	[Fact]
	public void HoneycombRefusesAStepThatASquareGridAllows()
	{
		PlayScreen s = OpenPractice(7);
		Assert.Equal(CharArrayType.Honeycomb, s.level.arrayType);
		Send(Tile(s, 1, 1).clickTrigger.gameObject, ExecuteEvents.pointerDownHandler);
		// From the odd column 1, down-left is no neighbour on a honeycomb; up-left is.
		Send(Tile(s, 0, 0).hoverTrigger.gameObject, ExecuteEvents.pointerEnterHandler);
		// The step from (1,1) to (0,0) was refused, so only the first letter is pressed.
		Assert.Equal(1, s.coreController.pressedStr.Length);
		Send(Tile(s, 2, 0).hoverTrigger.gameObject, ExecuteEvents.pointerEnterHandler);
		Assert.Equal(2, s.coreController.pressedStr.Length);
		// Entering the letter before the last takes the last back.
		Send(Tile(s, 1, 1).hoverTrigger.gameObject, ExecuteEvents.pointerEnterHandler);
		// Going back to the first tile removes the second, leaving one letter.
		Assert.Equal(1, s.coreController.pressedStr.Length);
	}

	[Fact]
	public void MoreLettersThanTheLongestWordLeftRaisesOverstep()
	{
		PlayScreen s = OpenPractice(1);
		int overstepped = 0;
		s.coreController.onCharClickOverstepped.AddListener(() => overstepped++);
		Send(Tile(s, 0, 0).clickTrigger.gameObject, ExecuteEvents.pointerDownHandler);
		foreach (var cell in new[] { (0, 1), (0, 2), (1, 2) })
		{
			Send(Tile(s, cell.Item1, cell.Item2).hoverTrigger.gameObject, ExecuteEvents.pointerEnterHandler);
		}
		// The fourth letter raises one overstep and is not added, so the pressed string stays at
		// three letters.
		Assert.Equal(1, overstepped);
		Assert.Equal("XWD", s.coreController.pressedStr);
	}

	[Fact]
	public void AStuckGridOffersAReplayThatStartsTheLevelAgain()
	{
		PlayScreen s = OpenPractice(1);
		Swipe(s, (0, 1), (1, 0), (0, 0));
		Assert.Equal("", Dialog);
		// After WAX, this second swipe leaves the grid stuck, which brings up the replay dialog.
		Swipe(s, (0, 2), (1, 1), (2, 2));
		Assert.True(s.coreController.isStuck);
		Assert.Equal("ReplayDialog", Dialog);
		Click("ReplayDialog/BtnOK");
		// Replay restores the starting top row and hides word 1 again.
		Assert.Equal("XWD", Row(s, 0));
		Assert.False(Shown(s, 1));
	}

	[Fact]
	public void AStuckHoneycombGridIsSeenByItsOwnNeighbours()
	{
		PlayScreen s = OpenPractice(7);
		SwipeWord(s, "TEA");
		Assert.Equal("", Dialog);
		SwipeWord(s, "BASKET");
		Assert.True(s.coreController.isStuck);
		Assert.Equal("ReplayDialog", Dialog);
	}

	[Fact]
	public void HintAndSolveFollowAnOrderThatSolvesWhenTheListedOneCannot()
	{
		PlayScreen s = OpenPractice(4);
		// Three hints are granted first so the hint button reveals a letter instead of opening
		// MoreHintDialog.
		BuyHelper.IncreaseHint(3, IncOp.Cheat, "3_0", 1f);
		SwipeWord(s, "MIRROR");
		SwipeWord(s, "PEN");
		int revealed = -1;
		s.coreController.onLetterRevealed.AddListener((w, l) => revealed = w);
		Click("PlayScreen/BtnHint");
		// With MIRROR and PEN found, the hint goes to SEA. Solve then still clears the rest.
		Assert.Equal(Array.IndexOf(s.level.words, "SEA"), revealed);
		Assert.True(s.coreController.Solve());
		Wait(1.8f);
		Assert.True(s.coreController.IsAllWordRight());
	}

	[Fact]
	public void HintRevealsTheNextLetterForOneHintAndTheRecordKeepsIt()
	{
		PlayScreen s = OpenPractice(1);
		BuyHelper.IncreaseHint(3, IncOp.Cheat, "3_0", 1f);
		int hints = Hints;
		int revealed = -1;
		// Encodes word * 10 + letter, so 0 means word 0, letter 0. This holds for words under ten
		// letters.
		s.coreController.onLetterRevealed.AddListener((w, l) => revealed = w * 10 + l);
		Click("PlayScreen/BtnHint");
		Assert.Equal(hints - 1, Hints);
		Assert.Equal(0, revealed);
		Assert.Equal("B", Boxes(s, 0)[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Equal("", Boxes(s, 0)[1].GetComponentInChildren<UnityEngine.UI.Text>().text);
		// hinted[0] counts the hints spent on word 0. It is saved and read back below after
		// leaving and reopening the play screen.
		Assert.Equal(1, s.coreController.record.hinted[0]);

		// Opened again, the level shows the revealed letter from its saved record.
		vm.GotoScreen("PracLevelScreen", null);
		Wait(1f);
		vm.GotoScreen("PlayScreen", null);
		Wait(0.5f);
		Assert.Equal("B", Boxes(Current, 0)[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Equal(1, Current.coreController.record.hinted[0]);
	}

	[Fact]
	public void NoHintLeftOpensMoreHintDialog()
	{
		PlayScreen s = OpenPractice(1);
		AY_ItemMgr.ConsumeItem("hint", Hints);
		Click("PlayScreen/BtnHint");
		Assert.Equal("MoreHintDialog", Dialog);
		// With no hints left, nothing is revealed and the purchase dialog opens instead.
		Assert.False(s.coreController.record.revealed[0]);
	}

	[Fact]
	public void SolutionDialogSolvesTheLevelAndMarksItHintSolved()
	{
		PlayScreen s = OpenPractice(1);
		BuyHelper.IncreaseHint(3, IncOp.Cheat, "3_0", 1f);
		int hints = Hints;
		Click("PlayScreen/BtnSolution");
		// Confirming the solution costs one hint and records the level as both solved and
		// hint-solved.
		Click("SolutionDialog/BtnOK");
		Wait(1.8f);
		Assert.True(player.GetLevelRecord(1).isSolved);
		Assert.True(player.GetLevelRecord(1).isHintSolved);
		Assert.Equal(hints - 1, Hints);
		Wait(3f);
		Assert.Equal(2, Current.level.id);
	}

	[Fact]
	public void TutorialWinLeadsToTheWarmUpAndPracticeLevelOne()
	{
		// A fresh save starts in the tutorial module with the welcome dialog.
		StartGame();
		PlayScreen s = Current;
		Assert.Equal(GameModule.Tutorial, player.currModule);
		Assert.Equal("WelcomeDialog", Dialog);
		Click("WelcomeDialog/BtnOK");
		int hints = Hints;
		Swipe(s, (2, 0), (1, 0), (0, 0));
		Swipe(s, (0, 1), (1, 2), (0, 2));
		Swipe(s, (0, 1), (1, 1), (0, 2));
		Wait(1.5f);
		Assert.Equal(2, player.topTutorLevel);
		// The three swipes win the tutorial level, which raises the top tutorial level to 2 and
		// grants ten hints.
		Assert.Equal(hints + 10, Hints);
		// The reward's stars fade in again after each cycle (at most 3.2 s).
		Wait(4f);
		Assert.All(new[] { 1, 2, 3 }, i => Assert.True(Find("WinLevelDialog/TutorialGroup/Reward/Star" + i).GetComponent<TweenAlpha>().enabled));
		Click("WinLevelDialog/TutorialGroup/BtnOK");
		Assert.Equal("WarmUpBeginDialog", Dialog);
		Click("WarmUpBeginDialog/BtnOK");
		Wait(0.5f);
		Assert.Equal(GameModule.Practice, player.currModule);
		Assert.Equal(1, Current.level.id);
	}

	[Fact]
	public void ADailyLevelEndsWithItsDay()
	{
		OpenDaily();
		// Raising the day-change event with tomorrow's date ends the open daily level and locks
		// the grid.
		TimeManager.instance.onSystemDayChange.Invoke(DateTime.Today.AddDays(1));
		Assert.Equal("DailyFailedDialog", Dialog);
		Assert.False(Current.coreController.IsInteractable());
		Click("DailyFailedDialog/BtnClose");
		Assert.Equal("PackScreen", Screen);
	}
}
