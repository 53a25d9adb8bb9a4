/*
 * Base for the side bar statistic widgets: subclasses call SetHeader first in their Init to put
 * the statistic's name in the optional name label, then fill in their own values.
 */
using UnityEngine;

public abstract class ACharacterStatisticDisplay : TPBehavior
{
        #region Inspector Data

        [Header("General")]
        [SerializeField]
        protected UISprite _categoryIcon;

        [SerializeField]
        protected UILabel _stateNameDisplay;

        #endregion

        protected const string __CATEGORY_ICON_SPRITENAME_PREFIX = "UI_StatisticCategory_";

        #region Refresh

        protected void SetHeader(E_StatisticCategory category, string statisticName)
        {
                // The name label is optional; when it's unassigned the header is left as it is.
                if (_stateNameDisplay != null)
                {
                        _stateNameDisplay.text = statisticName;
                }
        }

        #endregion
}
