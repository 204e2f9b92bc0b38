/*
 * When OnLoad runs, it fills a single text with the localized first-day-complete message from the
 * PackScreen table.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
public class FirstDayCompleteItem:MonoBehaviour
{
	[SerializeField]private Text m_FirstDayCompleteInfo;
	public void OnLoad(string title)
	{
		m_FirstDayCompleteInfo.text=AY_Localization.GetViewText("PackScreen","FirstDayCmpl");
	}
}
