/*
 * Holds the camp entity slots that register through AddSlot and runs a slot picking mode tied to
 * one character. EnableCharacterSlotPickingMode turns the mode on with a non-null character and
 * off with null. Turning it on saves the world camera's event mask, limits mouse hits to the camp
 * slots and background layers, and shows every slot. Turning it off restores the saved mask and
 * hides the slots. Each call fires both change events.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;

using CydaRex;


/*
 *  Stocks the camp entity slots, and helps activating some of them at moments.
 */

public class CampEntitiesSlotsManager : TPSingleton<CampEntitiesSlotsManager>
{
    protected List<CampEntitySlot> _slots;

    private BoolEvent _onSlotPickingModeChanged;
    /// <summary>
    /// Created on first access, so subscribers and Invoke always share one instance even before
    /// anything assigns it.
    /// </summary>
    public BoolEvent _OnSlotPickingModeChanged { get { return _onSlotPickingModeChanged = _onSlotPickingModeChanged ?? new BoolEvent(); } }
    private CharacterEntityEvent _onSlotPickingCharacterChanged;
    public CharacterEntityEvent _OnSlotPickingCharacterChanged { get { return _onSlotPickingCharacterChanged = _onSlotPickingCharacterChanged ?? new CharacterEntityEvent(); } }


    public CharacterEntity _SlotPickingCharacter { get; protected set; }

    public CampEntitiesSlotsManagerDebug CustomDebug;
    [System.Serializable]
    public class CampEntitiesSlotsManagerDebug
    {

    }


    //-------------------------------------------------------------------//


    protected override void Awake ()
    {
        base.Awake();

        // AddSlot writes into this list, so slots can only register after Awake has run.
        _slots = new List<CampEntitySlot>();
    }
    public override void Init ()
    {
        base.Init();
        // Starts with the mode off: the mask stays untouched because no backup exists yet, the
        // events fire with false and null, and all slots are hidden.
        EnableCharacterSlotPickingMode(null);
    }

    //-------------------------------------------------------------------//


    // Add a slot to the list
    public void AddSlot (CampEntitySlot slot)
    {
        _slots.Add(slot);
    }

    public void DisplayAllSlots (bool display)
    {
        for (int i = 0; i < _slots.Count; i += 1)
        {
            if (_slots[i] != null)
            {
                _slots[i].gameObject.SetActive(display);
            }
        }
    }


    //-------------------------------------------------------------------//
    // Slot picking mode


    // Enables the slot picking mode.
    public void EnableCharacterSlotPickingMode (CharacterEntity character)
    {
        _SlotPickingCharacter = character;

        if (_SlotPickingMode)
        {
            _worldCamMaskBckp = Logic.Get().WorldCamAsUICam.eventReceiverMask.value;

            // Change event mask so that only what's necessary can be touched with the mouse
            Logic.Get().WorldCamAsUICam.eventReceiverMask.value = 1 << Constants.__LAYER_CAMP_SLOTS | 1 << Constants.__LAYER_CAMP_BG;
        }
        else if (_worldCamMaskBckp != -1)
        {
            // Reset the mask
            Logic.Get().WorldCamAsUICam.eventReceiverMask.value = _worldCamMaskBckp;
        }

        // The mode event fires before the character event.
        _OnSlotPickingModeChanged.Invoke(_SlotPickingMode);
        _OnSlotPickingCharacterChanged.Invoke(_SlotPickingCharacter);

        DisplayAllSlots(_SlotPickingMode);
    }
    /// <summary>
    /// -1 means no mask was saved yet, so turning the mode off before it was ever on leaves the
    /// camera mask alone.
    /// </summary>
    protected int _worldCamMaskBckp = -1; // backup the mask


    // Cancel drag triggers this from CharacterDragManager
    public void DisableCharacterSlotPickingMode ()
    {
        if (!_SlotPickingMode)
        {
            return;
        }

        // The character stays set, so the mode stays on until EnableCharacterSlotPickingMode is
        // called with null.
        _SlotPickingCharacter.StopDraggingNoMatterHow();
    }
    public bool _SlotPickingMode { get { return _SlotPickingCharacter != null; } }


    //-------------------------------------------------------------------//
    // TESTING


    protected override void DebugInputs()
    {
        base.DebugInputs();

    }
}
