/*
 * Central audio controller. It pushes the player's master, UI, music and ambient volume settings
 * into an AudioMixer, runs a timed fade of the current music source's volume each frame, and
 * switches between several music sources that may carry BgMusicRotation or BgMusicPicker
 * components. Awake picks and starts the first music source, Start subscribes to SettingsManager
 * events and applies the current settings, and Update advances any running fade. Volume factors in
 * the 0–1 range are clamped and turned into mixer decibels by a single log conversion. The
 * remaining public methods play individually assigned sound effects and silently skip any that are
 * unassigned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;


public class SoundManager : TPSingleton<SoundManager>
{
    [SerializeField]
    [Header("General")]
    protected AudioMixer _masterMixer = null;
    /// <summary>
    /// The music source currently in use. SetMusicSourcePlaylist replaces it with an entry of
    /// MusicAudioSources, and the music fade changes only this source's volume.
    /// </summary>
    public AudioSource MusicAudioSource = null;
    /// <summary>
    /// Candidate music sources, indexed by the ids passed to SetMusicSourcePlaylist; null entries
    /// are rejected there.
    /// </summary>
    public AudioSource[] MusicAudioSources;


    [SerializeField]
    [Header("Musics")]
    protected bool _autoPlayMusicOnStart = true;
    /// <summary>
    /// Fade length in seconds used when FadeMusicAttenuation is called without a duration, which is
    /// the -1 default.
    /// </summary>
    public float MusicAttenuationDuration = 2f;


    [SerializeField]
    [Header("Global SFX Refs")]
    protected AudioSource _entityHoverSfx = null;
    [SerializeField]
    protected AudioSource _craftedEntityAppearSfx = null;
    [SerializeField]
    protected AudioSource _entityKilledSfx = null;
    [SerializeField]
    protected AudioSource _characterDragSfx = null;
    [SerializeField]
    protected AudioSource _characterDropSfx = null;
    [SerializeField]
    protected AudioSource _characterDropFailSfx = null;
    [SerializeField]
    protected AudioSource _characterHoverOnSlotSfx = null;
    [UnityEngine.Serialization.FormerlySerializedAs("_gaugeTickSfx")]
    [SerializeField]
    protected AudioSource _dleGaugeTickSfx = null;
    [SerializeField]
    protected AudioSource _dleGenericAppearSfx = null;
    [SerializeField]
    protected AudioSource _dleGenericDisappearSfx = null;
    [SerializeField]
    protected AudioSource _dleGiveItemSfx = null;
    [SerializeField]
    protected AudioSource _dleLevelUpSfx = null;
    [SerializeField]
    protected AudioSource _dleSkillOffsetSfx = null;
    [SerializeField]
    protected AudioSource _dleNegativeOpinionSfx = null;
    [SerializeField]
    protected AudioSource _dlePositiveOpinionSfx = null;
    [SerializeField]
    protected AudioSource _dleNewRoomSfx = null;
    [SerializeField]
    protected AudioSource _dleEncounterSfx = null;
    [SerializeField]
    protected AudioSource _skillcheckSuccessSfx = null;
    [SerializeField]
    protected AudioSource _skillcheckFailSfx = null;
    [SerializeField]
    protected AudioSource _skillcheckClickSfx = null;
    [SerializeField]
    protected AudioSource _skillcheckSwipeSfx = null;
    [SerializeField]
    [Header("__OLD__ UI SFX Refs")]
    protected UIPlaySound _characterDeadSfx = null;
    [SerializeField]
    protected UIPlaySound _popupSwipeSfx = null;
    [SerializeField]
    protected UIPlaySound _dleFloatingTextSfx = null;
    [SerializeField]
    protected UIPlaySound _camSwipeInSfx = null;
    [SerializeField]
    protected UIPlaySound _camSwipeOutSfx = null;
    [SerializeField]
    protected UIPlaySound _getDrunkSfx = null;


    // Settings internal
    private float _masterVolumeInternal = 1.0f;
    private float _uiVolumeInternal = 1.0f;
    private float _musicVolumeInternal = 1.0f;
    private float _ambientVolumeInternal = 1.0f;
    private float _musicAttenuationInternal = 1.0f;
    /// <summary>
    /// Decibel multiplier for the settings volumes. With 30, a factor of 0.1 maps to -30 dB, where
    /// the 20 used for DLEVolume gives -20 dB.
    /// </summary>
    protected const float __VOLUME_LOG_SCALE = 30f;
    protected const float __VOLUME_DEFAULT_LOG_SCALE = 20f;


    // FadingAttenuation
    private float _fadeAttenuationStartTime = -1f;
    private float _fadeAttenuationDuration;
    private float _fadeAttenuationSource;
    private float _fadeAttenuationTarget;


    // Debugging
    [System.Serializable]
    public class SoundManagerDebug
    {
    }
    public SoundManagerDebug CustomDebug;


    // Properties
    private float _masterVolume
    {
        get { return _masterVolumeInternal; }
        // Clamps first so the mixer never gets the log of a value above 1 or below 0. Without an
        // assigned mixer the value is only stored.
        set
        {
            _masterVolumeInternal = Mathf.Clamp01(value);

            if (_masterMixer != null)
                _masterMixer.SetFloat("MasterVolume", ConvertVolumeFromFloatToDecibels(_masterVolumeInternal, __VOLUME_LOG_SCALE));
        }
    }
    private float _uiVolume
    {
        get { return _uiVolumeInternal; }
        set
        {
            _uiVolumeInternal = Mathf.Clamp01(value);

            if (_masterMixer != null)
                _masterMixer.SetFloat("UIVolume", ConvertVolumeFromFloatToDecibels(_uiVolumeInternal, __VOLUME_LOG_SCALE));
        }
    }
    private float _musicVolume
    {
        get { return _musicVolumeInternal; }
        set
        {
            _musicVolumeInternal = Mathf.Clamp01(value);

            if (_masterMixer != null)
                _masterMixer.SetFloat("MusicVolume", ConvertVolumeFromFloatToDecibels(_musicVolumeInternal, __VOLUME_LOG_SCALE));
        }
    }
    private float _ambientVolume
    {
        get { return _ambientVolumeInternal; }
        set
        {
            _ambientVolumeInternal = Mathf.Clamp01(value);

            if (_masterMixer != null)
            {
                _masterMixer.SetFloat("AmbientVolume", ConvertVolumeFromFloatToDecibels(_ambientVolumeInternal, __VOLUME_LOG_SCALE));
                // At an ambient factor of 0.2 or below, the thunder send is cut to -80 dB instead
                // of being lowered with the ambient group. So 0.2 mutes it, and 0.21 leaves it at
                // 0 dB.
                _masterMixer.SetFloat("ThunderSendLvlAttenuation", _ambientVolumeInternal <= 0.2f ? -80 : 0);
            }
        }
    }
    /// <summary>
    /// This attenuation does not go through the mixer. It is written straight to
    /// MusicAudioSource.volume, so it stacks with the mixer's MusicVolume.
    /// </summary>
    private float _musicAttenuation
    {
        get { return _musicAttenuationInternal; }
        set
        {
            _musicAttenuationInternal = Mathf.Clamp01(value);

            UpdateMusicAudioSourceVolume();
        }
    }


    // Inherited methods
    protected override void Awake()
    {
        base.Awake();

        // Clears the fade state so Update does nothing until FadeMusicAttenuation starts a fade.
        _fadeAttenuationStartTime = -1f;

        // Musics
        for (int i = 0; i < MusicAudioSources.Length; i++)
        {
            // Music sources ignore AudioListener.volume. Their loudness comes only from the mixer
            // groups and the attenuation written to their volume.
            if (MusicAudioSources[i] != null)
                MusicAudioSources[i].ignoreListenerVolume = true;
        }
        
        if (_autoPlayMusicOnStart)
        {
            // A game that was not loaded starts on music source 2 and restarts it at index 0.
            // Otherwise source 0 plays with the default index -1. SetMusicSourcePlaylist already
            // starts playback, so the PlayMusic call after it restarts with the given index. An id
            // outside MusicAudioSources leaves whatever MusicAudioSource was assigned in place.
            if (SaveManager.Get(true) && !SaveManager.Get(false)._LoadedGame)
            {
                SetMusicSourcePlaylist(2);
                PlayMusic(0);
            }
            else
            {
                SetMusicSourcePlaylist(0);
                PlayMusic(-1);
            }
        }
    }
    protected void Start()
    {
        // Update internal volume settings
        if (SettingsManager.Get(true) != null)
        {
            // Each later settings change goes through the matching property setter, so it is
            // clamped and forwarded to the mixer just like the initial values below.
            SettingsManager.Get(false)._OnMasterVolumeSettingChanged.AddListener((float v) => { _masterVolume = v; });
            SettingsManager.Get(false)._OnMusicVolumeSettingChanged.AddListener((float v) => { _musicVolume = v; });
            SettingsManager.Get(false)._OnAmbientVolumeSettingChanged.AddListener((float v) => { _ambientVolume = v; });
            SettingsManager.Get(false)._OnUiVolumeSettingChanged.AddListener((float v) => { _uiVolume = v; });
        }

        // Reads the current settings once so the mixer matches them before any change event fires.
        _masterVolume   = SettingsManager.Get(false).MasterVolume;
        _musicVolume    = SettingsManager.Get(false).MusicVolume;
        _ambientVolume  = SettingsManager.Get(false).AmbientVolume;
        _uiVolume       = SettingsManager.Get(false).UiVolume;

        // Setup mixer
        if (Logic.Get(true) != null)
        {
            // Switches to the "No UI" snapshot at once, then blends to "Normal" over one second
            // when the game reports it is ready.
            TransitionToAudioMixerSnapshot("No UI", 0f);
            Logic.Get(false)._OnGameReady.AddListener(() => TransitionToAudioMixerSnapshot("Normal", 1f));
        }
    }
    protected override void Update()
    {
        base.Update();

        // Advances the music fade once per frame, after the base update.
        UpdateFadeMusicAttenuation();
    }
    protected void OnDestroy()
    {
        if (SettingsManager.Get(true))
        {
            SettingsManager.Get(false)._OnMasterVolumeSettingChanged.RemoveListener((float v) => { _masterVolume = v; });
            SettingsManager.Get(false)._OnMusicVolumeSettingChanged.RemoveListener((float v) => { _musicVolume = v; });
            SettingsManager.Get(false)._OnAmbientVolumeSettingChanged.RemoveListener((float v) => { _ambientVolume = v; });
            SettingsManager.Get(false)._OnUiVolumeSettingChanged.RemoveListener((float v) => { _uiVolume = v; });
        }
    }


    // Mixer
    public void TransitionToScreenSaverMix(float duration = 0f)
    {
        TransitionToAudioMixerSnapshot("ScreenSaverOnly", duration);
    }
    public void TransitionToNormalMix(float duration = 0f)
    {
        TransitionToAudioMixerSnapshot("Normal", duration);
    }
    /// <summary>
    /// Does nothing without a mixer. When no snapshot has the given name, it logs an error and
    /// leaves the current mix untouched.
    /// </summary>
    public void TransitionToAudioMixerSnapshot(string snapshotId, float duration = 0f)
    {
        if (_masterMixer == null)
            return;

        AudioMixerSnapshot snapshot = _masterMixer.FindSnapshot(snapshotId);
        if (snapshot == null)
        {
            TPDebug.LogError("AudioMixer snapshot '" + snapshotId + "' not found! Aborting transition...", this);
            return;
        }

        snapshot.TransitionTo(duration);
    }


    /// <summary>
    /// Maps a 0–1 factor to decibels as logScale × log10(factor). So 1 gives 0 dB, and 0.5 gives
    /// about -9 dB with scale 30. Zero maps to -80 dB, the mixer's floor, because log10(0) is
    /// negative infinity. Callers clamp beforehand, so negative factors do not arrive here.
    /// </summary>
    private float ConvertVolumeFromFloatToDecibels(float factor, float logScale = __VOLUME_LOG_SCALE)
    {
        if (factor == 0f)
            return -80f;
        else
            return logScale * Mathf.Log10(factor);
    }


    // Musics
    public int _CurrentMusicPlaylistIndex
    {
        // Position of the current music source in MusicAudioSources. It is -1 when the source is
        // null or is not one of the array entries.
        get { return System.Array.FindIndex(MusicAudioSources, (AudioSource s) => s == MusicAudioSource); }
    }
    public float _CurrentWantedMusicAttenuation
    {
        // Target of the last fade request; it is 0 until FadeMusicAttenuation is first called.
        get { return _fadeAttenuationTarget; }
    }
    /// <summary>
    /// Starts a linear fade of the music attenuation from its present value. A duration of -1 falls
    /// back to MusicAttenuationDuration. A zero duration, or a target equal to the current value,
    /// applies the target at once; otherwise Update interpolates from Time.time. Example: fading
    /// from 1 to 0.2 over 4 s gives Lerp(1, 0.2, 0.25) = 0.8 one second in. A new call replaces a
    /// running fade and starts from wherever it had reached.
    /// </summary>
    public void FadeMusicAttenuation(float targetAttenuation, float duration = -1f)
    {
        _fadeAttenuationSource = _musicAttenuation;
        _fadeAttenuationTarget = targetAttenuation;

        _fadeAttenuationDuration = duration == -1 ? MusicAttenuationDuration : duration;

        // No duration, instant fade
        if (_fadeAttenuationTarget == _fadeAttenuationSource || duration == 0f)
            EndFadeMusicAttenuation();
        else
            _fadeAttenuationStartTime = Time.time;
    }
    /// <summary>
    /// Snaps to the target and marks the fade as finished, so later frames skip
    /// UpdateFadeMusicAttenuation.
    /// </summary>
    private void EndFadeMusicAttenuation()
    {
        _fadeAttenuationStartTime = -1f;
        _musicAttenuation = _fadeAttenuationTarget;
    }
    private void UpdateFadeMusicAttenuation()
    {
        if (_fadeAttenuationStartTime == -1)
            return;

        // Elapsed
        if (Time.time >= (_fadeAttenuationStartTime + _fadeAttenuationDuration))
            EndFadeMusicAttenuation();
        else
            _musicAttenuation = Mathf.Lerp(_fadeAttenuationSource, _fadeAttenuationTarget, (Time.time - _fadeAttenuationStartTime) / _fadeAttenuationDuration);
    }
    /// <summary>
    /// Ignores ids outside the array and null entries. Otherwise it stops the old source through
    /// its music component, makes the new one current, gives it the present attenuation as volume,
    /// then starts it with the default index.
    /// </summary>
    public void SetMusicSourcePlaylist(int id)
    {
        if (id < 0 || id >= MusicAudioSources.Length)
            return;
        
        AudioSource newAudioSource = MusicAudioSources[id];
        if (newAudioSource == null)
            return;

        StopMusic();

        MusicAudioSource = newAudioSource;

        UpdateMusicAudioSourceVolume();

        PlayMusic();
    }
    /// <summary>
    /// This is a coroutine, so it has to run through StartCoroutine. It does nothing if the id is
    /// already current. It fades to silence, waits fadeOutDuration, and switches source; the new
    /// source starts at the near-zero attenuation. It then fades to volumeAfterFadeIn, so with 2 s
    /// and 3 s the whole change takes about 5 seconds. If SetMusicSourcePlaylist rejects the id,
    /// the old source simply fades back in.
    /// </summary>
    public IEnumerator ChangeMusicSourcePlaylistWithFades(int id, float fadeOutDuration, float fadeInDuration, float volumeAfterFadeIn = 1.0f)
    {
        if (id == _CurrentMusicPlaylistIndex)
            yield break;

        FadeMusicAttenuation(0f, fadeOutDuration);
        yield return new WaitForSeconds(fadeOutDuration);

        SetMusicSourcePlaylist(id);
        FadeMusicAttenuation(volumeAfterFadeIn, fadeInDuration);
        yield return new WaitForSeconds(fadeInDuration);
    }
    /// <summary>
    /// Delegates to an enabled BgMusicRotation first, then to an enabled BgMusicPicker. It stops
    /// the bare AudioSource only when neither is active.
    /// </summary>
    public void StopMusic()
    {
        if (MusicAudioSource != null)
        {
            BgMusicRotation bgMusicRotation = MusicAudioSource.GetComponent<BgMusicRotation>();
            BgMusicPicker bgMusicPicker = MusicAudioSource.GetComponent<BgMusicPicker>();

            if (bgMusicRotation != null && bgMusicRotation.enabled)
                bgMusicRotation.Stop();
            else if (bgMusicPicker != null && bgMusicPicker.enabled)
                bgMusicPicker.Stop();
            else
                MusicAudioSource.Stop();
        }
    }
    /// <summary>
    /// Same priority as StopMusic. The index reaches only the music components; a bare AudioSource
    /// just plays its clip.
    /// </summary>
    public void PlayMusic(int index = -1)
    {
        if (MusicAudioSource != null)
        {
            BgMusicRotation bgMusicRotation = MusicAudioSource.GetComponent<BgMusicRotation>();
            BgMusicPicker bgMusicPicker     = MusicAudioSource.GetComponent<BgMusicPicker>();

            if (bgMusicRotation != null && bgMusicRotation.enabled)
                bgMusicRotation.Play(index);
            else if (bgMusicPicker != null && bgMusicPicker.enabled)
                bgMusicPicker.Play(index);
            else
                MusicAudioSource.Play();
        }
    }
    /// <summary>
    /// Does nothing unless the current source has an enabled BgMusicRotation or BgMusicPicker.
    /// </summary>
    public void NextMusic()
    {
        if (MusicAudioSource != null)
        {
            BgMusicRotation bgMusicRotation = MusicAudioSource.GetComponent<BgMusicRotation>();
            if (bgMusicRotation != null && bgMusicRotation.enabled)
            {
                bgMusicRotation.PlayNextOneInList();
                return;
            }

            BgMusicPicker bgMusicPicker = MusicAudioSource.GetComponent<BgMusicPicker>();
            if (bgMusicPicker != null && bgMusicPicker.enabled)
            {
                bgMusicPicker.PlayNext();
                return;
            }
        }
    }
    private void UpdateMusicAudioSourceVolume()
    {
        if (MusicAudioSource != null)
            MusicAudioSource.volume = _musicAttenuation;
    }


    // Global SFX
    public void PlayDragSound()
    {
        if (_characterDragSfx == null)
            return;

        _characterDragSfx.Play();
    }
    public void PlayDropSound()
    {
        if (_characterDropSfx == null)
            return;

        _characterDropSfx.Play();
    }
    public void PlayDropFailSound()
    {
        if (_characterDropFailSfx == null)
            return;

        _characterDropFailSfx.Play();
    }
    public void PlayCharacterHoverOnSlotSound()
    {
        if (_characterHoverOnSlotSfx == null)
            return;

        _characterHoverOnSlotSfx.Play();
    }
    public void PlayCharacterDeadSound()
    {
        if (_characterDeadSfx == null)
            return;

        _characterDeadSfx.Play();
    }
    public void PlayEntityHoverSound()
    {
        if (_entityHoverSfx == null)
            return;

        _entityHoverSfx.Play();
    }
    public void PlayPopupSwipeSound()
    {
        if (_popupSwipeSfx == null)
            return;

        _popupSwipeSfx.Play();
    }
    public void PlayDLEGiveItemSound()
    {
        if (_dleGiveItemSfx == null)
            return;

        _dleGiveItemSfx.Play();
    }
    public void PlayDLEFloatingTextSound()
    {
        if (_dleFloatingTextSfx == null)
            return;

        _dleFloatingTextSfx.Play();
    }
    public void PlayDLELevelUpSound()
    {
        if (_dleLevelUpSfx == null)
            return;

        _dleLevelUpSfx.Play();
    }
    public void PlayDLESkillOffsetSound()
    {
        if (_dleSkillOffsetSfx == null)
            return;

        _dleSkillOffsetSfx.Play();
    }
    public void PlayDLENegativeOpinionSound(float delay = 0f)
    {
        if (_dleNegativeOpinionSfx == null)
            return;

        // A delay of zero or less plays at once; a positive delay goes to AudioSource.PlayDelayed
        // in seconds.
        if (delay <= 0f)
            _dleNegativeOpinionSfx.Play();
        else
            _dleNegativeOpinionSfx.PlayDelayed(delay);
    }
    public void PlayDLEPositiveOpinionSound(float delay = 0f)
    {
        if (_dlePositiveOpinionSfx == null)
            return;

        if (delay <= 0f)
            _dlePositiveOpinionSfx.Play();
        else
            _dlePositiveOpinionSfx.PlayDelayed(delay);
    }
    public void PlayDLENewRoomSound()
    {
        if (_dleNewRoomSfx == null)
            return;

        _dleNewRoomSfx.Play();
    }
    public void PlayDLEEncounterSound()
    {
        if (_dleEncounterSfx == null)
            return;

        _dleEncounterSfx.Play();
    }
    public void PlaySkillcheckSuccessSound()
    {
        if (_skillcheckSuccessSfx == null)
            return;

        _skillcheckSuccessSfx.Play();
    }
    public void PlaySkillcheckFailSound()
    {
        if (_skillcheckFailSfx == null)
            return;

        _skillcheckFailSfx.Play();
    }
    public void PlaySkillcheckClickSound()
    {
        if (_skillcheckClickSfx == null)
            return;

        _skillcheckClickSfx.Play();
    }
    public void PlaySkillcheckSwipeSound()
    {
        if (_skillcheckSwipeSfx == null)
            return;

        _skillcheckSwipeSfx.Play();
    }
    public void PlayCamSwipeInSound()
    {
        if (_camSwipeInSfx == null)
            return;

        _camSwipeInSfx.Play();
    }
    public void PlayCamSwipeOutSound()
    {
        if (_camSwipeOutSfx == null)
            return;

        _camSwipeOutSfx.Play();
    }
    public void PlayCraftedEntityAppearSfxSound()
    {
        if (_craftedEntityAppearSfx == null)
            return;

        _craftedEntityAppearSfx.Play();
    }
    public void PlayEntityKilledSound()
    {
        if (_entityKilledSfx == null)
            return;

        _entityKilledSfx.Play();
    }
    public void PlayGaugeTickSound()
    {
        if (_dleGaugeTickSfx == null)
            return;

        _dleGaugeTickSfx.Play();
    }
    public void PlayDleGenericAppearSound()
    {
        if (_dleGenericAppearSfx == null)
            return;

        _dleGenericAppearSfx.Play();
    }
    public void PlayDleGenericDisappearSound()
    {
        if (_dleGenericDisappearSfx == null)
            return;

        _dleGenericDisappearSfx.Play();
    }
    public void PlayGetDrunkSound()
    {
        if (_getDrunkSfx == null)
            return;

        _getDrunkSfx.Play();
    }


    // AudioMixer
    public float DLEVolume
    {
        get
        {
            float dleVolume;
            // Returns the raw exposed mixer value, which is in decibels, or 0 when the mixer has
            // no parameter of that name. It is not converted back to the 0–1 factor the setter
            // takes.
            if (_masterMixer.GetFloat("DLEVolume", out dleVolume))
                return dleVolume;

            return 0f;
        }
        set
        {
            // Uses scale 20 instead of the 30 used for the settings volumes, so 0.5 becomes about
            // -6 dB here.
            _masterMixer.SetFloat("DLEVolume", ConvertVolumeFromFloatToDecibels(Mathf.Clamp01(value), __VOLUME_DEFAULT_LOG_SCALE));
        }
    }

    
    // Debugging
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
