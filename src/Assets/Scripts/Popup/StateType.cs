/// <summary>
/// Character state kinds; Count is 5, the number of members before it.
/// </summary>
public enum StateType
{
    Hunger,
    Fatigue,
    Sickness,
    Injury,
    Depression,
    Count
}
