/*
 * Options popup that binds NGUI sliders, toggles and labels to values held by SettingsManager,
 * DisplayManager and Localization. Each time the popup is shown, it copies the current settings
 * into the controls, refreshes the display, resolution and language labels, and shows or hides
 * scene-specific buttons. The public On...Changed and On...Clicked callbacks write control values
 * back to the managers and refresh only the matching label. All of these callbacks return early
 * while _dontUpdateAnything is set. That flag is cleared after Awake, or after the game-ready
 * event when a Logic instance exists. OnLocalize refreshes the labels without touching the
 * controls.
 */
using UnityEngine;
using System;

public class OptionsPopup : FadingPopup
{
    #region Inspector data
    public OptionsPopupDebug CustomDebug;
    [System.Serializable]
    public class OptionsPopupDebug
    {
    }
    #endregion

    #region Used from outside
    #endregion

    #region Serialized private data
    // General tab
    [SerializeField, Header("General")] protected UIToggle _defaultTab;
    [SerializeField] protected UIButton _resumeBtn;
    [SerializeField] protected UIButton _quitBtn;
    [SerializeField] protected UIButton _validateBtn;

    // Sounds tab
    [SerializeField, Header("Sound")] protected UISlider _masterSlider;
    [SerializeField] protected UILabel _masterValLbl;
    [SerializeField] protected UISlider _musicSlider;
    [SerializeField] protected UILabel _musicValLbl;
    [SerializeField] protected UISlider _ambientSlider;
    [SerializeField] protected UILabel _ambientValLbl;
    [SerializeField] protected UISlider _uiSlider;
    [SerializeField] protected UILabel _uiValLbl;

    // Display
    [SerializeField, Header("Display")] protected UILabel _displayModeLbl;
    [SerializeField] protected UILabel _resolutionsLbl;
    [SerializeField] protected UIButton _resolutionsLeftBtn;
    [SerializeField] protected UIButton _resolutionsRightBtn;
    [SerializeField] protected UILabel _languageLbl;

    // Gameplay
    [SerializeField, Header("Gameplay")] protected UISlider _dleSpeedSlider;
    [SerializeField] protected UILabel _dleSpeedValLbl;
    [SerializeField] protected UISlider _camScrollSpeedSlider;
    [SerializeField] protected UILabel _camScrollSpeedValLbl;
    [SerializeField] protected UISlider _camSequenceSpeedSlider;
    [SerializeField] protected UILabel _camSequenceSpeedValLbl;
    [SerializeField] protected UISlider _battleFeedbacksSpeedSlider;
    [SerializeField] protected UILabel _battleFeedbacksSpeedValLbl;
    [SerializeField] protected UIToggle _camParallaxToggle;
    [SerializeField] protected UIToggle _battleCamHandheldToggle;
    [SerializeField] protected UIToggle _battleStickyCharInfoToggle;
    #endregion

    #region Private/protected data
    /// <summary>
    /// Starts true, so every change and click callback is ignored until Awake, or the game-ready
    /// event, allows writes to the managers.
    /// </summary>
    bool _dontUpdateAnything = true;
    #endregion

    #region Setup and updates (Awake, Start, OnEnable, OnDisable, OnDestroy)
    protected override void Awake()
    {
        base.Awake();

        // When a Logic instance exists, writes stay blocked until its _OnGameReady event fires.
        // With no Logic instance, for example in a menu scene, writes are allowed as soon as Awake
        // finishes.
        if (TPSingleton<Logic>.Get(true) != null)
        {
            Logic.Get()._OnGameReady.AddListener(() =>
            {
                _dontUpdateAnything = false;
            });
        }
        else
        {
            _dontUpdateAnything = false;
        }
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Controls are reloaded from the managers on every opening, so values changed elsewhere
        // since the last opening are shown.
        UpdateContent(true);

        // Selecting the default tab on every display means the popup always opens on that tab
        // rather than the one last viewed.
        if (_defaultTab != null)
            _defaultTab.value = true;
    }
    #endregion

    #region Others
    /// <summary>
    /// Each slider present gets its setting. Volume sliders take the volume values, while speed
    /// sliders take the lerp factors, not the multipliers shown in their value labels.
    /// </summary>
    private void InitSliders()
    {
        /* Sound */
        if (_masterSlider != null)
            _masterSlider.value = SettingsManager.Get().MasterVolume;

        if (_musicSlider != null)
            _musicSlider.value = SettingsManager.Get().MusicVolume;

        if (_ambientSlider != null)
            _ambientSlider.value = SettingsManager.Get().AmbientVolume;

        if (_uiSlider != null)
            _uiSlider.value = SettingsManager.Get().UiVolume;

        /* Gameplay */
        if (_dleSpeedSlider != null)
            _dleSpeedSlider.value = SettingsManager.Get().DLE_SpeedLerpFactor;

        if (_battleFeedbacksSpeedSlider != null)
            _battleFeedbacksSpeedSlider.value = SettingsManager.Get()._BattleFeedbacksSpeedLerpFactor;

        if (_camScrollSpeedSlider != null)
            _camScrollSpeedSlider.value = SettingsManager.Get().ScrollSpeedLerpFactor;

        if (_camSequenceSpeedSlider != null)
            _camSequenceSpeedSlider.value = SettingsManager.Get().SequenceSpeedLerpFactor;
    }

    private void InitToggles()
    {
        /* Gameplay */
        if (_camParallaxToggle != null)
            _camParallaxToggle.value = SettingsManager.Get()._CamParallax;

        if (_battleCamHandheldToggle != null)
            _battleCamHandheldToggle.value = SettingsManager.Get()._BattleCamHandheld;

        if (_battleStickyCharInfoToggle != null)
            _battleStickyCharInfoToggle.value = SettingsManager.Get()._BattleStickyCharInfo;
    }
    #endregion

    #region Update display content
    /// <summary>
    /// OnLocalize passes false so that a language change only refreshes text and leaves the slider
    /// and toggle positions as they are.
    /// </summary>
    void UpdateContent(bool initControls = true)
    {
        if (initControls)
        {
            InitSliders();
            InitToggles();
        }

        UpdateDisplayModeDisplay();
        UpdateResolutionDisplay();
        UpdateLanguageDisplay();

        // Value labels next to sliders are not refreshed here; they are updated only by the change
        // callbacks.
        UpdateSceneDependantStuff();
    }

    void UpdateSceneDependantStuff()
    {
        // Quit and Resume are shown only when a Logic instance exists.
        if (_quitBtn != null)
            _quitBtn.gameObject.SetActive(Logic.Get(true) != null);

        if (_resumeBtn != null)
            _resumeBtn.gameObject.SetActive(Logic.Get(true) != null);

        // Validate is shown only when a MenuLogic instance exists.
        if (_validateBtn != null)
            _validateBtn.gameObject.SetActive(MenuLogic.Get(true) != null);
    }

    private void UpdateDisplayModeDisplay()
    {
        if (_displayModeLbl == null)
            return;

        // The key is "DisplayMode_" followed by the enum value's name, so every display mode needs
        // a matching localization key.
        _displayModeLbl.text = Localization.Get("DisplayMode_" + DisplayManager.Get().DisplayMode.ToString());
    }

    private void UpdateResolutionDisplay()
    {
        if (_resolutionsLbl == null)
            return;

        // Shows the chosen resolution as width by height, for example "1920x1080".
        _resolutionsLbl.text = string.Format("{0}x{1}", DisplayManager.Get()._ChosenResolution.width, DisplayManager.Get()._ChosenResolution.height);
    }

    private void UpdateLanguageDisplay()
    {
        if (_languageLbl == null)
            return;

        // Shows the raw language name as stored in Localization, not a translated string.
        _languageLbl.text = Localization.language;
    }

    public void OnDisplayModeLeftBtnClicked()
    {
        if (_dontUpdateAnything)
            return;

        // Only the display mode label is refreshed after the manager steps to the previous mode.
        DisplayManager.Get().PreviousDisplayMode();
        UpdateDisplayModeDisplay();
    }

    public void OnDisplayModeRightBtnClicked()
    {
        if (_dontUpdateAnything)
            return;

        DisplayManager.Get().NextDisplayMode();
        UpdateDisplayModeDisplay();
    }

    public void OnResolutionLeftBtnClicked()
    {
        if (_dontUpdateAnything)
            return;

        // After the manager steps the resolution, only the resolution label is refreshed.
        DisplayManager.Get().PreviousResolution();
        UpdateResolutionDisplay();
    }

    public void OnResolutionRightBtnClicked()
    {
        if (_dontUpdateAnything)
            return;

        DisplayManager.Get().NextResolution();
        UpdateResolutionDisplay();
    }

    public void OnLanguageLeftBtnClicked()
    {
        if (_dontUpdateAnything)
            return;

        // With no known languages there is nothing to cycle through, so the click is ignored.
        if ((Localization.knownLanguages == null) || (Localization.knownLanguages.Length == 0))
            return;

        // FindIndex returns -1 when the current language is not in the list. Decrementing -1 gives
        // -2, which wraps to the last language. With languages A, B, C and A current, the index
        // goes from 0 to -1 and wraps to 2, selecting C.
        int langIndex = Array.FindIndex(Localization.knownLanguages, lang => lang == Localization.language);
        if (--langIndex < 0)
            langIndex = Localization.knownLanguages.Length - 1;

        // The language label is not updated here; it refreshes when OnLocalize runs and calls
        // UpdateContent.
        Localization.language = Localization.knownLanguages[langIndex];
    }

    public void OnLanguageRightBtnClicked()
    {
        if (_dontUpdateAnything)
            return;

        if ((Localization.knownLanguages == null) || (Localization.knownLanguages.Length == 0))
            return;

        // Stepping right wraps past the end: with A, B, C and C current, the index goes from 2 to
        // 3 and wraps to 0. An unknown current language (-1) moves to index 0.
        int langIndex = Array.FindIndex(Localization.knownLanguages, lang => lang == Localization.language);
        if (++langIndex >= Localization.knownLanguages.Length)
            langIndex = 0;

        Localization.language = Localization.knownLanguages[langIndex];
    }
    #endregion

    #region Sound handling
    private void UpdateMasterVolumeDisplay()
    {
        if (_masterValLbl == null)
            return;

        // Volumes are shown as percentages, scaled by 100 and rounded, so 0.754 shows as 75.
        _masterValLbl.text = Mathf.RoundToInt(SettingsManager.Get().MasterVolume * 100).ToString();
    }

    private void UpdateMusicVolumeDisplay()
    {
        if (_musicValLbl == null)
            return;

        _musicValLbl.text = Mathf.RoundToInt(SettingsManager.Get().MusicVolume * 100).ToString();
    }

    private void UpdateAmbientVolumeDisplay()
    {
        if (_ambientValLbl == null)
            return;

        _ambientValLbl.text = Mathf.RoundToInt(SettingsManager.Get().AmbientVolume * 100).ToString();
    }

    private void UpdateUiVolumeDisplay()
    {
        if (_uiValLbl == null)
            return;

        _uiValLbl.text = Mathf.RoundToInt(SettingsManager.Get().UiVolume * 100).ToString();
    }

    public void OnMasterVolumeChanged()
    {
        if (_dontUpdateAnything || _masterSlider == null)
            return;

        // The label is then refreshed from the value read back from SettingsManager, not from the
        // slider.
        SettingsManager.Get().MasterVolume = _masterSlider.value;
        UpdateMasterVolumeDisplay();
    }

    public void OnMusicVolumeChanged()
    {
        if (_dontUpdateAnything || _musicSlider == null)
            return;

        SettingsManager.Get().MusicVolume = _musicSlider.value;
        UpdateMusicVolumeDisplay();
    }

    public void OnAmbientVolumeChanged()
    {
        if (_dontUpdateAnything || _ambientSlider == null)
            return;

        SettingsManager.Get().AmbientVolume = _ambientSlider.value;
        UpdateAmbientVolumeDisplay();
    }

    public void OnUiVolumeChanged()
    {
        if (_dontUpdateAnything || _uiSlider == null)
            return;

        SettingsManager.Get().UiVolume = _uiSlider.value;
        UpdateUiVolumeDisplay();
    }
    #endregion

    #region Gameplay handling
    private void UpdateDleSpeedDisplay()
    {
        if (_dleSpeedValLbl == null)
            return;

        // Shows the multiplier with up to two decimals, for example 1.5 as "x1.5", 2 as "x2" and
        // 1.256 as "x1.26".
        _dleSpeedValLbl.text = string.Format("x{0:0.##}", SettingsManager.Get()._DLE_SpeedMult);
    }

    public void OnDleSpeedChanged()
    {
        if (_dontUpdateAnything || _dleSpeedSlider == null)
            return;

        // The slider writes the lerp factor, and the label then shows _DLE_SpeedMult as read from
        // SettingsManager.
        SettingsManager.Get().DLE_SpeedLerpFactor = _dleSpeedSlider.value;
        UpdateDleSpeedDisplay();
    }

    private void UpdateBattleFeedbacksSpeedDisplay()
    {
        if (_battleFeedbacksSpeedValLbl == null)
            return;

        _battleFeedbacksSpeedValLbl.text = string.Format("x{0:0.##}", SettingsManager.Get()._BattleFeedbacksSpeedMult);
    }

    public void OnBattleFeedbacksSpeedChanged()
    {
        if (_dontUpdateAnything || _battleFeedbacksSpeedSlider == null)
            return;

        // This one writes the _BattleFeedbacksSpeedLerpFactor field directly, while other speeds
        // use properties. The label reads _BattleFeedbacksSpeedMult.
        SettingsManager.Get()._BattleFeedbacksSpeedLerpFactor = _battleFeedbacksSpeedSlider.value;
        UpdateBattleFeedbacksSpeedDisplay();
    }

    private void UpdateCamScrollSpeedDisplay()
    {
        if (_camScrollSpeedValLbl == null)
            return;

        _camScrollSpeedValLbl.text = string.Format("x{0:0.##}", SettingsManager.Get()._ScrollSpeedMult);
    }

    public void OnCamScrollSpeedChanged()
    {
        if (_dontUpdateAnything || _camScrollSpeedSlider == null)
            return;

        // Writes the scroll lerp factor; the label then shows _ScrollSpeedMult.
        SettingsManager.Get().ScrollSpeedLerpFactor = _camScrollSpeedSlider.value;
        UpdateCamScrollSpeedDisplay();
    }

    private void UpdateCamSequenceSpeedDisplay()
    {
        if (_camSequenceSpeedValLbl == null)
            return;

        _camSequenceSpeedValLbl.text = string.Format("x{0:0.##}", SettingsManager.Get()._SequenceSpeedMult);
    }

    public void OnCamSequenceSpeedChanged()
    {
        if (_dontUpdateAnything || _camSequenceSpeedSlider == null)
            return;

        // Writes the sequence lerp factor; the label then shows _SequenceSpeedMult.
        SettingsManager.Get().SequenceSpeedLerpFactor = _camSequenceSpeedSlider.value;
        UpdateCamSequenceSpeedDisplay();
    }

    public void OnCamParallaxChanged()
    {
        if (_dontUpdateAnything || _camParallaxToggle == null)
            return;

        // Toggles have no value label, so nothing else needs refreshing after the setting is
        // written.
        SettingsManager.Get()._CamParallax = _camParallaxToggle.value;
    }

    public void OnBattleCamHandheldChanged()
    {
        if (_dontUpdateAnything || _battleCamHandheldToggle == null)
            return;

        SettingsManager.Get()._BattleCamHandheld = _battleCamHandheldToggle.value;
    }

    public void OnBattleStickyCharInfoChanged()
    {
        if (_dontUpdateAnything || _battleStickyCharInfoToggle == null)
            return;

        SettingsManager.Get()._BattleStickyCharInfo = _battleStickyCharInfoToggle.value;
    }
    #endregion

    #region Localization handling
    /// <summary>
    /// NGUI sends this message when the language changes. It refreshes the display mode, resolution
    /// and language labels and the scene buttons, while keeping current control positions.
    /// </summary>
    void OnLocalize()
    {
        UpdateContent(false);
    }
    #endregion

    #region Others
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
