using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SYVORIX.UIFrame;

/// <summary>
/// An on/off switch: a click flips it (or, inside an AY_ToggleGroup, selects it) and raises
/// onClick with its name.
/// </summary>
public class AY_Toggle : MonoBehaviour, IPointerClickHandler
{
	public class ClickEvent : UnityEvent<string> { }

	[SerializeField]private bool m_IsOn;

	private readonly ClickEvent m_OnClick = new ClickEvent();

	public bool isOn
	{
		get { return m_IsOn; }
		set { m_IsOn = value; }
	}

	public UnityEvent<string> onClick
	{
		get { return m_OnClick; }
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!AY_View.AcceptsClick(this)) return;
		AY_ToggleGroup group = null;
		for (Transform t = transform.parent; t != null && group == null; t = t.parent)
		{
			group = t.GetComponent<AY_ToggleGroup>();
		}
		if (group != null) group.Select(this);
		else isOn = !isOn;
		onClick.Invoke(name);
	}
}

/// <summary>
/// Keeps one of its child AY_Toggles on; a click on one raises onValueChanged with its index.
/// </summary>
public class AY_ToggleGroup : MonoBehaviour
{
	public class ValueEvent : UnityEvent<int> { }

	private readonly ValueEvent m_OnValueChanged = new ValueEvent();

	public UnityEvent<int> onValueChanged
	{
		get { return m_OnValueChanged; }
	}

	/// <summary>
	/// The toggle that is on, or -1; setting it turns that one on and the others off (an index out
	/// of range turns them all off) without raising onValueChanged.
	/// </summary>
	public int SelectedIndex
	{
		get { return System.Array.FindIndex(GetComponentsInChildren<AY_Toggle>(true), t => t.isOn); }
		set
		{
			AY_Toggle[] toggles = GetComponentsInChildren<AY_Toggle>(true);
			for (int i = 0; i < toggles.Length; i++) toggles[i].isOn = i == value;
		}
	}

	internal void Select(AY_Toggle toggle)
	{
		int index = System.Array.IndexOf(GetComponentsInChildren<AY_Toggle>(true), toggle);
		SelectedIndex = index;
		onValueChanged.Invoke(index);
	}
}
