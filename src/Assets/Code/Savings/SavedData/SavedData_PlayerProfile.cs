/// <summary>
/// Serializable player profile: name, difficulty and iron man flag.
/// </summary>
[System.Serializable]
public class SavedData_PlayerProfile
{
	public string Name;
	public int Difficulty;
	public bool IronMan;
}
