/// <summary>
/// Shared save values: the version of the file being loaded, and the "nothing saved" default.
/// </summary>
public static class SaveHelper
{
    /// <summary>Version read from the loaded file's "SaveVersion" tag; -1 when no file is being loaded.</summary>
    public static float CurrentlyLoadedFileVersion = -1f;

    /// <summary>Value of an int saved slot that holds nothing (see SavedData_CampEntity.ActionsNbUse).</summary>
    public const int DefaultIntSavedData = -2;
}
