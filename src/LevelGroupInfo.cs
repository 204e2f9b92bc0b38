/*
 * Plain data holder for a level group's grade, count and caption.
 */
using RalbeVex.Public;

public class LevelGroupInfo
{
    public int grade;
    public int levelCount;
    public string caption;
}
