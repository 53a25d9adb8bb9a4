/// <summary>
/// Sheep age stages, numbered in order: YOUNG 0, FULL_GROWN 1, OLD 2.
/// </summary>
public enum SheepAge
{
    YOUNG,
    FULL_GROWN,
    OLD
}
