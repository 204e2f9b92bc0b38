/*
 * Renders the free-workout card on the pack screen from a Hashtable of flags and a progress
 * string, and starts the daily run when its play button is clicked. OnLoad wires the button and
 * sets the progress text and the completion mark. It then shows either a play button or a live
 * countdown that subscribes to TimeManager's time event; OnDestroy removes both subscriptions.
 * Clicking play picks the first-day or normal daily setup on the player, selects the free-workout
 * pack and opens GroupScreen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class FreeWorkoutItem:MonoBehaviour
{
	[SerializeField]private Text m_FreePackTitleText;
	[SerializeField]private Text m_FreePackInfoText;
	[SerializeField]private Text m_PlayText;
	[SerializeField]private Text m_ProgressText;
	[SerializeField]private Image m_CompleteImg;
	[SerializeField]private Text m_LeftTimeTxt;
	[SerializeField]private SYVORIX.AY_Button m_PlayButton;
	[SerializeField]private Image m_Content;

	public Image ContentImg{get{return m_Content;}}
	private string m_leftTimeformat=string.Empty;
	private bool hasTimeText=false;
	private Player player{get{return GameApp.player;}}
	public void OnLoad(string title,string desc,object args)
	{
		m_FreePackTitleText.text=title;
		m_FreePackInfoText.text=desc;
		m_PlayText.text=AY_Localization.GetViewText("PackScreen","PlayTxt");
		m_PlayButton.onClick.AddListener (OnBtnPlayClick);
		Hashtable paramsArgs=args as Hashtable;
		// An error flag skips progress parsing entirely and falls back to a plain playable card.
		bool error=(bool)paramsArgs["error"];
		if (error) {
			DealWithError();
			return ;
		}
		System.DateTime selectedDate=player.selectedDate;
		// On the start day the progress state is read for the player's first date instead of the
		// selected one.
		if(player.IsTodayBeginDate())//如果是起始日期
		{
			selectedDate=player.GetFirstDate();
		}
		ProcState processState=player.ReadProcessState(selectedDate,LevelMgr.FREE_WORKOUT_ID);
		string progress=(string)paramsArgs["progress"];
		// The progress string is complete/all. For example, 3/5 gives In Progress with no
		// completion mark, while 5/5 gives empty text and shows the mark. A NoPlay state wins over
		// the counts.
		string[] progressArray=progress.Split('/');
		int complete=int.Parse(progressArray[0]);
		int all=int.Parse(progressArray[1]);
		if(processState==ProcState.NoPlay)
		{
			m_ProgressText.text=AY_Localization.GetViewText("PackScreen","New");
		}
		else if(complete<all)
		{
			m_ProgressText.text=AY_Localization.GetViewText("PackScreen","InProgress");
		}else
		{
			m_ProgressText.text=string.Empty;
		}
		m_CompleteImg.gameObject.SetActive(complete>=all);
		hasTimeText = (bool)paramsArgs ["hasTimeText"];
		// With a countdown the play button is hidden and the content image catches taps instead.
		if (hasTimeText) {
			m_PlayButton.gameObject.SetActive (false);
			m_Content.raycastTarget = true;
			UpdateTimeInfo();
		} else {
			m_Content.raycastTarget = false;
			m_PlayButton.gameObject.SetActive (true);
		}
	}
	void UpdateTimeInfo()
	{
		if (hasTimeText) {
			// The format is loaded before the first UpdateCountDown, since the countdown string is
			// formatted into it.
			m_leftTimeformat = AY_Localization.GetViewText ("PackScreen", "LeftTimeTxt");
			TimeManager.instance.onTimeChange.AddListener (OnTimeChange);
			UpdateCountDown ();
			m_LeftTimeTxt.gameObject.SetActive (true);
		} else {
			m_LeftTimeTxt.gameObject.SetActive (false);
		}
	}
	void OnTimeChange(System.DateTime t)
	{
		UpdateCountDown ();
	}
	void UpdateCountDown()
	{
		string format = "{0:D2}:{1:D2}:{2:D2}";
		long nextPuzzleSecLeft = TimeManager.instance.GetNextPuzzleSecLeft ();
		string timeStr= string.Format (format, nextPuzzleSecLeft / 3600, nextPuzzleSecLeft % 3600 / 60, nextPuzzleSecLeft % 60);
		m_LeftTimeTxt.text = string.Format (m_leftTimeformat,timeStr);
	}
	void DealWithError()
	{
		m_ProgressText.text = string.Empty;
		m_CompleteImg.gameObject.SetActive(false);
		m_PlayButton.gameObject.SetActive(true);
		m_LeftTimeTxt.gameObject.SetActive(false);
		m_Content.raycastTarget = false;
	}

	private void OnBtnPlayClick(SYVORIX.AY_Button button)
	{
		AY_AudioMgr.PlaySound ("OnButtonClick");
		player.SetCurrModule (GameModule.Daily);
		bool sameDay = player.IsTodayBeginDate ();
		if (!player.IsFirstDailyComplete ()) {//如果第一天没有完成.则执行第一天方案
			player.InitFirstDaily ();
		}else if (sameDay) {//如果起始日所在的那天
			player.InitFirstDaily ();
		} else {
			player.InitDaily ();
		}
		player.SelectPack (LevelMgr.FREE_WORKOUT_ID);
		TryGoToGroupScreen ();
	}

	private void TryGoToGroupScreen(int tag=0)
	{
		if(!DailyViewHelper.DetectLevelOut(true))
		{
			AY_ViewManager viewManager=AY_ViewManager.main;
			NotificationMgr.ModifyDailyNotificationOnPlayBtnClicked();
			viewManager.GotoScreen("GroupScreen", viewManager.GetEffectParam("GroupScreen","PackScreen",1,"screenBack"));	
		}
	}

	void OnDestroy()
	{
		m_PlayButton.onClick.RemoveListener (OnBtnPlayClick);
		if (TimeManager.instance) {
			TimeManager.instance.onTimeChange.RemoveListener (OnTimeChange);
		}
	}
}
