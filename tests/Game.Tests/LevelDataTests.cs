/*
 * Loads the level data that ships with the game through LevelMgr.Init and checks it against known
 * figures. These cover pack and practice ranges, which dates have daily levels, and the ids and
 * sizes of chosen levels. Every daily, bonus, practice and tutorial level must also be solvable.
 * AssertSolvable builds each grid row by row from the queue and asks LevelFactory for a full
 * solution using the level's own array type.
 */
using System;
using System.Collections.Generic;
using Xunit;

[Collection("Game")]
public class LevelDataTests
{
    /// <summary>
    /// The paid pack's begin date in the shipped data; daily levels start the day after it.
    /// </summary>
    static readonly DateTime Begin = new DateTime(2026, 12, 1);

    /// <summary>
    /// Each test builds its own manager, so changes a test makes to packs do not reach another
    /// test.
    /// </summary>
    static LevelMgr Load()
    {
        var mgr = new LevelMgr();
        mgr.Init();
        return mgr;
    }

    static void AssertSolvable(LevelInfo level)
    {
        Assert.True(level.mapSize > 0 && level.words != null, "level " + level.id + " does not load");
        int n = level.mapSize;
        var map = new char[n, n];
        for (int i = 0; i < level.queue.Length; i++)
        {
            map[i / n, i % n] = level.queue[i];
        }
        List<List<CharVector2>> solution = null;
        // The array type is passed so honeycomb levels are checked with honeycomb neighbours. The
        // solution list starts null and is filled through the ref argument.
        Assert.True(LevelFactory.GetSimpleLevelSolutionEntrance(ref solution, level.words, map, n, level.arrayType),
            "level " + level.id + " has no solution");
    }

    [Fact]
    public void PacksAndPracticeRangesComeFromTheShippedData()
    {
        LevelMgr mgr = Load();

        Assert.Equal(2, mgr.packCount);
        PackInfo free = mgr.GetPack(1), paid = mgr.GetPack(2);
        Assert.True(free.free);
        Assert.False(paid.free);
        Assert.Equal(3, paid.freeTrialDays);
        Assert.Equal(Begin, paid.beginDate);
        Assert.Equal(new[] { 1, LevelMgr.BONUS_GROUP_ID }, Array.ConvertAll(paid.groups, g => g.grade));
        // The bonus group holds 100 levels, one for each of the 100 days checked in the daily
        // test.
        Assert.Equal(100, mgr.GetGroup(2, LevelMgr.BONUS_GROUP_ID).levelCount);

        Assert.Equal(3, mgr.pracPacks.Length);
        // Nine practice levels across three packs; the second pack covers levels 4 to 6, three
        // levels of size 4.
        Assert.Equal(9, mgr.pracLevelCount);
        PracPackInfo second = mgr.GetPracPack(2);
        Assert.Equal(4, second.levelBegin);
        Assert.Equal(6, second.levelEnd);
        Assert.Equal(3, second.levelCount);
        Assert.Equal(4f, second.size.x);

        int pack, sub;
        // Practice level 5 is the second of pack 2's levels 4, 5 and 6. Going the other way, pack
        // 3 level 1 is level 7.
        mgr.ConvertFromPracLevel(5, out pack, out sub);
        Assert.Equal(2, pack);
        Assert.Equal(2, sub);
        Assert.Equal(7, mgr.ConvertToPracLevel(3, 1));
        Assert.True(mgr.IsLastLevelOfPracPack(6));

        // Top level 5: pack 2 has one level done, pack 1 is behind it, pack 3 not reached.
        Assert.Equal(1, mgr.GetPracPackProcess(2, 5));
        Assert.Equal(-2, mgr.GetPracPackProcess(1, 5));
        Assert.Equal(-1, mgr.GetPracPackProcess(3, 5));
        // Once the top level has passed pack 3 entirely, that pack reports -2 like pack 1 did.
        Assert.Equal(-2, mgr.GetPracPackProcess(3, 10));
    }

    [Fact]
    public void DailyLevelsCoverOneHundredDaysAfterTheBeginDate()
    {
        LevelMgr mgr = Load();

        // The begin date itself has no daily level; the range runs from the day after it to day
        // 100.
        Assert.False(mgr.HasDailyLevel(1, Begin.AddDays(-1)));
        Assert.False(mgr.HasDailyLevel(1, Begin));
        Assert.True(mgr.HasDailyLevel(1, Begin.AddDays(1)));
        Assert.True(mgr.HasDailyLevel(2, Begin.AddDays(100)));
        Assert.False(mgr.HasDailyLevel(Begin.AddDays(101)));

        LevelInfo first = mgr.GetLevelInfo(1, 1, Begin.AddDays(1));
        Assert.Equal(10110001, first.id);
        LevelInfo firstDaily = mgr.GetFirstDailyLevelInfo(1, 1);
        // The first daily level must be the same level, with the same id and queue, as the one
        // fetched by date for the day after the begin date.
        Assert.Equal(first.id, firstDaily.id);
        Assert.Equal(first.queue, firstDaily.queue);

        // Day 100 is entry "0" of the second file, 0029910101.
        LevelInfo last = mgr.GetLevelInfo(2, 99, Begin.AddDays(100));
        Assert.Equal(29910100, last.id);
        Assert.Equal(4, last.mapSize);

        LevelInfo tutorial = mgr.GetTutorialLevelInfo();
        Assert.Equal(999000001, tutorial.id);
        Assert.Equal(new[] { "CAT", "DOG", "SUN" }, tutorial.words);
    }

    [Fact]
    public void EveryShippedLevelLoadsAndIsSolvable()
    {
        LevelMgr mgr = Load();
        var queues = new HashSet<string>();
        foreach (PackInfo pack in mgr.packs)
        {
            foreach (LevelGroupInfo group in pack.groups)
            {
                // Days run from 1 to the group's level count after the pack's begin date, matching
                // the daily range above.
                for (int day = 1; day <= group.levelCount; day++)
                {
                    LevelInfo level = mgr.GetLevelInfo(pack.id, group.grade, pack.beginDate.AddDays(day));
                    AssertSolvable(level);
                    queues.Add(level.queue);
                }
            }
        }
        // 400 distinct queues mean no day repeats another day's grid anywhere in the packs.
        Assert.Equal(400, queues.Count);

        for (int i = 1; i <= mgr.pracLevelCount; i++)
        {
            LevelInfo level = mgr.GetPracLevelInfo(i);
            AssertSolvable(level);
            int pack, sub;
            mgr.ConvertFromPracLevel(i, out pack, out sub);
            // Each practice level's grid is as wide as the x size of the pack it converts to.
            Assert.Equal((int)mgr.GetPracPack(pack).size.x, level.mapSize);
        }
        Assert.Equal(CharArrayType.Honeycomb, mgr.GetPracLevelInfo(9).arrayType);
        AssertSolvable(mgr.GetTutorialLevelInfo());
    }
}
