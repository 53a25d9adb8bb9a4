/*
 * Runs the character sheet popup: a header with name, title, portraits, level and XP, plus state
 * gauges, skill categories, skills, opinion rows about the other characters, pooled good and bad
 * trait displays and a fight page. Awake collects the child displays once. SetCharacter then
 * pushes one character into all of them, and it runs again on each change of character and after
 * the level-up popup adds a trait. Display sets the character before the base popup shows, and
 * OnPopupDisplay picks the first page from a flag that it resets afterwards. Portrait textures are
 * unloaded when the character changes or the popup hides, and leaving the traits tab marks traits
 * as seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using CydaRex;

public class CharacterSheetPopup : FadingPopup {
    #region fields

    [Header("Page Management")]
    [SerializeField]
    protected UIToggle _defaultPageTab = null;
    [SerializeField]
    protected UIToggle _skillsPageTab = null;
    [SerializeField]
    protected UIToggle _traitsPageTab = null;

    [Header("Character")]
    [SerializeField]
    protected UILabel _nameDisplay = null;
    [SerializeField]
    protected UILabel _titleDisplay = null;
    [SerializeField]
    protected UI2DSprite _portraitDisplay = null;
    [SerializeField]
    protected UILabel _levelDisplay = null;
    [SerializeField]
    protected UISprite _xpGauge = null;

    [Header("Bio")]
    [SerializeField]
    protected UILabel _biographyDisplay = null;
    [SerializeField]
    protected UI2DSprite _bioPortrait = null;

    [Header("Traits")]
    [SerializeField]
    protected Notification _newTraitsNotification = null;
    [SerializeField]
    protected TraitDisplay _traitDisplayPrefab = null;
    [SerializeField]
    protected UIGrid _goodTraitsHolder = null;
    [SerializeField]
    protected UIGrid _badTraitsHolder = null;
    [SerializeField]
    protected UIScrollView _traitsScrollView = null;

    [Header("Fight")]
    [SerializeField]
    protected FightPage _fightPage = null;

    [Space]
    [SerializeField]
    protected UIButton _dismissButton = null;
    /// <summary>
    /// Found among the children in Awake rather than assigned in the inspector. Hiding the sheet
    /// closes this nested popup first.
    /// </summary>
    protected LevelUpPopup _levelUpPopup = null;
    /// <summary>
    /// These arrays are filled once in Awake from child components, so SetCharacter only updates
    /// the displays that existed at that point.
    /// </summary>
    protected CharOpinionDisplay[] _affinityDisplays = null;
    protected CharacterStateGauge[] _stateGauges = null;
    protected CharacterSkillDisplay[] _skillDisplays = null;
    protected SkillCategoryDisplay[] _skillCategoryDisplays = null;
    protected CharacterEntity _character = null;

    /// <summary>
    /// Set by Display and consumed by OnPopupDisplay, which puts it back to false.
    /// </summary>
    protected bool _openDirectlySkillPage = false;

    /// <summary>
    /// Used by OpenLevelUpPopup to wait two frames after the sheet has been displayed.
    /// </summary>
    protected CydaRex.WaitForFrames waitForTwoframes = new CydaRex.WaitForFrames(2);

    #region page management

    /// <summary>
    /// The page that GoToPage last activated. Null once the popup is hidden.
    /// </summary>
    protected GameObject _currentPage = null;
    #endregion

    #endregion

    #region custom inits

    /// <summary>
    /// We automatically find all the CharacterStateGauge and CharacterSkillDisplay
    /// </summary>
    protected override void Awake() {
        // Subscribes to trait additions from the level-up popup so the sheet redraws. Also listens
        // to the traits tab so that leaving it marks traits as seen.
        base.Awake();
        _levelUpPopup = GetComponentInChildren<LevelUpPopup>();
        _levelUpPopup.TraitAdded += OnLevelUpPopupTraitAdded;
        _skillCategoryDisplays = GetComponentsInChildren<SkillCategoryDisplay>();
        _skillDisplays = GetComponentsInChildren<CharacterSkillDisplay>();
        _stateGauges = GetComponentsInChildren<CharacterStateGauge>();
        _affinityDisplays = GetComponentsInChildren<CharOpinionDisplay>();
        _traitsPageTab.onChange.Add(new EventDelegate(OnTraitTabToggleChanged));
    }

    #endregion

    #region methods
    /// <summary>
    /// Walks the arrays filled in Awake, so Awake must have run first. Unloads the previous
    /// portraits before the new ones are assigned.
    /// </summary>
    public void SetCharacter(CharacterEntity character) {
        CleanLoadedTextures();
        _character = character;
        _nameDisplay.text = character._Name;
        _titleDisplay.text = character._Title;
        _biographyDisplay.text = character.GetBio();
        _bioPortrait.sprite2D = character._BioPortrait;
        _portraitDisplay.sprite2D = character._PortraitBig;
        _levelDisplay.text = _character._Level.ToString();
        _xpGauge.fillAmount = _character.GetXpAsPercentage01();

        _levelUpPopup.TargetCharacter = _character;

        // Each state gauge and each skill category gets the character and refreshes immediately;
        // skill displays only get the character assigned.
        for (int i = 0; i < _stateGauges.Length; ++i) {
            if (_stateGauges[i] != null) {
                _stateGauges[i].TargetCharacter = _character;
                _stateGauges[i].Refresh();
            }
        }
        foreach (SkillCategoryDisplay categoryDisplay in _skillCategoryDisplays) {
            categoryDisplay.Character = _character;
            categoryDisplay.Refresh();
        }

        for (int i = 0; i < _skillDisplays.Length; ++i) {
            _skillDisplays[i].TargetCharacter = _character;
        }
        // Fills opinion rows in the order of the character manager's list, skipping the shown
        // character, so with four characters three rows are filled and any remaining rows are
        // hidden. If rows run out, an error is logged and the remaining characters are left out.
        int affinityIndex = 0;
        foreach (CharacterEntity character2 in TPSingleton<CharactersManager>.Get(false)._Characters) {
            if (affinityIndex >= _affinityDisplays.Length) {
                Debug.LogError("the number of CharOpinionDisplay is smaller than the number of CharacterEntity, cannot display all opinions");
                break;
            }
            if (character2 != _character) {
                _affinityDisplays[affinityIndex].SetValue(_character, character2);
                _affinityDisplays[affinityIndex].gameObject.SetActive(true);
                affinityIndex++;
            }
        }
        for (; affinityIndex < _affinityDisplays.Length; affinityIndex++) {
            _affinityDisplays[affinityIndex].gameObject.SetActive(false);
        }

        // traits
        List<TraitDisplay> badTraitDisplaysPool = new List<TraitDisplay>(_badTraitsHolder.GetComponentsInChildren<TraitDisplay>(true));
        // Both pools include inactive displays, so displays hidden for an earlier character are
        // reused before SetTraitInTraitDisplay instantiates new ones.
        List<TraitDisplay> goodTraitDisplaysPool = new List<TraitDisplay>(_goodTraitsHolder.GetComponentsInChildren<TraitDisplay>(true));
        // Bad and good traits each fill their own pool from index 0. After the loop, each index
        // equals the number of traits shown in that grid.
        int badTraitsIndex = 0;
        int goodTraitsIndex = 0;
        int newTraitsNotificationValue = 0;
        foreach (System.Collections.Generic.KeyValuePair<E_TraitType, List<CharacterTrait>> pair in _character._TraitsManager._Traits) {
            foreach (CharacterTrait trait in pair.Value) {
                if (trait._Data._Bad) {
                    SetTraitInTraitDisplay(trait, _badTraitsHolder, badTraitDisplaysPool, badTraitsIndex);
                    badTraitDisplaysPool[badTraitsIndex++].gameObject.SetActive(true);
                }
                else {
                    SetTraitInTraitDisplay(trait, _goodTraitsHolder, goodTraitDisplaysPool, goodTraitsIndex);
                    goodTraitDisplaysPool[goodTraitsIndex++].gameObject.SetActive(true);
                }
                // Unseen traits are counted across both grids for the new-traits badge.
                if (!trait.AlreadySeen) {
                    newTraitsNotificationValue++;
                }
            }
        }
        _newTraitsNotification.Value = newTraitsNotificationValue;
        // Displays beyond the used count stay pooled but hidden; for example, a pool of five with
        // two bad traits hides entries 2 to 4.
        for (; badTraitsIndex < badTraitDisplaysPool.Count; ++badTraitsIndex) {
            badTraitDisplaysPool[badTraitsIndex].gameObject.SetActive(false);
        }
        for (; goodTraitsIndex < goodTraitDisplaysPool.Count; ++goodTraitsIndex) {
            goodTraitDisplaysPool[goodTraitsIndex].gameObject.SetActive(false);
        }
        // Grids are repositioned after all activations so that hidden entries leave no gaps, and
        // the scroll view goes back to its start.
        _goodTraitsHolder.Reposition();
        _badTraitsHolder.Reposition();
        _traitsScrollView.ResetPosition();

        // fight
        _fightPage.SetCharacter(character);

        // The main character cannot be dismissed, so its dismiss button is disabled.
        _dismissButton.isEnabled = !character._MainCharacter;
    }
    /// <summary>
    /// Only one page is active at a time. Passing null just hides the current one.
    /// </summary>
    public void GoToPage(GameObject page) {
        if (_currentPage != null) _currentPage.SetActive(false);
        _currentPage = page;
        if (_currentPage != null) {
            _currentPage.SetActive(true);
            // Localization for the newly set page if possible
            _currentPage.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        }
        _traitsScrollView.ResetPosition();
    }
    /// <summary>
    /// The character is set before base.Display so the popup opens with its content ready. By
    /// default it opens on the skills page.
    /// </summary>
    public void Display(CharacterEntity character, bool openDirectlySkillPage = true) {
        SetCharacter(character);
        _openDirectlySkillPage = openDirectlySkillPage;
        base.Display();
    }

    public override void OnPopupDisplay() {
        base.OnPopupDisplay();
        // Setting the tab off and then on makes the toggle change state even when it was already
        // selected, so its change handlers run on every display.
        if (!_openDirectlySkillPage) {
            _defaultPageTab.Set(false, true);
            _defaultPageTab.Set(true, true);
        }
        else {
            _skillsPageTab.Set(false, true);
            _skillsPageTab.Set(true, true);
        }
        // Reset so that a later display which does not go through Display falls back to the
        // default page.
        _openDirectlySkillPage = false;
    }
    /// <summary>
    /// While the level-up popup is open, a hide request closes only that popup and the sheet stays
    /// up. A second request closes the sheet.
    /// </summary>
    public override void Hide() {
        if (_LevelUpPopup._Visible) {
            _LevelUpPopup.Hide();
        }
        else {
            base.Hide();
        }
    }
    public override void OnPopupHidden() {
        base.OnPopupHidden();
        GoToPage(null);
        // Switching the traits tab off with notification runs OnTraitTabToggleChanged, which marks
        // the character's traits as seen.
        if (_traitsPageTab.value) {
            _traitsPageTab.Set(false, true);
        }

        CleanLoadedTextures();
        _fightPage.CleanLoadedTextures();
    }

    /// <summary>
    /// Each of these coroutines hides the sheet and waits until it has fully closed before handing
    /// over to the camera, the inventory popup or the dialogue system.
    /// </summary>
    protected IEnumerator HideAndAutoScrollToCharacter(CharacterEntity target) {
        Hide();
        yield return WaitForClosure();
        TPSingleton<CharactersManager>.Get(false).AutoScrollCamToCharacter(target, -1.0f);
    }
    protected IEnumerator HideAndUseItemPopup(CharacterEntity target) {
        Hide();
        yield return WaitForClosure();
        TPSingleton<Logic>.Get(false).PopupsRef.InventoryPopup.Display(target);
    }
    protected IEnumerator HideAndStartDismissDialogue() {
        Hide();
        yield return WaitForClosure();
        // Looks up the conversation by the character's dismissal dialogue id. A null title means
        // no conversation matches, and only a warning is logged.
        string dialogueTitle = DialogueHelpers.GetConversationTitleFromId(_character.KickDialogueId);
        if (dialogueTitle != null) {
            DialogueManager.Instance.StartConversation(dialogueTitle);
        }
        else {
            Debug.LogWarning("KickDialogueId doesnt correspond to any existing dialogue", this);
        }
    }

    /// <summary>
    /// Waits for the sheet to finish displaying, then two more frames, before opening the level-up
    /// popup on top of it.
    /// </summary>
    protected IEnumerator OpenLevelUpPopup() {
        yield return WaitForDisplayed();
        yield return waitForTwoframes;
        _LevelUpPopup.Display();
    }
    public void DisplayAndOpenLvlUp(CharacterEntity character) {
        Display(character);
        StartCoroutine(OpenLevelUpPopup());
    }

    #endregion

    #region internal methods

    /// <summary>
    /// Unloads the textures of both portrait sprites and clears them. A sprite that is already null
    /// is skipped, so a second call does nothing.
    /// </summary>
    private void CleanLoadedTextures() {
        if (_bioPortrait.sprite2D != null) {
            Resources.UnloadAsset(_bioPortrait.sprite2D.texture);
            _bioPortrait.sprite2D = null;
        }
        if (_portraitDisplay.sprite2D != null) {
            Resources.UnloadAsset(_portraitDisplay.sprite2D.texture);
            _portraitDisplay.sprite2D = null;
        }
    }

    /// <summary>
    /// Grows the pool by instantiating the prefab under the holder until the index exists, then
    /// assigns the trait. The caller activates the display.
    /// </summary>
    private void SetTraitInTraitDisplay(CharacterTrait trait, UIGrid holder, List<TraitDisplay> correspondingList, int index) {
        while (correspondingList.Count <= index) {
            GameObject newTraitDisplay = NGUITools.AddChild(holder.gameObject, _traitDisplayPrefab.gameObject);
            correspondingList.Add(newTraitDisplay.GetComponent<TraitDisplay>());
        }
        correspondingList[index].Trait = trait;
    }
    #endregion

    #region getters/setters

    public LevelUpPopup _LevelUpPopup { get { return _levelUpPopup; } }

    #endregion

    #region UI callbacks
    /// <summary>
    /// Does nothing while the level-up popup is open. When the traits tab is active, its toggle
    /// does not change on a switch of character, so the traits of the character being left are
    /// marked as seen here instead.
    /// </summary>
    public void OnPreviousCharacterButtonClicked() {
        if (_LevelUpPopup._Visible) return;
        CharacterEntity previousChar =
            TPSingleton<CharactersManager>.Get(false).GetPreviousLivingCharacter(_character);
        // A null result or the same character leaves the sheet unchanged.
        if (previousChar != null && previousChar != _character) {
            if(_traitsPageTab.value) {
                _character._TraitsManager.MarkAllTraitsAsAlreadySeen();
            }
            SetCharacter(previousChar);
        }
    }

    /// <summary>
    /// Mirrors the previous-character handler in the other direction.
    /// </summary>
    public void OnNextCharacterButtonClicked() {
        if (_LevelUpPopup._Visible) return;
        CharacterEntity nextChar =
            TPSingleton<CharactersManager>.Get(false).GetNextLivingCharacter(_character);
        if (nextChar != null && nextChar != _character) {
            if(_traitsPageTab.value) {
                _character._TraitsManager.MarkAllTraitsAsAlreadySeen();
            }
            SetCharacter(nextChar);
        }
    }

    public void OnAutoScrollButtonClicked() {
        StartCoroutine(HideAndAutoScrollToCharacter(_character));
    }

    public void OnUseItemButtonClicked() {
        StartCoroutine(HideAndUseItemPopup(_character));
    }

    public void OnDismissCharacterButtonClicked() {
        StartCoroutine(HideAndStartDismissDialogue());
    }

    /// <summary>
    /// Redraws the whole sheet so that a trait gained on level-up appears at once.
    /// </summary>
    void OnLevelUpPopupTraitAdded() {
        SetCharacter(_character);
    }
    /// <summary>
    /// UIToggle.current is the toggle that raised the change. Only active trait displays are
    /// collected and refreshed, which drops their new markers, and the badge is cleared.
    /// </summary>
    void OnTraitTabToggleChanged() {
        if (!UIToggle.current.value && _character != null/*we only mark as seen when the tab becomes deactivated, to display the "new" pills as long as u stay on the tab*/) {
            _character._TraitsManager.MarkAllTraitsAsAlreadySeen();

            List<TraitDisplay> badTraitDisplaysPool = new List<TraitDisplay>(_badTraitsHolder.GetComponentsInChildren<TraitDisplay>());
            List<TraitDisplay> goodTraitDisplaysPool = new List<TraitDisplay>(_goodTraitsHolder.GetComponentsInChildren<TraitDisplay>());
            for (int i = 0; i < badTraitDisplaysPool.Count; i++) {
                badTraitDisplaysPool[i].RefreshContent();
            }
            for (int i = 0; i < goodTraitDisplaysPool.Count; i++) {
                goodTraitDisplaysPool[i].RefreshContent();
            }

            _newTraitsNotification.Value = 0;
        }
    }

    /// <summary>
    /// Shows the level tooltip of the current character, which must already be set.
    /// </summary>
    void OnLevelTooltip(bool show) {
        if (show) {
            UITooltip.Show(_character.GetLevelTooltip());
        }
        else {
            UITooltip.Hide();
        }
    }
    #endregion

    #region debug

    // Inspector debugging
    [System.Serializable]
    public class CharacterSheetPopupDebug {
    }
    public CharacterSheetPopupDebug CustomDebug;

    /// <summary>
    /// Overrided DebugInputs to test some behaviours with keyboard inputs
    /// </summary>
    protected override void DebugInputs() {
        base.DebugInputs();
    }

    #endregion
}
