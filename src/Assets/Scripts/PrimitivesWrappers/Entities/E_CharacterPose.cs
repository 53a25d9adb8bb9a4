/// <summary>
/// Character pose values: Error is -1 and Standing, the only valid one, is 0.
/// </summary>
public enum E_CharacterPose
{
    Error = -1,
    Standing
}
