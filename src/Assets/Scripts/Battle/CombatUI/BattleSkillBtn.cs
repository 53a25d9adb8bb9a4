/*
 * Drives one skill button in the battle UI: icon, name fallback, source-row icon, AP cost pips,
 * enabled state and toggle selection for a skill owned by a character. SetContent is the entry
 * point: it fills the fixed parts and then calls RefreshState. RefreshState recolours the AP pips,
 * tweens and tints the row icon, and enables the button only when the BattleManager allows input
 * for that character. Selecting or deselecting reports the skill, or null, to the BattleManager
 * through OnSelected, and a button with no skill hides itself.
 */
using UnityEngine;

using Debug = TPDebug;

namespace ObdeVo.Battle
{
    public class BattleSkillBtn : TPBehavior
    {
        #region Members
        [SerializeField]
        private UIButton _iconSprtBtn;
        [SerializeField]
        private UISprite _sourceRowSprt;
        [SerializeField]
        private UILabel _skillNameLbl;
        [SerializeField]
        private TweenPosition _sourceRowsTweenPos;
        /// <summary>
        /// Colours are indexed 0 for disabled with a usable row, 1 for disabled because of the row,
        /// and 2 for enabled.
        /// </summary>
        [SerializeField]
        private DataFloatToColorTable _sourceRowSprtDisabledColors;

        private DataBattleSkill _skill;
        private BattleCharacter _character;
        private UIButton _btn;
        private UIToggle _toggle;
        private UIGrid _apGrid;
        /// <summary>
        /// UISprites under the AP grid, each standing for one AP of cost.
        /// </summary>
        protected UISprite[] _apCostIcons;

        [Space(10)]
        public BattleSkillBtnDebug DbgDataBattleSkillBtn;

        [System.Serializable]
        public class BattleSkillBtnDebug
        {

        }
        #endregion


        // Init page for corresponding character
        protected override void Awake()
        {
            base.Awake();

            _btn = GetComponentInChildren<UIButton>();
            _toggle = GetComponentInChildren<UIToggle>();
            _apGrid = GetComponentInChildren<UIGrid>();

            // Inactive sprites are included, so pips hidden in the prefab can still be shown
            // later.
            if(_apGrid != null)
                _apCostIcons = _apGrid.GetComponentsInChildren<UISprite>(true);
        }

        protected void Start()
        {
            // A button that got no content before Start is hidden through SetContent(null, null).
            if(_skill == null && _character == null)
                SetContent(null, null);
        }

        public void SetContent(DataBattleSkill skill, BattleCharacter character, string characterNameBackUp = null)
        {
            _skill = skill;
            _character = character;

            // Without a character, a backup name is enough to build the icon; without both, or
            // without a skill, the button is hidden.
            if(skill == null || (character == null && characterNameBackUp == null))
            {
                // Disable battle skill
                gameObject.SetActive(false);

                return;
            }

            if(_iconSprtBtn != null)
            {
                // The icon id is a format string filled with the character id, or with the backup
                // name when no character is given.
                _iconSprtBtn.normalSprite = string.Format(skill._IconIdToBeFormattedWithCharName, character != null ? character._Id : characterNameBackUp);
            }

            if(_skillNameLbl != null)
            {
                // The name label is a fallback, shown only when there is no icon button or its
                // target sprite doesn't resolve.
                _skillNameLbl.gameObject.SetActive(_iconSprtBtn == null || !_iconSprtBtn.tweenTarget.GetComponent<UISprite>().isValid);

                if(_skillNameLbl.gameObject.activeSelf)
                    _skillNameLbl.text = skill._Name;
            }

            SetRowIcon();
            SetupApCostAmount();
            // Make sure page is enabled
            if(!gameObject.activeSelf)
                gameObject.SetActive(true);
            // RefreshState runs after the object is made active, because it does nothing while the
            // object is inactive; the selection is then cleared.
            RefreshState();
            RefreshSelected();
        }

        /// <summary>
        /// The end-turn skill keeps its row icon untouched, the move skill only flips its icon, and
        /// other skills choose a melee, ranged or both icon from their source row.
        /// </summary>
        protected void SetRowIcon()
        {
            // Don't process anything if skill is end turn one
            if(_skill == null || (TPSingleton<BattleManager>.Get(true) && _skill == TPSingleton<BattleManager>.Get()._endTurnDataSkill))
                return;
            
            if(_sourceRowSprt != null)
            {
                if(TPSingleton<BattleManager>.Get(true) && _skill == TPSingleton<BattleManager>.Get()._moveDataSkill)
                {
                    if(_character != null)
                    {
                        // The move icon is flipped horizontally for a player-1 character in the
                        // front row or an opponent's character in the back row, and left unflipped
                        // otherwise.
                        if((TPSingleton<BattleManager>.Get().IsPlayer1(_character._BattleGround) && _character._Row == E_BattleRow.Front) || 
                            (!TPSingleton<BattleManager>.Get().IsPlayer1(_character._BattleGround) && _character._Row == E_BattleRow.Back))
                        {
                            _sourceRowSprt.flip = UIBasicSprite.Flip.Horizontally;
                        }
                        else
                        {
                            _sourceRowSprt.flip = UIBasicSprite.Flip.Nothing;
                        }
                    }
                }
                else
                {
                    if(_skill._SourceRow == E_BattleRow.All)
                    {
                        _sourceRowSprt.spriteName = "Combat_UI_Icon_MeleeOrRanged";
                    }
                    else if(_skill._SourceRow == E_BattleRow.Front)
                    {
                        _sourceRowSprt.spriteName = "Combat_UI_Icon_Melee";
                    }
                    else
                    {
                        // Any source row other than All and Front gets the ranged icon.
                        _sourceRowSprt.spriteName = "Combat_UI_Icon_Ranged";
                    }
                }
            }
        }

        protected void SetupApCostAmount()
        {
            // With a cost of 3 and 5 pips, pips 0 to 2 are shown and pips 3 and 4 hidden; a cost
            // above the pip count shows every pip.
            int apCost = _skill != null ? _skill._ApCost : 0;

            // Setup apCostIcons
            if(_apCostIcons != null)
            {
                for(int i = 0; i < _apCostIcons.Length; i++)
                {
                    if(_apCostIcons[i] == null)
                        continue;

                    _apCostIcons[i].gameObject.SetActive(i < apCost);
                }
            }

            // Reposition closes the gaps left by hidden pips.
            if(_apGrid != null)
                _apGrid.Reposition();
        }

        protected void SetupApCostMatchingDisplay()
        {
            // With no character, every pip stays white; otherwise all pips turn red when the
            // character lacks the AP for the skill.
            bool apCostMatch = (_character == null || _character.HasEnoughApToUseSkill(_skill));

            // Setup apCostIcons
            if(_apCostIcons != null)
            {
                for(int i = 0; i < _apCostIcons.Length; i++)
                {
                    if(_apCostIcons[i] == null)
                        continue;

                    _apCostIcons[i].color = apCostMatch ? Color.white : Color.red;
                }
            }
        }

        public void SetupSourceRowMatchingDisplay()
        {
            bool matchingSourceRow = (_character == null || _character.CanUseSkillFromCurrentRow(_skill));

            // --- UI DISPLAY
            if(_sourceRowsTweenPos != null)
            {
                // The tween restarts from the current position on each call. It moves the row icon
                // to y -25 when the skill can be used from the character's row and to y -45
                // otherwise.
                _sourceRowsTweenPos.from = _sourceRowsTweenPos.transform.localPosition;

                Vector3 pos = _sourceRowsTweenPos.transform.localPosition;
                if(matchingSourceRow)
                {
                    pos.y = -25;
                }
                else
                {
                    pos.y = -45;
                }

                _sourceRowsTweenPos.to = pos;

                _sourceRowsTweenPos.ResetToBeginning();
                _sourceRowsTweenPos.PlayForward();
            }
        }

        public void RefreshState()
        {
            // An inactive button isn't refreshed; SetContent refreshes it after activating it.
            if(gameObject.activeSelf)
            {
                // Display ap cost
                SetupApCostMatchingDisplay();
                // Display adaptation to source row icon
                SetupSourceRowMatchingDisplay();

                if(_btn != null)
                {
                    // Enabled when there is no character or no BattleManager. Otherwise input must
                    // be allowed, the character must be the current one, and it must be able to
                    // use the skill.
                    _btn.isEnabled = (_character == null || !TPSingleton<BattleManager>.Get(true) || (TPSingleton<BattleManager>.Get().IsActionInputAllowed && _character == TPSingleton<BattleManager>.Get()._CurrentCharacter && _character.CanUseSkill(_skill)));

                    if(_sourceRowSprt != null)
                    {
                        if(_btn.isEnabled)
                        {
                            TweenColor.Begin(_sourceRowSprt.gameObject, 0.2f, _sourceRowSprtDisabledColors.GetColorForValue(2));
                        }
                        else
                        {
                            // A disabled button's row icon is tinted by whether the row is the
                            // reason it can't be used.
                            bool matchingSourceRow = (_character == null || _character.CanUseSkillFromCurrentRow(_skill));

                            TweenColor.Begin(_sourceRowSprt.gameObject, 0.2f, matchingSourceRow ? _sourceRowSprtDisabledColors.GetColorForValue(0) : _sourceRowSprtDisabledColors.GetColorForValue(1));
                        }
                    }
                }

                // The move skill's icon flip depends on the current row, so it is recomputed on
                // every refresh.
                if(TPSingleton<BattleManager>.Get(true) && _skill == TPSingleton<BattleManager>.Get()._moveDataSkill)
                {
                    SetRowIcon();
                }
            }
        }
        
        public void RefreshSelected(bool selected = false)
        {
            if(_toggle != null)
            {
                // Called with no argument, this clears the selection.
                _toggle.value = selected;
            }
        }

        public void Select()
        {
            RefreshSelected(true);
        }

        public void Toggle()
        {
            if(_toggle != null)
            {
                _toggle.value = !_toggle.value;
            }
        }

        public bool _IsEnabled
        {
            // False when no button was found among the children.
            get { return _btn != null && _btn.isEnabled; }
        }



        #region Actions
        public void OnSelected()
        {
            // The toggle's new value decides what is reported: the skill when switched on, null
            // when switched off.
            if(_toggle != null && TPSingleton<BattleManager>.Get(true))
            {
                TPSingleton<BattleManager>.Get().OnSkillSelected( _toggle.value ? _skill : null );
            }
        }
        #endregion



        #region UI Handling
        /// <summary>
        /// Shows the skill's tooltip text built for this button's character, which may be null, and
        /// hides the tooltip otherwise.
        /// </summary>
        private void OnTooltip(bool show)
        {
            if(show && _skill != null)
            {
                UITooltip.Show(_skill.GetTooltipText(_character));
            }
            else
            {
                UITooltip.Hide();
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
