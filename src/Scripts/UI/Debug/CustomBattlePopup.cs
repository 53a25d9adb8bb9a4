/*
 * A debug popup for launching a battle: either a predefined battle picked by ID, or a custom
 * opponent lineup built from one NPC dropdown per slot. _battleData holds whatever OK will launch.
 * Choosing a battle ID copies its Player2 characters into the slot dropdowns. Editing a slot
 * rebuilds _battleData from all the slots and marks the ID list "#Custom#". The popup's content is
 * the first child transform, shown and hidden while this object stays active; Shift+B toggles it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using ObdeVo.Battle;

namespace ObdeVo
{
    //--------------------------------------------------------------------------

    public class CustomBattlePopup : TPBehavior
    {
        [Serializable]
        public class CustomBattlePopupDebug
        { }

        [SerializeField]
        protected UIScrollablePopupList _battleIDList;
        [SerializeField]
        protected UIPopupList[] _battleCharacterIDLists;
        [SerializeField]
        protected UIButton _okButton;
        [SerializeField]
        protected UIButton _cancelButton;

        protected ObdeVo.Battle.DataBattle _battleData;
        /// <summary>
        /// Set while the ID handler writes into the slot dropdowns, so the slot handler ignores
        /// those writes instead of treating them as user edits.
        /// </summary>
        protected bool _inBattleIDSelectionChangedCallback;

        [Space(10)]
        public CustomBattlePopupDebug DbgDataCustomBattlePopup;

        //--------------------------------------------------------------------------

        protected override void Awake()
        {
            base.Awake();

            if (_battleIDList != null)
            {
                List<string> battleIDs = DataBattlesList.GetAllBattleIDs();
                _battleIDList.items = battleIDs;
                // The ID list is filled only from DataBattlesList IDs; "#None#" and "#Custom#" are
                // values assigned in code.
                _battleIDList.onChange.Add(new EventDelegate(OnBattleIDSelectionChanged));
            }

            if (_battleCharacterIDLists != null)
            {
                List<string> characterIDs = new List<string>();
                {
                    // "#None#" comes first and marks an empty slot; all slots share this one list
                    // instance.
                    characterIDs.Add("#None#");
                    characterIDs.AddRange(DataBattlesList.GetAllNpcIDs());
                    for (int i = 0; i < _battleCharacterIDLists.Length; i++)
                    {
                        _battleCharacterIDLists[i].items = characterIDs;
                        _battleCharacterIDLists[i].onChange.Add(new EventDelegate(OnBattleCharacterIDSelectionChanged));
                    }
                }
            }

            if (_okButton != null)
            { _okButton.onClick.Add(new EventDelegate(OnOKButtonClicked)); }

            if (_cancelButton != null)
            { _cancelButton.onClick.Add(new EventDelegate(OnCancelButtonClicked)); }

            // Only the first child is hidden, so the root object stays active and this component
            // keeps running.
            transform.GetChild(0).gameObject.SetActive(false);
        }

        //--------------------------------------------------------------------------

        public void Display()
        {
            transform.GetChild(0).gameObject.SetActive(true);
            // Resets the ID selection on each opening. When the list raises onChange,
            // OnBattleIDSelectionChanged refills the slots from whatever GetDataBattle returns for
            // that value.
            _battleIDList.value = "#None#";
        }

        public void Hide()
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }

        public void Toggle()
        {
            if (transform.GetChild(0).gameObject.activeSelf)
            { Hide(); }
            else
            { Display(); }
        }

        //--------------------------------------------------------------------------

        protected void OnBattleIDSelectionChanged()
        {
            // "#Custom#" is set by the slot handler itself, so it is skipped to keep the custom
            // lineup.
            if (_battleIDList.value != "#Custom#")
            {
                _inBattleIDSelectionChangedCallback = true;

                _battleData = DataBattlesList.GetDataBattle(_battleIDList.value);
                if (_battleCharacterIDLists != null)
                {
                    int i = 0;
                    if (_battleData != null)
                    {
                        // Characters are copied in order. Extra characters beyond the slot count
                        // still advance i but are not shown; with 5 characters and 4 slots, i ends
                        // at 5 and no slot is cleared.
                        for (; i < _battleData._Player2Characters.Count; i++)
                        {
                            if (i < _battleCharacterIDLists.Length)
                            {
                                _battleCharacterIDLists[i].Set(_battleData._Player2Characters[i]._CharacterID, true);
                            }
                        }
                    }
                    // Any remaining slots are cleared; with 2 characters and 4 slots, slots 2 and
                    // 3 become "#None#".
                    for (; i < _battleCharacterIDLists.Length; i++)
                    {
                        _battleCharacterIDLists[i].Set("#None#", true);
                    }
                }

                _inBattleIDSelectionChangedCallback = false;
            }
        }

        protected void OnBattleCharacterIDSelectionChanged()
        {
            // A real edit builds a fresh lineup in slot order and skips empty slots, so slots A,
            // None, B give the characters A and B.
            if (!_inBattleIDSelectionChangedCallback)
            {
                _battleData = new DataBattle();
                for (int i = 0; i < _battleCharacterIDLists.Length; i++)
                {
                    if (_battleCharacterIDLists[i].value != "#None#")
                    {
                        _battleData.AddPlayer2Character(_battleCharacterIDLists[i].value, false);
                    }
                }

                if (_battleIDList != null)
                {
                    // This change re-enters OnBattleIDSelectionChanged, which returns early
                    // because of the "#Custom#" value.
                    _battleIDList.value = "#Custom#";
                }
            }
        }

        protected void OnOKButtonClicked()
        {
            // The popup hides even when there is nothing to launch; _battleData stays null until
            // an ID or a slot has been chosen.
            Hide();
            if (_battleData != null)
            {
                BattleLauncher.Get().TryLaunchBattle(_battleData, null);
            }
        }

        protected void OnCancelButtonClicked()
        {
            Hide();
        }

        //--------------------------------------------------------------------------

        protected override void DebugInputs()
        {
            base.DebugInputs();
		
		    // Holding Left Shift and pressing B opens or closes the popup.
		    if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.B))
		    { Toggle(); }
        }

        //--------------------------------------------------------------------------
    }
}
