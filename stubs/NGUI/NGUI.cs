// Stands in for NGUI's tweens (UITweener, TweenScale, TweenAlpha) and its EventDelegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Calls a method of the target by name, whatever its access.
public class EventDelegate
{
	MonoBehaviour m_Target;
	string m_MethodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_MethodName = methodName;
	}

	public void Execute()
	{
		if (!m_Target) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(m_MethodName, flags, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(m.IsStatic ? null : m_Target, null);
				return;
			}
		}
		Debug.LogError("EventDelegate: no method " + m_MethodName + " on " + m_Target.GetType().Name);
	}
}

// Plays once from the beginning to the end over duration seconds, after delay seconds; when it
// ends it disables itself, then calls onFinished.
public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_Factor;
	bool m_Started;
	float m_StartTime;

	public void PlayForward()
	{
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		m_Started = false;
		m_Factor = 0f;
		Sample(0f);
	}

	void Update()
	{
		if (!m_Started)
		{
			m_Started = true;
			m_StartTime = Time.time + delay;
			return;
		}
		if (Time.time < m_StartTime) return;
		m_Factor = duration > 0f ? Mathf.Clamp01(m_Factor + Time.deltaTime / duration) : 1f;
		Sample(m_Factor);
		if (m_Factor < 1f) return;
		enabled = false;
		foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
	}

	protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

// Fades the object's Graphic.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		Graphic g = GetComponent<Graphic>();
		Color c = g.color;
		c.a = from + (to - from) * factor;
		g.color = c;
	}
}
