using System;
using System.Globalization;
using System.Text;
using RalbeVex.Public;
using SimpleJSON;

/// <summary>
/// The player's progress: selections of the running session, and the saved records (practice,
/// daily states, level records, packs, achievements) kept in AY_Data so a new run resumes.
/// </summary>
public class Player
{
	public const string PRAC_PROC = "prac_proc_recorder";
	public const string DAILY_PROC = "daily_proc_recorder";
	public const string LEVEL_REC = "level_recorder";
	public const string PACK_REC = "pack_recorder";
	public const string ACHV = "achv_recorder";
	public const string APP = "app_recorder";
	const string DATE_FORMAT = "yyyy-MM-dd";

	public bool _win_all_panel_test;
	public bool _win_main_panel_test;
	public bool _rate_test;
	public bool _qu_test;
	public bool _non_invitable_friends_test;
	public bool _one_key_test;
	public bool _video_test;

	public GameModule currModule { get; private set; }
	public object lastWinInfo { get; set; }
	public int selectedPack { get; private set; }
	public int selectedGroup { get; set; }
	public DateTime selectedDate { get; private set; }
	public int selectPracPack { get; private set; }
	public int selectPracSubLevel { get; private set; }

	private LevelMgr levelMgr
	{
		get { return GameApp.levelMgr; }
	}

	public Player()
	{
		selectedPack = -1;
		selectedDate = DateTime.Today;
		selectPracPack = 1;
		selectPracSubLevel = 1;
	}

	public int topPracLevel
	{
		get { return AY_Data.GetInt(PRAC_PROC, "prac_top_level", 1); }
	}

	public int topTutorLevel
	{
		get { return AY_Data.GetInt(PRAC_PROC, "tutor_top_level", 1); }
	}

	/// <summary>Reads the saved records once at start (AY_Data keeps them from then on).</summary>
	public void InitData()
	{
		foreach (string category in new[] { PRAC_PROC, DAILY_PROC, LEVEL_REC, PACK_REC, ACHV, APP })
		{
			AY_Data.GetJsonNode(category);
		}
		selectedDate = DateTime.Today;
	}

	/// <summary>After an update the saved begin day is overwritten: the next daily play is a new begin day.</summary>
	public void InitNewVersion()
	{
		AY_Data.SetString(APP, "daily_begin_date", string.Empty, true);
	}

	public void SetCurrModule(GameModule module)
	{
		currModule = module;
		if (module == GameModule.Daily && string.IsNullOrEmpty(AY_Data.GetString(APP, "daily_begin_date", null)))
		{
			AY_Data.SetString(APP, "daily_begin_date", DateKey(DateTime.Today), true);
		}
	}

	#region practice
	public void SetTopPracLevel(int level)
	{
		AY_Data.SetInt(PRAC_PROC, "prac_top_level", level, true);
	}

	public void SelectPracPack(int pack)
	{
		selectPracPack = pack;
	}

	public void SelectPracSubLevel(int subLevel)
	{
		selectPracSubLevel = subLevel;
	}
	#endregion

	#region daily
	public void SelectPack(int packId)
	{
		selectedPack = packId;
	}

	public void InitDaily()
	{
		selectedDate = DateTime.Today;
	}

	public void InitFirstDaily()
	{
		selectedDate = GetFirstDate();
	}

	/// <summary>The date whose daily level is level 1 of the free pack: the day after its begin date.</summary>
	public DateTime GetFirstDate()
	{
		return levelMgr.GetPack(LevelMgr.FREE_WORKOUT_ID).beginDate.Date.AddDays(1);
	}

	public bool IsFirstDailyComplete()
	{
		return ReadProcessState(GetFirstDate(), LevelMgr.FREE_WORKOUT_ID) >= ProcState.Finished;
	}

	/// <summary>True on the day the player first played the daily mode.</summary>
	public bool IsTodayBeginDate()
	{
		return AY_Data.GetString(APP, "daily_begin_date", string.Empty) == DateKey(DateTime.Today);
	}

	private static string DateKey(DateTime date)
	{
		return date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
	}

	public ProcState ReadProcessState(DateTime date, int packId)
	{
		return (ProcState)AY_Data.GetJsonNode(DAILY_PROC, DateKey(date))[packId.ToString()].AsInt;
	}

	public void SaveProcessState(DateTime date, int packId, ProcState state)
	{
		AY_Data.GetJsonNode(DAILY_PROC, DateKey(date))[packId.ToString()].AsInt = (int)state;
		AY_Data.Save(DAILY_PROC);
	}

	public bool IsBonusVideoWatched(DateTime date, int packId)
	{
		return AY_Data.GetJsonNode(DAILY_PROC, DateKey(date))["video" + packId].AsBool;
	}

	/// <summary>The rewarded video opened the bonus group of the selected pack and date.</summary>
	public void FinishVideoADWatching()
	{
		AY_Data.GetJsonNode(DAILY_PROC, DateKey(selectedDate))["video" + selectedPack].AsBool = true;
		AY_Data.Save(DAILY_PROC);
	}

	public void ResetDailyRecord(DateTime date)
	{
		AY_Data.GetJsonNode(DAILY_PROC).Remove(DateKey(date));
		AY_Data.Save(DAILY_PROC);
	}

	/// <summary>Forgets the pack's daily states, bonus videos and level records; purchase and trial stay.</summary>
	public bool ResetPackRecord(int packId)
	{
		if (!levelMgr.HasPack(packId))
		{
			return false;
		}
		foreach (JSONNode day in AY_Data.GetJsonNode(DAILY_PROC).Childs)
		{
			day.Remove(packId.ToString());
			day.Remove("video" + packId);
		}
		JSONNode records = AY_Data.GetJsonNode(LEVEL_REC);
		foreach (string key in records.Keys)
		{
			// Daily level ids are pack * 10^7 + grade * 10^5 + ...
			if (long.Parse(key) / 10000000 == packId)
			{
				records.Remove(key);
			}
		}
		AY_Data.Save(DAILY_PROC);
		AY_Data.Save(LEVEL_REC);
		return true;
	}

	public string GetProcessStateString()
	{
		StringBuilder sb = new StringBuilder();
		JSONNode root = AY_Data.GetJsonNode(DAILY_PROC);
		foreach (string date in root.Keys)
		{
			foreach (string key in root[date].Keys)
			{
				string value = key.StartsWith("video") ? root[date][key].Value : ((ProcState)root[date][key].AsInt).ToString();
				sb.Append(date).Append(' ').Append(key).Append(": ").Append(value).Append('\n');
			}
		}
		return sb.ToString().TrimEnd('\n');
	}
	#endregion

	#region level records
	/// <summary>The record in its own string form, with the word count that splits hinted from revealed.</summary>
	public void SaveLevelRecord(int levelId, LevelRecord record)
	{
		JSONNode node = JSONNode.Parse("{}");
		node["words"].AsInt = record.hinted.Length;
		node["record"] = record.ToString();
		AY_Data.SetJsonNode(LEVEL_REC, levelId.ToString(), node, true);
	}

	public LevelRecord GetLevelRecord(int levelId)
	{
		JSONNode node = AY_Data.GetJsonNode(LEVEL_REC, levelId.ToString());
		if (node == null)
		{
			return null;
		}
		string value = node["record"].Value;
		string[] parts = value.Split('_');
		int words = node["words"].AsInt;
		LevelRecord record = new LevelRecord();
		record.valueString = value;
		record.hinted = new int[words];
		record.revealed = new bool[parts.Length - 3 - words];
		for (int i = 0; i < words; i++)
		{
			record.hinted[i] = int.Parse(parts[1 + i]);
		}
		for (int i = 0; i < record.revealed.Length; i++)
		{
			record.revealed[i] = parts[1 + words + i] == "1";
		}
		record.isHintSolved = parts[parts.Length - 2] == "1";
		record.isSolved = parts[parts.Length - 1] == "1";
		return record;
	}
	#endregion

	#region packs
	public void GetPackUnlocked(int packId, out bool purchased, out int trialBeginTime)
	{
		purchased = AY_Data.GetBool(PACK_REC, "purchased" + packId, false);
		trialBeginTime = AY_Data.GetInt(PACK_REC, "trial_begin" + packId, -1);
	}

	public void SetPackUnlocked(int packId, bool unlocked)
	{
		AY_Data.SetBool(PACK_REC, "purchased" + packId, unlocked, true);
	}

	/// <summary>A trial starts once; a second start keeps the first time.</summary>
	public void SetPackTrialBegin(int packId, int utcSec)
	{
		if (AY_Data.GetInt(PACK_REC, "trial_begin" + packId, -1) == -1)
		{
			AY_Data.SetInt(PACK_REC, "trial_begin" + packId, utcSec, true);
		}
	}

	private static double TrialSecondsPassed(DateTime nowUtc, int trialBeginTime)
	{
		return (nowUtc - DateTime.UnixEpoch).TotalSeconds - trialBeginTime;
	}

	public PackTrialStatus GetPackTrialStatus(int freeDays, DateTime nowUtc, int trialBeginTime)
	{
		if (freeDays <= 0)
		{
			return PackTrialStatus.None;
		}
		double passed = TrialSecondsPassed(nowUtc, trialBeginTime);
		if (passed < 0)
		{
			return PackTrialStatus.TimeError;
		}
		return passed < freeDays * 86400.0 ? PackTrialStatus.TimeInTrial : PackTrialStatus.TimeOutOfTrial;
	}

	/// <summary>Whole days left of the trial, counting a started day; 0 unless in trial.</summary>
	public int GetPackFreeDaysLeft(int freeDays, DateTime nowUtc, int trialBeginTime)
	{
		if (GetPackTrialStatus(freeDays, nowUtc, trialBeginTime) != PackTrialStatus.TimeInTrial)
		{
			return 0;
		}
		return (int)Math.Ceiling(freeDays - TrialSecondsPassed(nowUtc, trialBeginTime) / 86400.0);
	}
	#endregion

	#region saved data and achievements
	public T GetMeData<T>(string category, string key, T defaultValue = default(T))
	{
		JSONNode node = AY_Data.GetJsonNode(category, key);
		if (node == null)
		{
			return defaultValue;
		}
		object value;
		if (typeof(T) == typeof(int)) value = node.AsInt;
		else if (typeof(T) == typeof(bool)) value = node.AsBool;
		else value = node.Value;
		return (T)value;
	}

	public void SetMeData<T>(string category, string key, T value)
	{
		object v = value;
		if (v is int) AY_Data.SetInt(category, key, (int)v, true);
		else if (v is bool) AY_Data.SetBool(category, key, (bool)v, true);
		else AY_Data.SetString(category, key, Convert.ToString(v, CultureInfo.InvariantCulture), true);
	}

	/// <summary>A daily level of the pack starts: counted, and the selected date's state becomes started.</summary>
	public void CountPackPlay(int packId)
	{
		AY_Data.SetInt(ACHV, "pack_play_count" + packId, AY_Data.GetInt(ACHV, "pack_play_count" + packId, 0) + 1, true);
		if (ReadProcessState(selectedDate, packId) == ProcState.NoPlay)
		{
			SaveProcessState(selectedDate, packId, ProcState.NoFinished);
		}
	}

	public void CountPackSolved(int packId)
	{
		AY_Data.SetInt(ACHV, "pack_solved_count" + packId, AY_Data.GetInt(ACHV, "pack_solved_count" + packId, 0) + 1, true);
	}

	public string GetAchvString()
	{
		StringBuilder sb = new StringBuilder();
		JSONNode root = AY_Data.GetJsonNode(ACHV);
		foreach (string key in root.Keys)
		{
			sb.Append(key).Append(": ").Append(root[key].Value).Append('\n');
		}
		return sb.ToString().TrimEnd('\n');
	}

	/// <summary>The game server is the sign-in stand-in's local user: nothing newer to load.</summary>
	public void GetRemoteRecord(Action<bool> callback)
	{
		if (callback != null)
		{
			callback(true);
		}
	}
	#endregion
}
