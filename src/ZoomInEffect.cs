using UnityEngine;

/// <summary>
/// A view's enter effect: hidden until the view has entered, then scaled in from nothing.
/// </summary>
public class ZoomInEffect : ISimpleEffect
{
	[SerializeField] private float m_Delay = 0.1f;
	[SerializeField] private float m_Time = 0.4f;

	public override void Init()
	{
		gameObject.SetActive(false);
	}

	public override void StartEffect()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("x", 1, "y", 1, "time", m_Time, "delay", m_Delay, "easetype", AY_Tween.EaseType.easeOutBack));
	}

	public override void StopEffect()
	{
		AY_Tween.Stop(gameObject, true);
		gameObject.SetActive(false);
	}
}
