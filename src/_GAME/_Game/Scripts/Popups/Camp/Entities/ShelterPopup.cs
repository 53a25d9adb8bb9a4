/*
 * Fills the shelter popup each time it opens. It shows night fatigue, depression and fire ranges
 * from the day manager's effect lists. Rain and storm protection rows are gated by the two
 * reinforced-shelter flags, and the fatigue change from using the shelter comes from the shelter
 * entity's action. Population icons are sized to the camp's maximum. Nothing is cached; every
 * value is read from the singletons at display time.
 */
using CydaRex;
using UnityEngine;

public class ShelterPopup : CampEntityBasicPopup
{
    #region Inspector
    [Header("Night effects")]
    [SerializeField] protected UIGrid _changeHolder;
    [SerializeField] protected UILabel _fatigueChange;
    [SerializeField] protected UILabel _depressionChange;
    [SerializeField] protected UILabel _fireDecrease;

    [Header("Weather protection")]
    [SerializeField] protected UIGrid _weatherProtectionHolder;    
    [SerializeField] protected UILabel _rainProtection;
    [SerializeField] protected UILabel _stormProtection;
    [SerializeField] protected UISprite _noWeatherProtectionIcon;

    [Header("Effects by use")]
    [SerializeField] protected UILabel _fatigueChangeByUse;    

    [Header("Camp population")]
    [SerializeField] protected UISprite _populationIconsBg;
    [SerializeField] protected UIGrid _populationIconsHolder;
    [SerializeField] protected UILabel _populationCountDisplay;
    [SerializeField] protected CydaRex.DataFloatToStringTable _shelterCapacityIcons;
    [SerializeField] protected int _populationIconsBgBaseWidthSize = 20;
    #endregion
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();             

        //Night conditions
        Vector2 values = Vector2.zero;
        DataUsableItemEffectList effectList = TPSingleton<DayManager>.Get(false)._NightStateEffectLists["Fatigue"];
        if (effectList != null)
        {
            values = TPHelpers.EnsureVectorIsMinMax(effectList.GetEstimatedResults(0));                
        }
        _fatigueChange.text = Localization.Format("WeatherPopup_FatigueIncrease",TPHelpers.NguiFormattedSignedAndColoredVector2Display(values, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]", true, true, false));
        values = Vector2.zero;
        effectList = TPSingleton<DayManager>.Get(false)._NightStateEffectLists["Depression"];
        if (effectList != null)
        {
            values = TPHelpers.EnsureVectorIsMinMax(effectList.GetEstimatedResults(0));               
        }
        _depressionChange.text = Localization.Format("WeatherPopup_DepressionIncrease", TPHelpers.NguiFormattedSignedAndColoredVector2Display(values, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]", true, true, false));
        // The depression row is hidden when its estimated range is exactly zero; the fatigue and
        // fire rows always stay visible.
        _depressionChange.transform.parent.gameObject.SetActive(values != Vector2.zero);

        values = Vector2.zero;
        if (TPSingleton<DayManager>.Get(false)._FireOverNightEffectList != null)
        {
            values = TPHelpers.EnsureVectorIsMinMax(TPSingleton<DayManager>.Get(false)._FireOverNightEffectList.GetEstimatedResults(0));
        }
        _fireDecrease.text = Localization.Format("WeatherPopup_FireDecrease", TPHelpers.NguiFormattedSignedAndColoredVector2Display(values, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]", false, true, false));

        // Re-laid out after filling so the grid spacing accounts for any row that was hidden.
        _changeHolder.Reposition();

        //Weather protection
        GameFlag l_shelterUpgradeFlag = TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Shelter_ReinforcedShelter1");
        if (l_shelterUpgradeFlag != null && l_shelterUpgradeFlag.value)
        {
            _rainProtection.text = Localization.Format("ShelterPopup_WeatherProtection", TPSingleton<DayManager>.Get(false)._WeatherManager.GetColoredName(E_Weather.Rain), TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(50f))); //Use the hard value instead of the variable to prevent displaying 49% when 49.9% is the actual protection value.
        }
        // The row is shown only when the flag exists and is set; otherwise it is hidden and its
        // label keeps whatever text it had.
        _rainProtection.transform.parent.gameObject.SetActive(l_shelterUpgradeFlag != null && l_shelterUpgradeFlag.value);

        l_shelterUpgradeFlag = TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Shelter_ReinforcedShelter2");
        if (l_shelterUpgradeFlag != null && l_shelterUpgradeFlag.value)
        {
            _stormProtection.text = Localization.Format("ShelterPopup_WeatherProtection", TPSingleton<DayManager>.Get(false)._WeatherManager.GetColoredName(E_Weather.Storm), TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(50f))) ;
        }
        _stormProtection.transform.parent.gameObject.SetActive(l_shelterUpgradeFlag != null && l_shelterUpgradeFlag.value);
        // isActiveAndEnabled reflects the parent activation set just above, so the no-protection
        // icon appears only when neither row is showing.
        _noWeatherProtectionIcon.gameObject.SetActive(!_rainProtection.isActiveAndEnabled && !_stormProtection.isActiveAndEnabled);

        _weatherProtectionHolder.Reposition();

        //DPE over nights
        values = Vector2.zero;
        // Resolves the effect list of the "Shelter" camp entity's action by id, giving the change
        // from using the shelter.
        effectList = DataLookup.GetEffectsList(TPSingleton<Logic>.Get(false).GetCampEntity("Shelter")._Action._EffectsListId);
        if (effectList != null)
        {
            values = TPHelpers.EnsureVectorIsMinMax(effectList.GetEstimatedResults(0));
        }
        _fatigueChangeByUse.text = Localization.Format("WeatherPopup_FatigueIncrease", TPHelpers.NguiFormattedSignedAndColoredVector2Display(values, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]", true, true, false));

        //Population icons
        UISprite[] l_populationSprites = _populationIconsHolder.GetComponentsInChildren<UISprite>(true);
        // Inactive children are included so icons hidden on an earlier display are reused. An icon
        // takes table entry 1 when a character occupies its index and 0 otherwise, and shows only
        // below the maximum: with 2 characters, a maximum of 4 and 6 icons, icons 0 and 1 are
        // occupied, 2 and 3 free, 4 and 5 hidden.
        for (int i = 0; i < l_populationSprites.Length; i++)
        {
            l_populationSprites[i].spriteName = _shelterCapacityIcons.GetValue(i < TPSingleton<CharactersManager>.Get(false)._NbCharacters ? 1 : 0);
            l_populationSprites[i].gameObject.SetActive(i < TPSingleton<CharactersManager>.Get(false)._MaxNbCharacters);
        }
        _populationIconsHolder.Reposition();
        // Width grows with the maximum, not the icon count: a base of 20 and a cell width of 40
        // with a maximum of 4 gives 180.
        _populationIconsBg.width = _populationIconsBgBaseWidthSize + (int)(_populationIconsHolder.cellWidth * TPSingleton<CharactersManager>.Get(false)._MaxNbCharacters);
        // Current over maximum, for example "2/4".
        _populationCountDisplay.text = string.Format("{0}/{1}",TPSingleton<CharactersManager>.Get(false)._NbCharacters,TPSingleton<CharactersManager>.Get(false)._MaxNbCharacters);
    }
}
