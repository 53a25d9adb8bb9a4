/// <summary>
/// Game endings, numbered in order: BadEnd 0, GoodEnd 1, NeutralEnd 2.
/// </summary>
public enum E_GameOverType
{
    BadEnd,
    GoodEnd,
    NeutralEnd
}
