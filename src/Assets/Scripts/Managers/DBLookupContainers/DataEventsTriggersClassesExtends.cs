using UnityEngine;
using UnityEngine.Events;

/// <summary>CharacterEntity (called by Characters on themselves and by DD_Night dialogue trigger on other characters).</summary>
[System.Serializable]
public class CharacterEntityEvent : UnityEvent<CharacterEntity> { }
/// <summary>DataSkill Added/Removed/Sorted.</summary>
[System.Serializable]
public class DataSkillEvent : UnityEvent<DataSkill> { }
/// <summary>E_WaterType: when UI water icon is clicked.</summary>
[System.Serializable]
public class E_WaterTypeEvent : UnityEvent<E_WaterType> { }
/// <summary>DataInventoryEntry and its index in inventory (called when an entry should be moved to another index).</summary>
[System.Serializable]
public class DataInventoryEntryOffsetEvent : UnityEvent<DataInventoryEntry, int> { }
/// <summary>CampEntityAction (sent by FireplaceCActions to FireplacePopup).</summary>
[System.Serializable]
public class CampEntityActionEvent : UnityEvent<CampEntityAction> { }
/// <summary>Current CampEntitySlot visible in the FireplacePopup.</summary>
[System.Serializable] 
public class CampSlotEvent : UnityEvent<CampEntitySlot> { }
/// <summary>Trait Added/Removed in DataLookup.</summary>
[System.Serializable]
public class TraitEvent : UnityEvent<DataTrait> { }
/// <summary>Weather (sent when StopMoving() is called).</summary>
[System.Serializable]
public class WeatherEvent : UnityEvent<E_Weather> { }
/// <summary>DayTime: emitted when changed</summary>
[System.Serializable]
public class DayTimeEvent : UnityEvent<int> { }
/// <summary>Room emitted when changed</summary>
[System.Serializable]
public class RoomEvent : UnityEvent<Room> { }

/// <summary>GardenSeed and its growth (0 = DayStart, 1 = DayEnd).</summary>
[System.Serializable]
public class GardenGrowthEvent : UnityEvent<GardenSeed, float> { }
/// <summary>IHM Ids of DryerSlots and its new state.</summary>
[System.Serializable]
public class DryerSlotStateEvent : UnityEvent<int, E_DryerSlotState> { }
