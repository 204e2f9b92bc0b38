using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;

/// <summary>
/// A title and a text with a close button; Show opens it.
/// </summary>
public class TextDialog : AY_DialogView
{
	[SerializeField] private Text m_TitleText;
	[SerializeField] private Text m_InfoText;

	public static void Show(string title, string text)
	{
		Hashtable args = new Hashtable();
		args["title"] = title;
		args["text"] = text;
		AY_ViewManager.main.PopupDialogByDef("TextDialog", args);
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		Hashtable texts = (Hashtable)args;
		m_TitleText.text = (string)texts["title"];
		m_InfoText.text = (string)texts["text"];
	}
}
