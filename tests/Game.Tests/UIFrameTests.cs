/*
 * Exercises the view framework with small test views that log every lifecycle call into UifLog, so
 * tests can assert the exact call order. The constructor writes JSON view definitions into
 * Resources before creating AY_ViewManager. Views are then built by name from those definitions,
 * with components listed by type. The tests show buttons reaching handlers named after them, such
 * as BtnGo reaching OnBtnGoClick. Further tests cover screen changes, dialogs over screens, click
 * routing, tween timing and grid items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalbeVex.Public.UnityCS;
using SYVORIX.AY_GridView;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UifLog
{
	/// <summary>
	/// Static and shared by every test. It is cleared in the constructor and again once a screen
	/// has opened.
	/// </summary>
	public static readonly List<string> lines = new List<string>();
	public static void Add(string s) { lines.Add(s); }
}

public class UifScreen : AY_ScreenView
{
	public bool holdLoad;
	public override void OnInit() { UifLog.Add(viewName + ".OnInit"); }
	public override void OnLoad(object args) { UifLog.Add(viewName + ".OnLoad " + args); }
	public override void OnEnterBegin() { UifLog.Add(viewName + ".OnEnterBegin"); }
	public override void OnEnterEnd() { UifLog.Add(viewName + ".OnEnterEnd"); }
	public override void OnExitBegin() { UifLog.Add(viewName + ".OnExitBegin"); }
	public override void OnUnload() { UifLog.Add(viewName + ".OnUnload"); }
	public override void OnUninit() { UifLog.Add(viewName + ".OnUninit"); }
	/// <summary>
	/// Setting holdLoad skips the base Update, which freezes a new screen after OnInit and before
	/// OnLoad.
	/// </summary>
	protected override void Update() { if (!holdLoad) base.Update(); }
	private void OnBtnGoClick(SYVORIX.AY_Button b) { UifLog.Add("go " + b.name); }
	private static void OnBtnStaticClick() { UifLog.Add("static"); }
	private void OnAndroidBackClick() { UifLog.Add("screen back"); }
}

public class UifDialog : AY_DialogView
{
	public override void OnInit() { UifLog.Add("dlg.OnInit"); }
	/// <summary>
	/// The 7 set here is the detail that onBeginClose and onClose later receive.
	/// </summary>
	public override void OnLoad(object args) { UifLog.Add("dlg.OnLoad " + args); closeDetail = 7; }
	public override void OnEnterBegin() { UifLog.Add("dlg.OnEnterBegin"); }
	public override void OnEnterEnd() { UifLog.Add("dlg.OnEnterEnd"); }
	public override void OnExitBegin() { UifLog.Add("dlg.OnExitBegin"); }
	public override void OnUnload() { UifLog.Add("dlg.OnUnload"); }
	public override void OnUninit() { UifLog.Add("dlg.OnUninit"); }
	public void Close() { NormalClose(); }
}

public class UifAttachment : MonoBehaviour, IAY_ViewAttachment
{
	/// <summary>
	/// The view calls these hooks right after its own callbacks of the same stage.
	/// </summary>
	void OnViewInit() { UifLog.Add("att.Init"); }
	void OnViewLoad(object args) { UifLog.Add("att.Load"); }
	void OnViewEnterEnd() { UifLog.Add("att.EnterEnd"); }
	void OnViewExitBegin() { UifLog.Add("att.ExitBegin"); }
}

public class UifClip : MonoBehaviour, IAY_AnimClip
{
	public void Play(string animName) { UifLog.Add("clip.Play " + animName); }
	public void Stop(string animName) { UifLog.Add("clip.Stop " + animName); }
}

public class UifItemView : AY_GridItemViewBase
{
	public GridItem data;
	protected override void OnCommitData(GridItem item) { base.OnCommitData(item); data = item; }
}

public class UifReceiver : MonoBehaviour
{
	public int calls;
	public object param;
	/// <summary>
	/// The tween's oncomplete message name reaches this method, and the oncompleteparams value
	/// arrives as p.
	/// </summary>
	void OnDone(object p) { calls++; param = p; }
}

[Collection("Game")]
public class UIFrameTests : GameFixture
{
	static readonly string Res = Path.Combine(AppContext.BaseDirectory, "Resources");

	public UIFrameTests()
	{
		Directory.CreateDirectory(Path.Combine(Res, "Views"));
		Directory.CreateDirectory(Path.Combine(Res, "Prefabs"));
		// UifA carries the screen, attachment and clip components, two buttons and a grid whose
		// item prefab is referenced with "@".
		Write("Views/UifA", "{ \"name\": \"UifA\", \"components\": [ {\"type\": \"UifScreen\"}, {\"type\": \"UifAttachment\"}, {\"type\": \"UifClip\"} ], " +
			"\"children\": [ { \"name\": \"BtnGo\", \"components\": [ {\"type\": \"AY_Button\"} ] }, { \"name\": \"BtnStatic\", \"components\": [ {\"type\": \"Button\"} ] }, " +
			"{ \"name\": \"Grid\", \"components\": [ {\"type\": \"AY_GridView\", \"m_ItemPrefab\": \"@Prefabs/UifItem\"} ] } ] }");
		Write("Views/UifB", "{ \"name\": \"UifB\", \"components\": [ {\"type\": \"UifScreen\"} ] }");
		Write("Views/UifDialog", "{ \"name\": \"UifDialog\", \"components\": [ {\"type\": \"UifDialog\"} ] }");
		Write("Prefabs/UifItem", "{ \"name\": \"UifItem\", \"components\": [ {\"type\": \"UifItemView\"} ] }");
		UifLog.lines.Clear();
		// The manager is created only after the definitions are written.
		new GameObject("Canvas").AddComponent<AY_ViewManager>();
	}

	static void Write(string path, string json)
	{
		File.WriteAllText(Path.Combine(Res, path + ".json"), json);
	}

	static void Click(Component c)
	{
		Send(c.gameObject, ExecuteEvents.pointerClickHandler);
	}

	static UifScreen OpenScreenA()
	{
		vm.defaultViewName = "UifA";
		vm.Init();
		// One 0.02 s step finishes opening the default view. The log is then cleared so a test
		// sees only its own calls.
		Engine.Step(0.02f);
		UifLog.lines.Clear();
		return (UifScreen)vm.GetCurrScreen();
	}

	[Fact]
	public void ScreenChangeCallsOldThenNewAndEntersOnlyOnceTheScreenReportsBack()
	{
		vm.defaultViewName = "UifA";
		vm.Init();
		Engine.Step(0.02f);
		// Each view hook is followed by its attachment hook, and the clip plays "enter" last.
		Assert.Equal(new[] { "UifA.OnInit", "att.Init", "UifA.OnLoad ", "att.Load", "UifA.OnEnterBegin", "UifA.OnEnterEnd", "att.EnterEnd", "clip.Play enter" }, UifLog.lines);
		UifScreen a = (UifScreen)vm.GetCurrScreen();
		Assert.Equal("UifA", a.name);

		UifLog.lines.Clear();
		vm.GotoScreen("UifB", vm.GetEffectParam("UifB", "UifA"), "x");
		UifScreen b = (UifScreen)vm.GetCurrScreen();
		b.holdLoad = true;
		Engine.Step(0.02f);
		// The old screen exits, unloads and uninits before the new one inits. holdLoad stops the
		// new screen right after OnInit.
		Assert.Equal(new[] { "UifA.OnExitBegin", "att.ExitBegin", "clip.Play exit", "clip.Stop exit", "UifA.OnUnload", "UifA.OnUninit", "UifB.OnInit" }, UifLog.lines);
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Assert.True(a == null);

		UifLog.lines.Clear();
		b.holdLoad = false;
		Engine.Step(0.02f);
		// The argument "x" passed to GotoScreen reaches OnLoad once loading is let through.
		Assert.Equal(new[] { "UifB.OnLoad x", "UifB.OnEnterBegin", "UifB.OnEnterEnd" }, UifLog.lines);
	}

	[Fact]
	public void DialogOverScreenTakesInputAndBackKeyUntilItCloses()
	{
		UifScreen a = OpenScreenA();
		int closed = -1;
		vm.PopupDialogByDef("UifDialog", "arg");
		UifDialog d = (UifDialog)vm.GetDialog("UifDialog");
		d.onClose.AddListener(detail => { closed = detail; UifLog.Add("closed, open: " + vm.GetCurrDialogName()); });
		Assert.Equal("UifDialog", vm.GetCurrDialogName());
		Assert.Equal(new[] { "dlg.OnInit", "dlg.OnLoad arg", "dlg.OnEnterBegin", "dlg.OnEnterEnd" }, UifLog.lines);

		UifLog.lines.Clear();
		Click(a.transform.Find("BtnGo"));
		// While the dialog is open, a click on the screen underneath reaches no handler.
		Assert.Empty(UifLog.lines);

		vm.OnBackKey();
		// The back key closes the dialog. onClose runs after OnUninit, when no dialog is current,
		// so the logged name is empty.
		Assert.Equal(new[] { "dlg.OnExitBegin", "dlg.OnUnload", "dlg.OnUninit", "closed, open: " }, UifLog.lines);
		Assert.Equal(7, closed);
		Assert.Null(vm.GetDialog("UifDialog"));

		UifLog.lines.Clear();
		vm.OnBackKey();
		// With no dialog left, the back key goes to the screen's own handler.
		Assert.Equal(new[] { "screen back" }, UifLog.lines);
	}

	[Fact]
	public void ClicksReachNamedHandlersInstanceAndStaticUnlessInputIsDisabled()
	{
		UifScreen a = OpenScreenA();
		Click(a.transform.Find("BtnGo"));
		Click(a.transform.Find("BtnStatic"));
		Assert.Equal(new[] { "go BtnGo", "static" }, UifLog.lines);

		vm.SetDisable();
		Click(a.transform.Find("BtnGo"));
		Click(a.transform.Find("BtnStatic"));
		// After SetDisable neither the instance nor the static handler logs, so the count stays 2.
		Assert.Equal(2, UifLog.lines.Count);
	}

	[Fact]
	public void NormalCloseStopsWhenABeginCloseListenerCancels()
	{
		OpenScreenA();
		vm.PopupDialogByDef("UifDialog");
		UifDialog d = (UifDialog)vm.GetDialog("UifDialog");
		int began = -1, closed = -1;
		d.onBeginClose.AddListener(detail => { began = detail; d.CancelClose(); });
		d.onClose.AddListener(detail => closed = detail);

		d.Close();
		Assert.Equal(7, began);
		// Cancelling in onBeginClose keeps onClose from firing. The dialog stays registered with
		// closing set.
		Assert.Equal(-1, closed);
		Assert.True(d.closing);
		Assert.Same(d, vm.GetDialog("UifDialog"));

		vm.PopupDialogByDef("UifDialog");
		UifDialog d2 = (UifDialog)vm.GetDialog("UifDialog");
		d2.onClose.AddListener(detail => closed = detail);
		d2.Close();
		Assert.Equal(7, closed);
		// The second dialog closes normally with detail 7, yet the lookup still returns the
		// cancelled first one.
		Assert.Same(d, vm.GetDialog("UifDialog"));
	}

	[Fact]
	public void TweenMovesOverFramesToItsEndAndSendsOnComplete()
	{
		GameObject go = new GameObject("T");
		UifReceiver r = go.AddComponent<UifReceiver>();
		AY_Tween.MoveTo(go, AY_Tween.Hash("time", 0.5f, "y", 100, "islocal", true, "easetype", AY_Tween.EaseType.linear,
			"oncomplete", "OnDone", "oncompleteparams", "p", "oncompletetarget", go));
		Engine.Step(0.25f);
		// A linear 0.5 s move is about halfway at 0.25 s, and OnDone has not been sent yet.
		Assert.InRange(go.transform.localPosition.y, 49f, 51f);
		Assert.Equal(0, r.calls);
		Engine.Step(0.25f);
		Assert.Equal(100f, go.transform.localPosition.y);
		Assert.Equal(1, r.calls);
		Assert.Equal("p", r.param);

		AY_Tween.ScaleTo(go, AY_Tween.Hash("time", 0.1f, "x", 2, "oncomplete", "OnDone", "oncompleteparams", "q"));
		Engine.Step(0.05f);
		AY_Tween.Stop(go, true);
		Engine.Step(0.2f);
		// Stopping the scale tween before its 0.1 s end means its OnDone is never sent, so the
		// count stays 1.
		Assert.Equal(1, r.calls);
	}

	[Fact]
	public void GridViewHandsItemsTheirDataAndRaisesClicksOnInteractableOnes()
	{
		UifScreen a = OpenScreenA();
		AY_GridView grid = a.GetComponentInChildren<AY_GridView>();
		grid.Init();
		var clicked = new List<int>();
		grid.onItemPointerClick.AddListener(item => clicked.Add(item.itemIndex));
		// The fourth argument is false only for L2. The last argument comes back as the item's
		// args, and itemIndex follows insertion order.
		grid.AddItem("L1", null, null, true, 11);
		grid.AddItem("L2", null, null, false, 22);
		grid.AddItem("L3", null, null, true, 33);

		UifItemView[] views = grid.GetComponentsInChildren<UifItemView>();
		Assert.Equal(3, views.Length);
		Assert.Equal(new object[] { "L1", 0, 11, "L3", 2, 33 }, new object[] { views[0].data.caption, views[0].data.itemIndex, views[0].data.args, views[2].data.caption, views[2].data.itemIndex, views[2].data.args });

		Click(views[2]);
		Click(views[1]);
		// Only the click on item index 2 is reported; the click on L2 is not.
		Assert.Equal(new[] { 2 }, clicked);
	}
}
