/*
 * Launch attaches a new AY_Tween component to the target after ending any running tween of the
 * same kind there; the component holds the argument table, duration and delay. Each frame, Update
 * first waits out the delay. On the first active frame it reads the current value and works out
 * the end value, and from then on it blends between them through the easing curve. Every kind
 * carries its values as four floats. Finish removes the component and sends the completion
 * message.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens over frames, iTween style: each tween is a component on its target, driven by Update.
/// Keys: time, delay, easetype (EaseType or AnimationCurve), x/y/z, position, islocal,
/// color, a/alpha, oncomplete (+ oncompleteparams, oncompletetarget: sent by SendMessage).
/// A new tween of a kind replaces the running one of that kind on the same object.
/// </summary>
public class AY_Tween : MonoBehaviour
{
	public enum EaseType
	{
		easeInSine = 0,
		easeOutSine = 1,
		easeOutBack = 2,
		linear = 3,
		easeOutExpo = 4
	}

	private enum Kind { Move, Scale, Color, Fade }

	private Kind kind;
	private Hashtable args;
	private float time, delay, elapsed;
	private bool started;
	/// <summary>
	/// Four slots in every kind: x, y, z and an unused 0 for move and scale; r, g, b, a for color;
	/// only slot 3 for fade.
	/// </summary>
	private float[] from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// Arguments are read as key, value pairs; a trailing key without a value is dropped.
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	/// <summary>The color (or alpha "a"/"alpha") of the target's Graphic.</summary>
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.Color, args); }
	/// <summary>The alpha of the target's CanvasGroup (added when it has none).</summary>
	public static void UGUIFadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }

	public static void Stop(GameObject target, bool includechildren)
	{
		AY_Tween[] tweens = includechildren ? target.GetComponentsInChildren<AY_Tween>(true) : target.GetComponents<AY_Tween>();
		foreach (AY_Tween t in tweens) t.Finish(false);
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (AY_Tween old in target.GetComponents<AY_Tween>())
		{
			// A replaced tween ends without its oncomplete; tweens of other kinds keep running
			// alongside.
			if (old.kind == kind) old.Finish(false);
		}
		AY_Tween t = target.AddComponent<AY_Tween>();
		t.kind = kind;
		t.args = args;
		t.time = Number("time", 1f, args);
		t.delay = Number("delay", 0f, args);
	}

	private static float Number(string key, float defaultValue, Hashtable args)
	{
		// Convert.ToSingle also accepts int or double, so "time", 1 works as well as 1f.
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : defaultValue;
	}

	private bool isLocal
	{
		// The value must be a boxed bool; any other type throws on the cast.
		get { return args.ContainsKey("islocal") && (bool)args["islocal"]; }
	}

	void Update()
	{
		if (args == null) return;
		if (delay > 0)
		{
			// The frame in which the delay runs out still returns, and the leftover time is not
			// carried into elapsed.
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			started = true;
			// The start value is read when the delay ends, not at launch, so changes made during
			// the delay become the starting point.
			from = Read();
			to = Target(from);
		}
		elapsed += Time.deltaTime;
		// A time of zero or less jumps to the end on the first active frame.
		float t = time <= 0 ? 1f : Math.Min(1f, elapsed / time);
		float e = Ease(t);
		float[] v = new float[4];
		for (int i = 0; i < 4; i++) v[i] = from[i] + (to[i] - from[i]) * e;
		Write(v);
		// The built-in curves give exactly 1 at t = 1, so the last write is the target itself; an
		// AnimationCurve gives whatever value it holds at 1.
		if (t >= 1f) Finish(true);
	}

	private static float[] Of(Vector3 p) { return new float[] { p.x, p.y, p.z, 0 }; }

	private float[] Read()
	{
		switch (kind)
		{
			case Kind.Move: return Of(isLocal ? transform.localPosition : transform.position);
			case Kind.Scale: return Of(transform.localScale);
			case Kind.Color: Color c = GetComponent<Graphic>().color; return new float[] { c.r, c.g, c.b, c.a };
			default: return new float[] { 0, 0, 0, FadeGroup().alpha };
		}
	}

	private float[] Target(float[] v)
	{
		v = (float[])v.Clone();
		if (kind == Kind.Color || kind == Kind.Fade)
		{
			if (args.ContainsKey("color"))
			{
				Color c = (Color)args["color"];
				v = new float[] { c.r, c.g, c.b, c.a };
			}
			// The end alpha comes from "alpha", else "a", else the color's alpha, else the current
			// one. Example: a color with alpha 0.5 plus "a" 1 ends at 1.
			v[3] = Number("alpha", Number("a", v[3], args), args);
			return v;
		}
		// "position" sets all three axes, then each of x, y and z, when given, overrides its own
		// axis.
		if (kind == Kind.Move && args.ContainsKey("position")) v = Of((Vector3)args["position"]);
		v[0] = Number("x", v[0], args);
		v[1] = Number("y", v[1], args);
		v[2] = Number("z", v[2], args);
		return v;
	}

	private void Write(float[] v)
	{
		switch (kind)
		{
			case Kind.Move:
				if (isLocal) transform.localPosition = new Vector3(v[0], v[1], v[2]);
				else transform.position = new Vector3(v[0], v[1], v[2]);
				break;
			case Kind.Scale: transform.localScale = new Vector3(v[0], v[1], v[2]); break;
			case Kind.Color: GetComponent<Graphic>().color = new Color(v[0], v[1], v[2], v[3]); break;
			default: FadeGroup().alpha = v[3]; break;
		}
	}

	private CanvasGroup FadeGroup()
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		return group != null ? group : gameObject.AddComponent<CanvasGroup>();
	}

	private float Ease(float t)
	{
		// A missing easetype reads as null from the Hashtable and falls back to easeOutExpo, as
		// does any value that is neither a curve nor an EaseType.
		object ease = args["easetype"];
		AnimationCurve curve = ease as AnimationCurve;
		if (curve != null) return curve.Evaluate(t);
		switch (ease is EaseType ? (EaseType)ease : EaseType.easeOutExpo)
		{
			case EaseType.linear: return t;
			case EaseType.easeInSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
			case EaseType.easeOutSine: return MathF.Sin(t * MathF.PI / 2f);
			case EaseType.easeOutBack:
				const float s = 1.70158f;
				t -= 1f;
				// This overshoots: at t = 0.5 it gives about 1.088, so a scale tween passes its
				// target before settling.
				return t * t * ((s + 1f) * t + s) + 1f;
			// Without the t >= 1 case the formula would end at about 0.999 instead of 1.
			default: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
		}
	}

	/// <summary>
	/// Ends the tween where it is; completed, it sends oncomplete.
	/// </summary>
	private void Finish(bool completed)
	{
		Hashtable a = args;
		if (a == null) return;
		// Clearing args first means a second Finish does nothing, for example a Stop called from
		// an oncomplete handler. Update also does nothing while the Destroy is still pending.
		args = null;
		Destroy(this);
		if (!completed || !a.ContainsKey("oncomplete")) return;
		GameObject target = a.ContainsKey("oncompletetarget") ? (GameObject)a["oncompletetarget"] : gameObject;
		// SendMessage with its default options logs an error when no component on the target has
		// the method.
		if (a.ContainsKey("oncompleteparams")) target.SendMessage((string)a["oncomplete"], a["oncompleteparams"]);
		else target.SendMessage((string)a["oncomplete"]);
	}
}
