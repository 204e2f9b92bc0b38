/*
 * Result dialog after a level is won, laid out by the player's current module. OnInit splits the
 * localized grade titles once. OnLoad picks the daily or practice win record from the player, and
 * UpdateWinInfo reads it for that same module. Daily and practice wins show a random grade title
 * and close themselves shortly after entering. Tutorial wins show the course reward and wait for
 * OK.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
public class WinLevelDialog:AY_DialogView
{
	[SerializeField]private float m_WaitTime=0.1f;
	[SerializeField]private Text m_GradeText;
	[SerializeField]private Text m_CompleteInfo;
	[SerializeField]private string m_EnterBeginAudio = "AfterSub";
	[SerializeField]private Text m_BonusInfo;
	[SerializeField]private GameObject m_TutorialGroupGo;
	[SerializeField]private Text m_CourseText;
	[NonSerialized]public WinInfo winInfo;
	[NonSerialized]public PracWinInfo pracWinInfo;
	private string[] titles;
	private LevelMgr levelMgr{get{return GameApp.levelMgr;}}
	private Player player{get{return GameApp.player;}}
	public override void OnInit ()
	{
		base.OnInit ();
		rectTransform.TransformFullParent ();
		// Grade titles come as one localized string separated by '>'.
		titles = AY_Localization.GetViewText (viewName, "GradeInfo").Split ('>');
	}
	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		var moduleType=player.currModule;
		if(moduleType==GameModule.Daily)
		{
			winInfo=player.lastWinInfo as WinInfo;
		}
		else if(moduleType==GameModule.Practice || moduleType==GameModule.Tutorial)
		{
			pracWinInfo=player.lastWinInfo as PracWinInfo;
		}
		UpdateWinInfo();
	}

	void UpdateWinInfo()
	{
		GameModule moduleType = GameApp.player.currModule;
		string completeInfo = AY_Localization.GetViewText(viewName,"CompleteInfo");
		if (moduleType == GameModule.Daily) {
			m_TutorialGroupGo.SetActive (false);
			m_CompleteInfo.gameObject.SetActive (true);
			PackInfo pack = levelMgr.GetPack (winInfo.pack);
			LevelGroupInfo gi = levelMgr.GetGroup (winInfo.pack,winInfo.group);
			string packName = pack.caption;
			string groupName = gi.caption;
			m_CompleteInfo.text =string.Format(completeInfo,packName,groupName);
			// Random.Range with ints excludes the upper bound, so the index stays within titles.
			m_GradeText.text = titles [UnityEngine.Random.Range (0, titles.Length)];
			// 如果bounus，则显示提示
			if (player.selectedGroup == LevelMgr.BONUS_GROUP_ID) {
				// A bonus-group win shows and announces the hint reward only when it is above
				// zero.
				int hint = winInfo.bonusReward;
				if (hint > 0) {
					m_BonusInfo.gameObject.SetActive (true);
					//如果提示>1
					if (hint > 1) {
						m_BonusInfo.text = string.Format (AY_Localization.GetViewText (viewName, "HintInfo_Plural"), hint);
					} else if (hint == 1) {
						m_BonusInfo.text = string.Format (AY_Localization.GetViewText (viewName, "HintInfo_Single"), hint);
					}
					BuyHelper.ShowHintIncMessage (hint);
				}
			} else {
				m_BonusInfo.gameObject.SetActive (false);
			}
		} else if (moduleType == GameModule.Practice) {
			m_TutorialGroupGo.SetActive (false);
			m_CompleteInfo.gameObject.SetActive (true);
			// Practice wins pass an empty pack name and LEVEL as the group name into the same
			// format.
			m_CompleteInfo.text = string.Format (completeInfo, string.Empty, "LEVEL");
			m_GradeText.text = titles [UnityEngine.Random.Range (0, titles.Length)];
		} else if (moduleType == GameModule.Tutorial) {
			m_TutorialGroupGo.SetActive (true);
			m_CompleteInfo.gameObject.SetActive (false);
			// A reward of 0 leaves the course text empty; 1 and more pick the singular or plural
			// text.
			int count = pracWinInfo.packReward;
			string courseDesc = string.Empty;
			if (count > 1) {
				courseDesc = string.Format (AY_Localization.GetViewText (viewName, "CourseDesc_Plural"), count);
			} else if (count == 1) {
				courseDesc = string.Format (AY_Localization.GetViewText (viewName, "CourseDesc_Single"), count);
			}
			m_CourseText.text = courseDesc;
			BuyHelper.ShowHintIncMessage (count);
		}
	}
	public override void OnEnterBegin ()
	{
		base.OnEnterBegin ();
		if (!string.IsNullOrEmpty (m_EnterBeginAudio)) {
			AY_AudioMgr.PlaySound (m_EnterBeginAudio);
		}
	}
	public override void OnEnterEnd ()
	{
		base.OnEnterEnd ();
		if (player.currModule != GameModule.Tutorial) {
			// Non-tutorial results close on their own m_WaitTime seconds after entering, 0.1 by
			// default. Tutorials need the OK button.
			WaitForSecondsDo (m_WaitTime, () => {
				NormalClose ();
			});
		}
	}
	void OnBtnOKClick()
	{
		NormalClose ();
	}
}
