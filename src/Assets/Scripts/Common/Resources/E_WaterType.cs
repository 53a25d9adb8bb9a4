/// <summary>
/// Water categories; Error is -1, so the valid members count up from 0.
/// </summary>
public enum E_WaterType
{
    Error = -1,
    PotableWater,
    NonPotableWater,
    Unclean
}
