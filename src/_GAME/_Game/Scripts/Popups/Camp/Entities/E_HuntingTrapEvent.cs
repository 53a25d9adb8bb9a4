/// <summary>
/// Three trap event outcomes; AnimalCaught is 0 and so the default.
/// </summary>
public enum E_HuntingTrapEvent
{
    AnimalCaught,
    NothingHappened,
    StolenBait
}
