/*
 * Serializable records hold the state a save file keeps for map rooms, camp entities, garden
 * parcels, sheep pens, dryer slots and crafting. SaveManager writes them through ES2 and on load
 * hands them back to the systems that own them. Rooms go in as a 2D array, camp entities as a
 * dictionary keyed by entity name, and pens as a food count plus a pen array. Only the room and
 * camp entity records carry logic, which keeps their per-action use counts addressable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Map

[Serializable]
public class SavedData_Room
{
  public bool HasBeenVisitedOnce = false;
  public float ExplorationNeededValue = -1f; // depends on the content. Some contents need more exploration before being discovered.
  public float ExploredValue = -1f; // in game this explored value builds up gradually as the player spends more and more time exploring the room
  public string RoomContentTemplateID = string.Empty;
  public List<string> EntitiesNames = new List<string>();
  public Dictionary<string, int> EntitiesCActionsNbUses = new Dictionary<string, int>();
  public string CustomMapIconId = string.Empty;

  /// <summary>
  /// Indexer assignment adds the key when it is absent and overwrites it otherwise, so repeated
  /// updates for one action keep a single entry.
  /// </summary>
  public void UpdateEntityCActionNbUses(string key, int val)
  {
    EntitiesCActionsNbUses[key] = val;
  }

  public void UpdateEntityCActionNbUses(CAction action, int val)
  {
    string key = GetEntityCActionId(action);
    UpdateEntityCActionNbUses(key, val);
  }

  /// <summary>
  /// The key joins three parts with "|": the owner entity's name, its parent transform's name
  /// passed through RemoveFirstOccurrence with "Slot", and the action index. The owner must sit
  /// under a parent transform, because the parent is dereferenced.
  /// </summary>
  public static string GetEntityCActionId(CAction action)
  {
    return action._OwnerEntity.name + "|" + TPHelpers.RemoveFirstOccurrence(action._OwnerEntity._transform.parent.name, "Slot") + "|" + action.Index;
  }
}

[Serializable]
public class SavedData_CampEntity
{
  public int CurrentActionIndex = -1;
  public List<int> ActionsNbUse;
  public float Condition = -1f;
  public float Attrition = -1f;
  public bool TargetedByStorm = false;

  /// <summary>
  /// Starts with one default entry so that slot 0 exists for the no-current-action case that
  /// UpdateCurrentActionNbUse writes to.
  /// </summary>
  public SavedData_CampEntity()
  {
    ActionsNbUse = new List<int>() { SaveHelper.DefaultIntSavedData };
  }

  public void UpdateCurrentActionIndex(int index)
  {
    if (index < 0)
      CurrentActionIndex = -1;
    else
    {
      // Pads with defaults until the index is valid. With a count of 1 and index 3, three entries
      // are added, giving a count of 4.
      while (index >= ActionsNbUse.Count)
        ActionsNbUse.Add(SaveHelper.DefaultIntSavedData);
      CurrentActionIndex = index;
    }
  }

  public void UpdateCurrentActionNbUse(int nbUse)
  {
    // A current index of -1 records into slot 0. An index at or past the list's count is ignored
    // instead of growing the list.
    if (ActionsNbUse != null)
    {
      if (CurrentActionIndex < 0)
        ActionsNbUse[0] = nbUse;
      else if (CurrentActionIndex < ActionsNbUse.Count)
        ActionsNbUse[CurrentActionIndex] = nbUse;
    }
  }
}

[Serializable]
public class SavedData_GardenParcel
{
  public float Growth = 0f;
  public float Humidity = 0f;
  public float Plowing = 0f;
  public E_GardenSeed UsedSeed = E_GardenSeed.None;
}

[Serializable]
public class SavedData_Pens
{
  public int FoodQuantity = 0;
  public SavedData_Pen[] Pens;
}

[Serializable]
public class SavedData_Pen
{
  public float SheepAge = -1f;
  public string SheepName = string.Empty;
  public float SheepHealth = 0;
  public float SheepWool = 0;
  public float SheepMilk = 0;
  public int SheepColor = 0;
}

[System.Serializable]
public class SavedData_DryerSlot
{
  public E_DryerSlotState State = E_DryerSlotState.Empty;
  public float Dryness = 0f;
  public string AssignedItemId = string.Empty;
}
#endregion

#region Crafting
/// <summary>
/// Sauvegarde l'état des craft en cours (uniquement les craft que le joueur a choisi depuis le menu ou lancé)
/// </summary>
[Serializable]
public class SavedData_Craft
{
  public DataCraftingRecipe SelectedCraftingRecipe = null;
  public DataCraftingRecipe SelectedForgingRecipe = null;

  public Dictionary<string, float> CraftValues = new Dictionary<string, float>();
  public string SelectedCraftingRecipeCategoryCampEntityID = string.Empty;

  public Dictionary<string, float> ForgeValues = new Dictionary<string, float>();
  public string SelectedForgingRecipeCategoryID = string.Empty;
}

#endregion
