/*
 * Shows the outcome of one attack as sprite-based numbers: a damage sprite picked by damage
 * amount, a crit banner, and an optional second number with a portrait for damage absorbed by a
 * guardian. DisplayAttackResult fills the sprites through the helpers, plays the display animation
 * to completion and then resets the animation state. Miss and crit banners take their sprite name
 * from per-language dictionaries keyed by the current Localization language.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Debug = TPDebug;

namespace ObdeVo.Battle
{
    public class AttackResultDisplay : TPBehavior
    {
        #region Members
        /// <summary>
        /// Sprite names indexed by damage amount for normal hits; the crit table below replaces it
        /// for critical hits.
        /// </summary>
        [Header("Visuals settings")]
        [SerializeField]
        protected DataStringTable _dmgSprtnames;
        [SerializeField]
        protected DataStringTable _critDmgSprtnames;
        public static readonly Dictionary<string, string> __ATTACK_MISS_LOCALIZED_SPRITENAMES = new Dictionary<string, string>()
        {
            {"English",     "UI_Combat_Numbers_Miss"},
            {"Français" ,   "UI_Combat_Numbers_Miss_FR"},
            {"Deutsch",     "UI_Combat_Numbers_Miss_GER"}
        };
        public static readonly Dictionary<string, string> __ATTACK_CRIT_LOCALIZED_SPRITENAMES = new Dictionary<string, string>()
        {
            {"English",     "UI_Combat_Numbers_Crit"},
            {"Français" ,   "UI_Combat_Numbers_Crit"},
            {"Deutsch",     "UI_Combat_Numbers_Crit_GER"}
        };

        [Header("Refs")]
        [SerializeField]
        protected UISprite _dmgSprt;
        [SerializeField]
        protected UISprite _critSprt;
        [SerializeField]
        protected GameObject _guardianContainerGo;
        [SerializeField]
        protected UISprite _guardianDmgSprt;
        [SerializeField]
        protected CharacterPortrait _guardianPortrait;
        [SerializeField]
        protected TPAnimatedDisplay _anim;

        [Space(10)]
        public AttackResultDisplayDebug DbgDataAttackResultDisplay;

        [System.Serializable]
        public class AttackResultDisplayDebug
        {
        }
        #endregion

        #region Datas/Animation

        // --- COROUTINE(S) OF THIS SCRIPT
        public IEnumerator DisplayAttackResult(DataBattleSkillAttackResult attackResult)
        {
            // A Null result shows nothing and leaves the previous visuals as they were.
            if(attackResult.ResultType == E_AttackResultType.Null)
                yield break;

            // Set dmg sprite and hide the other ones
            _dmgSprt.spriteName = GetSpritenameForAttackResult(attackResult.ResultType, attackResult.Damage);
            _dmgSprt.MakePixelPerfect();

            // The crit banner's sprite is only refreshed for crits; for other results the banner
            // is just hidden below.
            if(attackResult.ResultType == E_AttackResultType.Crit)
            {
                // Set crit spritename
                _critSprt.spriteName = GetLocalizedCritSpritename();
            }

            _critSprt.gameObject.SetActive(attackResult.ResultType == E_AttackResultType.Crit);

            // Setup guardian result
            if(_guardianContainerGo != null)
            {
                // The guardian part is shown only when the guardian absorbed some damage. Its
                // number uses the same result type, so a crit also uses crit sprites there.
                _guardianContainerGo.SetActive(attackResult.DamageOnGuardian > 0);
                if(_guardianContainerGo.activeSelf)
                {
                    _guardianDmgSprt.spriteName = GetSpritenameForAttackResult(attackResult.ResultType, attackResult.DamageOnGuardian);
                    _guardianDmgSprt.MakePixelPerfect();

                    // And portrait
                    _guardianPortrait.SetContent(attackResult.Guardian);
                }
            }

            // Waits for the show animation to finish before switching the display state off, so a
            // caller yielding on this coroutine resumes after the number has played.
            yield return _anim.Display(true);

            _anim.SetState(false);
        }
        #endregion



        #region Display helpers
        protected string GetSpritenameForAttackResult(E_AttackResultType type, int damage)
        {
            if(type == E_AttackResultType.Missed)
            {
                return GetLocalizedMissSpritename();
            }
            else
            {
                // Damage maps straight to an index in the chosen table, clamped to its bounds:
                // with 10 names, damage 14 gives the last entry and a negative value gives the
                // first.
                DataStringTable spritenames = type == E_AttackResultType.Crit ? _critDmgSprtnames : _dmgSprtnames;

                // Clamp index to the available sprites
                int idx = Mathf.Clamp(damage, 0, spritenames._Strings.Length - 1);

                return spritenames._Strings[idx];
            }
        }

        protected string GetLocalizedMissSpritename()
        {
            string spritename;
            // Unknown languages fall back to the entry for Localization.knownLanguages[0], which
            // must be one of the dictionary keys or the indexer throws.
            if(!__ATTACK_MISS_LOCALIZED_SPRITENAMES.TryGetValue(Localization.language, out spritename))
                spritename = __ATTACK_MISS_LOCALIZED_SPRITENAMES[Localization.knownLanguages[0]];

            return spritename;
        }

        protected string GetLocalizedCritSpritename()
        {
            string spritename;
            // Same fallback as for a miss; French shares the English crit sprite.
            if(!__ATTACK_CRIT_LOCALIZED_SPRITENAMES.TryGetValue(Localization.language, out spritename))
                spritename = __ATTACK_CRIT_LOCALIZED_SPRITENAMES[Localization.knownLanguages[0]];

            return spritename;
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
