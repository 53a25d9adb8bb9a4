/// <summary>
/// Trait event kinds; Started is zero, so an unset value defaults to it.
/// </summary>
public enum E_TraitEvent
{
    Started,
    DayFinished,
    TraitEnd,
    Removed
}
