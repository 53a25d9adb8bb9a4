/*
 * Shows a camp hunting popup that moves trap slots through a cycle of states. PlaceNewTrap puts
 * the first empty slot into Waiting. TrapsLiveTheirOwnLife rolls each waiting slot against a
 * chance table to move it to Food, Reusable or Destroyed. ApplyEffectsAndResetTrap runs the
 * matching reward effect list and returns the slot to Empty. Every state change made here goes
 * through SetTrapState, which raises _OnTrapStateChanged, and game flags pick the chance tables
 * that also feed the percentage labels refreshed on display.
 */
using System;
using System.Collections.Generic;
using CydaRex;
using UnityEngine;
using UnityEngine.Events;

public class HuntingPopup : CampEntityBasicPopup
{
    #region Inspector.
    [Header("Traps evolution")]
    [SerializeField] protected DataFloatToStringTable[] _trapEventsChancesTables;
    /// <summary>
    /// Drawn only after a stolen-bait result, to choose between a reusable and a destroyed trap;
    /// also indexed 0 to 2 by flags.
    /// </summary>
    [SerializeField] protected DataFloatToStringTable[] _trapStolenBaitEventsChancesTables;

    [Header("Traps effects")]
    [SerializeField] protected string _animalCaughtEffectListId;
    [SerializeField] protected string _trapReusableEffectListId;

    [Header("DLE")]
    [SerializeField] protected GameObject _dlesContainer;
    /// <summary>
    /// Template cloned under _dlesContainer for each inventory change during
    /// ApplyEffectsAndResetTrap; its own local position becomes the spawn offset from the trap.
    /// </summary>
    [SerializeField] protected ItemStock _dleItemStockRef;    
    #endregion
    #region Scene references
	/// <summary>
	/// Slot order is the save order: GetTrapStates and Load match states to slots by index.
	/// </summary>
	[SerializeField, Header("Refs")] protected List<HuntingTrapSlot> _slots;
    [SerializeField] protected UILabel _animalCaughtChancesLbl;
    [SerializeField] protected UILabel _nothingHappenedChancesLbl;
    [SerializeField] protected UILabel _baitStolenChancesLbl;
    [SerializeField] protected UILabel _trapReusableChancesLbl;
    [SerializeField] protected UILabel _trapDestroyedChancesLbl;
    #endregion
    #region Redirection
    
    /// <summary>
    /// Resolved once in Awake from the ids above; either can stay null, and that reward is then
    /// skipped.
    /// </summary>
    private DataUsableItemEffectList _animalCaughtEffectList;
    private DataUsableItemEffectList _trapReusableEffectList;

    #endregion
    #region Variables
    /// <summary>
    /// Created lazily by _OnTrapStateChanged, so listeners can subscribe before or after Awake.
    /// </summary>
    private UnityEvent _onTrapStateChanged;
    #endregion
    #region Debug
    [Serializable]
    public class HuntingPopupDebug
    {
    }
    public HuntingPopupDebug DbgDataHuntingPopup;
    #endregion

    #region TP Behaviour API
    protected override void Awake()
    {
        base.Awake();

        _animalCaughtEffectList = DataLookup.GetEffectsList(_animalCaughtEffectListId);
        _trapReusableEffectList = DataLookup.GetEffectsList(_trapReusableEffectListId);
    }

    /// <summary>
    /// Builds a new list with one state per slot, in _slots order, so Load can restore it by
    /// position.
    /// </summary>
    public List<E_HuntingTrapState> GetTrapStates()
    {
        List<E_HuntingTrapState> l_result = new List<E_HuntingTrapState>();

        for (int i = 0; i < _slots.Count; i++)
        {
            l_result.Add(_slots[i].State);
        }
        return l_result;
    }

    public void Load(List<E_HuntingTrapState> savedData)
    {
        // Restores by index, so savedData must not hold more entries than _slots, and slots past
        // its end keep their current state. State is written directly rather than through
        // SetTrapState, so no change event is raised.
        for (int i = 0; i < savedData.Count; i++)
        {
            _slots[i].State = savedData[i];
        }
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Refreshed on every display so the labels follow upgrade flags set since the last
        // opening.
        RefreshExplanationsContent();
    }

    public void RefreshExplanationsContent()
    {
        // Each label is optional; a missing one is skipped.
        if(_animalCaughtChancesLbl != null)
            _animalCaughtChancesLbl.text = string.Format("{0}%",GetTrapEventsChancesForIndex((int)E_HuntingTrapEvent.AnimalCaught));

        if(_nothingHappenedChancesLbl != null)
            _nothingHappenedChancesLbl.text = string.Format("{0}%", GetTrapEventsChancesForIndex((int)E_HuntingTrapEvent.NothingHappened));

        if(_baitStolenChancesLbl != null)
            _baitStolenChancesLbl.text = string.Format("{0}%", GetTrapEventsChancesForIndex((int)E_HuntingTrapEvent.StolenBait));

        if(_trapReusableChancesLbl != null)
            _trapReusableChancesLbl.text = string.Format("{0}%", GetTrapStolenBaitEventsChancesForIndex((int)E_HuntingTrapStolenBaitEvent.TrapReusable));

        if(_trapDestroyedChancesLbl != null)
            _trapDestroyedChancesLbl.text = string.Format("{0}%", GetTrapStolenBaitEventsChancesForIndex((int)E_HuntingTrapStolenBaitEvent.TrapDestroyed));
    }

    /// <summary>
    /// Turns the table range that maps to the event into a whole percentage: both bounds are
    /// clamped to 0..1, then x is subtracted from y. Thresholds (0.25, 0.6) give 35; (-0.2, 0.3)
    /// clamps to (0, 0.3) and gives 30.
    /// </summary>
    private float GetTrapEventsChancesForIndex(int index)
    {
        Vector2 l_thresholds = _trapEventsChancesTable.GetEncapsulatingThresholdsForIndex(index);
        l_thresholds.x = Mathf.Clamp01(l_thresholds.x);
        l_thresholds.y = Mathf.Clamp01(l_thresholds.y);
        return Mathf.Round((l_thresholds.y - l_thresholds.x) * 100f);
    }

    /// <summary>
    /// Same computation on the stolen-bait table; since that table is only drawn after a stolen
    /// bait, these percentages are shares of stolen-bait outcomes, not of all draws.
    /// </summary>
    private float GetTrapStolenBaitEventsChancesForIndex(int index)
    {
        Vector2 l_thresholds = _trapStolenBaitEventsChancesTable.GetEncapsulatingThresholdsForIndex(index);
        l_thresholds.x = Mathf.Clamp01(l_thresholds.x);
        l_thresholds.y = Mathf.Clamp01(l_thresholds.y);
        return Mathf.Round((l_thresholds.y - l_thresholds.x) * 100f);
    }

    /// <summary>
    /// Flags are checked from the highest level down, so with both DeadlyTraps flags set table 2 is
    /// used, and with neither table 0.
    /// </summary>
    protected DataFloatToStringTable _trapEventsChancesTable
    {
        get
        {
            if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Hunting_DeadlyTraps2").value)
                return _trapEventsChancesTables[2];
            if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Hunting_DeadlyTraps1").value)
                return _trapEventsChancesTables[1];

            return _trapEventsChancesTables[0];
        }
    }

    /// <summary>
    /// Same selection rule as _trapEventsChancesTable, driven by the SturdyTraps flags.
    /// </summary>
    protected DataFloatToStringTable _trapStolenBaitEventsChancesTable
    {
        get
        {
            if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Hunting_SturdyTraps2").value)
                return _trapStolenBaitEventsChancesTables[2];
            if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Hunting_SturdyTraps1").value)
                return _trapStolenBaitEventsChancesTables[1];

            return _trapStolenBaitEventsChancesTables[0];
        }
    }
    #endregion

    #region Public API
    
    /// <summary>
    /// Prepares a slot where a new trap is waiting to catch an animal, putting it in the game state.
    /// </summary>
    public void PlaceNewTrap()
    {
        // Only the first empty slot in _slots order is filled; with no empty slot or a null
        // _slots, nothing changes and no event fires.
        List<HuntingTrapSlot> l_emptyTrapsOrNull = _EmptyTraps;

        if (l_emptyTrapsOrNull == null || l_emptyTrapsOrNull.Count == 0)
            return;
        
        SetTrapState(l_emptyTrapsOrNull[0], E_HuntingTrapState.Waiting);
    }

    [ContextMenu("Traps Live Their Own Life")]
    public void TrapsLiveTheirOwnLife()
    {
        // _WaitingTraps returns a new list, so state changes made inside the loop don't alter what
        // is iterated.
        List<HuntingTrapSlot> l_waitingTrapsOrNull = _WaitingTraps;
        if (l_waitingTrapsOrNull == null)
            return;

        foreach(HuntingTrapSlot trap in l_waitingTrapsOrNull)
        {
            CheckWhatHappensToTrap(trap);
        }
    }

    /// <summary>
    /// Trite the current state of the trap to decide whether an animal has been caught, if trap has been disturbed, if it's still waiting, or if everything has crumbled.
    /// It sets the new state of the trap, making it interactable in the game state.
    /// </summary>
    public void CheckWhatHappensToTrap(HuntingTrapSlot trap)
    {
        if (trap == null)
            return;

        // Random.value lies in 0..1 and the table maps it to an event name, compared against the
        // enum names below; any other result, such as NothingHappened, leaves the trap as it is
        // and raises no event.
        string l_eventDrawn = _trapEventsChancesTable.GetStringForValue(UnityEngine.Random.value);
        if(l_eventDrawn == E_HuntingTrapEvent.AnimalCaught.ToString())
        {
            SetTrapState(trap, E_HuntingTrapState.Food);
        }else if (l_eventDrawn == E_HuntingTrapEvent.StolenBait.ToString())
        {
            // A second, independent draw on the stolen-bait table; any result other than
            // TrapReusable destroys the trap.
            l_eventDrawn = _trapStolenBaitEventsChancesTable.GetStringForValue(UnityEngine.Random.value);
            if(l_eventDrawn == E_HuntingTrapStolenBaitEvent.TrapReusable.ToString())
            {
                SetTrapState(trap, E_HuntingTrapState.Reusable);
            }else
            {
                SetTrapState(trap, E_HuntingTrapState.Destroyed);
            }
        }
    }

    /// <summary>
    /// Raises _OnTrapStateChanged after every assignment, even when the new state equals the old
    /// one.
    /// </summary>
    protected void SetTrapState(HuntingTrapSlot trap, E_HuntingTrapState newState)
    {
        if (trap == null)
            return;

        trap.State = newState;

        _OnTrapStateChanged.Invoke();
    }

    /// <summary>
    /// Applies the effects/rewards if there's something to claim on the trap, and reset its game state.
    /// </summary>
    public void ApplyEffectsAndResetTrap(HuntingTrapSlot trap)
    {
        // We hook this method for displaying DLEs sprites going into the inventory while applying the trap's effects.
        UnityAction<DataInventoryEntry, int> l_addItemAction = (entry, offset)
            =>
        {
            // We start with an offset corresponding to the change, but we want to display the previous amount in the first DLE object we create,
            // as the child one will handle displaying a "+" text.
            int l_changeQty = entry.Quantity - offset;
            // Each inventory change raised while an effect list runs spawns one icon; for an entry
            // now at 5 with an offset of 2, the icon is initialised with 3 and TweenTo receives 2.
            ItemStock l_iconStock = NGUITools.AddChild(_dlesContainer, _dleItemStockRef.gameObject).GetComponent<ItemStock>();
            l_iconStock.Init(entry.ItemId, l_changeQty);
            // Placed at the claimed trap's position plus the template's local position transformed
            // into world space.
            l_iconStock.transform.position = trap.transform.position + _dleItemStockRef.transform.TransformVector(_dleItemStockRef.transform.localPosition);

            l_iconStock.gameObject.SetActive(true);
            StartCoroutine(l_iconStock.TweenTo(offset));
        };

        // Registered only around the Execute calls below, so only inventory changes made by this
        // trap's effects spawn icons.
        TPSingleton<Inventory>.Get(false)._OnInventoryChanged.AddListener(l_addItemAction);

        // Expects a non-null trap. Food runs the animal-caught effects and Reusable the
        // reusable-trap effects; any other state grants nothing but still reaches the reset.
        if (trap.State == E_HuntingTrapState.Food)
        {
            if(_animalCaughtEffectList != null)
            {
                _animalCaughtEffectList.Execute();
            }
        }
        else if (trap.State == E_HuntingTrapState.Reusable)
        {
            if(_trapReusableEffectList != null)
            {
                _trapReusableEffectList.Execute();
            }
        }

        // Removed before the reset so later inventory changes elsewhere don't spawn icons at this
        // trap.
        TPSingleton<Inventory>.Get(false)._OnInventoryChanged.RemoveListener(l_addItemAction);

        // The reset happens whichever reward ran, and raises _OnTrapStateChanged.
        SetTrapState(trap, E_HuntingTrapState.Empty);
    }
    #endregion

    #region Accessors
    public UnityEvent _OnTrapStateChanged
    {
        get
        {
            if (_onTrapStateChanged == null)
                _onTrapStateChanged = new UnityEvent();
            return _onTrapStateChanged;
        }
    }
    public List<HuntingTrapSlot> _WaitingTraps
    {
        get
        {
            // Null when _slots is null, otherwise a fresh filtered list that may be empty.
            return _slots == null ? null : _slots.FindAll(slot => slot._IsWaiting);
        }
    }
    public List<HuntingTrapSlot> _EmptyTraps
    {
        get
        {
            // Counterpart of _WaitingTraps, matched on State rather than _IsWaiting.
            return _slots == null ? null : _slots.FindAll(slot => slot.State == E_HuntingTrapState.Empty);
        }
    }
    #endregion

    #region Tooling
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
