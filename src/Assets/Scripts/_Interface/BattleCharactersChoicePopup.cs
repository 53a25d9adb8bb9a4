/*
 * Runs the popup where the player picks the characters for a battle, up to
 * DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER. On display it fills one pre-placed card per
 * character from CharactersManager, marks and locks those already in the battle launcher's
 * player-one list, and hides the unused cards. Each card click toggles its selection and keeps
 * _selectedChoices in step. It then locks or unlocks the remaining unselected cards as the limit
 * is reached or left, and updates the validate button, the overlay and the title count.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ObdeVo.Battle;

namespace ObdeVo
{
    public class BattleCharactersChoicePopup : FadingPopup
    {
        [Header("Action Actors Choice Popup")]
        [SerializeField]
        protected UILabel _title;
        [SerializeField]
        protected UIGrid _grid;
        [SerializeField]
        protected UIButton _validateButton;
        [SerializeField]
        protected UIToggle _allCharactersSelectedOverlay;


        #region Soft-related things
        public DebugData CustomDebug;

        [Serializable]
        public class DebugData { }
        #endregion

        /// <summary>
        /// Cards currently selected; cleared and rebuilt in OnPopupDisplay, then kept in step by
        /// clicks.
        /// </summary>
        protected List<BattleCharacterChoice> _selectedChoices = new List<BattleCharacterChoice>();

        protected override void Awake()
        {
            base.Awake();
            // Subscribed once here. Without the includeInactive flag, GetComponentsInChildren
            // skips cards that are inactive at this moment.
            BattleCharacterChoice[] choices = _grid.GetComponentsInChildren<BattleCharacterChoice>();
            for (int i = 0; i < choices.Length; i++)
            {
                choices[i].Clicked += OnBattleCharacterChoiceClicked;
            }
        }

        public override void OnPopupDisplay()
        {
            base.OnPopupDisplay();

            // Inactive cards are included so that cards hidden on an earlier display can be filled
            // again.
            BattleCharacterChoice[] choices = _grid.GetComponentsInChildren<BattleCharacterChoice>(true);

            List<DataBattleCharacterInfos> selection = TPSingleton<BattleLauncher>.Get()._BattleData._Player1Characters;
            _selectedChoices.Clear();

            _validateButton.isEnabled = selection.Count > 0;
            _allCharactersSelectedOverlay.Set((selection.Count >= DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER), false);

            _title.text = Localization.Format("BattleCharactersChoicePopup_Title", selection.Count, DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER);

            int i = 0;
            // The grid needs at least one card per character. The index i carries over into the
            // loop that hides the remaining cards.
            for (; i < TPSingleton<CharactersManager>.Get()._Characters.Count; i++)
            {
                choices[i].SetCharacter(TPSingleton<CharactersManager>.Get()._Characters[i]);
                choices[i].gameObject.SetActive(true);

                // Characters already in the battle data start selected and locked, so they cannot
                // be deselected in this popup.
                if (selection.FindIndex(x => x._CharacterID == choices[i]._BattleCharacterData._CharacterID) >= 0)
                {
                    choices[i].Selected = true;
                    choices[i].Locked = true;

                    _selectedChoices.Add(choices[i]);
                }
                else
                {
                    choices[i].Selected = false;
                    // When the list is already full, every other card starts locked.
                    choices[i].Locked = selection.Count >= DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER;
                }
            }

            for(; i < choices.Length; i++)
            {
                choices[i].gameObject.SetActive(false);
            }
        }

        public List<BattleCharacterChoice> _SelectedChoices
        {
            get { return _selectedChoices; }
        }

        public void OnBattleCharacterChoiceClicked(BattleCharacterChoice sender)
        {
            // Deselecting from a full selection first unlocks every unselected card. For example,
            // with the maximum reached, clicking a selected card frees all the others.
            if (sender.Selected && _selectedChoices.Count == DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER)
            {
                // Only active cards are searched, which are the cards OnPopupDisplay left shown.
                BattleCharacterChoice[] choices = _grid.GetComponentsInChildren<BattleCharacterChoice>();
                foreach(BattleCharacterChoice choice in choices)
                {
                    if (!choice.Selected)
                    {
                        choice.Locked = false;
                    }
                }
            }

            sender.Selected = !sender.Selected;
            if (sender.Selected)
            {
                _selectedChoices.Add(sender);
            }
            else
            {
                _selectedChoices.Remove(sender);
            }

            // If this click reached the maximum, every card still unselected is locked.
            if (sender.Selected && _selectedChoices.Count == DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER)
            {
                BattleCharacterChoice[] choices = _grid.GetComponentsInChildren<BattleCharacterChoice>();
                foreach(BattleCharacterChoice choice in choices)
                {
                    if (!choice.Selected)
                    {
                        choice.Locked = true;
                    }
                }
            }

            _validateButton.isEnabled = _selectedChoices.Count > 0;
            _allCharactersSelectedOverlay.Set((_selectedChoices.Count >= DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER), true);

            _title.text = Localization.Format("BattleCharactersChoicePopup_Title", _selectedChoices.Count, DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER, false);
        }

        // DEBUG
        protected override void DebugInputs()
        {
            base.DebugInputs();
        }
    }
}
