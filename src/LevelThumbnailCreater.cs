using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Thumbnails of levels for the grid items: a placeholder sprite named after the level id (there
/// is no renderer), cached per level when asked.
/// </summary>
public class LevelThumbnailCreater
{
	private static LevelThumbnailCreater _instance;
	private readonly Dictionary<int, Sprite> _cache = new Dictionary<int, Sprite>();

	public static LevelThumbnailCreater instance
	{
		get { return _instance ?? (_instance = new LevelThumbnailCreater()); }
	}

	public void FetchThumbnail(LevelInfo level, bool cache, Action<Sprite> callback)
	{
		Sprite sprite;
		if (!_cache.TryGetValue(level.id, out sprite))
		{
			sprite = Resources.Load<Sprite>("Thumbnails/" + level.id);
			if (cache)
			{
				_cache[level.id] = sprite;
			}
		}
		callback(sprite);
	}

	public void ClearCache()
	{
		_cache.Clear();
	}
}
