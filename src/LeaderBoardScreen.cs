using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// The signed-in user's score and the friends' names from the sign-in service.
/// </summary>
public class LeaderBoardScreen : AY_ScreenView
{
	[SerializeField]private Text m_ListText;

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		string row = AY_Localization.GetViewText(viewName, "Row");
		// The score is the number of practice levels passed.
		string list = string.Format(row, 1, AY_Facebook.userName, GameApp.player.topPracLevel - 1);
		string[] friends = AY_Facebook.friendNames;
		for (int i = 0; i < friends.Length; i++)
			list += "\n" + string.Format(row, i + 2, friends[i], "-");
		m_ListText.text = list;
	}

	private void OnAndroidBackClick()
	{
		OnBtnBackClick();
	}

	private void OnBtnBackClick()
	{
		viewManager.GotoScreen("PackScreen", GetEffectParam("PackScreen", viewName, SCREEN_BACK), null);
	}
}
