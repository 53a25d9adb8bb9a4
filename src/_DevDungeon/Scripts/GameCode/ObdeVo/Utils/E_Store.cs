/// <summary>
/// Store values: Undefined is 0 and the default, and Steam is 1.
/// </summary>
public enum E_Store
{
    Undefined,
    Steam
}
