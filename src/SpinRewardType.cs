/// <summary>
/// Declares nine reward kinds, with implicit values following member order from zero.
/// </summary>
public enum SpinRewardType
{
    UNDO,
    HINT,
    SOLVE,
    coins1,
    coins2,
    coins3,
    Power,
    Seed,
    diamond,
}
