/*
 * Reports the pointer entering a character button through onEnter with the owner's data. Presses
 * are passed on to the group's CharPressTrigger, so a press here counts as a press on that
 * trigger.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CharHoverTrigger : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler {

	public class TriggerEvent : UnityEvent<CharItem> { }

	[SerializeField]
	public CharButton m_Owner;

	CharPressTrigger  _groupPressTrigger;
	CharPressTrigger  groupPressTrigger {
		get
		{
			if(_groupPressTrigger == null)
			{
				// Searched once and cached: the search starts at the parent, so it can find this
				// object's own trigger or a sibling's.
				_groupPressTrigger = transform.parent.GetComponentInChildren<CharPressTrigger>();
			}
			return _groupPressTrigger;
		}
	}

	[System.NonSerialized]
	public TriggerEvent onEnter = new TriggerEvent();

	public void OnPointerEnter(PointerEventData eventData)
	{
		onEnter.Invoke(m_Owner.data);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Skipping a trigger on this same object stops a press from being handled twice.
		if(groupPressTrigger != null && groupPressTrigger.gameObject != gameObject)
		{
			groupPressTrigger.OnPointerDown(eventData);
		}
	}
}
