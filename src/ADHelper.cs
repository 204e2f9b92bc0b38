using RalbeVex.Private;

/// <summary>
/// Starts the rewarded-ad provider that AY_AdsUtils shows ads through.
/// </summary>
public static class ADHelper
{
	public static void Init()
	{
		AY_AppLovin.GetInstance().Init();
	}
}
