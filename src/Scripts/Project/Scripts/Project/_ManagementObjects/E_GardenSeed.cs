/// <summary>
/// Holds only None, set to -1, so the default value 0 has no name.
/// </summary>
public enum E_GardenSeed
{
    None = -1
}
