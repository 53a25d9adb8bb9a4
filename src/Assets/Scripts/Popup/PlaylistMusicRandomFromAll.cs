/// <summary>
/// Holds only a nested GameStateType enum, whose single member EndPopup is 1.
/// </summary>
public class PlaylistMusicRandomFromAll
{
    public enum GameStateType
    {
        EndPopup = 1
    }
}
