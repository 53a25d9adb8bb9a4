/*
 * Keeps one entry per item id with its quantity. AddItem handles both adding and removing. An
 * entry whose quantity drops to zero or below is removed. Each real change raises
 * _OnInventoryChanged with the entry and the signed offset, then logs an effect entry unless told
 * not to. Load replaces the whole list and replays each entry as a change of its full quantity.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CydaRex;
using System.Collections.Generic;

/// <summary>
/// In charge of managing the entries of the inventory
/// </summary>
public class Inventory : TPSingleton<Inventory>
{
    #region Variables

    private DataInventoryEntryOffsetEvent _onInventoryChanged;

    #endregion

    #region Unity Methods

    protected override void Awake()
    {
        base.Awake();

        // Starts empty so lookups work before any Load.
        _Entries = new List<DataInventoryEntry>();
    }
    #endregion

    #region Main Methods

    /// <summary>
    /// Called to re-set the _Entries at load
    /// </summary>
    /// <param name="entries"></param>
    public void Load(List<DataInventoryEntry> entries)
    {
        // The caller's list is stored by reference, so later edits here change that list too.
        _Entries = entries;

        for (int i = 0; i < _Entries.Count; i++)
        {
            // For example, a loaded entry of 3 Wood raises (Wood, 3), as if all 3 had just been
            // added.
            _OnInventoryChanged.Invoke(_Entries[i], _Entries[i].Quantity);
        }
    }

    /// <summary>
    /// Called to add an entry (or remove if negative) to the inventory, creates a new entry if needed
    /// </summary>
    public void AddItem(string itemId, int quantity = 1, bool dontLog = false)
    {

        // Unknown ids are rejected before the list is touched, and nothing is logged.
        DataItem data = DataLookup.GetItem(itemId);
        if (data == null)
        {
            TPDebug.LogError(string.Format("Item with ID {0} doesn't exist. Aborting.", itemId), this);
            return;
        }

        DataInventoryEntry entry;

        int oldQuantity = 0;

        if (TryGetEntry(itemId, out entry))
        {
            if (_extendedDebug.Logs)
                TPDebug.Log(string.Format("Entry with ID \"{0}\" found, adding {1} to its quantity.", itemId, quantity), this);

            oldQuantity = entry.Quantity;
            // For example, 5 with quantity -7 gives -2, so the entry is removed; the event still
            // gets the entry with -7, and the log gets old quantity 5.
            entry.Quantity += quantity;

            // If removed everything
            if (entry.Quantity <= 0)
            {
                _Entries.Remove(entry);
                if(_extendedDebug.Logs)
                    TPDebug.Log(string.Format("-- Entry is now empty => Removing it."), this);
            }
        }
        else if (quantity > 0)
        {
            if (_extendedDebug.Logs)
                TPDebug.Log(string.Format("Entry with ID \"{0}\" doesn't exist yet, adding it with a quantity of {1}.", itemId, quantity), this);

            entry = new DataInventoryEntry(itemId, quantity);
            _Entries.Add(entry);
        }

        // Also fires for an entry just removed, and passes the offset, not the new total.
        if (entry != null && quantity != 0)
        {
            _OnInventoryChanged.Invoke(entry, quantity);
        }

        if(!dontLog)
             TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_GiveItem(TPSingleton<DayManager>.Get()._CurrentlyActingCampEntity, itemId, quantity, oldQuantity));
    }

    #region Getters

    public List<DataInventoryEntry> _Entries { get; protected set; }

    public DataInventoryEntryOffsetEvent _OnInventoryChanged
    {
        get
        {
            if (_onInventoryChanged == null) _onInventoryChanged = new DataInventoryEntryOffsetEvent();

            return _onInventoryChanged;
        }
    }

    /// <summary>
    /// Returns 0 both for unknown ids (with an error) and for valid items not held.
    /// </summary>
    public int GetItemQuantity(string itemId)
    {
        DataItem data = DataLookup.GetItem(itemId);
        if (data == null)
        {
            TPDebug.LogError(string.Format("Item with ID {0} doesn't exist. Aborting.", itemId), this);
            return 0;
        }

        DataInventoryEntry entry;
        if (TryGetEntry(itemId, out entry))
            return entry.Quantity;

        return 0;
    }
    /// <summary>
    /// Unlike GetItemQuantity, this does not check the id against the item data.
    /// </summary>
    public bool IsItemInInventory(string itemId)
    {
        return _Entries.Find(entry => entry.ItemId == itemId) != null;
    }

    public bool TryGetEntry(string itemId, out DataInventoryEntry entry)
    {
        // Covers a null list passed to Load.
        if (_Entries == null)
        {
            entry = null;
            return false;
        }
        entry = _Entries.Find(ent => ent.ItemId == itemId);
        return (entry != null);
    }
    #endregion

    #endregion

    #region Debug

    public InventoryDebug CustomDebug;
    [Serializable]
    public class InventoryDebug
    {
        public DataInventoryEntry ItemToAdd = new DataInventoryEntry("Wood", 1);
        public int QuantityAll = 25;
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [ContextMenu("Give Item")]
    private void DBG_AddItem()
    {
        AddItem(CustomDebug.ItemToAdd.ItemId, CustomDebug.ItemToAdd.Quantity);
        TPDebug.Log(string.Format("--Debug Command-- Added {0} {1} to inventory", CustomDebug.ItemToAdd.Quantity, CustomDebug.ItemToAdd.ItemId), this);
    }

    [ContextMenu("Give All Items")]
    public void DBG_GiveAllItems()
    {
        // Adds QuantityAll of every item in the lookup. Each call also logs an effect entry.
        foreach (KeyValuePair<string, DataItem> item in DataLookup._ItemsDic)
        {
            AddItem(item.Key, CustomDebug.QuantityAll);
        }

        TPDebug.Log(string.Format("--Debug Command-- Added {0} of every items to inventory", CustomDebug.QuantityAll), this);
    }
    #endregion

}
