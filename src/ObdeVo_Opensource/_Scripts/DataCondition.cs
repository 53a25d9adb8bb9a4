/*
 * Defines true/false checks on game state that UI code can evaluate and, for some kinds, watch for
 * changes. Each subclass reads one piece of state, such as a flag, a character, the day or an
 * inventory count, in CheckCondition. The base class then compares that result with
 * _needsToBeTrue, so any condition can be negated. Conditions start Static and are evaluated on
 * demand. Switching a subclass that supports it to Dynamic through SetEventsType subscribes it to
 * a game-side callback; that callback calls Refresh, which raises Changed only when the cached
 * result flips. Static factory methods build the common kinds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class that represents conditions to evaluate for our DataCondition UI.
/// They are classed because of descendants being able to inherit/override logic and so,
/// generate dynamic actions.
/// </summary>
public abstract class DataCondition
{
    /// <summary>
    /// When false, IsConditionMet reports the inverse of CheckCondition; Not flips this in place.
    /// </summary>
    protected bool _needsToBeTrue;
    /// <summary>
    /// Static by default, so nothing is subscribed until SetEventsType asks for another mode.
    /// </summary>
    protected E_DataConditionEventsType _eventsType = E_DataConditionEventsType.Static;
    /// <summary>
    /// Cached result that Refresh uses to detect flips; it is only kept current while the mode is
    /// not Static.
    /// </summary>
    protected bool _lastKnownValue = false;

    /// <summary>
    /// Raised by Refresh with the new result, only in non-Static modes and only when the result
    /// actually changes.
    /// </summary>
    public event UnityAction<DataCondition, bool> Changed;
    public E_DataConditionEventsType EventsType
    {
        get { return _eventsType; }
        set { SetEventsType(value); }
    }

    /// <summary>
    /// Subclasses subscribe to their change source when dynamic is true and unsubscribe when it is
    /// false; it is only called from SetEventsType, and only when the mode changes.
    /// </summary>
    protected abstract void SetupEventsType(bool dynamic);
    /// <summary>
    /// SetEventsType reads this to turn an unsupported Dynamic request into Static.
    /// </summary>
    public abstract bool _CanHaveDynamicEvents { get; }

    /// <summary>
    /// Raw state test, before the _needsToBeTrue inversion is applied.
    /// </summary>
    protected abstract bool CheckCondition();
    protected abstract string GetConditionText();

    public DataCondition(bool needsToBeTrue)
    {
        _needsToBeTrue = needsToBeTrue;
    }

    /// <summary>
    /// Returns this so it can be chained after a factory call, e.g.
    /// DataCondition.Flag(id).SetEventsType(Dynamic). Asking for the current mode again does
    /// nothing, so this path never registers a callback twice.
    /// </summary>
    public DataCondition SetEventsType(E_DataConditionEventsType type)
    {
        // An unsupported Dynamic request is logged and treated as Static, which then does nothing
        // if the condition is already Static.
        if (!_CanHaveDynamicEvents && type == E_DataConditionEventsType.Dynamic)
        {
            type = E_DataConditionEventsType.Static;
            TPDebug.LogError(string.Format("Dynamic events not supported for {0}", GetType()), null);
        }

        if (type != _eventsType)
        {
            // SetupEventsType gets false for every mode other than Dynamic, so any switch away
            // from Dynamic unsubscribes.
            SetupEventsType(type == E_DataConditionEventsType.Dynamic);
            // The baseline is resampled when leaving Static, where the cache was not maintained,
            // or when entering Dynamic. Refresh then compares against the state at the moment of
            // the switch rather than an old value.
            if (_eventsType == E_DataConditionEventsType.Static || type == E_DataConditionEventsType.Dynamic)
            {
                _lastKnownValue = IsConditionMet();
            }
            _eventsType = type;
        }
        return this;
    }

    /// <summary>
    /// Example: a flag condition built with needsToBeTrue false and an unset flag gives
    /// CheckCondition false; false == false, so the condition is met.
    /// </summary>
    public bool IsConditionMet()
    {
        return CheckCondition() == _needsToBeTrue;
    }

    /// <summary>
    /// The default tooltip is only a localized met or not-met line, coloured green or red;
    /// subclasses may override it with more specific text.
    /// </summary>
    public virtual string GetTooltipText()
    {
        bool met = IsConditionMet();
        string tooltip = Localization.Get(met ? "TOOLTIP_DataCondition_Default_Met" : "TOOLTIP_DataCondition_Default_NotMet");
        return TPHelpers.NguiFormattedColoredStringDisplay(tooltip, met ? Color.green : Color.red);
    }

    /// <summary>
    /// In non-Static modes it updates the cache, flipping it and raising Changed only when
    /// IsConditionMet disagrees, then returns the cache. In Static mode it just evaluates and never
    /// raises Changed. Subclass callbacks call this on every notification, so a notification that
    /// changes nothing costs one evaluation and fires no event.
    /// </summary>
    public bool Refresh()
    {
        if (_eventsType != E_DataConditionEventsType.Static)
        {
            if (_lastKnownValue != IsConditionMet())
            {
                // Negating the cache is the same as storing the new value, since both are booleans
                // and they differ.
                _lastKnownValue = !_lastKnownValue;

                if (Changed != null)
                {
                    Changed(this, _lastKnownValue);
                }
            }
            return _lastKnownValue;
        }
        return IsConditionMet();
    }

    /// <summary>
    /// The special ID CurrentActor resolves to the dialogue popup's current actor instead of a
    /// lookup by ID. Either path may give null, and every caller here treats null as a failed
    /// condition.
    /// </summary>
    protected static CharacterEntity GetCharacter(string characterID)
    {
        CharacterEntity character;
        if (characterID == "CurrentActor")
        {
            character = Logic.Get().PopupsRef.DialoguePopup._CurrentActor;
        }
        else
        {
            character = CharactersManager.Get().GetCharacter(characterID);
        }
        return character;
    }

    // ================================================================================
    // Static functions
    // ================================================================================

    public static DataCondition Not(DataCondition condition)
    {
        // Mutates and returns the same instance rather than wrapping it, so anything else holding
        // this condition sees the inversion too; applying Not twice restores the original.
        condition._needsToBeTrue = !condition._needsToBeTrue;
        return condition;
    }

    /// <summary>
    /// Wraps the given conditions in a DataCond_And; the array is passed through as given.
    /// </summary>
    public static DataCondition And(params DataCondition[] conditions)
    {
        return new DataCond_And(conditions);
    }

    public static DataCondition Or(params DataCondition[] conditions)
    {
        return new DataCond_Or(conditions);
    }

    public static DataCondition Flag(string flagId)
    {
        return new DataCond_Flag(flagId);
    }

    public static DataCondition CharExist(string charId)
    {
        return new DataCond_CharExist(charId);
    }

    public static DataCondition DayNumber(int number, TPHelpers.E_GenericComparison comparison)
    {
        return new DataCond_DayNumber(number, comparison);
    }

    /// <summary>
    /// Defaults to MoreEqual, the only comparison for which DataCond_InventoryEntry shows its
    /// resource-specific tooltip.
    /// </summary>
    public static DataCondition Item(string itemID, int quantity, TPHelpers.E_GenericComparison comparison = TPHelpers.E_GenericComparison.MoreEqual)
    {
        return new DataCond_InventoryEntry(itemID, quantity, comparison);
    }
}

/// <summary>
/// Supports Dynamic mode by registering OnFlagValueChanged with GameFlags for its flag ID.
/// </summary>
public class DataCond_Flag : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return true; }
    }

    public DataCond_Flag(string flagId, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _flagId = flagId;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        if (dynamic)
        {
            // The same method is passed to both add and remove, so the removal targets the
            // callback that was registered.
            GameFlags.Get().AddCallbackToFlag(_flagId, OnFlagValueChanged);
        }
        else
        {
            GameFlags.Get().RemoveCallbackFromFlag(_flagId, OnFlagValueChanged);
        }
    }

    protected override bool CheckCondition()
    {
        GameFlag flag = GameFlags.Get().GetFlag(_flagId);
        // A flag that does not exist counts as false.
        return (flag != null && flag.value);
    }

    protected override string GetConditionText()
    {
        return "Flag: " + _flagId;
    }

    /// <summary>
    /// The new value is ignored; Refresh re-reads the flag through CheckCondition.
    /// </summary>
    protected void OnFlagValueChanged(bool value)
    {
        Refresh();
    }

    protected string _flagId;
}

/// <summary>
/// Static only: asking SetEventsType for Dynamic logs an error and the condition stays Static.
/// </summary>
public class DataCond_CharExist : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return false; }
    }

    public DataCond_CharExist(string charId, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _charId = charId;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        // no dynamic events possible: character appears randomly
    }

    protected override bool CheckCondition()
    {
        CharacterEntity character = GetCharacter(_charId);
        return (character != null && !character._IsDead);   // the character not existing or being dead are the same for us
    }

    protected override string GetConditionText()
    {
        return _charId + " in the crü";
    }

    protected string _charId;
}

/// <summary>
/// Static only; the current day from DayManager is the left operand of the comparison and _number
/// the right.
/// </summary>
public class DataCond_DayNumber : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return false; }
    }

    public DataCond_DayNumber(int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _number = number;
        _comparison = comparison;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        // no dynamic events possible: day number does not change during a day
    }

    protected override bool CheckCondition()
    {
        return TPHelpers.GenericComparison(DayManager.Get()._DayNumber, _number, _comparison);
    }

    protected override string GetConditionText()
    {
        return string.Format("Day {0} {1}", TPHelpers.ToText(_comparison), _number);
    }

    protected int _number;
    protected TPHelpers.E_GenericComparison _comparison;
}

/// <summary>
/// Dynamic is not supported, so code that changes states must call Refresh itself if a listener
/// needs updating.
/// </summary>
public class DataCond_CharState : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return false; }
    }

    public DataCond_CharState(string charId, string stateId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _charId = charId;
        _stateId = stateId;
        _number = number;
        _comparison = comparison;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        // Not supported atm. Put Refresh into appropriate actions.
    }

    protected override bool CheckCondition()
    {
        CharacterEntity character = GetCharacter(_charId);
        // A missing or dead character fails the check; with needsToBeTrue false, that failure
        // makes the condition count as met.
        if (character == null || character._IsDead)
        {
            return false;
        }

        float stateValue = character.GetStateValueFromId(_stateId);
        if (stateValue == -1f)  // It happens to be the return value for a failure, not something supposed to ride.
        {
            return false;
        }
        return TPHelpers.GenericComparison(stateValue, _number, _comparison);
    }

    protected override string GetConditionText()
    {
        return string.Format("{0}:{1} {2} {3}", _charId, _stateId, TPHelpers.ToText(_comparison), _number);
    }

    protected string _charId;
    protected string _stateId;
    /// <summary>
    /// Stored as a float so it compares directly with the float state value.
    /// </summary>
    protected float _number;
    protected TPHelpers.E_GenericComparison _comparison;
}

/// <summary>
/// Same shape as DataCond_CharState, but reads the character's modified skill value.
/// </summary>
public class DataCond_CharSkill : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return false; }
    }

    public DataCond_CharSkill(string charId, string skillId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _charId = charId;
        _skillId = skillId;
        _number = number;
        _comparison = comparison;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        // Not supported atm.
    }

    protected override bool CheckCondition()
    {
        CharacterEntity character = GetCharacter(_charId);
        if (character == null || character._IsDead)
        {
            return false;
        }

        float skillValue = character.GetSkillModifiedValue(_skillId, false, true);
        if (skillValue == -1f)  // It happens to be the return value for a failure, not something supposed to ride.
        {
            return false;
        }
        return TPHelpers.GenericComparison(skillValue, _number, _comparison);
    }

    protected override string GetConditionText()
    {
        return string.Format("{0}:{1} {2} {3}", _charId, _skillId, TPHelpers.ToText(_comparison), _number);
    }

    protected string _charId;
    protected string _skillId;
    protected float _number;
    protected TPHelpers.E_GenericComparison _comparison;
}

/// <summary>
/// Reads the first character's opinion of the character named by _otherId. Only _charId goes
/// through GetCharacter, so CurrentActor is resolved only for the first ID.
/// </summary>
public class DataCond_CharOpinionOnOther : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return false; }
    }

    public DataCond_CharOpinionOnOther(string charId, string otherId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _charId = charId;
        _otherId = otherId;
        _number = number;
        _comparison = comparison;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        // Not supported atm.
    }

    protected override bool CheckCondition()
    {
        CharacterEntity character = GetCharacter(_charId);
        if (character == null || character._IsDead)
        {
            return false;
        }

        float opinionValue = character.GetOpinionValue(_otherId);
        if (opinionValue == -101f)  // It happens to be the return value for a failure, not something supposed to ride.
        {
            return false;
        }
        return TPHelpers.GenericComparison(opinionValue, _number, _comparison);
    }

    protected override string GetConditionText()
    {
        return string.Format("{0} opinion of {1} {2} {3}", _charId, _otherId, TPHelpers.ToText(_comparison), _number);
    }

    protected string _charId;
    protected string _otherId;
    protected float _number;
    protected TPHelpers.E_GenericComparison _comparison;
}

/// <summary>
/// Both IDs go through GetCharacter, so either may be CurrentActor, and both characters must exist
/// and be alive.
/// </summary>
public class DataCond_CharsRelationship : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return false; }
    }

    public DataCond_CharsRelationship(string charId, string otherId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _charId = charId;
        _otherId = otherId;
        _number = number;
        _comparison = comparison;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        // Not supported atm.
    }

    protected override bool CheckCondition()
    {
        CharacterEntity character = GetCharacter(_charId);
        CharacterEntity other = GetCharacter(_otherId);
        if (character == null || character._IsDead || other == null || other._IsDead)
        {
            return false;
        }

        float relationshipValue;

        // GetTotalRelationshipScore takes a list, so the pair is packed into a two-element list.
        List<CharacterEntity> characterList = new List<CharacterEntity>();
        characterList.Add(character);
        characterList.Add(other);
        relationshipValue = CharacterEntity.GetTotalRelationshipScore(characterList);

        if (relationshipValue == -101f)  // It happens to be the return value for a failure, not something supposed to ride.
        {
            return false;
        }
        return TPHelpers.GenericComparison(relationshipValue, _number, _comparison);
    }

    protected override string GetConditionText()
    {
        return string.Format("{0} and {1} relationship {2} {3}", _charId, _otherId, TPHelpers.ToText(_comparison), _number);
    }

    protected string _charId;
    protected string _otherId;
    protected float _number;
    protected TPHelpers.E_GenericComparison _comparison;
}

/// <summary>
/// True when the character's trait manager holds a trait with this ID.
/// </summary>
public class DataCond_HasTrait : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return false; }
    }

    public DataCond_HasTrait(string charId, string traitID, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _charId = charId;
        _traitID = traitID;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        // Not supported atm.
    }

    protected override bool CheckCondition()
    {
        CharacterEntity character = GetCharacter(_charId);
        if (character == null || character._IsDead)
        {
            return false;
        }

        return character._TraitsManager.GetTrait(_traitID) != null;
    }

    protected override string GetConditionText()
    {
        return string.Format("{0} has trait \"{1}\"", _charId, _traitID);
    }

    protected string _charId;
    protected string _traitID;
}

/// <summary>
/// Supports Dynamic mode through the inventory's change event. Every inventory change triggers
/// Refresh, whichever item changed, but Changed is raised only if the comparison result flips.
/// </summary>
public class DataCond_InventoryEntry : DataCondition
{
    public override bool _CanHaveDynamicEvents
    {
        get { return true; }
    }

    public DataCond_InventoryEntry(string itemId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
        : base(needsToBeTrue)
    {
        _itemId = itemId;
        _number = number;
        _comparison = comparison;
    }

    protected override void SetupEventsType(bool dynamic)
    {
        if (dynamic)
        {
            Inventory.Get()._OnInventoryChanged.AddListener(OnInventoryChanged);
        }
        else
        {
            Inventory.Get()._OnInventoryChanged.RemoveListener(OnInventoryChanged);
        }
    }

    /// <summary>
    /// Only MoreEqual gets the resource line with the required quantity and the item's name; any
    /// other comparison falls back to the base met or not-met text.
    /// </summary>
    public override string GetTooltipText()
    {
        if (_comparison == TPHelpers.E_GenericComparison.MoreEqual)
        {
            return TPHelpers.NguiFormattedColoredStringDisplay(
                Localization.Format("TOOLTIP_DataCondition_Resources", _number, DataLookup.GetItem(_itemId)._Name),
                IsConditionMet() ? Color.green : Color.red);
        }
        else
        {
            return base.GetTooltipText();
        }
    }

    protected override bool CheckCondition()
    {
        // The current quantity of _itemId is the left operand and _number the right.
        return TPHelpers.GenericComparison(Inventory.Get().GetItemQuantity(_itemId), _number, _comparison);
    }

    protected override string GetConditionText()
    {
        return string.Format("{0} quantity {1} {2}", _itemId, TPHelpers.ToText(_comparison), _number);
    }

    /// <summary>
    /// The entry and offset are ignored; the condition re-reads the quantity.
    /// </summary>
    protected void OnInventoryChanged(DataInventoryEntry entry, int offset)
    {
        Refresh();
    }

    protected string _itemId;
    protected int _number;
    protected TPHelpers.E_GenericComparison _comparison;
}
