/*
 * Shows the upcoming turn order as a row of entries that already exist under this object, and
 * animates changes to it. Entries are collected from the children once in Awake. ChangeContent
 * hides the row, writes one character per entry through SetContent, waits a speed-scaled delay and
 * shows the row again. Select keeps track of one selected entry and deselects the previous one
 * first; Highlight toggles the entry matching a character. Animation speed and delay follow
 * BattleManager's overall speed multiplier through a listener added in Awake and removed in
 * OnDestroy.
 */
#pragma warning disable 0649    // Disables warnings about variables which are always null

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ObdeVo.Battle
{
    public class TurnOrderDisplay : TPBehavior
    {
        //Turn order
        [Header("Sound")]
        [SerializeField] protected UIPlaySound _appearPlaySound = null;
        [SerializeField] protected UIPlaySound _disappearPlaySound = null;
        [Header("Refs")]
        [SerializeField] protected TPAnimatedDisplay _animatedDisplay = null;
        [SerializeField] protected UIGrid _grid = null;

        [Header("Anim Data")]
        [SerializeField] protected float _delayBeforeShowing = 1f;

        private TurnOrderDisplayEntry _currentlySelectedTurnOrderEntry;
        /// <summary>
        /// Filled in Awake from the children; the number of entries caps how many characters can be
        /// shown, and characters past that count are ignored.
        /// </summary>
        protected List<TurnOrderDisplayEntry> _turnOrderEntries = new List<TurnOrderDisplayEntry>(6);
        protected WaitForSeconds _delayBeforeShowingWait;

        [Space(10)]
        public TurnOrderDisplayDebug DbgDataTurnOrderDisplay;

        #region Behavior Functions

        protected override void Awake()
        {
            base.Awake();

            // Inactive entries are included so that empty, hidden entries are found too.
            GetComponentsInChildren<TurnOrderDisplayEntry>(includeInactive: true, _turnOrderEntries);

            TPSingleton<BattleManager>.Get()._OnOverallSpeedMultChanged.AddListener(InitBattleFeedbacksSpeedDependantStuff);
            // The current multiplier is applied at once, since the listener only reports later
            // changes.
            InitBattleFeedbacksSpeedDependantStuff(TPSingleton<BattleManager>.Get()._OverallSpeedMult);
        }

        protected void OnDestroy()
        {
            // The listener is removed only while Get(true) still returns a BattleManager.
            if (TPSingleton<BattleManager>.Get(true) != null)
                TPSingleton<BattleManager>.Get()._OnOverallSpeedMultChanged.RemoveListener(InitBattleFeedbacksSpeedDependantStuff);
        }

        #endregion

        protected void InitBattleFeedbacksSpeedDependantStuff(float feedbacksSpeedMult)
        {
            _animatedDisplay.SetSpeed(feedbacksSpeedMult);
            // The delay shrinks as speed rises: a 1s delay at a 2x multiplier waits 0.5s. The wait
            // object is built once here and reused by ChangeContent.
            _delayBeforeShowingWait = new WaitForSeconds(_delayBeforeShowing / feedbacksSpeedMult);
        }

        // Set content
        protected void SetContent(List<BattleCharacter> _characters)
        {
            // A null list returns before the current selection is cleared, leaving entries
            // untouched.
            if (_characters == null)
                return;

            // Reset ref to the currently selected entry
            StartCoroutine(Select(null));

            // Entry i gets character i; entries past the end of the list, null slots and dead
            // characters are emptied. With 6 entries and 4 characters where character 2 is dead,
            // entries 2, 4 and 5 are emptied.
            for (int i = 0; i < _turnOrderEntries.Count; ++i)
            {
                if (i >= _characters.Count || _characters[i] == null || _characters[i]._IsDead)
                    _turnOrderEntries[i].Character = null;
                else
                    _turnOrderEntries[i].Character = _characters[i];
            }
            _grid.Reposition();
        }

        // Change content
        public IEnumerator ChangeContent(List<BattleCharacter> _characters)
        {
            if (_disappearPlaySound != null)
                _disappearPlaySound.Play();
            // The row is hidden before the content swap and shown again after it, so the change
            // happens out of view.
            yield return _animatedDisplay.Display(false);

            SetContent(_characters);

            // A delay of zero or less skips the wait entirely.
            if (_delayBeforeShowing > 0)
                yield return _delayBeforeShowingWait;

            if (_appearPlaySound != null)
                _appearPlaySound.Play();
            yield return _animatedDisplay.Display(true);
        }

        // Select a new turn order entry corresponding to "character", and deselect the old one if any
        public IEnumerator Select(BattleCharacter character)
        {
            // First, de-select the old entry
            if (_currentlySelectedTurnOrderEntry != null)
            {
                // The old entry's deselect animation runs as its own coroutine so it does not hold
                // up the rest of this method.
                StartCoroutine(_currentlySelectedTurnOrderEntry.Select(false));
                _currentlySelectedTurnOrderEntry.IsEnabled = false;
            }

            // No character to select => no new entry
            if (character == null)
            {
                // Wait for the animation of the previously selected entry to finish, then remove the "Select" ref
                if (_currentlySelectedTurnOrderEntry != null)
                {
                    // Waits until the old entry reports it is no longer selected before dropping
                    // the reference.
                    yield return new WaitWhile(() => _currentlySelectedTurnOrderEntry._Selected == true);
                    _currentlySelectedTurnOrderEntry = null;
                }
                yield break;
            }

            // Select new one
            TurnOrderDisplayEntry newOne = _turnOrderEntries.Find(delegate (TurnOrderDisplayEntry e) { return (e.Character == character); });
            _currentlySelectedTurnOrderEntry = newOne;
            if (newOne != null)
            {
                yield return _currentlySelectedTurnOrderEntry.Select(true);
            }
        }

        // Highlight/UnHighlight a character in the timeline
        public void Highlight(BattleCharacter character, bool highlight = true)
        {
            // No character to select => no new entry
            if (character == null)
                return;

            TurnOrderDisplayEntry toHighlight = _turnOrderEntries.Find(delegate (TurnOrderDisplayEntry e) { return (e.Character == character); });
            if (toHighlight != null)
                toHighlight.Highlight(highlight);
        }

        protected override void DebugInputs()
        {
            base.DebugInputs();
        }

        #region Debug

        [System.Serializable]
        public class TurnOrderDisplayDebug
        {
            public TurnOrderDisplayDebug() { }
        }

        #endregion
    }

}
