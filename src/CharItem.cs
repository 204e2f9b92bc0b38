/*
 * A grid cell holding one character, with position -1,-1 and a space by default; a space counts as
 * empty, like LevelInfo.NULL_CHAR.
 */
using UnityEngine;

public class CharItem
{
	public int x, y;
	public char value;

	public CharItem(int x = -1, int y = -1, char value = ' ')
	{
		this.x = x;
		this.y = y;
		this.value = value;
	}

	public bool IsNullChar()
	{
		return value == LevelInfo.NULL_CHAR || value == ' ';
	}

	public bool IsHoldChar()
	{
		return value == LevelInfo.HOLD_CHAR;
	}
}
