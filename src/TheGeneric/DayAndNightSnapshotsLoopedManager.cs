/// <summary>
/// Holds only a nested Playlist enum whose single member, NIGHT_FIRE_CAMP, is 1.
/// </summary>
public class DayAndNightSnapshotsLoopedManager
{
    public enum Playlist
    {
        NIGHT_FIRE_CAMP = 1
    }
}
