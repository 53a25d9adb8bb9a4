/// <summary>
/// Five item kinds; Error is member 0, so it is the default value of an unset field.
/// </summary>
public enum E_ItemType
{
    Error,
    Material,
    Usable,
    Food,
    Quest
}
