/*
 * Holds a battle character's base stats, class, passive and trait lists, built through chainable
 * setters that each return the same instance. Traits are sorted into a buff list and a debuff list
 * by whether they carry a battle buff or a battle debuff. The stat offset, combined buff and
 * tooltip helpers all read those two lists. Mask overlays another instance onto this one field by
 * field, treating -1 stats and null references as "leave unchanged", which is why every stat
 * starts at -1.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace ObdeVo.Battle
{
    [Serializable]
    public class DataBattleCharacterInfos
    {
        [SerializeField]
        private DataBattleClass _class;
        [SerializeField]
        private DataBattlePassive _passive;
        /// <summary>
        /// Not serialized, so it is only set through the constructor or Mask.
        /// </summary>
        protected string _characterID;
        //Stats
        [SerializeField]
        protected int _hp = -1;
        [SerializeField]
        protected int _ap = -1;
        [SerializeField]
        protected int _init = -1;
        [SerializeField]
        protected int _effectRes = -1;
        //Traits
        protected List<DataTrait> _buffTraits;
        protected List<DataTrait> _debuffTraits;


        #region Main Interface
        public DataBattleCharacterInfos(string characterID)
        {
            _characterID = characterID;
        }

        public DataBattleCharacterInfos SetStats(int hp, int ap, int init, int effectResist)
        {
            _hp = hp;
            _ap = ap;
            _init = init;
            _effectRes = effectResist;
            return this;
        }

        public DataBattleCharacterInfos SetClass(DataBattleClass battleClass)
        {
            _class = battleClass;
            return this;
        }

        public DataBattleCharacterInfos SetPassive(DataBattlePassive battlePassive)
        {
            _passive = battlePassive;
            return this;
        }

        /// <summary>
        /// Rebuilds both lists from the given traits. Existing lists are cleared in place rather
        /// than replaced, so any other holder of the same list reference sees the change; for
        /// example, a mask whose lists this instance took in Mask. Passing null sets both lists to
        /// null instead of leaving them empty.
        /// </summary>
        public DataBattleCharacterInfos SetTraits(List<DataTrait> traits)
        {
            if (traits != null)
            {
                if (_debuffTraits == null)
                    _debuffTraits = new List<DataTrait>();
                else
                    _debuffTraits.Clear();
                
                if (_buffTraits == null)
                    _buffTraits = new List<DataTrait>();
                else
                    _buffTraits.Clear();
                
                // A trait lacking both a buff and a debuff lands in neither list and is dropped.
                for (int i = 0; i < traits.Count; i++)
                {
                    if (traits[i]._BattleBuff != null)
                        _buffTraits.Add(traits[i]);
                    if (traits[i]._BattleDebuff != null)
                        _debuffTraits.Add(traits[i]);
                }
            }
            else
            {
                _debuffTraits = null;
                _buffTraits = null;
            }
            return this;
        }

        /// <summary>
        /// Looks the trait up by ID and defers to the overload, which ignores a null lookup result.
        /// </summary>
        public DataBattleCharacterInfos AddTrait(string traitID)
        {
            DataTrait trait = DataLookup.GetTrait(traitID);
            return AddTrait(trait);
        }
        /// <summary>
        /// Appends without a duplicate check, so adding the same trait twice counts its offsets
        /// twice.
        /// </summary>
        public DataBattleCharacterInfos AddTrait(DataTrait trait)
        {
            if (trait != null)
            {
                if (trait._BattleBuff != null)
                {
                    if (_buffTraits == null)
                        _buffTraits = new List<DataTrait>();
                    _buffTraits.Add(trait);
                }
                if (trait._BattleDebuff != null)
                {
                    if (_debuffTraits == null)
                        _debuffTraits = new List<DataTrait>();
                    _debuffTraits.Add(trait);
                }
            }

            return this;
        }
        #endregion

        #region Getters
        public string _CharacterID
        {
            get { return _characterID; }
        }

        public int _HP
        {
            get { return _hp; }
        }

        public int _AP
        {
            get { return _ap; }
        }

        public int _Init
        {
            get { return _init; }
        }

        public int _EffectRes
        {
            get { return _effectRes; }
        }

        public List<DataTrait> _BuffTraits
        {
            get { return _buffTraits; }
        }

        public List<DataTrait> _DebuffTraits
        {
            get { return _debuffTraits; }
        }

        /// <summary>
        /// Returns null rather than an empty string when no localization entry exists for this
        /// character's title key.
        /// </summary>
        public string _BattleTitle
        {
            get
            {
                string key = "BattleCharacter_Title_" + _characterID;
                return Localization.Exists(key) ? Localization.Get("BattleCharacter_Title_" + _characterID) : null;
            }
        }

        public DataBattleClass _Class { get { return _class; } }

        public DataBattlePassive _Passive { get { return _passive; } }
        #endregion

        #region Traits
        /// <summary>
        /// Adds up the offset of every buff trait and every debuff trait for the stat. The debuff
        /// side is added, not subtracted, so any sign comes from GetOffsetForStat; for example, a
        /// buff giving +3 and a debuff giving -2 yield 1.
        /// </summary>
        public int GetBuffsOffsetForStat(E_BuffEffectStat stat)
        {
            int statOffset = 0;
            if (_buffTraits != null)
                foreach (DataTrait trait in _buffTraits)
                    statOffset += trait._BattleBuff.GetOffsetForStat(stat);
            if (_debuffTraits != null)
                foreach (DataTrait trait in _debuffTraits)
                    statOffset += trait._BattleDebuff.GetOffsetForStat(stat);

            return statOffset;
        }

        /// <summary>
        /// Starts from an empty buff and folds every buff and debuff of the traits into it with
        /// Add, so each call builds a fresh result.
        /// </summary>
        public DataBattleBuff GetBuffsCombination()
        {
            DataBattleBuff combination = new DataBattleBuff(null);
            if (_buffTraits != null)
                foreach (DataTrait trait in _buffTraits)
                    combination.Add(trait._BattleBuff);
            if (_debuffTraits != null)
                foreach (DataTrait trait in _debuffTraits)
                    combination.Add(trait._BattleDebuff);

            return combination;
        }

        /// <summary>
        /// Joins the buff section and the debuff section with a newline only when both are
        /// non-empty. With no traits at all it returns an empty string.
        /// </summary>
        public string GetBuffTooltipText()
        {
            string buffTooltip = GetBuffTooltipText(false);
            string debuffTooltip = GetBuffTooltipText(true);
            if (string.IsNullOrEmpty(buffTooltip) == false && string.IsNullOrEmpty(debuffTooltip) == false)
                buffTooltip += "\n";
            if (string.IsNullOrEmpty(debuffTooltip) == false)
                buffTooltip += debuffTooltip;
            return buffTooltip;
        }

        /// <summary>
        /// Builds a coloured header followed by one "• " line per trait; two buff traits give the
        /// header, then a bullet line for each. Returns an empty string when the chosen list is
        /// null or empty.
        /// </summary>
        public string GetBuffTooltipText(bool debuff)
        {
            List<DataTrait> traits = debuff ? _debuffTraits : _buffTraits;
            if (traits != null && traits.Count > 0)
            {
                string buffTooltip = TPHelpers.NguiFormattedColoredStringDisplay(
                    Localization.Get(debuff ? "BattleStat_PermanentDebuff_Title" : "BattleStat_PermanentBuff_Title"),
                    DataLookupBattle.GetBuffColor(debuff));

                for (int j = 0; j < traits.Count; j++)
                    buffTooltip = string.Format("{0}\n• {1}", buffTooltip,
                        Localization.Format("BattleStat_PermanentBuff_Format", traits[j]._Name,
                            debuff ? traits[j]._BattleDebuff.GetTooltipText(false) : traits[j]._BattleBuff.GetTooltipText(false)));
                return buffTooltip;
            }
            return string.Empty;
        }


        /// <summary>
        /// Returns null, not an empty string, when the summed offset is zero, so the line can be
        /// skipped. Otherwise the signed value is formatted with both the buff colour and the
        /// debuff colour.
        /// </summary>
        public string GetStatBuffTooltipText(E_BuffEffectStat stat)
        {
            int statOffset = GetBuffsOffsetForStat(stat);
            if (statOffset != 0)
                return Localization.Format("BattleStat_Traits_Modifier",
                   TPHelpers.NguiFormattedSignedAndColoredIntDisplay(statOffset, DataLookupBattle.GetBuffColor(false), DataLookupBattle.GetBuffColor(true)));
            return null;
        }

        #endregion

        /// <summary>
        /// mask values replace original battle character infos
        /// </summary>
        /// <param name="mask"></param>
        public DataBattleCharacterInfos Mask(DataBattleCharacterInfos mask)
        {
            // A null or empty ID on the mask keeps the current one.
            if (string.IsNullOrEmpty(mask._characterID) == false)
                _characterID = mask._characterID;

            if (mask._class != null)
                _class = mask._class;
            if (mask._passive != null)
                _passive = mask._passive;

            if (mask._hp >= 0)
                _hp = mask._hp;
            if (mask._ap >= 0)
                _ap = mask._ap;
            if (mask._init >= 0)
                _init = mask._init;
            if (mask._effectRes >= 0)
                _effectRes = mask._effectRes;

            // Lists are taken by reference, not copied, so afterwards this instance and the mask
            // share the same trait lists.
            if (mask._buffTraits != null)
                _buffTraits = mask._buffTraits;
            if (mask._debuffTraits != null)
                _debuffTraits = mask._debuffTraits;

            return this;
        }
    }
}
