/// <summary>
/// What a won daily level gave: its pack, group and the bonus reward in hints.
/// </summary>
public class WinInfo
{
	public int pack;
	public int group;
	public int bonusReward;
}
