/*
 * Groups quests under one id with an icon and a background sprite name, and relays each quest's
 * Changed events as the category's QuestChanged event. Init initialises each quest before
 * subscribing to it, and Clear unsubscribes before clearing it. The category is displayable if any
 * quest is, and validated only if every quest is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ObdeVo
{
    public class DataQuestCategory
    {
        protected string _id;
        protected string _spritename;
        protected string _bgSpritename;
        protected List<DataQuest> _quests;

        public DataQuestCategory(string id, string spritename, string bgSpritename, params DataQuest[] quests)
        {
            _id = id;
            _spritename = spritename;
            _bgSpritename = bgSpritename;
            // Copies the params array into the category's own list; with no quests passed the list
            // is empty.
            _quests = new List<DataQuest>(quests);
        }

        public event UnityAction<DataQuestCategory, DataQuests.QuestChangedEventArgs> QuestChanged = null;

        //-----------------------------------------------------------------------------------
        public string _Name => Localization.Get("QuestCategory_" + _id);
        public string _Spritename => _spritename;
        public string _BgSpritename => _bgSpritename;
        public List<DataQuest> _Quests => _quests;

        public bool _CanBeDisplayed
        {
            get
            {
                // Returns true at the first displayable quest; an empty category is never
                // displayable.
                for (int i = 0; i < _Quests.Count; ++i)
                    if (_Quests[i]._CanBeDisplayed)
                        return true;
                return false;
            }
        }

        public bool _Validated
        {
            get
            {
                // Returns false at the first unvalidated quest; an empty category counts as
                // validated.
                for (int i = 0; i < _Quests.Count; ++i)
                    if (!_Quests[i]._Validated)
                        return false;
                return true;
            }
        }

        //-----------------------------------------------------------------------------------
        public void Init()
        {
            for (int i = 0; i < _Quests.Count; ++i)
            {
                _Quests[i].Init();
                _Quests[i].Changed += OnQuestChanged;
            }
        }

        public void Clear()
        {
            for (int i = 0; i < _Quests.Count; ++i)
            {
                _Quests[i].Changed -= OnQuestChanged;
                _Quests[i].Clear();
            }
        }

        //-----------------------------------------------------------------------------------
        protected void OnQuestChanged(DataQuest sender, DataQuest.ChangedEventArgs args)
        {
            // Nothing is built or computed when no listener is attached.
            if (QuestChanged == null) return;

            // Category validation is computed only when a quest turns validated. For example, with
            // three quests of which two are validated, the third validating passes true. Every
            // other event passes false.
            if (args.EventID == DataQuest.ChangedEventArgs.E_EventID.Validated && args.Value)
                QuestChanged(this, new DataQuests.QuestChangedEventArgs(this, _Validated, sender, args));
            else
                QuestChanged(this, new DataQuests.QuestChangedEventArgs(this, false, sender, args));
        }
    }
}
