/*
 * Fills one character's entry in the battle-end panel: portrait, appearance gauges, an injury
 * gauge and an optional wound trait. SetCharacter binds the character and refreshes every gauge.
 * PrepareForDisplay then writes the injury text, reading the character bound by SetCharacter, and
 * hides the injury gauge and wound holder. PlayAnimation reveals and tweens them, using the trait
 * stored by PrepareForDisplay, so the three calls must come in that order.
 */
using System.Collections;
using UnityEngine;

public class CharacterDamageDisplay : TPBehavior
{
    #region Fields
    [SerializeField]
    protected CharacterPortrait _portrait;

    [SerializeField]
    protected GameObject _stateGaugesHolder;

    [SerializeField]
    protected UIGrid _damagesHolder;

    [SerializeField]
    protected UILabel _injuryDescription;

    [SerializeField]
    protected CharacterStateGauge _injuryDisplay;

    [SerializeField]
    protected GameObject _woundDisplayHolder;

    [SerializeField]
    protected UILabel _noDamageDescription;

    protected TraitDisplay _woundDisplay;

    [Space(10f)]
    public CharacterDamageDisplayDebug DbgDataCharacterDamageDisplay;

    [System.Serializable]
    public class CharacterDamageDisplayDebug
    {
    }
    #endregion

    #region Main Behaviour
    protected override void Awake()
    {
        base.Awake();

        this._injuryDisplay.InvertValue = true;

        // Includes inactive children, since the wound holder may be disabled.
        this._woundDisplay = this._woundDisplayHolder.GetComponentInChildren<TraitDisplay>(true);
    }




    #endregion

    #region Settings Methods
    public void SetCharacter(CharacterEntity character)
    {
        this._portrait.SetContent(character);

        // Each gauge under the holder is bound and refreshed, so it shows the character's values
        // at this moment.
        CharacterStateGauge[] appearanceStates = this._stateGaugesHolder.GetComponentsInChildren<CharacterStateGauge>();
        foreach (CharacterStateGauge gauge in appearanceStates)
        {
            gauge.TargetCharacter = character;
            gauge.Refresh();
        }

        this._injuryDisplay.TargetCharacter = character;
        this._injuryDisplay.Refresh();
    }
    #endregion

    #region Content Setting Methods
    public void PrepareForDisplay(string injuryDescription, bool injured, CharacterTrait trait)
    {
        // Exactly one of the two labels is active, and both use the same localized format with the
        // character's name and the given description.
        this._noDamageDescription.gameObject.SetActive(!injured);
        this._injuryDescription.gameObject.SetActive(injured);
        if (injured)
        {
            this._injuryDescription.text = Localization.Format("BattleEndPopup_InjuryDescription", this._injuryDisplay.TargetCharacter._Name, injuryDescription);
            this._woundDisplayHolder.gameObject.SetActive(trait != null);
            this._woundDisplay.Trait = trait;
            this._damagesHolder.Reposition();
        }
        else
        {
            this._noDamageDescription.text = Localization.Format("BattleEndPopup_InjuryDescription", this._injuryDisplay.TargetCharacter._Name, injuryDescription);
        }

        // Both end up hidden whichever branch ran; PlayAnimation shows them.
        this._injuryDisplay.gameObject.SetActive(false);
        this._woundDisplayHolder.gameObject.SetActive(false);
    }
    #endregion

    #region Animation Methods
    public IEnumerator PlayAnimation()
    {
        // The injury gauge animates only when the character's current value for its state differs
        // from the value the gauge shows.
        float newInjury = this._injuryDisplay.TargetCharacter.GetStateValueFromId(this._injuryDisplay.StateId);
        if (newInjury != this._injuryDisplay.Value)
        {
            this._injuryDisplay.gameObject.SetActive(true);
            CharacterStateGauge[] appearanceStates = this._stateGaugesHolder.GetComponentsInChildren<CharacterStateGauge>();
            foreach (CharacterStateGauge gauge in appearanceStates)
            {
                // Only the first appearance gauge with the same state id is un-attenuated and
                // tweened. It runs alongside the injury gauge, whose tween is the one awaited.
                if (gauge.StateId == this._injuryDisplay.StateId)
                {
                    gauge.Attenuated = false;
                    StartCoroutine(gauge.TweenTo(newInjury, -1f, -1f));
                    break;
                }
            }
            yield return this._injuryDisplay.TweenTo(newInjury, -1f, -1f);
        }

        // The wound trait is revealed only after the injury tween has finished.
        if (this._woundDisplay.Trait != null)
        {
            this._woundDisplayHolder.gameObject.SetActive(true);
            yield return this._woundDisplay.TweenTo(-1, -1, true);
        }
    }

    #endregion
    #region Core Behaviour
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
