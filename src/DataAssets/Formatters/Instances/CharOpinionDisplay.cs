/*
 * Fills one row of a character's relationship list with another character's name, small portrait
 * layers, a two-sided gauge for the pair's combined relationship score and a signed percentage for
 * their default opinion multiplier. SetValue is the entry point and stores both characters.
 * OnClick and OnTooltip read the stored pair later, so they do nothing useful until SetValue has
 * run with two different characters. Passing the same character twice hides the row instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/*
This file defines the behaviour of the UI item representing the opinion between 2 characters
*/

public class CharOpinionDisplay : TPBehavior {
    [SerializeField]
    protected UILabel _nameLabel = null;
    [SerializeField]
    protected UISprite _portraitFront = null;
    [SerializeField]
    protected UISprite _portraitBack = null;
    [SerializeField]
    protected UIProgressBar _positiveValueGauge = null;
    [SerializeField]
    protected UIProgressBar _negativeValueGauge = null;
    [SerializeField]
    protected UILabel _affinityDisplay = null;
    [SerializeField]
    protected DataFloatToColorTable _affinityValueToColor = null;

    private CharacterEntity _assignedCharacter = null;
    private CharacterEntity _targetCharacter = null;

    /// <summary>
    /// Logs an error and leaves the row as it was when the source character, the name label or
    /// either gauge is unassigned.
    /// </summary>
    public void SetValue (CharacterEntity character, CharacterEntity targetCharacter) {
        if (character == null || _nameLabel == null || _positiveValueGauge == null || _negativeValueGauge == null) {
            Debug.LogError("too much null references for me :(", this);
            return;
        }
        // A character has no opinion row about itself, so that case only hides the row and keeps
        // the previously stored pair.
        if (character != targetCharacter) {
            gameObject.SetActive(true);
            _assignedCharacter = character;
            _targetCharacter = targetCharacter;

            _nameLabel.text = targetCharacter._Name;
            _portraitFront.spriteName = targetCharacter._PortraitFgSmallSpriteName;
            _portraitBack.spriteName = targetCharacter._PortraitBgSmallSpriteName;

            float totalScore = CharacterEntity.GetTotalRelationshipScore(new List<CharacterEntity>() { character, targetCharacter });
            // Maps the score from the opinion range onto -1..1: a score equal to MIN gives -1, the
            // midpoint gives 0 and MAX gives 1.
            float totalScoreValue01 = 2.0f * ((totalScore - DataCharacterOpinion.__MIN_OPINION_VALUE) / (DataCharacterOpinion.__MAX_OPINION_VALUE - DataCharacterOpinion.__MIN_OPINION_VALUE) - 0.5f);
            float defaultAffinityMultiplierPercentage01 = CharacterEntity.GetDefaultOpinionMultiplier(new List<CharacterEntity>() { character, targetCharacter });
            _positiveValueGauge.value = totalScoreValue01;
            // The negative gauge takes the mirrored value, so a score below the midpoint drives it
            // with a positive amount while the positive gauge receives a negative one.
            _negativeValueGauge.value = -totalScoreValue01;
            // The multiplier is shown as a rounded percent whose format puts a plus sign on zero
            // and on positive values: 0.25 becomes +25% and -0.1 becomes -10%. The color lookup
            // uses the same percent scale, unrounded.
            _affinityDisplay.text = Mathf.Round(100.0f * defaultAffinityMultiplierPercentage01).ToString("+0;-#") + "%";
            _affinityDisplay.color = _affinityValueToColor.GetColorForValue(100.0f * defaultAffinityMultiplierPercentage01);

        } else {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the character sheet on the target character. Does nothing until SetValue has assigned
    /// one.
    /// </summary>
    public void OnClick() {
        if (_targetCharacter == null) return;
        TPSingleton<Logic>.Get(false).PopupsRef.CharacterSheetPopup.SetCharacter(_targetCharacter);
    }

    /// <summary>
    /// Builds the tooltip from the stored pair: the combined score, then each character's rounded
    /// opinion of the other in both directions, then the colored activity bonus percent and a
    /// closing hint. A hide event or a missing pair hides the tooltip.
    /// </summary>
    private void OnTooltip(bool show) {
        if (show && _assignedCharacter != null && _targetCharacter != null) {
            System.Text.StringBuilder finalText = new System.Text.StringBuilder();
            finalText.AppendFormat("[b]{0}[/b] [b]{1}[/b]", Localization.Get("Relationship"), Mathf.Round(CharacterEntity.GetTotalRelationshipScore(new List<CharacterEntity>() { _assignedCharacter, _targetCharacter })));
            finalText.AppendLine();
            finalText.AppendFormat("{0}{1}", "    ◦ ", Localization.Format("TOOLTIP_Relationship_OpinionAboutOther", _assignedCharacter._Name, _targetCharacter._Name, Mathf.Round(_assignedCharacter.GetOpinionValue(_targetCharacter._Name))));
            finalText.AppendLine();
            finalText.AppendFormat("{0}{1}", "    ◦ ", Localization.Format("TOOLTIP_Relationship_OpinionAboutOther", _targetCharacter._Name, _assignedCharacter._Name, Mathf.Round(_targetCharacter.GetOpinionValue(_assignedCharacter._Name))));
            finalText.AppendLine();
            finalText.AppendLine();

            float percentage01 = 100.0f;
            // Here the percent is rounded before the color lookup, so the shown number and its
            // color come from the same value.
            float affinityPercentage01 = Mathf.Round(percentage01 * CharacterEntity.GetDefaultOpinionMultiplier(new List<CharacterEntity>() { _assignedCharacter, _targetCharacter }));
            string coloredPercentage = TPHelpers.NguiFormattedColoredStringDisplay(affinityPercentage01.ToString("+0;-#") + "%", _affinityValueToColor.GetColorForValue(affinityPercentage01));

            finalText.AppendFormat("{0}{1}", "• ", Localization.Format("TOOLTIP_Relationship_ActivitiesBonus", coloredPercentage));
            finalText.AppendLine();
            finalText.AppendLine();

            finalText.Append(Localization.Get("TOOLTIP_Relationship_IncreaseOnActivities"));

            UITooltip.Show(finalText.ToString());
        }
        else {
            UITooltip.Hide();
        }
    }

    #region debug

    // Inspector debugging
    [System.Serializable]
    public class CharOpinionDisplayDebug {}
    public CharOpinionDisplayDebug CustomDebug;

    /// <summary>
    /// Overrided DebugInputs to test some behaviours with keyboard inputs
    /// </summary>
    protected override void DebugInputs() {
        base.DebugInputs();
    }

    #endregion

}
