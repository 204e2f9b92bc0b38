/*
 * Dialog whose only behaviour is closing itself when OK is clicked.
 */
using SYVORIX.UIFrame;
using UnityEngine;
public class WelcomeDialog:AY_DialogView
{
	void OnBtnOKClick()
	{
		NormalClose ();
	}
}
