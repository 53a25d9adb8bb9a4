/// <summary>
/// Enumerates five hunting trap states; their values run from 0 to 4 in declaration order.
/// </summary>
public enum E_HuntingTrapState
{
    Empty,
    Waiting,
    Food,
    Reusable,
    Destroyed
}
