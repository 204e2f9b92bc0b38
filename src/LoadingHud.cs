using UnityEngine;
using SYVORIX.UIFrame;

/// <summary>
/// The loading HUD that AY_ViewManager.SetLoadingHud shows over everything. When cancelable, its
/// cancel button hides it, gives input back and leaves IsCancelled true until it shows again.
/// </summary>
public class LoadingHud : AY_DialogView
{
	[SerializeField]private GameObject m_BtnCancel;

	private bool cancelled;

	public bool IsCancelled()
	{
		return cancelled;
	}

	internal void Show(bool cancelable)
	{
		cancelled = false;
		m_BtnCancel.SetActive(cancelable);
	}

	void OnBtnCancelClick()
	{
		cancelled = true;
		viewManager.SetEnable();
		AY_ViewManager.SetLoadingHud(false);
	}
}
