/*
 * Lets the player pick one trait for a character with pending level-ups. Setting TargetCharacter
 * shows or hides the open button and its effect sprite. The open button calls Display, which fills
 * trait displays with the offered choices and locks navigation. OnTraitSelected records the chosen
 * toggle, and OnChoiceValidated applies it, raises TraitAdded and hides. DoHide waits for the hide
 * animation before clearing the selection and unlocking the buttons.
 */
using System;
using System.Collections;
using CydaRex;
using UnityEngine;
using UnityEngine.Events;

public class LevelUpPopup : TPBehavior
{
    #region Inspector
    // Scene References
    [SerializeField] protected UILabel _choiceTitle = null;
    [SerializeField] protected UIButton _validateButton = null;
    [SerializeField] protected UIButton _nextCharacterButton = null;
    [SerializeField] protected UIButton _previousCharacterButton = null;
    [SerializeField] protected UIButton _openPopupButton = null;
    [SerializeField] protected UISprite _fxLvlUpSprite = null;
    #endregion
    #region Variables
    protected TPAnimatedDisplay _animatedDisplay;
    protected TraitDisplay[] _traitDisplays;
    protected UIToggle _currentToggle;
    protected DataTrait _selectedTrait;
    protected CharacterEntity _character;
    #endregion
    #region Debug
    [Serializable]
    public class LevelPopupDebug
    {
    }
    public LevelPopupDebug CustomDebug;
    #endregion

    #region Events
    public event UnityAction TraitAdded;
    #endregion
    #region Accessors
    public CharacterEntity TargetCharacter
    {
        get { return _character; }
        // Both visuals follow _LevelUpCount at the moment of assignment; the character must not be
        // null.
        set { _character = value; _openPopupButton.gameObject.SetActive(_character._LevelUpCount > 0); _fxLvlUpSprite.gameObject.SetActive(_character._LevelUpCount > 0); }
    }
    public bool _Visible { get; private set; }
    #endregion

    #region TP Behaviour API
    protected override void Awake()
    {
        base.Awake();
        _animatedDisplay = GetComponent<TPAnimatedDisplay>();
        _traitDisplays = GetComponentsInChildren<TraitDisplay>();
        // Wired here, so TargetCharacter must be set before the open button can be clicked.
        EventDelegate.Add(_openPopupButton.onClick, Display);
    }
    #endregion

    #region Public API
    public void Display()
    {
        // Ignored while the show animation is already running.
        if (!_animatedDisplay._IsDisplaying)
        {
            _Visible = true;
            _choiceTitle.text = string.Format(Localization.Get("LevelUpPopup_ChoiceTitle"), _character._Name);
            DataTrait[] l_choices = _character.GetLevelUpTraitsSelection();
            int i = 0;

            // The two loops share i: choices fill displays up to the shorter array, then the rest
            // are hidden. With 3 choices and 4 displays, display 3 is hidden; with 5 choices, only
            // the first 4 are shown.
            for (; i < l_choices.Length; i++)
            {
                if (_traitDisplays.Length <= i)
                    break;

                _traitDisplays[i].TraitData = l_choices[i];
                _traitDisplays[i].gameObject.SetActive(true);
                // A choice is clickable if it stacks or the character does not already have it.
                _traitDisplays[i].GetComponentInParent<UIButton>().isEnabled = l_choices[i]._Stackable || _character._TraitsManager.GetTrait(l_choices[i]._ID) == null;
            }
            for (; i < _traitDisplays.Length; i++)
            {
                _traitDisplays[i].gameObject.SetActive(false);
            }
            _openPopupButton.isEnabled = false;
            _nextCharacterButton.isEnabled = false;
            _previousCharacterButton.isEnabled = false;
            // DoHide leaves the selection null, so the button normally starts disabled until
            // OnTraitSelected runs.
            _validateButton.isEnabled = _selectedTrait != null;

            StartCoroutine(_animatedDisplay.Display(true));
        }
    }
    public void Hide()
    {
        if (!_animatedDisplay._IsHiding)
        {
            StartCoroutine(DoHide());
        }
    }

    protected IEnumerator DoHide()
    {
        // Checked before the animation so the open button disappears as soon as the last level-up
        // is spent.
        if (_character._LevelUpCount <= 0)
        {
            _openPopupButton.gameObject.SetActive(false);
            _fxLvlUpSprite.gameObject.SetActive(false);
        }

        yield return _animatedDisplay.Display(false);

        // The toggle and selection are cleared only after the hide animation, and _Visible stays
        // true until the end.
        if (_currentToggle != null)
        {
            _currentToggle.Set(false);
        }
        _selectedTrait = null;

        _openPopupButton.isEnabled = true;
        _nextCharacterButton.isEnabled = true;
        _previousCharacterButton.isEnabled = true;
        _Visible = false;
    }
    public void OnTraitSelected(UIToggle sender, DataTrait trait)
    {
        // Toggle-off callbacks are ignored, so switching from one toggle to another doesn't clear
        // the new selection.
        if (sender.value && trait != null)
        {
            _currentToggle = sender;
            _selectedTrait = trait;
            _validateButton.isEnabled = true;
        }
    }
    public void OnChoiceValidated()
    {
        // Requires a selected trait; the validate button is only enabled once one is recorded.
        _character.SelectTrait(_selectedTrait._ID);
        if (TraitAdded != null)
        {
            TraitAdded();
        }
        Hide();
    }
    #endregion

    #region Tooling
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

}
