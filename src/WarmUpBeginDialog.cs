/*
 * Dialog shown before warm-up. It formats its main text with the practice level count from
 * LevelMgr and a fixed count of 5, and closes on OK.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class WarmUpBeginDialog:AY_DialogView
{
	[SerializeField]private Text m_MainInfoText;

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		if(m_MainInfoText)
		{
			int levelCount = 5;
			string mainInfoFormat;
			if(levelCount>1)
			{
				mainInfoFormat=AY_Localization.GetViewText(viewName,"MainInfo_Plural");
			}
			else
			{
				mainInfoFormat=AY_Localization.GetViewText(viewName,"MainInfo_Single");
			}
			m_MainInfoText.text=string.Format(mainInfoFormat,GameApp.levelMgr.pracLevelCount,levelCount);
		}
	}
	void OnBtnOKClick()
	{
		NormalClose();
	}
}
