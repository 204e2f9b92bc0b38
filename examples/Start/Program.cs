// The engine's part: creates the game app, steps frames and plays the commands read from standard input.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	/// <summary>
	/// Every engine step is passed this fixed frame time of one thirtieth of a second, so 30 steps
	/// pass one second of Time.time.
	/// </summary>
	const float Frame = 1f / 30;
	/// <summary>
	/// s_Pressed is the handler that took the last "down", so "up" reaches it whatever id it names.
	/// s_Entered is the last "enter" target, which gets the exit event on the next "enter".
	/// </summary>
	static GameObject s_Pressed, s_Entered;

	static void Step(int frames) { for (int i = 0; i < frames; i++) Engine.Step(Frame); }

	static void Main()
	{
		new GameObject("GameApp").AddComponent<GameApp>();
		// Ten frames run before the first command, as they do after every command that acts on the
		// game.
		Step(10);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The split makes at most three parts, so the rest of the line stays whole as text:
			// "type 12 hello world" gives "type", "12" and "hello world".
			var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			// go is null when there is no second part or it is not an integer; the commands that
			// take no object ignore it.
			GameObject go = parts.Length > 1 && int.TryParse(parts[1], out int id) ? Engine.FindById(id) : null;
			switch (parts[0])
			{
				// A bare "step" runs one frame. int.Parse throws when the count is not a number.
				case "step": Step(parts.Length > 1 ? int.Parse(parts[1]) : 1); continue;
				case "wait":
					// The invariant culture makes "0.5" parse the same under any locale. The
					// 100000 cap ends the loop even if Time.time stops moving.
					float until = Time.time + float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
					for (int i = 0; i < 100000 && Time.time < until; i++) Engine.Step(Frame);
					continue;
				case "show": Engine.Print(Console.Out); continue;
				// "back" and the input commands leave the switch with break, so ten frames follow;
				// the other commands skip those frames with continue.
				case "back": SYVORIX.UIFrame.AY_ViewManager.main.OnBackKey(); break;
				case "click": case "down": case "up": case "enter": case "type":
					if (go == null || !go.activeInHierarchy) { Console.WriteLine("no active object " + line.Trim()); continue; }
					// A blocked command still leaves by break, so ten frames are stepped even
					// though no event was sent.
					if (Blocked(go)) { Console.WriteLine("input blocked at " + go.name); break; }
					Pointer(parts[0], go, parts.Length > 2 ? parts[2] : "");
					break;
				default: Console.WriteLine("unknown command: " + line); continue;
			}
			Step(10);
		}
	}

	/// <summary>
	/// Walks from the object up to the root and reports true at the first enabled CanvasGroup that
	/// has blocksRaycasts off; disabled groups are skipped.
	/// </summary>
	static bool Blocked(GameObject go)
	{
		for (var t = go.transform; t != null; t = t.parent)
		{
			var group = t.GetComponent<CanvasGroup>();
			if (group != null && group.enabled && !group.blocksRaycasts) return true;
		}
		return false;
	}

	static void Pointer(string command, GameObject go, string text)
	{
		// The event has no event system, and its position is the object's world position.
		var data = new PointerEventData(null) { position = go.transform.position };
		switch (command)
		{
			case "click":
				ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
				break;
			case "down":
				// The nearest object up the hierarchy with a down handler becomes the pressed one;
				// go itself is kept when none has one.
				s_Pressed = ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) ?? go;
				ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
				break;
			case "up":
				// Clearing s_Pressed after the call means a second "up" with no "down" in between
				// goes to the named object.
				ExecuteEvents.ExecuteHierarchy(s_Pressed ? s_Pressed : go, data, ExecuteEvents.pointerUpHandler);
				s_Pressed = null;
				break;
			case "enter":
				// The exit event goes to the previous object alone, but the enter event goes to
				// the new object and then to every one of its ancestors.
				if (s_Entered) ExecuteEvents.Execute(s_Entered, data, ExecuteEvents.pointerExitHandler);
				s_Entered = go;
				for (var t = go.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
				break;
			case "type":
				var input = go.GetComponentInChildren<InputField>();
				if (input == null) { Console.WriteLine("no input field at " + go.name); return; }
				input.text = text;
				// onEndEdit is invoked by hand with the new text, as it would be when typing ends.
				input.onEndEdit.Invoke(input.text);
				break;
		}
	}
}
