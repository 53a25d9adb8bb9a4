/*
 * Builds and plays the end-of-battle popup: header art and title for victory or defeat,
 * per-character injury and wound results, and the loot gained or lost. ComputeBattleResult makes
 * all game-state changes up front, adding injury, rolling wound traits and applying loot to the
 * inventory, while it prepares hidden UI entries. Once the popup is shown, OnPopupDisplayed runs
 * PlayAnimations, which plays each prepared damage display and then reveals loot entries one by
 * one. Damage displays and loot entries are matched by index to the character list and to the
 * filtered loot list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

using Debug = TPDebug;

namespace ObdeVo.Battle
{
    public class BattleEndPopup : FadingPopup
    {
        #region Members
        [Header("Damages table")]
        [SerializeField]
        protected DataFloatToStringTable _lethalDamageToInjuryDescription;
        [SerializeField]
        protected DataFloatToVec2Table _lethalDamageToInjury;
        [SerializeField]
        protected DataFloatToFloatTable _lethalDamageToWoundProbability;
        [SerializeField]
        protected DataFloatToVec2Table _lethalDamageToPossibleWoundsRange;
        [SerializeField]
        protected DataFloatToStringTable _woundsTable;

        [Header("Assets")]
        [SerializeField]
        protected Sprite _victoryTitleBar;
        [SerializeField]
        protected Sprite _defeatTitleBar;
        [SerializeField]
        protected Sprite _victoryPortrait;
        [SerializeField]
        protected Sprite _defeatPortrait;
        [SerializeField]
        protected ItemStock _lootedItemPrefab;

        [Header("Refs")]
        [SerializeField]
        protected UI2DSprite _headerPortrait;
        [SerializeField]
        protected UI2DSprite _titleBar;
        [SerializeField]
        protected UILabel _headerTitle;
        [SerializeField]
        protected UILabel _lootTitle;
        [SerializeField]
        protected UIGrid _lootGrid;
        /// <summary>
        /// Collected once in Awake from the children; slot i shows characters[i].
        /// </summary>
        protected CharacterDamageDisplay[] _damageDisplays;
        /// <summary>
        /// Pool of loot entries, starting with those already under the grid and grown on demand.
        /// </summary>
        protected List<ItemStock> _lootDisplays;
        /// <summary>
        /// Filtered loot from the last ComputeBattleResult; it stays null until then, and
        /// PlayAnimations then skips loot.
        /// </summary>
        protected List<DataInventoryEntry> _loot = null;

        [Space(10)]
        public BattleEndedPopupDebug DbgDataBattleEndedPopup;

        [System.Serializable]
        public class BattleEndedPopupDebug
        {

        }
        #endregion

        #region Content organization
        protected override void Awake()
        {
            base.Awake();

            _damageDisplays = GetComponentsInChildren<CharacterDamageDisplay>();
            _lootDisplays = new List<ItemStock>(_lootGrid.GetComponentsInChildren<ItemStock>());
        }

        public override void OnPopupDisplayed()
        {
            base.OnPopupDisplayed();

            // Animations start only once the popup is shown, so ComputeBattleResult has to run
            // before display for them to have content.
            StartCoroutine(PlayAnimations());
        }
        #endregion

        #region Content handling
        public void ComputeBattleResult(bool victory, List<BattleCharacter> characters, DataBattle battleData)
        {
            _headerPortrait.sprite2D = victory ? _victoryPortrait : _defeatPortrait;
            _titleBar.sprite2D = victory ? _victoryTitleBar : _defeatTitleBar;

            _headerTitle.text = Localization.Get("BattleEndPopup_Title_"+ (victory ? "Victory" : "Defeat"));


            // Set UI damages consequences
            // -------------
            float damageMul = 1.0f;
            int i;
            // The multiplier is the product of every DamageMultiplier flag among all characters,
            // and it applies to each of them: flags 1.5 and 2 give 3.
            for(i = 0; i < characters.Count; i++)
            {
                if(characters[i]._Passive == null)
                    continue;
                DataBattlePassive.NumericFlag numfFlag = characters[i]._Passive.GetNumericFlag(E_BattlePassiveFlagID.DamageMultiplier);
                if(numfFlag != null)
                {
                    damageMul *= numfFlag._Value;
                }
            }

            for(i = 0; i < characters.Count; i++)
            {
                CharacterEntity character = TPSingleton<CharactersManager>.Get().GetCharacter(characters[i].name, false);
                if(character != null)
                {
                    // Compute lethal damage in [0, 10] value (no matter the max hp of characters)
                    int targetHpMax = Mathf.Min(characters[i]._HpMax, 10);
                    // Missing health is measured against the max capped at 10, multiplied, clamped
                    // to [0, cap] and remapped to 0..10. Max 5, hp 2, multiplier 1: 3 remaps to 6.
                    // Max 20, hp 4: 10 - 4 = 6 stays 6. Max 20, hp 15 clamps to 0.
                    float lethalDamage = TPHelpers.Remap(Mathf.Clamp(damageMul * (targetHpMax - characters[i]._Hp), 0, targetHpMax), 0, targetHpMax, 0, 10);

                    // Cap lethal damage used for wounds
                    float mitigationValue = Mathf.Min(lethalDamage, battleData._MaxLethalDamageForWounds);


                    if(_damageDisplays.Length > i)
                    {
                        _damageDisplays[i].gameObject.SetActive(true);

                        _damageDisplays[i].SetCharacter(character);
                    }


                    // Setup injury/wounds
                    // ---------------
                    // Description part
                    string description = Localization.Get(_lethalDamageToInjuryDescription.GetStringForValue(lethalDamage));

                    // Value part
                    float prevInjury = character.GetStateValueFromId("Injury");
                    Vector2 injuryRange = _lethalDamageToInjury.GetVec2ForValue(lethalDamage);
                    // Injury is added to the character's state at once, before any UI is shown, as
                    // a random float between the table's x and y.
                    character.AddToStateValueFromId("Injury", UnityEngine.Random.Range(injuryRange.x, injuryRange.y), false);

                    CharacterTrait wound = null;
                    // The integer roll runs from 0 to 99, so the table value acts as a percent
                    // chance: 30 gives a wound on 30 of 100 rolls. Both the chance and the wound
                    // range use the capped mitigation value, not the full lethal damage.
                    if(UnityEngine.Random.Range(0, 100) < _lethalDamageToWoundProbability.GetFloatForValue(mitigationValue))
                    {
                        // Get possible wounds thanks to the mitigated lethal damage received
                        float randomizedWoundValue = TPHelpers.RandomFloatInRange(_lethalDamageToPossibleWoundsRange.GetVec2ForValue(mitigationValue));
                        if(_extendedDebug.Logs)
                            Debug.Log(string.Format("Wound roll for {0}: Randomed {1} in [{2}] (lethal damage {3})", character._Name, 
                                                                                                               randomizedWoundValue, 
                                                                                                               _lethalDamageToPossibleWoundsRange.GetVec2ForValue(mitigationValue),
                                                                                                               mitigationValue));

                        wound = character.AddTrait(_woundsTable.GetStringForValue(randomizedWoundValue));
                    }

                    if(_damageDisplays.Length > i)
                    {
                        // The flag tells the display whether the injury state actually changed.
                        // Characters beyond the display count still get injury and wounds but no
                        // UI.
                        _damageDisplays[i].PrepareForDisplay(description, character.GetStateValueFromId("Injury") - prevInjury != 0, wound);
                    }
                }
                else if(_damageDisplays.Length > i)
                {
                    // Characters not found in the CharactersManager get no consequences, and their
                    // slot is hidden.
                    _damageDisplays[i].gameObject.SetActive(false);
                }
            }
            // Reset other UI damage consequence displays
            for(; i < _damageDisplays.Length; i++)
            {
                // Slots past the end of the character list stay hidden.
                _damageDisplays[i].gameObject.SetActive(false);
            }
            // -------------

            

            // Retrieve looters count
            // ---------------
            int lootersCount = 0;
            for(i = 0; i < characters.Count; i++)
            {
                if(characters[i]._Passive != null)
                {
                    DataBattlePassive.NumericFlag looter = characters[i]._Passive.GetNumericFlag(E_BattlePassiveFlagID.Looter);
                    if(looter != null)
                    {
                        // Only the presence of a Looter flag counts; its value is ignored.
                        lootersCount++;
                    }
                }
            }
            // ---------------


            // Display looted objects
            // ---------------
            _lootTitle.text = Localization.Get("BattleEndPopup_Loot_Victory");

            // Get results
            _loot = battleData.ComputeLoot(victory, lootersCount);

            // Configure display for only activated when the loot "tweens" appear
            for(i = 0; i < _loot.Count; i++)
            {
                // Get the player quantity of the same item
                int playerQuantity = TPSingleton<Inventory>.Get().GetItemQuantity(_loot[i].ItemId);
                // Zero-quantity entries, and losses of an item the player doesn't hold, are
                // dropped. The post-decrement keeps i on the next entry after RemoveAt shifts the
                // list.
                if(_loot[i].Quantity == 0 || (playerQuantity == 0 && _loot[i].Quantity < 0))
                {
                    // Remove because item will not be displayed
                    _loot.RemoveAt(i--);
                }
                else
                {
                    // Create or retrieve item display
                    if(i >= _lootDisplays.Count)
                    {
                        // Displays are pooled: one is instantiated under the grid only when the
                        // loot list outgrows the pool. The display starts from the pre-loot
                        // quantity, and a loss is then clamped to what is held: holding 3 with a
                        // loss of 5 removes 3.
                        _lootDisplays.Add(NGUITools.AddChild(_lootGrid.gameObject, _lootedItemPrefab.gameObject).GetComponent<ItemStock>());
                    }

                    // Init it
                    _lootDisplays[i].Init(_loot[i].ItemId, playerQuantity);

                    // The player should not have negative number of item so make sure to adapt
                    // quantity depending on what he will have in reality.
                    _loot[i].Quantity = Mathf.Max(-playerQuantity, _loot[i].Quantity);

                    // Give actual items to player
                    TPSingleton<Inventory>.Get().AddItem(_loot[i].ItemId, _loot[i].Quantity, false);

                    // Set active to false for now, will be displayed when coroutine reach its display time
                    _lootDisplays[i].gameObject.SetActive(false);
                }
            }

            // Remove unused items displays
            for(; i < _lootDisplays.Count; i++)
            {
                // Pool entries beyond the kept loot are hidden; after the removals, i ends at the
                // filtered count.
                _lootDisplays[i].gameObject.SetActive(false);
            }
            
            // Update layout
            _lootGrid.Reposition();
            // ---------------
        }

        protected IEnumerator PlayAnimations()
        {
            // Trigger damage display animation
            foreach(var display in _damageDisplays)
            {
                // Displays play one after another, and only those activated in ComputeBattleResult
                // run.
                if(display.gameObject.activeInHierarchy)
                {
                    yield return display.PlayAnimation();
                }
            }

            if(_loot != null)
            {
                // Trigger loot display animation
                for(int j = 0; j < _loot.Count; j++)
                {
                    // Loot entries appear one by one, each waiting for its quantity tween before
                    // the next is shown.
                    _lootDisplays[j].gameObject.SetActive(true);
                    yield return _lootDisplays[j].TweenTo(_loot[j].Quantity);
                }
            }
        }
        #endregion





        #region DEBUG
        protected override void DebugInputs()
        {
            base.DebugInputs();
        }
        #endregion
    }
}
