/*
 * Shows today's date and a countdown to the next puzzle. OnLoad subscribes to TimeManager's day
 * and time events and draws both once. Day changes redraw the date, time changes redraw the
 * countdown, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
public class CalendarBar:MonoBehaviour
{
	[SerializeField]private Text m_CalenderText;
	[SerializeField]private Text m_TimeTxt;
	public void OnLoad()
	{
		TimeManager.instance.onSystemDayChange.AddListener (OnSystemDayChange);
		TimeManager.instance.onTimeChange.AddListener (OnTimeChange);
		UpdateCalendar ();
		UpdateCountDown ();
	}
	void OnTimeChange(System.DateTime t)
	{
		UpdateCountDown ();
	}
	void OnDestroy()
	{
		if (TimeManager.instance) {
			TimeManager.instance.onSystemDayChange.RemoveListener (OnSystemDayChange);
			TimeManager.instance.onTimeChange.RemoveListener (OnTimeChange);
		}
	}
	void OnSystemDayChange(System.DateTime t)
	{
		UpdateCalendar ();
	}
	void UpdateCalendar()
	{
		string format = "{0:MMMM dd, yyyy}";
		m_CalenderText.text = string.Format (format, TimeManager.instance.dateNow).ToUpper ();
	}
	//距离下次拼图开始的时间
	void UpdateCountDown()
	{
		string format = "{0:D2}:{1:D2}:{2:D2}";
		long nextPuzzleSecLeft = TimeManager.instance.GetNextPuzzleSecLeft ();
		// For example, 3725 seconds gives 01:02:05. Hours are not wrapped at 24, so 90000 seconds
		// shows 25:00:00.
		m_TimeTxt.text= string.Format (format, nextPuzzleSecLeft / 3600, nextPuzzleSecLeft % 3600 / 60, nextPuzzleSecLeft % 60);
	}
}
