/*
 * Holds the definition of a trait: its ID, type, quality, duration range and healing chance. It
 * also holds the modifiers the trait applies to skills, states, XP, opinions, battles and flags,
 * plus the traits it may chain into. Values are set through fluent setters that each return this,
 * so a definition is built as one chained expression after the constructor. Modifier dictionaries
 * are created on first add, so their properties return null for a trait that never set them and
 * readers must check for null. GetDescription turns the same fields into a tooltip string, adding
 * a section only when the related data is present or differs from its default.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ObdeVo.Battle;

/// <summary>
/// Data for a Trait.
/// </summary>
public class DataTrait
{
    // ================================================================================
    // constant fields
    // ================================================================================
    public const string __ALL = "All";

    // ================================================================================
    // mutable fields
    // ================================================================================
    protected string _id;
    /// <summary>
    /// Compared in GetDescription to add the dehydration or heal-probability lines.
    /// </summary>
    protected E_TraitType _type;
    /// <summary>
    /// A negative quality marks the trait as bad through _Bad; zero and positive values are not
    /// bad.
    /// </summary>
    protected int _quality = 1;
    /// <summary>
    /// Stays (-1, -1) until SetDuration is called; x is the minimum and y the maximum.
    /// </summary>
    protected Vector2 _duration = -1f * Vector2.one;
    /// <summary>
    /// Kept within 0..1 by SetHealProbability, and shown as a percentage for diseases and wounds.
    /// </summary>
    protected float _healProbability = 1f;
    protected bool _stackable;

    // state modifiers
    protected Dictionary<string, int> _skillModifiers;
    /// <summary>
    /// A multiplier of 1 means no change; the adders clamp negative values to 0.
    /// </summary>
    protected Dictionary<string, float> _stateGainMultipliers;
    protected Dictionary<string, float> _stateLossMultipliers;
    /// <summary>
    /// For each state, a Vector2 whose x and y are both shown in the tooltip as signed values.
    /// </summary>
    protected Dictionary<string, Vector2> _stateNightOffsets;

    // xp modifiers
    protected float _globalXPGainMultiplier = 1f;
    /// <summary>
    /// Per-skill XP multipliers, separate from the global one; the tooltip lists each as a
    /// percentage offset from 1.
    /// </summary>
    protected Dictionary<string, float> _xpGainMultipliers;
    protected Dictionary<string, float> _skillCategoryXPGainMultipliers;

    // opinion modifiers
    protected Dictionary<string, int> _opinionModifiers;
    /// <summary>
    /// 1 means neutral; the opinion section appears only when either multiplier differs from 1.
    /// </summary>
    protected float _opinionGainMultiplier = 1f;
    protected float _opinionLossMultiplier = 1f;

    // battle modifiers
    protected DataBattleBuff _battleBuff;
    /// <summary>
    /// The buff and debuff are held separately; SetBattleBuff chooses the slot from the buff's
    /// _IsDebuff.
    /// </summary>
    protected DataBattleBuff _battleDebuff;

    // miscs
    protected Dictionary<string, bool> _flags;

    // chained traits
    protected Dictionary<string, float>[] _chainedTraits = new Dictionary<string, float>[TPHelpers.HighestValueInEnumAsIndex<E_TraitEvent>() + 1];

    // ================================== CONSTRUCTOR/SETTERS ==================================//

    public DataTrait(string id, E_TraitType type = E_TraitType.None, int quality = 1)
    {
        _id = id;
        _type = type;
        _quality = quality;
    }

    /// <summary>
    /// Sets the duration of the trait.
    /// If min and max are the same, it'll be a constant duration.
    /// </summary>
    /// <param name="durationMin"></param>
    /// <param name="durationMax"></param>
    /// <returns></returns>
    public DataTrait SetDuration(int durationMin, int durationMax = -1)
    {
        // A max that is not above the min, including the default -1, gives a fixed duration.
        // SetDuration(3) stores (3, 3), SetDuration(2, 5) stores (2, 5), and SetDuration(5, 2)
        // stores (5, 5).
        if (durationMax <= durationMin)
        {
            _duration = (float)durationMin * Vector2.one;
        }
        else
        {
            _duration = new Vector2((float)durationMin, (float)durationMax);
        }
        return this;
    }

    public DataTrait SetHealProbability(float healProbability)
    {
        // Values outside 0..1 are clamped, so 1.5 becomes 1 and -0.2 becomes 0.
        _healProbability = Mathf.Clamp01(healProbability);
        return this;
    }


    public DataTrait SetStackable(bool stackable)
    {
        _stackable = stackable;
        return this;
    }

    public DataTrait AddSkillModifier(string skillID, int modifier)
    {
        if (_skillModifiers == null)
        {
            _skillModifiers = new Dictionary<string, int>();
        }
        // Uses indexer assignment, so a repeated skill ID overwrites the earlier modifier instead
        // of throwing or adding to it.
        _skillModifiers[skillID] = modifier;
        return this;
    }

    public DataTrait AddStateGainMultiplier(string stateID, float multiplier)
    {
        if (_stateGainMultipliers == null)
        {
            _stateGainMultipliers = new Dictionary<string, float>();
        }
        // Negative multipliers are clamped to 0; a repeated state ID overwrites the earlier value.
        _stateGainMultipliers[stateID] = Mathf.Max(multiplier, 0f);
        return this;
    }

    public DataTrait AddStateLossMultiplier(string stateID, float multiplier)
    {
        if (_stateLossMultipliers == null)
        {
            _stateLossMultipliers = new Dictionary<string, float>();
        }
        _stateLossMultipliers[stateID] = Mathf.Max(multiplier, 0f);
        return this;
    }

    public DataTrait AddXPGainMultiplier(float multiplier)
    {
        // Replaces the global multiplier rather than combining with it, so only the last call
        // counts.
        _globalXPGainMultiplier = Mathf.Max(multiplier, 0f);
        return this;
    }

    public DataTrait AddSkillXPGainMultiplier(string skillID, float multiplier)
    {
        if (_xpGainMultipliers == null)
        {
            _xpGainMultipliers = new Dictionary<string, float>();
        }
        _xpGainMultipliers[skillID] = Mathf.Max(multiplier, 0f);
        return this;
    }

    public DataTrait AddSkillCategoryXPGainMultiplier(string skillCategoryID, float multiplier)
    {
        if (_skillCategoryXPGainMultipliers == null)
        {
            _skillCategoryXPGainMultipliers = new Dictionary<string, float>();
        }
        _skillCategoryXPGainMultipliers[skillCategoryID] = Mathf.Max(multiplier, 0f);
        return this;
    }

    /// <summary>
    /// Overwrites any earlier offset for the same state; the offset is stored without clamping.
    /// </summary>
    public DataTrait AddNightStateChangeOffset(string stateID, Vector2 offset)
    {
        if (_stateNightOffsets == null)
        {
            _stateNightOffsets = new Dictionary<string, Vector2>();
        }
        _stateNightOffsets[stateID] = offset;
        return this;
    }

    public DataTrait AddFlag(string flagID, bool value)
    {
        if (_flags == null)
        {
            _flags = new Dictionary<string, bool>();
        }
        _flags[flagID] = value;
        return this;
    }

    /// <summary>
    /// The event's slot is created on first use. The probability is stored as given, without
    /// clamping, and a repeated trait ID overwrites the earlier probability.
    /// </summary>
    public DataTrait AddChainedTrait(E_TraitEvent eventId, string traitID, float probability)
    {
        if (_chainedTraits[(int)eventId] == null)
        {
            _chainedTraits[(int)eventId] = new Dictionary<string, float>();
        }
        _chainedTraits[(int)eventId][traitID] = probability;
        return this;
    }

    public DataTrait SetOpinionGainMultiplier(float multiplier)
    {
        _opinionGainMultiplier = Mathf.Max(multiplier, 0f);
        return this;
    }

    public DataTrait SetOpinionLossMultiplier(float multiplier)
    {
        _opinionLossMultiplier = Mathf.Max(multiplier, 0f);
        return this;
    }

    /// <summary>
    /// Null is ignored, and a second buff of the same kind replaces the first, so a trait holds at
    /// most one buff and one debuff.
    /// </summary>
    public DataTrait SetBattleBuff(DataBattleBuff battleBuff)
    {
        if (battleBuff != null)
        {
            if (battleBuff._IsDebuff)
            {
                _battleDebuff = battleBuff;
            }
            else
            {
                _battleBuff = battleBuff;
            }
        }
        return this;
    }

    public DataTrait SetBattleBuff(string buffID)
    {
        // If the lookup gives null, the trait is left unchanged, because the other overload
        // ignores null.
        DataBattleBuff battleBuff = DataBattleBuffs.GetBuff(buffID);
        return SetBattleBuff(battleBuff);
    }

    // ================================== GENERAL FUNCTIONS ==================================//

    public static string GetName(string traitID)
    {
        // Falls back to the raw ID when no Trait_Name_ localization key exists.
        return Localization.Exists("Trait_Name_" + traitID) ? Localization.Get("Trait_Name_" + traitID) : traitID;
    }

    // ================================== PUBLIC PROPERTIES ==================================//

    public string _ID
    {
        get { return _id; }
    }

    public string _Name
    {
        get { return GetName(_id); }
    }

    public E_TraitType _Type
    {
        get { return _type; }
    }

    public int _Quality
    {
        get { return _quality; }
    }

    public bool _Bad
    {
        get { return _quality < 0; }
    }

    public Vector2 _Duration
    {
        get { return _duration; }
    }

    public float _HealProbability
    {
        get { return _healProbability; }
    }

    public bool _Stackable
    {
        get { return _stackable; }
    }

    /// <summary>
    /// Returns the stored dictionary itself, or null if no skill modifier was ever added.
    /// </summary>
    public Dictionary<string, int> _SkillModifiers
    {
        get { return _skillModifiers; }
    }
    public float _GlobalXPGainMultiplier
    {
        get { return _globalXPGainMultiplier; }
    }
    public Dictionary<string, float> _XPGainMultipliers
    {
        get { return _xpGainMultipliers; }
    }
    public Dictionary<string, float> _SkillCategoryXPGainMultipliers
    {
        get { return _skillCategoryXPGainMultipliers; }
    }
    public Dictionary<string, float> _StateGainMultipliers
    {
        get { return _stateGainMultipliers; }
    }
    public Dictionary<string, float> _StateLossMultipliers
    {
        get { return _stateLossMultipliers; }
    }
    public Dictionary<string, Vector2> _NightStateChangeOffsets
    {
        get { return _stateNightOffsets; }
    }
    public Dictionary<string, int> _OpinionModifiers
    {
        get { return _opinionModifiers; }
    }
    public float _OpinionGainMultiplier
    {
        get { return _opinionGainMultiplier; }
    }
    public float _OpinionLossMultiplier
    {
        get { return _opinionLossMultiplier; }
    }
    public DataBattleBuff _BattleBuff
    {
        get { return _battleBuff; }
    }
    public DataBattleBuff _BattleDebuff
    {
        get { return _battleDebuff; }
    }

    public DataBattleBuff GetTotalBattleBuff()
    {
        // Builds a new buff named after the trait on each call and adds whichever of the buff and
        // debuff are set.
        DataBattleBuff buff = new DataBattleBuff(_id);

        if (_battleBuff != null)
        {
            buff.Add(_battleBuff);
        }
        if (_battleDebuff != null)
        {
            buff.Add(_battleDebuff);
        }

        return buff;
    }

    public Dictionary<string, bool> _Flags
    {
        get { return _flags; }
    }

    /// <summary>
    /// Indexed by (int)E_TraitEvent; event slots with no chained traits are null.
    /// </summary>
    public Dictionary<string, float>[] _ChainedTraits
    {
        get { return _chainedTraits; }
    }

    // ---------- Tooltip text ----------
    public string GetDescription(int durationLeft = -1, bool displayName = true)
    {
        string sign;
        StringBuilder sb = new StringBuilder();
        // With displayName false the header is skipped, and since each section starts with two
        // line breaks, the text then begins with blank lines.
        if (displayName)
        {
            // A non-negative durationLeft uses the localized title that includes the remaining
            // duration; the default -1 gives just the name in NGUI [b] bold markup.
            if (durationLeft > -1)
            {
                sb.Append(Localization.Format("TOOLTIP_Trait_Title", _Name, durationLeft));
            }
            else
            {
                sb.Append(string.Format("[b]{0}[/b]", _Name));
            }
        }



        // Skill Modifiers
        if (_skillModifiers != null && _skillModifiers.Count > 0)
        {
            // Each section opens with a blank line and a bullet title, followed by one indented
            // sub-bullet line per entry.
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("• " + Localization.Get("TOOLTIP_Trait_SkillModifier_Title"));
            foreach (KeyValuePair<string, int> skillEntry in _skillModifiers)
            {
                sb.AppendLine();
                sb.Append("    ◦  ");
                // Each modifier is shown as a signed integer before the localized skill name.
                sb.Append(Localization.Format("TOOLTIP_Trait_SkillModifier", TPHelpers.NguiFormattedSignedAndColoredIntDisplay(skillEntry.Value, false, false, false), DataLookup.GetSkillName(skillEntry.Key)));
            }
        }

        // XP gain multipliers
        if (_globalXPGainMultiplier != 1f || (_xpGainMultipliers != null && _xpGainMultipliers.Count > 0) || (_skillCategoryXPGainMultipliers != null && _skillCategoryXPGainMultipliers.Count > 0))
        {
            // Opens when the global multiplier is not 1 or either the per-skill or per-category
            // dictionary has entries; a per-skill entry of exactly 1 still gets a line, showing 0.
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("• " + Localization.Get("TOOLTIP_Trait_XPGain_Title"));
            if (_globalXPGainMultiplier != 1f)
            {
                // Multipliers are shown as rounded percentage offsets: 1.25 gives (1.25 - 1) * 100
                // = 25, and 0.5 gives -50.
                sign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((_globalXPGainMultiplier - 1f) * 100), false, false, true);

                sb.AppendLine();
                sb.Append("    ◦  ");
                sb.Append(Localization.Format("TOOLTIP_Trait_GlobalXPGainMultiplier", sign));
            }
            if (_xpGainMultipliers != null)
            {
                foreach (KeyValuePair<string, float> xpEntry in _xpGainMultipliers)
                {
                    sign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((xpEntry.Value - 1f) * 100), false, false, true);

                    sb.AppendLine();
                    sb.Append("    ◦  ");
                    sb.Append(Localization.Format("TOOLTIP_Trait_XPGainMultiplier", sign, DataLookup.GetSkillName(xpEntry.Key)));
                }
            }
            if (_skillCategoryXPGainMultipliers != null)
            {
                foreach (KeyValuePair<string, float> xpEntry in _skillCategoryXPGainMultipliers)
                {
                    sign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((xpEntry.Value - 1f) * 100), false, false, true);

                    sb.AppendLine();
                    sb.Append("    ◦  ");
                    // The category name comes from the skill category object returned by the
                    // lookup.
                    sb.Append(Localization.Format("TOOLTIP_Trait_SkillCategoryXPGainMultiplier", sign, DataLookup.GetSkillCategory(xpEntry.Key)._Name));
                }
            }
        }



        // State changes
        if ((_stateGainMultipliers != null && _stateGainMultipliers.Count > 0) || (_stateLossMultipliers != null && _stateLossMultipliers.Count > 0) || (_stateNightOffsets != null && _stateNightOffsets.Count > 0))
        {
            // Gain, loss and night-offset entries are listed under one shared state title.
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("• " + Localization.Get("TOOLTIP_Trait_State_Title"));

            // state gain
            if (_stateGainMultipliers != null)
            {
                foreach (KeyValuePair<string, float> stateEntry in _stateGainMultipliers)
                {
                    sign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((stateEntry.Value - 1f) * 100), true, false, true);

                    sb.AppendLine();
                    sb.Append("    ◦  ");
                    sb.Append(Localization.Format("TOOLTIP_Trait_StateGainMultiplier", sign, DataLookup.GetStateName(stateEntry.Key)));
                }
            }

            // state loss
            if (_stateLossMultipliers != null)
            {
                foreach (KeyValuePair<string, float> stateEntry in _stateLossMultipliers)
                {
                    sign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((stateEntry.Value - 1f) * 100), false, false, true);

                    sb.AppendLine();
                    sb.Append("    ◦  ");
                    sb.Append(Localization.Format("TOOLTIP_Trait_StateLossMultiplier", sign, DataLookup.GetStateName(stateEntry.Key)));
                }
            }

            // night offsets
            if (_stateNightOffsets != null)
            {
                foreach (KeyValuePair<string, Vector2> stateEntry in _stateNightOffsets)
                {
                    sb.AppendLine();
                    sb.Append("    ◦  ");
                    // Both the x and the y of the offset go into the format string, along with the
                    // state name.
                    sb.Append(Localization.Format("TOOLTIP_Trait_StateNightOffset",
                        TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(stateEntry.Value.x, true, false, false),
                        TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(stateEntry.Value.y, true, false, false),
                        DataLookup.GetStateName(stateEntry.Key)));
                }
            }
        }



        // Opinion changes
        if (_opinionGainMultiplier != 1f || _opinionLossMultiplier != 1f)
        {
            // Uses the same percentage-offset form as the XP lines, e.g. a loss multiplier of 0.8
            // is shown as -20.
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("• " + Localization.Get("TOOLTIP_Trait_Opinion_Title"));

            if (_opinionGainMultiplier != 1f)
            {
                sign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((_opinionGainMultiplier - 1f) * 100), false, false, true);
                sb.AppendLine();
                sb.Append("    ◦  ");
                sb.Append(Localization.Format("TOOLTIP_Trait_OpinionGainMultiplier", sign));
            }
            if (_opinionLossMultiplier != 1f)
            {
                sign = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((_opinionLossMultiplier - 1f) * 100), true, false, true);
                sb.AppendLine();
                sb.Append("    ◦  ");
                sb.Append(Localization.Format("TOOLTIP_Trait_OpinionLossMultiplier", sign));
            }
        }



        // Battle buffs
        if (_battleBuff != null || _battleDebuff != null)
        {
            // The buff objects render their own lines, given the sub-bullet prefix to use.
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("• " + Localization.Get("TOOLTIP_Trait_Battle_Title"));
            if (_battleBuff != null)
            {
                sb.AppendLine();
                sb.Append(_battleBuff.GetTooltipTextForTrait("    ◦  "));
            }
            if (_battleDebuff != null)
            {
                sb.AppendLine();
                sb.Append(_battleDebuff.GetTooltipTextForTrait("    ◦  "));
            }
        }



        // Chained traits
        bool thereAreChainedTraits = false;
        // Scans every event slot only to decide whether to open the chained section.
        for (int i = 0; i < _chainedTraits.Length; i++)
        {
            if (_chainedTraits[i] != null && _chainedTraits[i].Count > 0)
            {
                thereAreChainedTraits = true;
                break;
            }
        }
        if (thereAreChainedTraits)
        {
            // Adds a single line break; each chained entry adds its own, giving one blank line
            // before the first bullet.
            sb.AppendLine();

            // Only the DayFinished and TraitEnd slots are listed, and an entry whose trait ID is
            // not found is skipped.
            if (_chainedTraits[(int)E_TraitEvent.DayFinished] != null)
            {
                foreach (KeyValuePair<string, float> traitEntry in _chainedTraits[(int)E_TraitEvent.DayFinished])
                {
                    DataTrait chainedTrait = DataTraitsList.GetTrait(traitEntry.Key, false);
                    if (chainedTrait != null)
                    {
                        sb.AppendLine();
                        sb.Append("• ");
                        // A probability of 0.35 is shown as 35%.
                        sb.Append(Localization.Format("TOOLTIP_Trait_Chain_DayFinished", Mathf.RoundToInt(traitEntry.Value * 100).ToString() + "%", chainedTrait._Name));
                    }
                }
            }

            if (_chainedTraits[(int)E_TraitEvent.TraitEnd] != null)
            {
                foreach (KeyValuePair<string, float> traitEntry in _chainedTraits[(int)E_TraitEvent.TraitEnd])
                {
                    DataTrait chainedTrait = DataTraitsList.GetTrait(traitEntry.Key, false);
                    if (chainedTrait != null)
                    {
                        sb.AppendLine();
                        sb.Append("• ");
                        sb.Append(Localization.Format("TOOLTIP_Trait_Chain_Ended", Mathf.RoundToInt(traitEntry.Value * 100).ToString() + "%", chainedTrait._Name));
                    }
                }
            }
        }

        // Dehydration
        if (_type == E_TraitType.Dehydration)
        {
            float chance = 1f; // default on 100% chance if missing
            DifficultySettings settings = Logic.Get()._DifficultySettings;
            settings.GetSettingValue(E_DifficultyModifierID.DehydrationChance, ref chance, -1);

            // Maps this trait's ID to its thirst level, adds one and maps back to a trait; when no
            // trait exists for that next level, the line is left out.
            DataTrait newTrait = DataLookup.GetTrait(DataLookup.GetTraitIDForThirst(DataLookup.GetThirstForTraitID(_id) + 1));
            if (newTrait != null)
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("• ");
                sb.Append(Localization.Format("TOOLTIP_Trait_Dehydration", (Mathf.RoundToInt(chance * 100)).ToString() + "%", newTrait._Name));
            }
        }

        // Diseases and wounds
        if (_type == E_TraitType.Diseases || _type == E_TraitType.Wounds)
        {
            // Diseases and wounds always show their heal chance, e.g. 0.25 as 25%.
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("• ");
            sb.Append(Localization.Format("TOOLTIP_Trait_HealProbability", (Mathf.RoundToInt(_healProbability * 100)).ToString() + "%"));
        }

        return sb.ToString();
    }
}
