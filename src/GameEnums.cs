/// <summary>
/// 字符数组类型
/// </summary>
public enum CharArrayType
{
    Square,
    Honeycomb
}

/// <summary>
/// 字符方块类型
/// </summary>
public enum CharBlockType
{
    /// <summary>
    /// Members take implicit values 0 and 1; inserting one ahead of Hexagon would shift its value.
    /// </summary>
    Square,  //正方形
    Hexagon, //六角形
}

/// <summary>
/// 提示类型
/// </summary>
public enum ClueType
{
    None,   //无提示类型
    Theme,  //主题
    Saying, //谚语
}

/// <summary>
/// 游戏模块
/// </summary>
public enum GameModule
{
    None,      //无
    Tutorial,  //教学
    Daily,     //日常
    Practice,  //练习
}

/// <summary>
/// PackTrailStatus 试音频包状态
/// </summary>
public enum PackTrialStatus
{
    /// <summary>
    /// 没有试用类型的商品，直接返回false
    /// </summary>
    None = 0,
    /// <summary>
    /// 在试用范围内
    /// </summary>
    TimeInTrial = 1,
    /// <summary>
    /// 试用超过时间
    /// </summary>
    TimeError = 2,
    /// <summary>
    /// 设置的试用日期未到
    /// </summary>
    TimeOutOfTrial = 3,
}

/// <summary>
/// Each member has an explicit value, so reordering members keeps the numbers.
/// </summary>
public enum ProcState
{
    NoPlay = 0,
    NoFinished = 1,
    Finished = 2,
    BonusFinished = 3,
}
