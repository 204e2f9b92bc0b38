/*
 * Raises onDown with the owning button's data on a press, whether it comes from the event system
 * or is passed on by CharHoverTrigger.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Char press trigger.
/// </summary>
public class CharPressTrigger : MonoBehaviour, IPointerDownHandler  {

	public class TriggerEvent : UnityEvent<CharItem> { }

	[SerializeField]
	public CharButton m_Owner;

	/// <summary>
	/// This is not serialized, so listeners must be added in code.
	/// </summary>
	[System.NonSerialized]
	public TriggerEvent onDown = new TriggerEvent();

	public void OnPointerDown(PointerEventData eventData)
	{
		onDown.Invoke(m_Owner.data);
	}
}
