/// <summary> Data saved in a save file (to be extracted via MenuSaveManager.LoadSaveSlotData()) </summary>
public class SaveSlotData
{
    /// <summary>
    /// Set by the loader after construction. -1 means the current save rather than a numbered
    /// checkpoint.
    /// </summary>
    public int CheckpointIndex;

    /// <summary>
    /// Fixed once built; a changed slot needs a new instance.
    /// </summary>
    public readonly int _Days;
    public readonly int _TimeOfDay;
    public readonly int _Survivors;
    public readonly string _Timestamp;

    //============================================================================================================================
    public SaveSlotData(int days, int timeOfDay, int survivors, string timestamp)
    {
        _Days = days;
        _TimeOfDay = timeOfDay;
        _Survivors = survivors;
        _Timestamp = timestamp;
    }
}
