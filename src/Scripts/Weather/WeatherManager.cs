/*
 * Holds the current weather and everything derived from it: the daily change, gameplay
 * multipliers, effect lists applied at night, the HUD icon, the drought bloom and the tooltip.
 * Assigning Weather is the single change path; it raises _OnWeatherChanged and refreshes the HUD
 * icon and the bloom. Each call to ComputeDayWeather advances the weather one step: the current
 * weather's table turns a random roll into the next weather. The per-weather lookups use the
 * weather's int value as the table key. Init has to be called before night events can switch the
 * bloom off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// defines weather and weather effects
/// </summary>
[System.Serializable] // show in inspector
public class WeatherManager
{
    #region Gameplay data
    // per weather, table mapping a random roll to the next weather
    [SerializeField]
    protected DataFloatToFloatTable[] _probabilities;

    [Header("Daytime gameplay effects")]
    [SerializeField]
    protected DataFloatToFloatTable _fatigueGainMultipliers;
    [SerializeField]
    protected DataFloatToFloatTable _depressionGainMultipliers;
    [SerializeField]
    protected DataFloatToStringTable _waterEffectsIDs;

    [Header("Night time gameplay effects")]
    [SerializeField]
    protected DataFloatToStringTable _nightFatigueEffectsIDs;
    [SerializeField]
    protected DataFloatToStringTable _nightDepressionEffectsIDs;
    [SerializeField]
    protected DataFloatToStringTable _fireOverNightEffectsIDs;
    #endregion

    [Tooltip("Before this day, the weather can't change")]
    [Header("Evolution")]
    [SerializeField]
    protected int _startsChangingAfterDay = 2;

    #region HUD
    [Header("Refs")]
    [SerializeField]
    protected UIButton _weatherBtn;
    [SerializeField]
    protected UIButton _weatherBtnIcon;
    #endregion

    #region FX
    [Header("FXs Refs")]
    [SerializeField]
    protected UnityStandardAssets.ImageEffects.Bloom _droughtBloom;
    #endregion

    [Header("Display")]
    [SerializeField]
    protected DataFloatToColorTable _weatherToColor;

    // current weather
    protected E_Weather _weather;

    #region Event definition

    private WeatherEvent _onWeatherChanged;
    public WeatherEvent _OnWeatherChanged
    {
        get
        {
            // Created on first access, so listeners can subscribe before anything sets the
            // weather, and Invoke never meets a null event.
            if(_onWeatherChanged == null)
            {
                _onWeatherChanged = new WeatherEvent();
            }
            return _onWeatherChanged;
        }
    }

    #endregion

    #region Enemies
    [SerializeField]
    protected Vector2 _campEntityDamageDueToStormRange = Vector2.one;
    #endregion

    #region Monobehaviour Impelementation
    public void Init()
    {
        // DayManager.Get() must already return a manager here, because Init subscribes to its
        // night start.
        _campEntityDamageDueToStormRange = TPHelpers.EnsureVectorIsMinMax(_campEntityDamageDueToStormRange);
        DayManager.Get()._OnNightStarted.AddListener(OnNightStart);
    }
    #endregion
    #region public methods

    // Get/Set for weather data => set triggers event
    public E_Weather Weather
    {
        get { return _weather; }
        set
        {
            // The event fires even when the new value equals the old one, so listeners also see
            // repeated weathers.
            _weather = value;
            _OnWeatherChanged.Invoke(_weather);
            RefreshHudElements();
            RefreshVisualEffects();
        }
    }

    // One day is one iteration of the following
    public void ComputeDayWeather()
    {
        // Any day number below _startsChangingAfterDay (2 by default) keeps the current weather.
        if(DayManager.Get()._DayNumber < _startsChangingAfterDay)
            return;

        // The current weather's table maps a roll in [0,1] to a float that the cast truncates into
        // the next weather. For example, a roll of 0.42 that returns 3.0 selects weather 3.
        if((int)Weather < _probabilities.Length) // make sure the array is big enough
            Weather = (E_Weather)(int)_probabilities[(int)Weather].GetFloatForValue(Random.Range(0.0f, 1.0f)); // evolution process
        else
            Debug.LogErrorFormat("the weather probabilities array is too short \"{0}\" (weather value \"{1}\"[{2}])", _probabilities.Length, Weather, (int)Weather);
    }

    public void RefreshHudElements()
    {
        if(_weatherBtnIcon != null)
        {
            // The sprite name follows the enum name, so each E_Weather value needs a matching
            // UI_Weather_Small_ sprite.
            _weatherBtnIcon.normalSprite = "UI_Weather_Small_" + Weather.ToString();
        }
    }

    public void RefreshVisualEffects(bool forceDisable = false)
    {
        if(_droughtBloom != null)
        {
            // The bloom is on only during drought and when not forced off. The night callback
            // forces it off, and the next Weather assignment evaluates it again without force.
            _droughtBloom.enabled = !forceDisable && Weather == E_Weather.Drought;
        }
    }

    public UIButton _WeatherBtn { get { return _weatherBtn; } }
    public string _WeatherName { get { return Localization.Get(Weather.ToString()); } }
    public string _WeatherPortraitSpritename { get { return "UI_WeatherPopUp_Portrait_" + Weather.ToString(); } }

    // Effects associated with the weather
    public float GetFatigueGainMultiplier()
    {
        // Strict lookup keyed by the weather's int; a missing entry falls back to the neutral
        // multiplier 1. The depression multiplier works the same way.
        float? mult = _fatigueGainMultipliers.GetFloatForStrictValue((int)Weather, true);
        if(mult.HasValue)
        {
            return mult.Value;
        }

        return 1.0f;
    }

    public float GetDepressionGainMultiplier()
    {
        float? mult = _depressionGainMultipliers.GetFloatForStrictValue((int)Weather, true);
        if(mult.HasValue)
        {
            return mult.Value;
        }

        return 1.0f;
    }

    public DataUsableItemEffectList GetFatigueEffectList()
    {
        // An empty or missing id means this weather has no such effect, and the method returns
        // null; the depression, fire and water lists follow the same pattern.
        string fatigueEffectId = _nightFatigueEffectsIDs.GetStringForStrictValue((int)Weather, true);

        if(!string.IsNullOrEmpty(fatigueEffectId))
        {
            return DataLookup.GetEffectsList(fatigueEffectId);
        }

        return null;
    }

    public DataUsableItemEffectList GetDepressionEffectList()
    {
        string depressionEffectId = _nightDepressionEffectsIDs.GetStringForStrictValue((int)Weather, true);

        if(!string.IsNullOrEmpty(depressionEffectId))
        {
            return DataLookup.GetEffectsList(depressionEffectId);
        }

        return null;
    }

    public DataUsableItemEffectList GetFireEffectList()
    {
        string fireEffectId = _fireOverNightEffectsIDs.GetStringForStrictValue((int)Weather, true);

        if(!string.IsNullOrEmpty(fireEffectId))
        {
            return DataLookup.GetEffectsList(fireEffectId);
        }

        return null;
    }

    public DataUsableItemEffectList GetDiseaseEffectList()
    {
        // Builds the id from the weather name without any table, so the result is whatever
        // DataLookup returns for that name.
        return DataLookup.GetEffectsList("Weather_Night_Disease_" + Weather.ToString());
    }

    public DataUsableItemEffectList GetWaterEffectList()
    {
        string waterEffectId = _waterEffectsIDs.GetStringForStrictValue((int)Weather, true);

        if(!string.IsNullOrEmpty(waterEffectId))
        {
            return DataLookup.GetEffectsList(waterEffectId);
        }

        return null;
    }

    public Vector2 _CampEntityDamageDueToStormRange { get { return _campEntityDamageDueToStormRange; } }

    public string GetColoredName(E_Weather weather)
    {
        Color? color = _weatherToColor.GetColorForStrictValue((int)weather, true);
        // Weathers without a colour entry are shown in white.
        return TPHelpers.NguiFormattedColoredStringDisplay(Localization.Get(weather.ToString()), color.HasValue ? color.Value : Color.white);
    }

    public void ApplyFatigueEffects()
    {
        List<CharacterEntity> chars = CharactersManager.Get()._Characters;

        DataUsableItemEffectList effectList = GetFatigueEffectList();
        if(effectList != null)
        {
            // Null and dead entries are skipped, and each living character gets its own Execute
            // call with a one-element list.
            for(int i = 0, count = chars.Count; i < count; ++i)
            {
                if(chars[i] != null && !chars[i]._IsDead)
                {
                    effectList.Execute(new List<CharacterEntity>() { chars[i] });
                }
            }
        }
    }

    public void ApplyDepressionEffects()
    {
        List<CharacterEntity> chars = CharactersManager.Get()._Characters;

        DataUsableItemEffectList effectList = GetDepressionEffectList();
        if(effectList != null)
        {
            for(int i = 0, count = chars.Count; i < count; ++i)
            {
                if(chars[i] != null && !chars[i]._IsDead)
                {
                    effectList.Execute(new List<CharacterEntity>() { chars[i] });
                }
            }
        }
    }

    public void ApplyFireDecreaseOverNight()
    {
        string fireDecreaseId = _fireOverNightEffectsIDs.GetStringForStrictValue((int)Weather, true);

        if(!string.IsNullOrEmpty(fireDecreaseId))
        {
            DataUsableItemEffectList dataUsableEffectList = DataLookup.GetEffectsList(fireDecreaseId);
            if(dataUsableEffectList != null)
            {
                // Repeats the GetFireEffectList lookup inline and passes null instead of a
                // character list.
                dataUsableEffectList.Execute(null);
            }
        }
    }

    #region Callbacks
    private void OnNightStart()
    {
        // Forces the drought bloom off for the night, whatever the weather.
        RefreshVisualEffects(true);
    }
    #endregion

    #region Tooltip
    public void OnTooltip(bool show)
    {
        // The tooltip text key is derived from the weather name.
        if(show)
            UITooltip.Show(Localization.Get("Weather_Tooltip_" + Weather.ToString()));
        else
            UITooltip.Hide();
    }
    #endregion
    #endregion
}
