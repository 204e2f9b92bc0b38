using System;

/// <summary>
/// A daily pack as LevelMgr reads it from the packs data.
/// </summary>
public class PackInfo
{
	public int id;
	public string caption;
	public string desc;
	public bool free;
	public int freeTrialDays;
	public DateTime beginDate;
	public LevelGroupInfo[] groups;
}
