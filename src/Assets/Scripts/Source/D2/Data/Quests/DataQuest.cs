/*
 * Tracks one quest whose visibility and completion each depend on a condition list. Init switches
 * both lists to dynamic events and subscribes to their Changed events. The two handlers turn list
 * changes into this quest's own Changed event, tagged CanBeDisplayed or Validated. Once
 * displayable, the quest stays so through the _displayed latch until Clear, which unsubscribes,
 * sets both lists back to no events and resets the latch. Validation only counts, and is only
 * reported, while the quest is displayable.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ObdeVo
{
    public class DataQuest
    {
        protected string _id;
        protected DataConditionList _displayCondition;// CAN BE NULL
        protected DataConditionList _validateCondition;
        protected bool _sendUnityAnalyticsEventIfValidated;
        /// <summary>
        /// Latch set once the display conditions have been met; it keeps the quest displayable even
        /// if those conditions later fail, and only Clear resets it.
        /// </summary>
        protected bool _displayed;

        public DataQuest(string id, DataConditionList displaycondition, DataConditionList validateCondition, bool sendUnityAnalyticsEventIfValidated = false)
        {
            _id = id;
            _displayCondition = displaycondition;
            _validateCondition = validateCondition;
            _sendUnityAnalyticsEventIfValidated = sendUnityAnalyticsEventIfValidated;
        }

        public event UnityAction<DataQuest, ChangedEventArgs> Changed = null;

        //-----------------------------------------------------------------------------------
        public string _Description => Localization.Get("Quest_Desc_" + _id);
        /// <summary>
        /// A null display condition list makes the quest displayable at all times.
        /// </summary>
        public bool _CanBeDisplayed => _displayed || _displayCondition == null || _displayCondition.AreConditionsMet();
        /// <summary>
        /// Validated requires displayable, e.g. validate conditions met but display conditions
        /// unmet and the latch unset gives false.
        /// </summary>
        public bool _Validated => _CanBeDisplayed && _validateCondition.AreConditionsMet();

        //-----------------------------------------------------------------------------------
        public void Init()
        {
            if (_displayCondition != null)
            {
                if (_displayCondition._CanHaveDynamicEvents)
                {
                    _displayCondition.SetEventsType(E_DataConditionEventsType.Dynamic);
                    _displayCondition.Changed += OnDisplayConditionChanged;
                }
                else
                    TPDebug.LogError(string.Format("Quest {0} : _displayCondition contains a DataCondition that does not support Dynamic events", _id), null);

                // Seeds the latch from the current state, so a quest already displayable at Init
                // stays displayable if its display conditions later fail.
                _displayed = _displayCondition.AreConditionsMet();
            }

            if (_validateCondition != null)
            {
                if (_validateCondition._CanHaveDynamicEvents)
                {
                    _validateCondition.SetEventsType(E_DataConditionEventsType.Dynamic);
                    _validateCondition.Changed += OnValidateConditionChanged;
                }
                else
                    TPDebug.LogError(string.Format("Quest {0} : _validateCondition contains a DataCondition that does not support Dynamic events", _id), null);
            }
        }

        public void Clear()
        {
            if (_displayCondition != null)
            {
                _displayCondition.Changed -= OnDisplayConditionChanged;
                _displayCondition.SetEventsType(E_DataConditionEventsType.None);
            }

            if (_validateCondition != null)
            {
                _validateCondition.Changed -= OnValidateConditionChanged;

                _validateCondition.SetEventsType(E_DataConditionEventsType.None);
            }

            _displayed = false;
        }

        //-----------------------------------------------------------------------------------
        public void OnDisplayConditionChanged(DataConditionList sender, DataConditionList.ChangedEventArgs args)
        {
            // Reacts only to the first change to true while unlatched; later changes, including
            // drops to false, are ignored.
            if (!_displayed && args.Value)
            {
                // The CanBeDisplayed event is raised before the latch is set, so listeners reading
                // _CanBeDisplayed still see it through the condition list.
                if (Changed != null) Changed(this, new ChangedEventArgs(ChangedEventArgs.E_EventID.CanBeDisplayed, true));

                _displayed = true;

                // Validate changes were dropped while the quest was hidden, so an already-met
                // validation is reported here right after the quest becomes displayable.
                if (_Validated && Changed != null)
                    Changed(this, new ChangedEventArgs(ChangedEventArgs.E_EventID.Validated, true));
            }
        }

        public void OnValidateConditionChanged(DataConditionList sender, DataConditionList.ChangedEventArgs args)
        {
            if (_CanBeDisplayed)
            {
                // The analytics event is sent only on a change to true, and its name embeds the
                // id, e.g. id "A1" gives "QuestA1Validated".
                if (args.Value && _sendUnityAnalyticsEventIfValidated && TPSingleton<UnityAnalyticsIntegration>.Get(true))
                    TPSingleton<UnityAnalyticsIntegration>.Get(false).SendImportantEventOccuredEvent(string.Format("Quest{0}Validated", _id), true);

                // Forwards both gains and losses of validation, unlike the display handler.
                if (Changed != null) Changed(this, new ChangedEventArgs(ChangedEventArgs.E_EventID.Validated, args.Value));
            }
        }

        //-----------------------------------------------------------------------------------
        public class ChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Says which quest status changed; Value carries its new state.
            /// </summary>
            public enum E_EventID
            {
                CanBeDisplayed, Validated
            };

            public readonly E_EventID EventID;
            public readonly bool Value;

            public ChangedEventArgs(E_EventID eventID, bool value)
            {
                EventID = eventID;
                Value = value;
            }
        }
    }
}
