/// <summary>
/// Two values: TrapReusable (0, the default) and TrapDestroyed (1).
/// </summary>
public enum E_HuntingTrapStolenBaitEvent
{
    TrapReusable,
    TrapDestroyed
}
