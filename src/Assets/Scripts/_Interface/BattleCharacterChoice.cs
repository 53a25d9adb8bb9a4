/*
 * Shows one character as a selectable card in the battle roster. SetCharacter copies the
 * character's battle data into the portrait, the state gauges, the class and passive icons and
 * four stat labels, each including its permanent buff offset. Selected and Locked drive the
 * toggles and the button. OnClicked raises Clicked only when the card is not locked, leaving the
 * selection rules to the listener. The tooltip handlers read the stored DataBattleCharacterInfos,
 * so SetCharacter must run before any of them.
 */
using System;
using UnityEngine;
using ObdeVo.Battle;

namespace ObdeVo
{
    public class BattleCharacterChoice : TPBehavior
    {
        #region Exposed member
        [Header("Character infos")]
        [SerializeField]
        protected CharacterPortrait _portrait;
        [SerializeField]
        protected GameObject _stateGaugesHolder;
        [SerializeField]
        protected UISprite _classIcon;
        [SerializeField]
        protected UISprite _passiveIcon;

        [Header("Buffs(OLD)")]
        [SerializeField]
        protected GameObject _buffsHolder;
        [SerializeField]
        protected UIGrid _buffsGrid;
        [SerializeField]
        protected GameObject _buffDisplay;
        [SerializeField]
        protected GameObject _debuffDisplay;

        [Header("Buffs")]
        [SerializeField]
        protected GameObject _battleBuffsIcon;

        [Header("Stats display")]
        [SerializeField]
        protected UILabel _hpDisplay;
        [SerializeField]
        protected UISprite _hpBuffIcon;
        [SerializeField]
        protected UILabel _apDisplay;
        [SerializeField]
        protected UISprite _apBuffIcon;
        [SerializeField]
        protected UILabel _initDisplay;
        [SerializeField]
        protected UISprite _initBuffIcon;
        [SerializeField]
        protected UILabel _effectResistDisplay;
        [SerializeField]
        protected UISprite _effectResistBuffIcon;

        /// <summary>
        /// Index 0 holds the sprite for zero or positive offsets and index 1 the sprite for
        /// negative ones (see SetBuffSprite).
        /// </summary>
        [SerializeField]
        protected DataStringTable _buffIconsTable;

        [Header("Select/Lock")]
        [SerializeField]
        protected UIButton _selectionButton;
        [SerializeField]
        protected UIToggle _selectToggle;
        [SerializeField]
        protected UIToggle[] _lockToggles;
        #endregion

        /// <summary>
        /// Depth added to all NGUI children when the card becomes selected and removed again when
        /// it is deselected.
        /// </summary>
        protected const int __SELECTED_OFFSET = 100;

        /// <summary>
        /// Null until SetCharacter runs; the tooltip handlers and _BattleCharacterData read it.
        /// </summary>
        protected DataBattleCharacterInfos _battleCharacterInfos;
        protected bool _selected = false;
        protected bool _locked = false;

        #region Soft-related things
        [Space(10)]
        public DebugData CustomDebug;

        [Serializable]
        public class DebugData { }
        #endregion

        /// <summary>
        /// Raised by OnClicked with this card as the argument; listeners decide how the selection
        /// changes.
        /// </summary>
        public event UnityEngine.Events.UnityAction<BattleCharacterChoice> Clicked;

        // Getters
        public DataBattleCharacterInfos _BattleCharacterData
        {
            get { return _battleCharacterInfos; }
        }


        public void SetCharacter(CharacterEntity character)
        {
            _battleCharacterInfos = character.GetDataBattleCharacterInfos();

            // Combined permanent buff. Its per-stat offsets are added to the base stats below and
            // also choose each stat's buff arrow.
            DataBattleBuff permanentBuff = _battleCharacterInfos.GetBuffsCombination();

            _portrait.SetContent(character);

            // Status gauges sync
            CharacterStateGauge[] gaugesRef = _stateGaugesHolder.GetComponentsInChildren<CharacterStateGauge>();
            foreach(CharacterStateGauge gauge in gaugesRef)
            {
                gauge.TargetCharacter = character;
                gauge.Refresh();
            }

            // Class/Passive icon sync
            _classIcon.spriteName = _battleCharacterInfos._Class._IconSpritename;
            _passiveIcon.spriteName = _battleCharacterInfos._Passive._IconSpritename;

            // Stats Sync
            _hpDisplay.text = (TPHelpers.Clamp(_battleCharacterInfos._HP + permanentBuff.GetOffsetForStat(E_BuffEffectStat.Hp), DataLookupBattle.__BATTLESTAT_PERMANENT_HP_RANGE)).ToString();
            SetBuffSprite(_hpBuffIcon, permanentBuff.GetOffsetForStat(E_BuffEffectStat.Hp));

            _apDisplay.text = (TPHelpers.Clamp(_battleCharacterInfos._AP + permanentBuff.GetOffsetForStat(E_BuffEffectStat.Ap), DataLookupBattle.__BATTLESTAT_PERMANENT_AP_RANGE)).ToString();
            SetBuffSprite(_apBuffIcon, permanentBuff.GetOffsetForStat(E_BuffEffectStat.Ap));

            _initDisplay.text = (TPHelpers.Clamp(_battleCharacterInfos._Init + permanentBuff.GetOffsetForStat(E_BuffEffectStat.Init), DataLookupBattle.__BATTLESTAT_PERMANENT_INIT_RANGE)).ToString();
            SetBuffSprite(_initBuffIcon, permanentBuff.GetOffsetForStat(E_BuffEffectStat.Init));

            // Same clamp pattern as the other stats, displayed with a percent sign.
            _effectResistDisplay.text = (TPHelpers.Clamp(_battleCharacterInfos._EffectRes + permanentBuff.GetOffsetForStat(E_BuffEffectStat.EffectsResist), DataLookupBattle.__BATTLESTAT_PERMANENT_EFFECTRES_RANGE)).ToString() + "%";
            SetBuffSprite(_effectResistBuffIcon, permanentBuff.GetOffsetForStat(E_BuffEffectStat.EffectsResist));


            // Buffs/debuffs sync
            _battleBuffsIcon.SetActive((_battleCharacterInfos._DebuffTraits != null && _battleCharacterInfos._DebuffTraits.Count > 0)
                || (_battleCharacterInfos._BuffTraits != null && _battleCharacterInfos._BuffTraits.Count > 0)
            );
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                // The depth shift applies only on a real change, so repeated sets cannot stack
                // offsets. The toggle is still updated on every set.
                if (value != _selected)
                {
                    TPHelpers.NguiOffsetAllChildrenDepth(this.gameObject, (value ? 1 : -1) * __SELECTED_OFFSET);
                }
                _selected = value;
                _selectToggle.Set(_selected, false);
            }
        }

        public bool Locked
        {
            get { return _locked; }
            set
            {
                _locked = value;
                foreach (UIToggle toggle in _lockToggles)
                {
                    toggle.Set(_locked, false);
                }

                // Locking also disables the selection button, and OnClicked refuses to raise
                // Clicked while the card is locked.
                _selectionButton.isEnabled = !_locked;
            }
        }

        public void OnClicked()
        {
            if (Clicked != null && !Locked)
            {
                Clicked(this);
            }
        }

        public void OnPermanentBuffTooltip(bool show)
        {
            if (show)
            {
                UITooltip.Show(_battleCharacterInfos.GetBuffTooltipText());
            }
            else
            {
                UITooltip.Hide();
            }
        }

        public void OnBattleClassTooltip(bool show)
        {
            if (show)
            {
                UITooltip.Show(_battleCharacterInfos._Class._Description);
            }
            else
            {
                UITooltip.Hide();
            }
        }

        public void OnBattlePassiveTooltip(bool show)
        {
            if (show)
            {
                UITooltip.Show(_battleCharacterInfos._Passive._Description);
            }
            else
            {
                UITooltip.Hide();
            }
        }

        /// <summary>
        /// This and the other stat handlers show text only when GetStatBuffTooltipText returns
        /// non-null. A null text hides any tooltip instead, even when show is true.
        /// </summary>
        protected void OnHpBuffTooltip(bool show)
        {
            string tooltip = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.Hp);
            if (show && tooltip != null)
            {
                UITooltip.Show(tooltip);
            }
            else
            {
                UITooltip.Hide();
            }
        }

        protected void OnApBuffTooltip(bool show)
        {
            string tooltip = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.Ap);
            if (show && tooltip != null)
            {
                UITooltip.Show(tooltip);
            }
            else
            {
                UITooltip.Hide();
            }
        }

        protected void OnInitBuffTooltip(bool show)
        {
            string tooltip = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.Init);
            if (show && tooltip != null)
            {
                UITooltip.Show(tooltip);
            }
            else
            {
                UITooltip.Hide();
            }
        }

        protected void OnEffectsResistBuffTooltip(bool show)
        {
            string tooltip = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.EffectsResist);
            if (show && tooltip != null)
            {
                UITooltip.Show(tooltip);
            }
            else
            {
                UITooltip.Hide();
            }
        }

        /// <summary>
        /// Hides the arrow when the offset is zero. Otherwise an offset of +2 picks _Strings[0] and
        /// -1 picks _Strings[1].
        /// </summary>
        protected void SetBuffSprite(UISprite sprite, int value)
        {
            sprite.gameObject.SetActive(value != 0);
            sprite.spriteName = _buffIconsTable._Strings[value >= 0 ? 0 : 1];
        }

        // DEBUG
        protected override void DebugInputs()
        {
            base.DebugInputs();
        }
    }
}
