using UnityEngine;

/*
 * Indicates what an effect does on an entity based on how severe the room has been rated
 * 
*/
public class DataRoomSeverityEffect //system for adding alterations in entities depending on the room's severity rating
{
	public readonly float _ExplorationNeededMin; //The minimum amount of exploration required to succeed this effect check
	public readonly float _ExplorationNeededMax; //The maximum amount of exploration required to succeed this effect check


	/// <summary>
	/// Stores both bounds as given; nothing here checks that explMin is not above explMax.
	/// </summary>
	public DataRoomSeverityEffect(float explMin, float explMax)
	{
		_ExplorationNeededMin = explMin;
		_ExplorationNeededMax = explMax;
	}
}
