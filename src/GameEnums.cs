/// <summary>
/// Block types of the special blocks, as stored in BlockModel.type.
/// </summary>
public enum MUBlockType
{
    Color = BlockType.BlockAdd,
    Hole = BlockType.BlockMinus,
    Gold = BlockType.BlockGold,
}

/// <summary>
/// Fold results, added to the arrow to name the fold animation: a success plays "1".."4", a failure
/// "5".."8".
/// </summary>
public enum FoldSuccessProp
{
    SUCCESS_INTO = 0,
    FAIL_OUT = 4,
}

public enum AreaType
{
    NON_AREA = 0,
}

/// <summary>
/// Vibration strengths for EldaRaSDK.UTVibrate (1 to 3).
/// </summary>
public class TVibParam
{
    public const int SUCCESS = 2;
}

/// <summary>
/// Purchase status values: remove-ads is 1, subscriptions are 1/2/3 for week, month and year.
/// </summary>
public enum TGCUserSubInfoType
{
    removeads = 1,
    weekview = 1,
    monthview = 2,
    yearview = 3,
}
