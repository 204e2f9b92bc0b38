/*
 * Shows the levels of the selected practice pack as a grid, marking each level as passed, current
 * or locked from the player's top practice level, and opens the play screen when one is clicked.
 * OnLoad fills levelsInfo and scrollPos, then builds the grid either at once or after the
 * thumbnails around scrollPos are fetched. Update holds back onLoadUpdated until thumbnailsCached
 * is set. OnEnterBegin locks scrolling and may reveal the items after a delay, and OnEnterEnd
 * unlocks scrolling and automatic item animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SYVORIX;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using RalbeVex.Public.UnityCS;

public class PracLevelScreen : AY_ScreenView
{
	#region Fields

	[SerializeField]
	private bool m_PlayItemsAnimOnEnter = true;
	[SerializeField]
	private float m_ItemsAnimDelay = 0.3f;
	[SerializeField]
	private AY_GridView m_GridView;
	[SerializeField]
	private int m_InViewItemCount = 9;
	/** If cache the thumbnail first, otherwise the grid will display empty thumbnails. **/
	[SerializeField]
	private bool m_CacheThumbnail = false;
	[SerializeField]
	private Image m_PackImage;
	[SerializeField]
	private Text m_TitleText;
	[SerializeField]
	private string m_PackScreenName = "PracPackScreen";

	LevelInfo[] levelsInfo;
	int scrollPos;
	bool thumbnailsCached;

	#endregion

	#region Properties

	LevelMgr levelMgr
	{
		get { return GameApp.levelMgr; }
	}
	Player player
	{
		get { return GameApp.player; }
	}

	#endregion

	#region Methods

	public override void OnInit()
	{
		base.OnInit();

		m_GridView.Init();
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);

		//Grid初始化前先不启用入场动画
		m_GridView.autoItemEnterAnim = false;

		int packId = player.selectPracPack;

		// Cache the level infos in this pack.

		int packLevelCount = levelMgr.pracPacks[packId - 1].levelCount;
		// Pack ids are 1-based, so pack packId sits at index packId - 1.
		levelsInfo = new LevelInfo[packLevelCount];
		for (int i = 0; i < packLevelCount; i++)
		{
			int levelId = i + 1;
			int globalLevelId = levelMgr.ConvertToPracLevel(packId, levelId);
			levelsInfo[i] = levelMgr.GetPracLevelInfo(globalLevelId);
		}

		// Calculate current pack key level to place the grid at current scroll position.

		int packId_cur = 0;
		int lvlId_key = 0;

		levelMgr.ConvertFromPracLevel(player.topPracLevel, out packId_cur, out lvlId_key);

		// In the player's current pack this is the 0-based index of the key level, so level 5
		// gives 4. In any other pack it is levelCount, one past the last index.
		if (packId == packId_cur)
			scrollPos = lvlId_key - 1;
		else
			scrollPos = levelMgr.pracPacks[packId - 1].levelCount;

		System.Action InitGridView_cachedThumbnail = () =>
		{
			if (m_PlayItemsAnimOnEnter)
			{
				// The grid stays invisible and the view disabled until PlayItemsAnim restores the
				// alpha and calls SetEnable.
				m_GridView.alpha = 0;
				SetDisable();
			}

			InitGridView();
		};

		if (!m_CacheThumbnail)
		{
			thumbnailsCached = true;
			InitGridView_cachedThumbnail();
		}
		else
		{
			thumbnailsCached = false;
			CacheThumbnails(InitGridView_cachedThumbnail);
		}
	}

	public override void OnUnload()
	{
		base.OnUnload();

		//Clear cached sprites
		LevelThumbnailCreater.instance.ClearCache();

		m_GridView.onItemPointerClick.RemoveListener(OnGridItemClick);
	}

	public override void OnEnterBegin()
	{
		base.OnEnterBegin();

		m_GridView.scrollEnabled = false;

		if (m_PlayItemsAnimOnEnter)
		{
			StartCoroutine(PlayItemsAnim());
		}
	}

	public override void OnEnterEnd()
	{
		//显示完毕后开启Grid的滑动
		m_GridView.scrollEnabled = true;
		//显示完毕后，开启Grid的自动入场动画
		m_GridView.autoItemEnterAnim = true;
		base.OnEnterEnd();
	}

	//Cache items around the cur key level
	void CacheThumbnails(System.Action cachedCallback)
	{
		int cacheCount = m_InViewItemCount;
		cacheCount = Mathf.Min(cacheCount, levelsInfo.Length);

		int start = scrollPos;
		// Clamps the window so that it fits in the pack. With 20 levels, 9 in view and scrollPos
		// 18, start becomes min(11, 18) = 11, so levels 11 to 19 are cached.
		start = Mathf.Max(0, Mathf.Min(levelsInfo.Length - cacheCount, start));

		int cmplCount = 0;
		System.Action<Sprite> tCb = (sp) =>
		{
			cmplCount++;
			// Fires once, after every requested fetch has reported back. In an empty pack no fetch
			// starts, so neither line below runs.
			if (cmplCount >= cacheCount)
			{
				// The grid is built before the flag is set, so Update never reports the load
				// before the items exist.
				cachedCallback();
				thumbnailsCached = true;
			}
		};

		for (int i = start; i < (start + cacheCount); i++)
		{
			LevelThumbnailCreater.instance.FetchThumbnail(levelsInfo[i], true, tCb);
		}
	}

	IEnumerator PlayItemsAnim()
	{
		yield return new WaitForSeconds(m_ItemsAnimDelay);
		m_GridView.alpha = 1;
		m_GridView.PlayItemsEnterAnim();

		SetEnable();
	}

	void InitGridView()
	{
		int packId = player.selectPracPack;

		int packId_cur = 0;
		int lvlId_key = 0;

		int passedPacks_cur = levelMgr.GetPracPackProcess(packId, player.topPracLevel);
		// A result of -2 marks every level in the pack as passed, and the key level is not read.
		if (passedPacks_cur != -2)
			levelMgr.ConvertFromPracLevel(player.topPracLevel, out packId_cur, out lvlId_key);

		string subLevelTxt = AY_Localization.GetViewText(viewName, "SubLevelTxt", null);

		for (int i = 0; i < levelsInfo.Length; i++)
		{
			int subId = i + 1;

			var args = new Hashtable();
			args["level"] = levelsInfo[i];

			//progressState, 指明关卡的状态，0-未开启，1-当前，2-已过
			int progressState = -1;
			// Levels 1 to 4 are passed (2) when the key level is 5, level 5 is current (1) and the
			// rest are locked (0). Only locked items are added as not interactable.
			if (passedPacks_cur == -2)
				progressState = 2;
			else if (subId < lvlId_key)
				progressState = 2;
			else if (subId == lvlId_key)
				progressState = 1;
			else
				progressState = 0;

			args["progressState"] = progressState;

			m_GridView.AddItem(string.Format(subLevelTxt, subId), null, null, progressState != 0, args);
		}

		m_GridView.ScrollTo(scrollPos);
		
		// Added on each build and removed in OnUnload.
		m_GridView.onItemPointerClick.AddListener(OnGridItemClick);
	}

	protected override void Update()
	{
		if (onInitInvoked)
		{
			onInitUpdated(this);
			onInitInvoked = false;
		}

		// When preload the scene, SetEnable() is called to show this view, but currently, it's not displayed, more details in the AY_ScreenView
		// Wait for the scene showned, then invoke the onLoadUpdated
		if (onLoadInvoked && thumbnailsCached)
		{
			// When thumbnails are cached first, the load is reported only after all fetches
			// finish.
			onLoadUpdated(this);
			onLoadInvoked = false;
		}
	}

	void OnGridItemClick(AY_GridView.GridItem item)
	{
		//声音
		AY_AudioMgr.PlaySound("OnButtonClick");

		// Grid indices are 0-based, while sub-level ids start at 1.
		GameApp.player.SelectPracSubLevel(item.itemIndex + 1);
		viewManager.GotoScreen("PlayScreen", GetEffectParam("PlayScreen", viewName, SCREEN_FORWARD), null);
	}

	void OnAndroidBackClick()
	{
		OnBtnBackClick();
	}

	void OnBtnBackClick()
	{
		viewManager.GotoScreen(m_PackScreenName, GetEffectParam(m_PackScreenName, viewName, SCREEN_BACK), null);
	}

	#endregion
}
