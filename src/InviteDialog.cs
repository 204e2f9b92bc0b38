using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// Invites friends through the sign-in service, or says there is nobody to invite.
/// </summary>
public class InviteDialog : AY_DialogView
{
	[SerializeField]private Text m_InfoText;
	[SerializeField]private GameObject m_BtnInvite;

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		bool none = GameApp.player._non_invitable_friends_test;
		m_InfoText.text = AY_Localization.GetViewText(viewName, none ? "NoFriends" : "Info");
		m_BtnInvite.SetActive(!none);
	}

	private void OnBtnInviteClick()
	{
		AY_Facebook.Invite(sent =>
		{
			m_InfoText.text = AY_Localization.GetViewText(viewName, sent ? "Sent" : "Failed");
			m_BtnInvite.SetActive(!sent);
		});
	}
}
