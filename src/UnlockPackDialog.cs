/*
 * Confirmation dialog that builds one localized message from the unlockType and packName entries
 * of its Hashtable argument, plus freeDays for trials. OK, close and Android back all just close
 * it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
public class UnlockPackDialog:AY_DialogView
{
	[SerializeField]private Text m_UnlockInfo;
	
	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		Hashtable hashtable=args as Hashtable;
		string unlockType = (string)hashtable["unlockType"];
		string packName = (string)hashtable["packName"];
		string textInfo = string.Empty;
		// A freeTrial message includes the day count, while an unlock message has only the pack
		// name. Any other type leaves the text empty.
		if (unlockType == "freeTrial") {
			int freeDays = (int)hashtable ["freeDays"];
			textInfo = string.Format (AY_Localization.GetViewText(viewName,"UnlockTrialInfo"), packName, freeDays);
		}
		else if (unlockType == "unlock") {
			textInfo = string.Format (AY_Localization.GetViewText(viewName,"UnlockPackInfo"), packName);
		}
		m_UnlockInfo.text = textInfo;
	}
	void OnBtnOKClick()
	{
		NormalClose ();
	}
	
	void OnBtnCloseDialogClick()
	{
		OnBtnOKClick ();
	}
	
	protected override void OnAndroidBackClick ()
	{
		OnBtnOKClick ();
	}
}
