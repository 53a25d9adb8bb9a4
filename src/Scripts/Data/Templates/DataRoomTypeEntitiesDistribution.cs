using UnityEngine;
using System.Collections.Generic;


//This class is used within a room type and 'defines' what kind of entity as well as the amount of entity that will be added based on its rating/severity
public class DataEntityDistribution
{
	//List in which the entity can be added based on roomtype. If the room's type is found in this list, the following distribution will take place
	public readonly List<E_RoomType> _AllowedRoomTypes;
	/*Array of entities for a give rating. The index of the array indicates the rating/severity of the room :
	 *here equals 1 : index 0 = rating 1 ; index 1 = rating 2, etc.
	 * E.g: If the 2nd number is 4, it means that the room will be filled with 4 entities maximum
	 */
	public readonly int[] _AmountPerSeverity;

	/// <summary>
	/// Both references are stored, not copied, so later changes to the passed list or array show
	/// here. The array length bounds the highest rating covered.
	/// </summary>
	public DataEntityDistribution(List<E_RoomType> allowedRoomTypes, int[] amountPerSeverity)
	{
		_AllowedRoomTypes = allowedRoomTypes;
		_AmountPerSeverity = amountPerSeverity;
	}
}
