/*
 * Loads level catalogue data through AY_Data and turns level entries into LevelInfo objects. Init
 * reads the standard daily packs with their groups and begin dates, then the practice packs with
 * level ranges, sizes and extra titles, and must run before any lookup. A daily level is addressed
 * by pack, group grade and date: the day span from the pack's begin date picks a data file holding
 * 100 entries and an entry inside it, and loaded files are cached by name. Practice levels are
 * numbered globally and mapped to a 1-based pack and sub-level through each pack's range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelMgr
{
    public LevelMgr()
    {
    }

    public const int BONUS_GROUP_ID = 99;

    public const int FREE_WORKOUT_ID = 1;

    public const string PRAC_PACKS = "prac_packs";
    public const string PRAC_LEVELS = "prac_levels";

    public const string PACKS = "packs";

    public const string TUTOR_LEVELS = "tutor_levels";

    private JSONNode _pracLevelsNode;

    public void Init()
    {
        AY_Data.AddResourceCategory(PACKS, "Data/packs");

        List<PackInfo> allPacks = new List<PackInfo>();
        JSONArray parsedJsonArray = AY_Data.GetJsonNode(PACKS, PACKS).AsArray;

        foreach (JSONNode jsonNode in parsedJsonArray.Childs)
        {
            PackInfo packInfo = new PackInfo();
            packInfo.id = jsonNode["id"].AsInt;
            packInfo.caption = jsonNode["caption"].Value;
            packInfo.desc = jsonNode["desc"].Value;
            // Any free value of 1 or more counts as free.
            packInfo.free = jsonNode["free"].AsInt >= 1;
            packInfo.freeTrialDays = jsonNode["free_trial_days"].AsInt;
            // A missing or malformed begin_date is swallowed, leaving beginDate as the new
            // PackInfo had it.
            try
            {
                packInfo.beginDate = DateTime.ParseExact(jsonNode["begin_date"].Value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            List<LevelGroupInfo> allLevelGroups = new List<LevelGroupInfo>();
            JSONArray groupArray = jsonNode["groups"].AsArray;
            foreach (JSONNode groupNode in groupArray.Childs)
            {
                LevelGroupInfo groupInfo = new LevelGroupInfo();
                groupInfo.grade = groupNode["grade"].AsInt;
                groupInfo.levelCount = groupNode["level_count"].AsInt;
                groupInfo.caption = groupNode["caption"].Value;
                allLevelGroups.Add(groupInfo);
            }

            packInfo.groups = allLevelGroups.ToArray();

            allPacks.Add(packInfo);
        }

        _packs = allPacks.ToArray();

        AY_Data.AddResourceCategory(PRAC_PACKS, "Data/prac_packs");
        AY_Data.AddResourceCategory(PRAC_LEVELS, "Data/prac_levels");

        JSONNode contentNode = AY_Data.GetJsonNode(PRAC_PACKS);
        List<PracPackInfo> packList = new List<PracPackInfo>();

        foreach (JSONNode packNode in contentNode.Childs)
        {
            PracPackInfo pack = new PracPackInfo();

            string rangeStr = packNode["levels"].Value;
            // levels has the form "begin-end", for example "1-30"; with only one part, levelBegin
            // and levelEnd are left unset.
            string[] levelRange = rangeStr.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (levelRange.Length > 1)
            {
                pack.levelBegin = int.Parse(levelRange[0]);
                pack.levelEnd = int.Parse(levelRange[1]);
            }

            string sizeStr = packNode["size"].Value;
            // size needs two comma-separated integers; int.Parse throws otherwise.
            string[] sizeStrs = sizeStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            pack.title = packNode["title"].Value;
            pack.desc = packNode["desc"].Value;
            pack.size = new Vector2(int.Parse(sizeStrs[0]), int.Parse(sizeStrs[1]));

            if (packNode["score"] != null)
            {
                pack.score = packNode["score"].AsInt;
            }

            // Each key such as "title_es" adds an entry under the suffix after the 6-character
            // "title_" prefix, here "es".
            foreach (string key in packNode.Keys)
            {
                if (key.StartsWith("title_"))
                {
                    pack.specTitles.Add(key.Substring(6), packNode[key].Value);
                }
            }

            packList.Add(pack);
        }

        _pracPacks = packList.ToArray();
        _pracLevelsNode = AY_Data.GetJsonNode(PRAC_LEVELS);
    }

    private JSONNode FetchDailyFileNode(string fname)
    {
        // Each file is registered with AY_Data and parsed once; later calls for the same name
        // return the cached node.
        if (dailyLevelCache.ContainsKey(fname))
        {
            return dailyLevelCache[fname];
        }

        AY_Data.AddResourceCategory(fname, "Data/" + fname);
        JSONNode node = AY_Data.GetJsonNode(fname);
        dailyLevelCache.Add(fname, node);
        return node;
    }

    private Dictionary<string, JSONNode> dailyLevelCache = new Dictionary<string, JSONNode>();

    /// <summary>
    /// of standard packs
    /// </summary>
    private PackInfo[] _packs = new PackInfo[0];

    /// <summary>
    /// contains OS pack
    /// </summary>
    private PracPackInfo[] _pracPacks = new PracPackInfo[0];

    public PackInfo[] packs
    {
        get { return _packs; }
    }

    public PackInfo GetPack(int packId)
    {
        for (int i = 0; i < _packs.Length; i++)
        {
            if (_packs[i].id == packId)
            {
                return _packs[i];
            }
        }
        return null;
    }

    public LevelGroupInfo GetGroup(int packId, int groupId)
    {
        PackInfo pack = GetPack(packId);
        if (pack == null)
        {
            return null;
        }
        foreach (var group in pack.groups)
        {
            if (group.grade == groupId)
            {
                return group;
            }
        }
        return null;
    }

    /// <summary>
    /// not include OS pack
    /// </summary>
    public bool HasPack(int packId)
    {
        for (int i = 0; i < _packs.Length; i++)
        {
            if (_packs[i].id == packId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// not include OS pack
    /// </summary>
    public int packCount
    {
        get { return _packs.Length; }
    }

    public int GetGroupCount(int packId)
    {
        PackInfo pack = GetPack(packId);
        return pack != null ? pack.groups.Length : 0;
    }

    public int GetLevelId(int packId, DateTime date)
    {
        PackInfo pack = GetPack(packId);
        return GameUtils.DateSpanDays(pack.beginDate, date);
    }

    public LevelInfo GetLevelInfo(int packId, int groupGrade, DateTime date)
    {
        int levelId = GetLevelId(packId, date);

        // Example: levelId 245 reads file index 2 and entry "45".
        int fileIndex = levelId / 100;

        int entry = levelId % 100;

        string groupStr = "0{0}{1}1{2}01";

        // The file name joins 0, the pack id, the grade, 1, the file index and 01.
        string lvlGroupStr = string.Format(groupStr, MathUtil.IntToString(packId, 2),
            MathUtil.IntToString(groupGrade, 2), MathUtil.IntToString(fileIndex, 2));

        var groupNode = FetchDailyFileNode(lvlGroupStr);

        var lvlNode = groupNode[entry.ToString()];

        LevelInfo levelInfo = new LevelInfo();
        // The id is the first six characters of the file name followed by levelId at width 4.
        levelInfo.id = int.Parse(lvlGroupStr.Substring(0, 6) + MathUtil.IntToString(levelId, 4));
        levelInfo.FromJson(lvlNode);

        return levelInfo;
    }

    public bool HasDailyLevel(int packId, DateTime date)
    {
        PackInfo pack = GetPack(packId);

        // A level exists only for a day span from 1 up to the first group's levelCount; with a
        // levelCount of 365, day 0 and day 366 give false and day 365 gives true.
        int levelId = GameUtils.DateSpanDays(pack.beginDate, date);

        if (levelId <= 0)
        {
            return false;
        }

        if (levelId > pack.groups[0].levelCount)
        {
            return false;
        }

        return true;
    }

    public bool HasDailyLevel(DateTime date)
    {
        // True as soon as any standard pack has a level on that date.
        for (int i = 0; i < packs.Length; i++)
        {
            if (HasDailyLevel(packs[i].id, date))
            {
                return true;
            }
        }

        return false;
    }

    public string GetDpBeginString()
    {
        string str = string.Empty;

        for (int i = 0; i < packs.Length; i ++)
        {
            if (i < packs.Length - 1)
            {
                // One "caption:date" line per pack, with no newline after the last;
                // ToShortDateString follows the current culture.
                str += packs[i].caption + ":" + packs[i].beginDate.ToShortDateString() + "\n";
            }
            else
            {
                str += packs[i].caption + ":" + packs[i].beginDate.ToShortDateString();
            }
        }

        return str;
    }

    /// <summary>
    /// contains OS pack
    /// </summary>
    public PracPackInfo[] pracPacks
    {
        get { return _pracPacks; }
    }

    /// <summary>
    /// Returns -1 if the level is not passed yet.
    /// Returns -2 if player's top level after this pack.
    /// Else return the process of the pack.
    /// Pack index is start from 0, level start from 1.
    /// </summary>
    public int GetPracPackProcess(int pack, int level)
    {
        if (level > this.pracLevelCount)
        {
            return -2;
        }

        int iPack = 0;
        int iLevel = 0;

        // Example with practice ranges 1-30 and 31-60: level 40 is pack 2, sub-level 10, so pack 2
        // returns 9, pack 1 returns -2 and pack 3 returns -1.
        ConvertFromPracLevel(level, out iPack, out iLevel);

        if (pack == iPack)
        {
            return iLevel - 1;
        }

        if (pack < iPack)
        {
            return -2;
        }

        return -1;
    }

    /// <value>
    /// maby contain prac OS pack
    /// </value>
    public int pracLevelCount
    {
        // Number of entries in the practice level file, covering every practice pack.
        get { return _pracLevelsNode.Count; }
    }

    public PracPackInfo GetPracPack(int pack)
    {
        // Practice packs are numbered from 1, so pack 1 is array index 0.
        if (pack < 1 || pack > _pracPacks.Length)
        {
            return null;
        }

        return _pracPacks[pack - 1];
    }

    public string GetPracPackTitle(int pack, string specialTag = null)
    {
        PracPackInfo packInfo = this.GetPracPack(pack);
        if (string.IsNullOrEmpty(specialTag))
        {
            return packInfo.title;
        }
        else
        {
            return packInfo.specTitles[specialTag];
        }
    }

    public LevelInfo GetPracLevelInfo(int level)
    {
        JSONNode lvlNode = _pracLevelsNode[level.ToString()];

        LevelInfo levelInfo = new LevelInfo();
        levelInfo.id = level;
        levelInfo.FromJson(lvlNode);

        return levelInfo;
    }

    public bool IsLastLevelOfPracPack(int level)
    {
        int pack;
        int subLevel;

        ConvertFromPracLevel(level, out pack, out subLevel);

        return level == _pracPacks[pack - 1].levelEnd;
    }

    public void ConvertFromPracLevel(int level, out int pack, out int subLevel)
    {
        pack = 0;

        // The first pack whose range contains level wins; a level outside every range falls to the
        // last pack. Example with ranges 1-30 and 31-60: level 75 gives pack 2, sub-level 45.
        for (int i = 0; i < _pracPacks.Length; i ++)
        {
            if (level >= _pracPacks[i].levelBegin && level <= _pracPacks[i].levelEnd)
            {
                pack = i + 1;
                break;
            }
        }

        if (pack == 0)
        {
            pack = _pracPacks.Length;
        }

        subLevel = level - _pracPacks[pack - 1].levelBegin + 1;
    }

    public int ConvertToPracLevel(int pack, int subLevel)
    {
        // Inverse of ConvertFromPracLevel within a range: pack 2 with sub-level 10 and range 31-60
        // gives 40.
        int level = _pracPacks[pack - 1].levelBegin;

        level += subLevel - 1;

        return level;
    }

    public string GetGameModeTitle(LevelInfo levelInfo)
    {
        // Honeycomb takes precedence, so a honeycomb level with a clue is still titled HEXA.
        if (levelInfo.arrayType == CharArrayType.Honeycomb)
        {
            return "HEXA";
        }

        if (levelInfo.clueType == ClueType.Saying)
        {
            return "SAYING";
        }

        if (levelInfo.clueType == ClueType.Theme)
        {
            return "CLUE";
        }

        return "STANDARD";
    }

    public LevelInfo GetTutorialLevelInfo()
    {
        // The category is registered again on each call, and entry "1" is always the one read.
        AY_Data.AddResourceCategory(TUTOR_LEVELS, "Data/tutor_levels");
        JSONNode lvlsNode = AY_Data.GetJsonNode(TUTOR_LEVELS);

        var lvlNode = lvlsNode["1"];

        LevelInfo levelInfo = new LevelInfo();
        levelInfo.FromJson(lvlNode);
        levelInfo.id = 999000001;

        return levelInfo;
    }

    public LevelInfo GetFirstDailyLevelInfo(int packId, int groupGrade)
    {
        // Equals the name GetLevelInfo builds for file index 0 when that index is written as two
        // digits, read at entry "1" with level id 1.
        string str = "0{0}{1}10001";

        string lvlGroupStr = string.Format(str, MathUtil.IntToString(packId, 2),
            MathUtil.IntToString(groupGrade, 2));

        var groupNode = FetchDailyFileNode(lvlGroupStr);

        var lvlNode = groupNode["1"];

        LevelInfo levelInfo = new LevelInfo();
        levelInfo.id = int.Parse(lvlGroupStr.Substring(0, 6) + MathUtil.IntToString(1, 4));
        levelInfo.FromJson(lvlNode);

        return levelInfo;

    }
}
