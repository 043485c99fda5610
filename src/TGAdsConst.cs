/// <summary>
/// Declares enums that tag a resource by kind, source, intended use and platform, each numbered
/// implicitly from zero.
/// </summary>
public enum TGCResType //资源类型，用于
{
    none,
    video, multiple, coin,
    Hint, Undo, Solve,
}
public enum TGCResGetFrom // 来源
{
    /// <summary>
    /// Because none comes first, an unset or default source reads as none.
    /// </summary>
    none,
    init,
    video, invite, coin, boxLevel,
}
public enum TGCResUseTo //想消耗在哪个地方
{
    none,
    levels, buyHint, buyUndo, buySolve
}

public enum TGCPlatform
{
    android_finesdk,
    android_yunbu,
    android_topon,
    ios_finesdk,
    ios_msdk,
    ios_topon,
}
