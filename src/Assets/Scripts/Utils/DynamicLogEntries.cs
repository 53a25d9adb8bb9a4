/*
 * Shows animated entries in a dynamic effects log for game events such as character state changes,
 * items given, exploration progress, skills, levels, water, fire, contamination, camp condition,
 * opinions, traits, plowing and sheep health. Each constructor records the values to show, usually
 * an old and a new value. Each Display coroutine first checks _WillDisplay, then creates a prefab
 * with InstantiateDL and positions it with InitDisplayElement. It stores the display in the base
 * field _currentTweener and runs the display's TweenTo on the EffectsLog singleton, mostly with
 * its shared _DLE_Duration and _DLE_WaitDuration. When EffectsLog._DynamicLogInPopupContainer is
 * non-null, most entries switch to a "Big" prefab. Some entries also unlock Steam achievements or
 * update exploration state and the map button notification.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/////// State change
public class DLE_StateChange : DynamicLogEntry
{
    protected CharacterEntity _character;
    protected string _stateId;
    protected float _oldVal;
    /// <summary>
    /// A value of -1 means no override, so the new value is read from the character when the entry
    /// is checked or shown.
    /// </summary>
    protected float _newValOverride;

    /// <summary>
    /// The default of -1 acts as a sentinel, so an explicit new value of exactly -1 is treated as
    /// no override and the live state value is used instead.
    /// </summary>
    public DLE_StateChange(CharacterEntity character, string stateId, float oldVal, float newValOverride = -1)
            : base(character)
    {
        _character = character;
        _stateId = stateId;
        _oldVal = oldVal;
        _newValOverride = newValOverride;
    }

    public override bool _WillDisplay
    {
        get
        {
            // The new value is read when the entry is evaluated, not when it is built, so a later
            // change to the same state is already included. The entry is hidden if the value ends
            // up equal to the old one or the character's death is finalized.
            float newVal = _newValOverride == -1 ? _character.GetStateValueFromId(_stateId) : _newValOverride;
            return (_oldVal != newVal) && !_character._IsDeathFinalized;
        }
    }

    public override IEnumerator Display(int offset)
    {

        // This is computed before the _WillDisplay check, which repeats the same lookup. Both read
        // the same current value unless the state changes between them.
        float _newVal = _newValOverride == -1 ? _character.GetStateValueFromId(_stateId) : _newValOverride;
        if (!_WillDisplay)
            yield break;

        string gaugePrefab;
        // The Shelter test comes first, so while the Shelter is the acting camp entity the mini
        // Shelter gauge is used even if a popup container is present.
        if (TPSingleton<DayManager>.Get()._CurrentlyActingCampEntity == TPSingleton<Logic>.Get().GetCampEntity("Shelter"))
            gaugePrefab = "DLE_CharStateMiniGauge_Shelter";
        else
            if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            gaugePrefab = "DLE_BigCharStateGauge";
        else
            gaugePrefab = "DLE_CharStateMiniGauge";

        CharacterStateGauge gauge = InstantiateDL<CharacterStateGauge>(gaugePrefab);
        _currentTweener = gauge;
        // The gauge's value-changed hook is kept in the base field together with the tweener.
        _tweenedValueChanged = gauge._OnValueChanged;
        InitDisplayElement(gauge.transform, offset);
        gauge.TargetCharacter = _character;
        // The gauge starts at the recorded old value and is drawn inverted.
        gauge.Init(_oldVal, _stateId);
        gauge.InvertValue = true;
        // The target is floored to an int, for example 42.7 tweens to 42, while the start value
        // keeps its fraction.
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(gauge.TweenTo(Mathf.FloorToInt(_newVal), TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}

///// give item
public class DLE_GiveItem : DynamicLogEntry
{
    /// <summary>
    /// This is the change in quantity, which may be negative. TweenTo receives it rather than the
    /// resulting total.
    /// </summary>
    protected int _nbItemAdded;
    protected int _oldQuantity;
    protected string _itemName;

    public DLE_GiveItem(Entity targetEntity, string itemName, int nbItemAdded, int oldQuantity)
            : base(targetEntity)
    {
        _itemName = itemName;
        _nbItemAdded = nbItemAdded;
        _oldQuantity = oldQuantity;
    }

    public override bool _WillDisplay
    {
        get
        {
            // The entry shows for any nonzero change, except a removal from a stock that was
            // already at zero or below. For example, old 0 and -2 is hidden, old 3 and -2 is
            // shown, and old 0 and +5 is shown.
            return _nbItemAdded != 0 && !(_oldQuantity <= 0 && !(_nbItemAdded > 0));
        }
    }

    public override IEnumerator Display(int offset)
    {
        if (!_WillDisplay)
            yield break;
        DataItem item = DataLookup.GetItem(_itemName);
        // An item name unknown to DataLookup ends the coroutine without creating any display.
        if (item == null)
            yield break;
        ItemStock display;
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            display = InstantiateDL<ItemStock>("DLE_BigGiveItem");
        else
            display = InstantiateDL<ItemStock>("DLE_GiveItem");

        _currentTweener = display;
        InitDisplayElement(display.transform, offset);
        // The stock display starts at the old quantity. The tween then applies _nbItemAdded to it.
        display.Init(_itemName, _oldQuantity);
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_nbItemAdded, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}

///// exploration
public class DLE_Exploration : DynamicLogEntry
{
    protected float _oldVal;
    protected float _newVal;
    /// <summary>
    /// The maximum exploration value also acts as the completion mark: reaching it exactly counts
    /// as discovering the room.
    /// </summary>
    protected float _valMax;
    protected Room _targetRoom;

    public DLE_Exploration(Room targetRoom, float oldVal, float newVal, float valMax, Entity targetEntity)
            : base(targetEntity)
    {
        _oldVal = oldVal;
        _newVal = newVal;
        _valMax = valMax;
        _targetRoom = targetRoom;
    }

    public override bool _WillDisplay
    {
        get
        {
            // A null room is never shown, because the gauge label reads the room's type and map
            // position.
            return _targetRoom != null && !(_oldVal == _newVal);
        }
    }

    public override IEnumerator Display(int offset)
    {
        if (!_WillDisplay)
            yield break;
        GenericTweeningGauge gauge = InstantiateDL<GenericTweeningGauge>("ExplorationGauge");
        _currentTweener = gauge;
        _tweenedValueChanged = gauge._OnValueChanged;
        InitDisplayElement(gauge.transform, offset);
        // The label is the localized room type followed by its map coordinates, for example
        // "<type> [3,5]" for position (3,5). The gauge starts at _oldVal out of _valMax.
        gauge.Init(string.Format("{0} [{1},{2}]", Localization.Get(_targetRoom.RoomType.ToString()), _targetRoom.MapPosition.x, _targetRoom.MapPosition.y), _oldVal, _valMax);
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(gauge.TweenTo(_newVal, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        // Discovery is detected by exact float equality, so a new value above or just short of the
        // maximum shows no discovery banner.
        if (_newVal == _valMax)
        {
            // room discoverd!
            if (_targetRoom == TPSingleton<Logic>.Get().CurrentlyExploredRoom)
                TPSingleton<Logic>.Get().CurrentlyExploredRoom = null;

            // The discovery banner uses the same offset slot as the gauge it follows and becomes
            // the current tweener after Init.
            AreaDiscoverDisplay display = InstantiateDL<AreaDiscoverDisplay>("DLE_AreaDiscovered");
            InitDisplayElement(display.transform, offset);
            display.Init(Localization.Get("NewAreaDiscovered"), "UI_MenuButtons_Map");
            _currentTweener = display;
            yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(Vector2.zero, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
            // The map button notification count goes up by one only after the banner tween has
            // finished.
            TPSingleton<Logic>.Get().MapButtonNotif.Setup(TPSingleton<Logic>.Get().MapButtonNotif._Value + 1, true);
        }
        yield break;
    }
}
/// <summary>
/// This entry does not override _WillDisplay, so the base class decides whether it shows. It
/// carries no values, only a localized battle banner.
/// </summary>
public class DLE_FightAfterExploration : DynamicLogEntry
{
    public DLE_FightAfterExploration(Entity targetEntity) : base(targetEntity) { }

    public override IEnumerator Display(int offset = 0)
    {
        if (!_WillDisplay)
            yield break;
        GenericTweeningInfo display = InstantiateDL<GenericTweeningInfo>("DLE_Battle");
        _currentTweener = display;
        InitDisplayElement(display.transform, offset);
        display.Init(Localization.Get("New_Fight"), "UI_Combat_Popup_NewEncounter");
        // The banner tweens to the zero vector with the shared log timings.
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(new Vector2(0, 0), TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}

//// skill change
public class DLE_SkillOffset : DynamicLogEntry
{

    protected float _oldVal;
    protected float _newVal;
    protected string _skillId;
    protected CharacterEntity _character;

    /// <summary>
    /// The character is stored both in the base and in _character, which the death check and the
    /// skill lookups use.
    /// </summary>
    public DLE_SkillOffset(CharacterEntity targetEntity, string skillId, float oldVal, float newVal) :
            base(targetEntity)
    {
        _skillId = skillId;
        _oldVal = oldVal;
        _newVal = newVal;
        _character = targetEntity;
    }

    public override bool _WillDisplay
    {
        get
        {
            return _oldVal != _newVal && !_character._IsDeathFinalized;
        }
    }

    public override IEnumerator Display(int offset)
    {
        if (!_WillDisplay)
            yield break;
        // The slot is moved up one before positioning, so a skill gauge sits one offset step
        // before the index it was given.
        offset--;


        CharacterSkillDisplay display;
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            display = InstantiateDL<CharacterSkillDisplay>("DLE_BigCharSkillGauge");
        else
            display = InstantiateDL<CharacterSkillDisplay>("DLE_CharSkillGauge");

        // The gauge shows a 0 to 100 range starting at the old value. The skill data and owner are
        // assigned after Init.
        display.Init(_oldVal, 0, 100);
        _currentTweener = display;
        InitDisplayElement(display.transform, offset);
        display.TargetCharacter = _character;
        display.AssociatedSkill = _character.GetDataSkill(_skillId);
        // The achievement check uses the skill's current base value at display time, and fires
        // only when it is exactly 100 and the Get(true) check on the stats singleton passes. It
        // runs before the tween starts.
        if (_character.GetSkillBaseValue(_skillId) == 100 && TPSingleton<SteamStatsAndAchievements>.Get(true))
            TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement("Levels_01");
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_newVal, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}

////// level change
public class DLE_CharacterLevelOffset : DynamicLogEntry
{
    protected int _levelOffset;
    protected CharacterEntity _character;

    public DLE_CharacterLevelOffset(CharacterEntity targetEntity, int offset) :
            base(targetEntity)
    {
        _levelOffset = offset;
        _character = targetEntity;
    }

    public override bool _WillDisplay
    {
        get
        {
            // A zero level change or a finalized death hides the entry, which also skips the
            // achievement checks below.
            return _levelOffset != 0 && !_character._IsDeathFinalized;
        }
    }

    public override IEnumerator Display(int offset)
    {
        if (!_WillDisplay)
            yield break;
        if (TPSingleton<SteamStatsAndAchievements>.Get(true))
        {
            // The thresholds are cumulative and use the current level, for example level 12
            // unlocks both Levels_02 and Levels_03.
            if (_character._Level >= 5)
                TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement("Levels_02");
            if (_character._Level >= 10)
                TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement("Levels_03");
            if (_character._Level >= 15)
                TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement("Levels_04");
        }
        // As with skill gauges, the level display is placed one offset step earlier than the given
        // index.
        offset--;
        CharacterLevelUpDisplay display;
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            display = InstantiateDL<CharacterLevelUpDisplay>("DLE_BigCharacterLvlUp");
        else
            display = InstantiateDL<CharacterLevelUpDisplay>("DLE_CharacterLvlUp");

        _currentTweener = display;
        InitDisplayElement(display.transform, offset);
        // The starting level is rebuilt from the current level minus the recorded change, for
        // example level 7 with an offset of 2 tweens from 5 to 7.
        display.Init(_character._Level - _levelOffset, _character);
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_character._Level, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}


/// water supply 
public class DLE_WaterSuppliesOffset : DynamicLogEntry
{
    protected float _oldVal;
    protected float _newVal;
    protected E_WaterType _waterType;

    public DLE_WaterSuppliesOffset(Entity targetEntity, E_WaterType waterType, float oldVal, float newVal)
            : base(targetEntity)
    {
        _oldVal = oldVal;
        _newVal = newVal;
        _waterType = waterType;
    }

    public override bool _WillDisplay
    {
        get
        {
            return _newVal != _oldVal;
        }
    }

    public override IEnumerator Display(int offset)
    {
        if (!_WillDisplay)
            yield break;
        WaterStock gauge;
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            gauge = InstantiateDL<WaterStock>("DLE_BigGiveWater");
        else
            gauge = InstantiateDL<WaterStock>("DLE_GiveWater");

        _currentTweener = gauge;
        _tweenedValueChanged = gauge._OnValueChanged;
        InitDisplayElement(gauge.transform, offset);
        // The water type is set on the stock before its value is set to the old amount. The gauge
        // then tweens to the new amount.
        gauge.WaterType = _waterType;
        gauge.Value = _oldVal;
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(gauge.TweenTo(_newVal, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}

/// fire intensity
public class DLE_FireIntensityOffset : DynamicLogEntry
{
    protected float _oldVal;
    protected float _newVal;

    public DLE_FireIntensityOffset(Entity targetEntity, float oldVal, float newVal)
            : base(targetEntity)
    {
        _oldVal = oldVal;
        _newVal = newVal;
    }

    public override bool _WillDisplay
    {
        get
        {
            return _newVal != _oldVal;
        }
    }

    public override IEnumerator Display(int offset)
    {
        if (!_WillDisplay)
            yield break;
        string gaugePrefab;
        // At night the big fire prefab is used even without a popup container.
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null || TPSingleton<DayManager>.Get()._IsNight)
            gaugePrefab = "DLE_BigGiveFire";
        else
            gaugePrefab = "DLE_GiveFire";
        FireIntensityDisplay gauge = InstantiateDL<FireIntensityDisplay>(gaugePrefab);
        _currentTweener = gauge;
        _tweenedValueChanged = gauge._OnValueChanged;
        InitDisplayElement(gauge.transform, offset);
        // The fire display starts at the old intensity and tweens to the new one with the shared
        // timings.
        gauge.Init(_oldVal);
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(gauge.TweenTo(_newVal, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
    }
}


//// contamination
public class DLE_CharacterContamination : DynamicLogEntry
{

    protected CharacterEntity _character;
    protected CharacterEntity _targetCharacter;

    /// <summary>
    /// The base entity is the contaminator. The target character is only used as the tween's
    /// destination.
    /// </summary>
    public DLE_CharacterContamination(CharacterEntity contaminator, CharacterEntity targetEntity) :
            base(contaminator)
    {
        _character = contaminator;
        _targetCharacter = targetEntity;
    }

    public override bool _WillDisplay
    {
        get
        {
            // Contamination entries always display, so the guard in Display never exits early.
            return true;
        }
    }

    public override IEnumerator Display(int offset)
    {
        if (!_WillDisplay)
            yield break;
        // The slot is moved back by five before it is used for both placement and the target
        // height. For example, offset 2 becomes -3, so the target is the character's top plus -3
        // times _verticalOffset.
        offset -= 5;
        ContaminationDisplay display = InstantiateDL<ContaminationDisplay>("ContaminationDisplay");
        _currentTweener = display;
        InitDisplayElement(display.transform, offset);
        display.Init(_character);
        // This tween moves the display to a screen point and uses a fixed duration of 2 instead of
        // _DLE_Duration.
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_targetCharacter.GetTop() + new Vector2(0, _verticalOffset * offset), 2, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}


/// CampEntity condition change
public class DLE_CampEntityConditionChange : DynamicLogEntry
{
    protected CampEntity _targetCampEntity;
    protected float _newCondition;
    protected float _oldCondition;

    public DLE_CampEntityConditionChange(Entity targetEntity, float oldval, float newval) : base(targetEntity)
    {
        // The `as` cast yields null when the entity is not a CampEntity, and that null is then
        // passed to the display's Init.
        _targetCampEntity = targetEntity as CampEntity;
        _newCondition = newval;
        _oldCondition = oldval;
    }

    public override bool _WillDisplay
    {
        get
        {
            // The entry is hidden when nothing changed or when both values are clamped on the same
            // side. For example, 120 to 100 and -5 to 0 are hidden, while 90 to 100 is shown.
            return _oldCondition != _newCondition
                && !(_newCondition >= 100 && _oldCondition >= 100)
                && !(_newCondition <= 0 && _oldCondition <= 0);
        }
    }

    public override IEnumerator Display(int offset = 0)
    {
        if (!_WillDisplay)
            yield break;
        CampEntityConditionDisplay display;
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            display = InstantiateDL<CampEntityConditionDisplay>("DLE_BigCampEntityCondition");
        else
            display = InstantiateDL<CampEntityConditionDisplay>("DLE_CampEntityCondition");
        _currentTweener = display;
        InitDisplayElement(display.transform, offset);
        display.Init(_targetCampEntity, _oldCondition);
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_newCondition, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}


/// Opinion change
public class DLE_OpinionChange : DynamicLogEntry
{
    protected float _value;
    protected CharacterEntity _targetChar;
    protected CharacterEntity _otherChar;


    public DLE_OpinionChange(CharacterEntity targetEntity, CharacterEntity otherEntity, float value) : base(targetEntity)
    {
        _value = value;
        _targetChar = targetEntity;
        _otherChar = otherEntity;
    }

    /// <summary>
    /// The value is floored before the zero test, so 0.6 is hidden while -0.4 floors to -1 and is
    /// shown.
    /// </summary>
    public override bool _WillDisplay => Mathf.FloorToInt(_value) != 0;

    public override IEnumerator Display(int offset = 0)
    {
        if (!_WillDisplay)
            yield break;
        // Opinion entries always use the big prefab, whether or not a popup container is open.
        OpinionDisplay display = InstantiateDL<OpinionDisplay>("DLE_BigOpinion");
        InitDisplayElement(display.transform, offset);
        // The display is set up with the change value on a 0 to 100 scale, then tweened to that
        // same value.
        display.Init(_value, _targetChar, _otherChar, 0, 100);
        _currentTweener = display;
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_value, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}


/// DLE Trait add
public class DLE_AddTrait : DynamicLogEntry
{
    protected CharacterTrait _trait;
    protected bool _isTraitAdded;
    public DLE_AddTrait(CharacterTrait trait, bool toAdd = true) : base(trait._Character)
    {
        _trait = trait;
        _isTraitAdded = toAdd;
    }

    /// <summary>
    /// Any non-null trait is shown, whether it was added or removed.
    /// </summary>
    public override bool _WillDisplay => _trait != null;

    public override IEnumerator Display(int offset = 0)
    {
        if (!_WillDisplay)
            yield break;
        TraitDisplay display;
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            display = InstantiateDL<TraitDisplay>("DLE_BigGiveTrait");
        else
            display = InstantiateDL<TraitDisplay>("DLE_GiveTrait");

        _currentTweener = display;
        InitDisplayElement(display.transform, offset);
        display.Trait = _trait;
        // The add-or-remove flag is passed to the trait display's TweenTo along with the shared
        // timings. This overload takes no target value.
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration, _isTraitAdded));
        yield break;
    }
}


/// DLE Heal trait
public class DLE_HealTrait : DynamicLogEntry
{
    protected CharacterTrait _trait;
    protected bool _succeedToHeal;

    public DLE_HealTrait(CharacterEntity charac, bool succeedToHeal, CharacterTrait trait) : base(charac)
    {
        _succeedToHeal = succeedToHeal;
        _trait = trait;
    }

    /// <summary>
    /// Heal attempts are always shown, whether they succeed or fail.
    /// </summary>
    public override bool _WillDisplay => true;

    public override IEnumerator Display(int offset = 0)
    {
        if (!_WillDisplay)
            yield break;
        HealTraitDisplay display;
        if (TPSingleton<EffectsLog>.Get()._DynamicLogInPopupContainer != null)
            display = InstantiateDL<HealTraitDisplay>("DLE_BigHealTrait");
        else
            display = InstantiateDL<HealTraitDisplay>("DLE_HealTrait");
        _currentTweener = display;
        // The display is set up with the trait before it is positioned.
        display.Init(_trait);
        InitDisplayElement(display.transform, offset);
        // The success flag, not a number, is what the heal display tweens to.
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_succeedToHeal, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}


//// DLE PLOW
public class DLE_Plowing : DynamicLogEntry
{
    protected float _oldVal;
    protected float _newVal;

    public DLE_Plowing(Entity targetEntity, float oldVal, float newVal) : base(targetEntity)
    {
        _oldVal = oldVal;
        _newVal = newVal;
    }

    public override bool _WillDisplay => _oldVal != _newVal;

    public override IEnumerator Display(int offset = 0)
    {
        if (!_WillDisplay)
            yield break;
        GenericTweeningGauge display = InstantiateDL<GenericTweeningGauge>("DLE_Plowing");
        _currentTweener = display;
        _tweenedValueChanged = display._OnValueChanged;
        // The plowing gauge uses a localized label and a fixed 0 to 100 range, starting at the old
        // value.
        display.Init(Localization.Get("GardenPopup_Parcel_Plowing"), _oldVal, 100);
        InitDisplayElement(display.transform, offset);
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_newVal, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}


//// DLE sheep heal
public class DLE_HealSheep : DynamicLogEntry
{
    protected float _oldVal;
    protected float _newVal;
    public DLE_HealSheep(Entity targetEntity, float oldVal, float newVal) : base(targetEntity)
    {
        _oldVal = oldVal;
        _newVal = newVal;
    }

    public override bool _WillDisplay => _oldVal != _newVal;

    public override IEnumerator Display(int offset = 0)
    {
        if (!_WillDisplay)
            yield break;
        GenericTweeningGauge display = InstantiateDL<GenericTweeningGauge>("DLE_HealSheep");
        _currentTweener = display;
        _tweenedValueChanged = display._OnValueChanged;
        // Sheep health uses the same generic gauge as plowing, with a localized pen health label
        // on a 0 to 100 scale.
        display.Init(Localization.Get("PensPopup_Pen_Health"), _oldVal, 100);
        InitDisplayElement(display.transform, offset);
        yield return TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(_newVal, TPSingleton<EffectsLog>.Get()._DLE_Duration, TPSingleton<EffectsLog>.Get()._DLE_WaitDuration));
        yield break;
    }
}
