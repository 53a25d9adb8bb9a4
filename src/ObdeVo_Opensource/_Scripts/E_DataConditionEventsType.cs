/// <summary>
/// Three condition event kinds; None is zero, so it is the default.
/// </summary>
public enum E_DataConditionEventsType
{
    None,
    Static,
    Dynamic
}
