/// <summary>
/// Facing directions, numbered in order: Left is 0 and Right is 1.
/// </summary>
public enum E_CharacterDirection
{
    Left,
    Right
}
