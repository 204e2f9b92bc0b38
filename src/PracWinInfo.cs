/// <summary>
/// What a won tutorial or practice level gave, in hints.
/// </summary>
public class PracWinInfo
{
	public int packReward;
}
