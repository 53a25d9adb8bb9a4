/*
 * Serializable list of integers, used as each trait's value in SavedData_Character.
 */
using System.Collections.Generic;

[System.Serializable]
public class IntListWrapper
{
	public List<int> List;
}
