/*
 * Shows a group statistic made of several named float sub-statistics for one character, each drawn
 * by a child integer statistic display. Awake collects the child displays already under this
 * object. Init takes the target's dictionary, optionally sorts it, and feeds up to
 * childStatisticsCount entries into the children, cloning the first child when more are needed and
 * deactivating the rest. Each child ranks the target against every character through a getter that
 * truncates the float to int and falls back to a default for characters without that key. A
 * placeholder shows when nothing is listed, and the grid is laid out last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterMultipleFloatStatisticsDisplay : ACharacterStatisticDisplay
{
        #region Inspector Data

        [Header("Child Statistics")]
        [Tooltip("used for the label of the child statistics")]
        [SerializeField]
        protected string _childStatisticsLocalizationPrefix = "Statistic_";
        
        [Tooltip("if a child statistic is not found (when ranking we have to search for each statistic in every characters), this value will be used instead")]
        [SerializeField]
        protected int _childStatisticsDefaultValue = 0;

        [SerializeField]
        protected GameObject _noChildStatiticsDisplay;

        [SerializeField]
        protected UIGrid _childStatisticsHolder;

        /// <summary>
        /// Filled in Awake from existing children and grown by cloning in Init. It never shrinks,
        /// so surplus entries stay in the list and are deactivated.
        /// </summary>
        protected List<CharacterIntStatisticDisplay> _childStatisticDisplays;

        #endregion

        #region Debug Data

        [Serializable]
        public class CharacterIntStatisticsDisplayDebug
        {

        }
        [Space(10f)]
        public CharacterIntStatisticsDisplayDebug DbgDataCharacterIntStatisticsDisplay;

        #endregion

        #region Unity Callbacks

        protected override void Awake()
        {
                base.Awake();

                // GetComponentsInChildren without includeInactive skips inactive objects, so child
                // displays that start inactive are not collected and can't serve as the clone
                // source.
                _childStatisticDisplays = new List<CharacterIntStatisticDisplay>(GetComponentsInChildren<CharacterIntStatisticDisplay>());
        }

        #endregion

        #region Refresh

        /// <summary>
        /// characterID must be a key of charactersStatistics, since the indexer throws for a
        /// missing key. getter must return a non-null dictionary for every character, because each
        /// child's getter calls it on all of them while ranking. Passing Error as
        /// childStatisticsSorting keeps the dictionary's enumeration order. rankingOrder is passed
        /// on to every child unchanged.
        /// </summary>
        public void Init(E_StatisticCategory category,
                        string statisticName,
                        Dictionary<string, SavedData_Character> charactersStatistics,
                        string characterID,
                        Func<SavedData_Character, Dictionary<string, float>> getter,
                        int childStatisticsCount,
                        TPHelpers.E_GenericComparison childStatisticsSorting = TPHelpers.E_GenericComparison.More,
                        TPHelpers.E_GenericComparison rankingOrder = TPHelpers.E_GenericComparison.More)
        {
                SetHeader(category, statisticName);

                SavedData_Character targetCharacter = charactersStatistics[characterID];
                if (targetCharacter != null)
                {
                        // Stays empty when there are no child displays, because there is nothing
                        // to clone then, so the placeholder below is shown.
                        List<KeyValuePair<string, float>> pairsToShow = new List<KeyValuePair<string, float>>();

                        // Child
                        if (_childStatisticDisplays.Count > 0)
                        {
                                Dictionary<string, float> childStat = getter(targetCharacter);

                                foreach (var pair in childStat)
                                {
                                        pairsToShow.Add(pair);
                                }

                                // Sorting
                                if (childStatisticsSorting != TPHelpers.E_GenericComparison.Error)
                                {
                                        // The comparer returns -1 when a passes the comparison
                                        // against b and 1 otherwise. List.Sort is not stable, so
                                        // the relative order of equal values is not kept.
                                        pairsToShow.Sort((a, b) => TPHelpers.GenericComparison(a.Value, b.Value, childStatisticsSorting) ? -1 : 1);
                                }

                                // Display
                                int usedDisplays = 0;
                                foreach (var pair in pairsToShow)
                                {
                                        // End the display here
                                        if (usedDisplays >= childStatisticsCount)
                                        {
                                                // childStatisticsCount caps how many entries are
                                                // shown. At 0 or below none are shown and every
                                                // child is deactivated by the loop below.
                                                break;
                                        }

                                        // Add a new statistic display clone to the list if we have less display than we should for the target properties
                                        if (usedDisplays >= _childStatisticDisplays.Count)
                                        {
                                                // The clone goes under the first child's parent.
                                                // usedDisplays equals Count here, so the clone lands
                                                // at index usedDisplays. For example, with 2
                                                // children and 4 entries to show, two clones are
                                                // added and kept for later calls.
                                                _childStatisticDisplays.Add(GameObject.Instantiate(_childStatisticDisplays[0], _childStatisticDisplays[0].transform.parent));
                                        }

                                        // Init
                                        _childStatisticDisplays[usedDisplays].Init(category,
                                                                        Localization.Get(_childStatisticsLocalizationPrefix + pair.Key),
                                                                        charactersStatistics,
                                                                        characterID,
                                                                        (savedData) =>
                                                                        {
                                                                                // pair is the foreach variable, which C# captures
                                                                                // per iteration, so each child's getter reads its
                                                                                // own key.
                                                                                Dictionary<string, float> statistics = getter(savedData);
                                                                                if (statistics.ContainsKey(pair.Key))
                                                                                {
                                                                                       // The cast truncates toward zero, e.g. 2.9 is shown
                                                                                       // and ranked as 2.
                                                                                       return (int)statistics[pair.Key];
                                                                                }
                                                                                else
                                                                                {
                                                                                        return _childStatisticsDefaultValue;
                                                                                }
                                                                        },
                                                                        rankingOrder);
                                        
                                        // Activated after Init so that a child hidden by an
                                        // earlier call with fewer entries appears again.
                                        _childStatisticDisplays[usedDisplays].gameObject.SetActive(true);

                                        ++usedDisplays;
                                }

                                // Disable remaining displays
                                for (; usedDisplays < _childStatisticDisplays.Count; ++usedDisplays)
                                {
                                        // Hides every child past the last used index, including
                                        // clones made by an earlier call with more entries.
                                        _childStatisticDisplays[usedDisplays].gameObject.SetActive(false);
                                }
                        }

                        if (_noChildStatiticsDisplay != null)
                        {
                                // Shows when there are no child displays or the target has no
                                // entries. It stays hidden when entries exist but
                                // childStatisticsCount is 0.
                                _noChildStatiticsDisplay.SetActive(_childStatisticDisplays.Count <= 0 || pairsToShow.Count <= 0);
                        }

                        if (_childStatisticsHolder != null)
                        {
                                // Runs after the activation changes so the grid lays out the
                                // children in their new states.
                                _childStatisticsHolder.Reposition();
                        }
                }
                else
                {
                        // Reached only when the dictionary holds null for characterID.
                        TPDebug.LogError("targetID not found in statistics dictionary", this);
                }
        }

        #endregion

        #region Debuging

        protected override void DebugInputs()
        {
                base.DebugInputs();
        }

        #endregion
}
