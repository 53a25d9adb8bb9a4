/// <summary>
/// Error is set to -1, so Empty is zero and the default, and Stolen is 4.
/// </summary>
public enum E_DryerSlotState
{
    Error = -1,
    Empty,
    Drying,
    Dried,
    Rotten,
    Stolen
}
