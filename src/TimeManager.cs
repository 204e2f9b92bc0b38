using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;

/// <summary>
/// The local clock for the views: a tick every second, a message when the date changes, and the
/// time left until the next daily puzzle. Created on first use.
/// </summary>
public class TimeManager : MonoBehaviour
{
	private static TimeManager _instance;

	public static TimeManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("TimeManager").AddComponent<TimeManager>();
			}
			return _instance;
		}
	}

	private readonly UnityEvent<DateTime> _onSystemDayChange = new UnityEvent<DateTime>();
	private readonly UnityEvent<DateTime> _onTimeChange = new UnityEvent<DateTime>();
	private DateTime _lastTick = DateTime.Now;

	public UnityEvent<DateTime> onSystemDayChange
	{
		get { return _onSystemDayChange; }
	}

	public UnityEvent<DateTime> onTimeChange
	{
		get { return _onTimeChange; }
	}

	public DateTime dateNow
	{
		get { return DateTime.Now; }
	}

	public void Init()
	{
		_lastTick = dateNow;
	}

	private void Update()
	{
		DateTime now = dateNow;
		if (now.Ticks / TimeSpan.TicksPerSecond == _lastTick.Ticks / TimeSpan.TicksPerSecond)
		{
			return;
		}
		bool dayChanged = now.Date != _lastTick.Date;
		_lastTick = now;
		if (dayChanged)
		{
			onSystemDayChange.Invoke(now);
		}
		onTimeChange.Invoke(now);
	}

	public long GetNextPuzzleSecLeft()
	{
		return GetNextPuzzleSecLeft(dateNow);
	}

	/// <summary>Seconds from now until the next daily refresh time (appparams daily_refresh_time, "HH:mm").</summary>
	public static long GetNextPuzzleSecLeft(DateTime now)
	{
		string time = AY_Data.GetString("appparams", ParamsUtils.DAILY_REFRESH_TIME, ParamsUtils.GetDefault<string>(ParamsUtils.DAILY_REFRESH_TIME));
		DateTime next = now.Date + TimeSpan.ParseExact(time, @"h\:mm", CultureInfo.InvariantCulture);
		if (next <= now)
		{
			next = next.AddDays(1);
		}
		return (long)(next - now).TotalSeconds;
	}
}
