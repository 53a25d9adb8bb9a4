/// <summary>
/// Four times of day in order, from Morning (0) to Night (3).
/// </summary>
public enum E_TimeOfDay
{
    Morning,
    Afternoon,
    Evening,
    Night
}
