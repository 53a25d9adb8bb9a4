/*
 * Shows one integer statistic for a chosen character and where that character ranks among all
 * characters in a saved statistics dictionary. Init writes the header through the base class and
 * reads the value with the caller's getter. It then counts how many other characters pass the
 * comparison against the target and hands the rank and total to SetRanking. SetRanking fills the
 * rank text and shows a medal only for the top few places.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterIntStatisticDisplay : ACharacterStatisticDisplay
{
        #region Inspector Data

        [Header("Value")]
        [SerializeField]
        protected UILabel _valueDisplay;

        [Header("Ranking")]
        [SerializeField]
        protected GameObject _rankingHolder;

        [SerializeField]
        protected UISprite _medalIcon;

        [SerializeField]
        protected UILabel _rankingDisplay;

        #endregion

        protected const string __RANKING_ICON_SPRITENAME_PREFIX = "UI_Stats_Medal_";
        /// <summary>
        /// Ranks at or below this get a medal sprite named by appending the rank to the prefix,
        /// e.g. rank 2 gives UI_Stats_Medal_2; worse ranks hide the icon.
        /// </summary>
        protected const int __ICON_MAX_RANKING = 3;

        #region Debug Data

        [Serializable]
        public class CharacterIntStatisticsDisplayDebug
        {

        }
        [Space(10f)]
        public CharacterIntStatisticsDisplayDebug DbgDataCharacterIntStatisticsDisplay;

        #endregion

        #region Refresh

        /// <summary>
        /// charactersStatistics must contain characterID, because the indexer throws
        /// KeyNotFoundException for a missing key, so the error branch is reached only when the
        /// stored value is null. The getter is called on every character in the dictionary when
        /// ranking is on. Passing Error as rankingOrder hides the ranking block.
        /// </summary>
        public void Init(E_StatisticCategory category,
                        string statisticName,
                        Dictionary<string, SavedData_Character> charactersStatistics,
                        string characterID,
                        Func<SavedData_Character, int> getter,
                        TPHelpers.E_GenericComparison rankingOrder = TPHelpers.E_GenericComparison.More)
        {
                SetHeader(category, statisticName);

                SavedData_Character targetCharacter = charactersStatistics[characterID];
                if (targetCharacter != null)
                {
                        if (_valueDisplay != null)
                        {
                                // The value is wrapped in bold markup tags that the label renders.
                                _valueDisplay.text = string.Format("[b]{0}[/b]", getter(targetCharacter));
                        }

                        // User can disable ranking display
                        if (rankingOrder != TPHelpers.E_GenericComparison.Error)
                        {
                                // Unlike the labels, _rankingHolder is used without a null check,
                                // so it must be assigned whenever ranking is enabled.
                                _rankingHolder.SetActive(true);

                                // Rank
                                int ranking = 1;
                                // The rank starts at 1 and gains one for each other character
                                // whose value passes GenericComparison against the target's value
                                // under rankingOrder; the target is skipped by key. For example,
                                // if three other characters pass, the rank is 4.
                                foreach (var entry in charactersStatistics)
                                {
                                        if (entry.Key != characterID && TPHelpers.GenericComparison(getter(entry.Value), getter(targetCharacter), rankingOrder))
                                        {
                                                ranking++;
                                        }
                                }
                                // The total is the dictionary size, which includes the target
                                // character.
                                SetRanking(ranking, charactersStatistics.Count);
                        }
                        else
                        {
                                _rankingHolder.SetActive(false);
                        }
                }
                else
                {
                        TPDebug.LogError("targetID not found in statistics dictionary", this);
                }
        }

        protected void SetRanking(int ranking, int maxRank)
        {
                // Text
                if (_rankingDisplay != null)
                {
                        // Reads as rank over total, e.g. 2/5.
                        _rankingDisplay.text = ranking.ToString() + "/" + maxRank.ToString();
                }

                // Icon
                if (_medalIcon != null)
                {
                        // Alpha hides the medal instead of deactivating it. The sprite name is
                        // changed only for medal ranks, so a hidden icon keeps its last sprite.
                        _medalIcon.alpha = ranking <= __ICON_MAX_RANKING ? 1 : 0;
                        if (ranking <= __ICON_MAX_RANKING)
                        {
                                _medalIcon.spriteName = __RANKING_ICON_SPRITENAME_PREFIX + ranking;
                        }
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
