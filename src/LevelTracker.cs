/*
 * Holds plain public counters for a level's swipe attempts, play time and cleared characters,
 * printed as one line.
 */
using UnityEngine;
public class LevelTracker
{
    public int trySwipeCount;
    public float playTime;
    public int clearedChar;

    public override string ToString ()
    {
        return string.Format ("trySwipeCount={0}, playTime={1}s, clearCahr={2}", trySwipeCount, playTime, clearedChar);
    }
}
