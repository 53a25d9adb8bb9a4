/// <summary>
/// Room kinds; Error is -1, so None is 0 and the default value.
/// </summary>
public enum E_RoomType
{
    Error = -1,
    None,
    Camp,
    Beach,
    Meadow,
    Forest,
    Lake,
    Volcano,
    Unreachable,
    Empty
}
