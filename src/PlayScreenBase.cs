/*
 * Drives a word-puzzle play screen by connecting a CoreController to sound, hint-count events, a
 * win dialog, letter-reveal particles and ad banner sizing. OnLoad subscribes to BuyHelper hint
 * events, an interstitial-hide message and the controller's events and callbacks, and OnUnload
 * removes the hint and controller ones and uninitializes the level. Subclasses supply behaviour
 * through the empty virtual hooks. A finished word leads to FinishLevelUp when every word is
 * right, or to OnStuck otherwise if the controller is stuck. The win dialog goes through
 * AddWinView, then OnWinViewBeginClose, then CloseWinView, whose close listener clears _winView
 * before FinishWinViewClose runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using UnityEngine.Events;
using RalbeVex.Public;

public class PlayScreenBase : AY_ScreenView
{
	[Header("Play Screen Base")]
	[SerializeField]
	protected CoreController m_CoreController;

	[SerializeField]
	private GameObject m_RevealLetterParticle;

	[SerializeField]
	private int m_CharClickAudioCount;

	[SerializeField]
	private int m_WordRightAudioCount;

	[SerializeField]
	private float m_HeightOutAnswer = 1400;

	/// <summary>
	/// Set by AddWinView and cleared in CloseWinView's close callback; OnBtnBackClick treats null
	/// as no win dialog open.
	/// </summary>
	private AY_DialogView _winView;

	public CoreController coreController
	{
		get { return m_CoreController; }
	}

	protected Player player
	{
		get { return GameApp.player; }
	}

	protected LevelMgr levelMgr
	{
		get { return GameApp.levelMgr; }
	}

	public AY_DialogView winView
	{
		get { return _winView; }
	}

	#region Lifecycle stage
	public override void OnInit()
	{
		base.OnInit();
		coreController.Init();
	}

	public override void OnUninit()
	{
		base.OnUninit();
		// OnUnload removes the same hint listeners, so either teardown path leaves BuyHelper
		// without this screen's handlers.
		BuyHelper.onHintIncrease.RemoveListener(OnHintCountChanged);
		BuyHelper.onHintDecrease.RemoveListener(OnHintCountChanged);
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);

		//init hint event
		BuyHelper.onHintIncrease.AddListener(OnHintCountChanged);
		BuyHelper.onHintDecrease.AddListener(OnHintCountChanged);

		viewManager.AddListener("adinterstitial_hide", () =>
		{
			m_CoreController.OnFinishSwipe(false);
		});

		InitCoreEvents();
	}

	public override void OnExitBegin()
	{
		base.OnExitBegin();
		coreController.StopAnimations();
	}

	#region core event
	private void InitCoreEvents()
	{
		m_CoreController.onWordRightFinished.AddListener(OnWordRightFinished);
		m_CoreController.onWordRight.AddListener(OnWordRight);
		m_CoreController.onCharClickOverstepped.AddListener(OnCharClickOverstepped);
		m_CoreController.onLetterRevealed.AddListener(OnLetterRevealed);
		m_CoreController.onPressedStrChanged.AddListener(OnPressedStrChanged);

		// These callbacks are assigned, not added, so the controller holds only this screen's
		// handlers; UninitCoreEvents sets them back to null.
		m_CoreController.charPressedSoundAction = AudioOnCharClickAction;
		m_CoreController.wordRightSoundAction = AudioOnWordRightAction;
		m_CoreController.saveRecordAction = SaveRecordAction;
	}

	private void UninitCoreEvents()
	{
		m_CoreController.onWordRightFinished.RemoveListener(OnWordRightFinished);
		m_CoreController.onWordRight.RemoveListener(OnWordRight);
		m_CoreController.onCharClickOverstepped.RemoveListener(OnCharClickOverstepped);
		m_CoreController.onLetterRevealed.RemoveListener(OnLetterRevealed);
		m_CoreController.onPressedStrChanged.RemoveListener(OnPressedStrChanged);

		m_CoreController.charPressedSoundAction = null;
		m_CoreController.wordRightSoundAction = null;
		m_CoreController.saveRecordAction = null;
	}
	#endregion

	public override void OnUnload()
	{
		base.OnUnload();
		BuyHelper.onHintIncrease.RemoveListener(OnHintCountChanged);
		BuyHelper.onHintDecrease.RemoveListener(OnHintCountChanged);
		UninitCoreEvents();
		m_CoreController.UninitLevel();
	}
	#endregion

	#region audio
	private void AudioOnCharClickAction(int index)
	{
		// Cycles through clips numbered 1 to m_CharClickAudioCount: with a count of 3, index 0
		// plays clip 1 and index 4 plays clip 2. A count of zero makes the modulo throw.
		AY_AudioMgr.PlaySoundByUnity("OnClickCB/" + (index % m_CharClickAudioCount + 1));
	}

	private void AudioOnWordRightAction(int index, bool ifLast = false)
	{
		if (ifLast)
		{
			// The last word always plays the highest-numbered clip.
			AY_AudioMgr.PlaySound("OnCBToHP/" + m_WordRightAudioCount);
		}
		else
		{
			// Index is taken as 1-based: with a count of 4, index 1 plays clip 1, index 5 plays
			// clip 1 again and index 6 plays clip 2.
			AY_AudioMgr.PlaySound("OnCBToHP/" + ((index - 1) % m_WordRightAudioCount + 1));
		}
	}
	#endregion

	#region record-save
	protected virtual void SaveRecordAction(LevelRecord info)
	{
	}
	#endregion

	#region core event-handle
	protected virtual void OnCharClickOverstepped()
	{
	}

	protected virtual void OnHintCountChanged(int count)
	{
	}

	protected virtual void OnPressedStrChanged()
	{
	}

	protected virtual void OnWordRight(int idx)
	{
	}

	protected virtual void OnStuck()
	{
	}

	protected virtual IEnumerator FinishLevelUp()
	{
		yield return null;
	}

	private void OnWordRightFinished(int idx)
	{
		// Completion is checked first, so a finished level never also reaches OnStuck.
		if (m_CoreController.IsAllWordRight())
		{
			StartCoroutine(FinishLevelUp());
		}
		else if (m_CoreController.isStuck)
		{
			OnStuck();
		}
	}
	#endregion

	#region win-view
	protected virtual IEnumerator FinishWinViewClose(int detail)
	{
		yield return null;
	}

	/// <summary>
	/// 添加win view
	/// </summary>
	protected void AddWinView(string vname, Hashtable effectParam = null, object args = null)
	{
		if (string.IsNullOrEmpty(vname))
		{
			return;
		}

		_winView = AddView(AY_ViewType.Dialog, vname, effectParam, args) as AY_DialogView;
		// disable other views
		_winView.SetIgnoreParentInteractable(true);
		_winView.onBeginClose.AddListener(OnWinViewBeginClose);
	}

	protected virtual void OnWinViewBeginClose(int detail)
	{
		// Disables the screen, unsubscribes so this runs once per dialog, and cancels the dialog's
		// pending close; closing then goes through CloseWinView.
		SetDisable();

		_winView.onBeginClose.RemoveListener(OnWinViewBeginClose);
		_winView.CancelClose();
	}

	/// <summary>
	/// destroyView : if destroy current view
	/// </summary>
	protected void CloseWinView(bool destroyView, Hashtable effectParam = null)
	{
		// Declared before assignment so the lambda can remove itself after the first onClose.
		UnityAction<int> onWinViewClose = null;
		onWinViewClose = (int d) =>
		{
			_winView.onClose.RemoveListener(onWinViewClose);
			// Cleared before the coroutine starts, so a back press during FinishWinViewClose no
			// longer sees a dialog.
			_winView = null;
			StartCoroutine(FinishWinViewClose(d));
		};
		_winView.onClose.AddListener(onWinViewClose);

		CloseView(_winView, destroyView, effectParam);
	}

	protected virtual void OnScreenBack()
	{

	}
	#endregion

	protected void OnAndroidBackClick()
	{
		OnBtnBackClick ();
	}

	protected virtual void OnBtnBackClick()
	{
		bool clicked = false;
		// Marks the dialog as closing before invoking onBeginClose with detail 1, so repeated back
		// presses cannot start the close twice. Otherwise the screen's own back hook runs only
		// while the controller accepts input and the level is unfinished.
		if (_winView != null && _winView.IsInteractable() && !_winView.closing)
		{
			_winView.closing = true;
			_winView.onBeginClose.Invoke(1);
			clicked = true;
		}
		else if (m_CoreController.IsInteractable() && !m_CoreController.IsAllWordRight())
		{
			clicked = true;
			OnScreenBack();
		}

		// The click sound plays only when one of the two branches handled the press.
		if (clicked)
		{
			AY_AudioMgr.PlaySound(buttonClickAudio);
		}
	}

	#region DestroyParticle
	IEnumerator DestroyParticle(ParticleSystem particle)
	{
		// Waits for the emission to end and its last particle to live out: a duration of 2 and a
		// lifetime of 0.5 give 2.5 seconds before the particle is destroyed.
		yield return new WaitForSeconds(particle.duration + particle.startLifetime);
		particle.Stop();
		particle.gameObject.SetActive(false);
		Destroy(particle.gameObject);
	}

	/// <summary>
	/// Returns half the width and half the height of the rect's world bounds, read from corners 0,
	/// 1 and 2: x from 10 to 50 and y from 0 to 20 give (20, 10).
	/// </summary>
	private Vector2 GetLetterCenter(RectTransform trans)
	{
		Vector3[] Vertex = new Vector3[4];
		trans.GetWorldCorners(Vertex);
		var minX = Mathf.Min(Vertex[0].x, Vertex[2].x);
		var maxX = Mathf.Max(Vertex[0].x, Vertex[2].x);
		var minY = Mathf.Min(Vertex[0].y, Vertex[1].y);
		var maxY = Mathf.Max(Vertex[0].y, Vertex[1].y);
		return new Vector2((maxX - minX) / 2, (maxY - minY) / 2);
	}

	IEnumerator ShowLetterParticle(int wordIdx, int letterIdx)
	{
		yield return null;
		yield return null;

		// on reveal letter particle
		if (m_RevealLetterParticle != null)
		{
			List<AnswerBox> answerBoxes = new List<AnswerBox>();
			m_CoreController.GetAnswerBoxes(wordIdx, answerBoxes);

			var pgo = Instantiate(m_RevealLetterParticle);
			pgo.transform.SetParent(transform);
			// letterIdx must be a valid index into the word's answer boxes; the particle takes
			// that box's x and y with z set to -1.
			pgo.transform.position = new Vector3(answerBoxes[letterIdx].transform.position.x, answerBoxes[letterIdx].transform.position.y, -1);
			pgo.transform.localScale = Vector3.one;
			var ps = pgo.GetComponent<ParticleSystem>();
			StartCoroutine(DestroyParticle(ps));
		}
	}

	private void OnLetterRevealed(int wordIdx, int letterIdx)
	{
		StartCoroutine(ShowLetterParticle(wordIdx, letterIdx));
	}
	#endregion

	#region Ad
	protected override void OnAdBannerHide()
	{
		FitAdBanner(false);
		// After the banner hides, the answer layout is rebuilt so it can use the freed space.
		m_CoreController.RebuildAnswerLayout();
	}

	protected override void OnAdBannerShow()
	{
		FitAdBanner(false);
	}

	public override float GetAdBannerMaxHeight()
	{
		float stageHeight = AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.height;
		// With a canvas height of 1920, m_HeightOutAnswer of 1400 and an answer layout of 300, the
		// banner may be up to 220 high.
		return stageHeight - m_HeightOutAnswer - m_CoreController.GetAnswerLayoutHeight();
	}

	protected void UpdateAdBannerByEnter()
	{
		// The banner is shown only in show mode and when it fits in the space GetAdBannerMaxHeight
		// leaves.
		if (GetAdBannerMode() == ADBannerMode.show &&
			GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight())
		{
			AY_AdsUtils.ShowADBanner(true, "default");
		}
	}

	protected void UpdateAdBannerByExit()
	{
		// This condition is the exact opposite of the one in UpdateAdBannerByEnter, so the banner
		// is hidden in hide mode or whenever it no longer fits.
		if (GetAdBannerMode() == ADBannerMode.hide ||
			GetAdBannerMaxHeight() < AY_AdsUtils.GetADBannerHeight())
		{
			AY_AdsUtils.HideADBanner(true);
		}
	}
	#endregion
}
