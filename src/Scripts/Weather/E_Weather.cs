/// <summary>
/// Four weather kinds; Sun is zero, so an unset weather defaults to it.
/// </summary>
public enum E_Weather
{
    Sun,
    Rain,
    Drought,
    Storm
}
