using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A practice pack: the range of practice levels it holds, its grid size and titles.
/// </summary>
public class PracPackInfo
{
	public int levelBegin;
	public int levelEnd;
	public string title;
	public string desc;
	public Vector2 size;
	public int score;

	private readonly Dictionary<string, string> _specTitles = new Dictionary<string, string>();

	public int levelCount
	{
		get { return levelEnd - levelBegin + 1; }
	}

	public Dictionary<string, string> specTitles
	{
		get { return _specTitles; }
	}
}
