/// <summary>
/// Serializable holder for a float value, a queue of integers and an integer delay.
/// </summary>
[System.Serializable]
public class SavedData_Animosity
{
	public float Value;
	public System.Collections.Generic.List<int> AnimosityDialoguesQueue = new System.Collections.Generic.List<int>();
	public int AnimationDialogueDelay;
}
