using System;
using System.Collections.Generic;
using System.IO;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Each test starts on a reset engine, a new Player and LevelMgr and an empty save folder;
/// the save folders a test made are deleted when it ends.
/// </summary>
public abstract class GameFixture : IDisposable
{
	readonly List<string> saveDirs = new List<string>();

	protected GameFixture()
	{
		Engine.Reset();
		NewSaveDir();
		GameApp.player = new Player();
		GameApp.levelMgr = new LevelMgr();
	}

	/// <summary>Points the save at a new empty folder.</summary>
	protected string NewSaveDir()
	{
		string dir = Directory.CreateTempSubdirectory("game-tests-").FullName;
		saveDirs.Add(dir);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		return dir;
	}

	public void Dispose()
	{
		foreach (string dir in saveDirs)
		{
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
		}
	}

	protected static Player player { get { return GameApp.player; } }
	protected static AY_ViewManager vm { get { return AY_ViewManager.main; } }
	protected static string Screen { get { return vm.GetCurrScreen().viewName; } }
	protected static string Dialog { get { return vm.GetCurrDialogName(); } }

	protected static void Steps(int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Step(1 / 30f);
	}

	protected static void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += 1 / 30f) Engine.Step(1 / 30f);
	}

	/// <summary>Creates the GameApp object as the start does; beforeStart runs after its Awake, before its Start.</summary>
	protected static void StartGame(Action beforeStart = null)
	{
		new GameObject("GameApp").AddComponent<GameApp>();
		if (beforeStart != null) beforeStart();
		Wait(0.5f);
	}

	protected static void Send<T>(GameObject go, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
	{
		ExecuteEvents.Execute(go, new PointerEventData(null), handler);
	}

	/// <summary>An object under the canvas root by path, e.g. "PackScreen/BtnShop".</summary>
	protected static GameObject Find(string path)
	{
		Transform t = vm.transform.Find(path);
		Assert.True(t != null, "no " + path);
		return t.gameObject;
	}

	protected static void Click(string path)
	{
		Send(Find(path), ExecuteEvents.pointerClickHandler);
		Wait(0.2f);
	}
}
