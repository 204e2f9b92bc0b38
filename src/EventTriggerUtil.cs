/*
 * Static helpers that manage callbacks on a GameObject's EventTrigger, keyed by event type. Each
 * method works on the first trigger entry whose eventID matches. AddListener creates the component
 * and the entry when they are missing. RemoveListener detaches a single callback.
 * RemoveAllListeners clears the entry's callbacks and removes the entry from the list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class EventTriggerUtil
{
    public static void AddListener(GameObject target, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        // Reuses an existing EventTrigger, otherwise adds one, so listeners of every type share a
        // single component.
        EventTrigger trigger = target.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = target.AddComponent<EventTrigger>();
        }

        // Takes the first entry of this event type; any later entries of the same type are left
        // untouched.
        EventTrigger.Entry entry = null;
        foreach (EventTrigger.Entry e in trigger.triggers)
        {
            if (e.eventID == type)
            {
                entry = e;
                break;
            }
        }

        // With no entry of this type yet, it creates one with an empty callback event and appends
        // it to the trigger list.
        if (entry == null)
        {
            entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback = new EventTrigger.TriggerEvent();
            trigger.triggers.Add(entry);
        }

        entry.callback.AddListener(action);
    }

    /// <summary>
    /// Does nothing when the object has no EventTrigger or no entry of the given type.
    /// </summary>
    public static void RemoveListener(GameObject target, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        EventTrigger trigger = target.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            EventTrigger.Entry entry = null;
            foreach (EventTrigger.Entry e in trigger.triggers)
            {
                if (e.eventID == type)
                {
                    entry = e;
                    break;
                }
            }

            if (entry != null)
            {
                entry.callback.RemoveListener(action);
            }
        }
    }

    public static void RemoveAllListeners(GameObject target, EventTriggerType type)
    {
        EventTrigger trigger = target.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            EventTrigger.Entry entry = null;
            foreach (EventTrigger.Entry e in trigger.triggers)
            {
                if (e.eventID == type)
                {
                    entry = e;
                    break;
                }
            }

            if (entry != null)
            {
                entry.callback.RemoveAllListeners();
            }

            // With no match, entry is null and Remove finds nothing to take out of the list.
            trigger.triggers.Remove(entry);
        }
    }
}
