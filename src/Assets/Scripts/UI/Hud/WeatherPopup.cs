/*
 * Fills the weather popup with the current weather's effects each time it is displayed, then hands
 * over to the base fading display. It reads today's fatigue and depression gain multipliers and
 * water gain from WeatherManager, then the weather's night fatigue, depression and fire changes.
 * Next come DayManager's baseline night lists, then dryer and garden effects for built camp
 * entities and storm condition loss scaled by workshop flags and difficulty. The day, water,
 * night-weather and special sections each show a "no effect" sprite when none of their rows is
 * active.
 */
using UnityEngine;

public class WeatherPopup : FadingPopup
{
	#region Fields
	[Header("General refs")]
	[SerializeField] protected UILabel _weatherName;
	[SerializeField] protected UISprite _weatherIcon;

	[Header("Day effects refs")]
	[SerializeField] protected UIGrid _stateGainMultiplierHolder;
	[SerializeField] protected UILabel _fatigueGainMultiplier;
	[SerializeField] protected UILabel _depressionGainMultiplier;
	[SerializeField] protected UISprite _noStateMultiplier;

	[SerializeField] protected UILabel _waterGains;
	[SerializeField] protected UISprite _noWaterGain;

	[Header("Night effects refs")]
	[SerializeField] protected UIGrid _weatherChangeHolder;
	[SerializeField] protected UILabel _weatherFatigueChange;
	[SerializeField] protected UILabel _weatherDepressionChange;
	[SerializeField] protected UILabel _weatherFireDecrease;
	[SerializeField] protected UISprite _noNightWeatherEffects;

	[SerializeField][Space] protected UIGrid _normalChangeHolder;
	[SerializeField] protected UILabel _normalFatigueChange;
	[SerializeField] protected UILabel _normalDepressionChange;
	[SerializeField] protected UILabel _normalFireDecrease;

	[Header("Special effects refs")]
	[SerializeField] protected UIGrid _campEntityEffectsHolder;
	[SerializeField] protected UILabel _gardenEffect;
	[SerializeField] protected UILabel _dryerEffect;
	[SerializeField] protected UILabel _conditionEffects;
	[SerializeField] protected UISprite _noSpecialEffect;

	#region Debug
	[Space(10)]
	public WeatherPopupDebug DbgDataWeatherPopup;
	[System.Serializable]
	public class WeatherPopupDebug
	{
	}
	#endregion
	#endregion

	#region Unity API
	#region Popup Openings / Closings
	public override void OnPopupDisplay()
	{
		WeatherManager weatherMgr = TPSingleton<DayManager>.Get(false)._WeatherManager;
		CampEntity entity = null;
		DataUsableItemEffectList itemEffectList = null;
		// intCalc and vectorCalc are reused by every section below, so each section must set or
		// reset them before use.
		int intCalc;
		Vector2 vectorCalc = Vector2.zero;

		_weatherName.text = weatherMgr.GetColoredName(weatherMgr.Weather);
		_weatherIcon.spriteName = weatherMgr._WeatherPortraitSpritename;

		//Display modifiers for today
		intCalc = (int)((weatherMgr.GetFatigueGainMultiplier() - 1) * 100);
		if(intCalc != 0)
		{
			string intResult = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(intCalc, true, false, true);
			_fatigueGainMultiplier.text = Localization.Format("WeatherPopup_FatigueGains", intResult);
		}
		// The label's parent object is the visible row; its text is only refreshed when nonzero,
		// and a zero row is hidden anyway.
		_fatigueGainMultiplier.transform.parent.gameObject.SetActive(intCalc != 0);

		intCalc = (int)((weatherMgr.GetDepressionGainMultiplier() - 1) * 100);
		if(intCalc != 0)
		{
			string intResult = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(intCalc, true, false, true);
			_depressionGainMultiplier.text = Localization.Format("WeatherPopup_DepressionGains", intResult);
		}
		_depressionGainMultiplier.transform.parent.gameObject.SetActive(intCalc != 0);

		// Rows were just shown or hidden, so the grid lays its children out again.
		_stateGainMultiplierHolder.Reposition();

		// This reads activeSelf, so it must come after both SetActive calls; the sprite shows only
		// when both rows are hidden.
		_noStateMultiplier.gameObject.SetActive(!(_fatigueGainMultiplier.transform.parent.gameObject.activeSelf
									|| _depressionGainMultiplier.transform.parent.gameObject.activeSelf));

		//water gain
		itemEffectList = weatherMgr.GetWaterEffectList();
		if(itemEffectList != null)
		{
			vectorCalc = TPHelpers.EnsureVectorIsMinMax(itemEffectList.GetEstimatedResults(0));
			_waterGains.text = Localization.Format("WeatherPopup_WaterGains", TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc,
				Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				false, false, false));
		}
		// A present list whose estimated range is (0, 0) hides the row just like a missing list.
		_waterGains.transform.parent.gameObject.SetActive(itemEffectList != null && vectorCalc != Vector2.zero);

		//The "No Effect" sprite
		_noWaterGain.gameObject.SetActive(!_waterGains.transform.parent.gameObject.activeSelf);

		//Night weather effects
		_noNightWeatherEffects.gameObject.SetActive(true);
		// Reset so that a missing fatigue list yields zero and hides the row instead of reusing
		// the water range.
		vectorCalc = Vector2.zero;
		itemEffectList = weatherMgr.GetFatigueEffectList();
		if(itemEffectList != null)
		{
			//fatigue
			vectorCalc = TPHelpers.EnsureVectorIsMinMax(itemEffectList.GetEstimatedResults(0));
		}

		// The text is set even for a zero range; the row is simply hidden in that case.
		_weatherFatigueChange.text = Localization.Format("WeatherPopup_FatigueIncrease",
			TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				true, false, false)); // inverted because a negative value is a good thing
		_weatherFatigueChange.transform.parent.gameObject.SetActive(vectorCalc != Vector2.zero);
		// The sprite was switched on above and any one nonzero night effect (fatigue, depression
		// or fire) turns it off, so it stays only when all three are zero.
		if(vectorCalc != Vector2.zero) //prevent spamming "No effect" on every night panels
			_noNightWeatherEffects.gameObject.SetActive(false);		

		vectorCalc = Vector2.zero;
		itemEffectList = weatherMgr.GetDepressionEffectList();
		if(itemEffectList != null)
		{
			//depression
			vectorCalc = TPHelpers.EnsureVectorIsMinMax(itemEffectList.GetEstimatedResults(0));
		}
		_weatherDepressionChange.text = Localization.Format("WeatherPopup_DepressionIncrease",
			TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				true, false, false)); // inverted because a negative value is a good thing
		_weatherDepressionChange.transform.parent.gameObject.SetActive(vectorCalc != Vector2.zero);
		if(vectorCalc != Vector2.zero) //prevent spamming "No effect" on every night panels
			_noNightWeatherEffects.gameObject.SetActive(false);

		vectorCalc = Vector2.zero;
		itemEffectList = weatherMgr.GetFireEffectList();
		if(itemEffectList != null)
		{
			//fire
			vectorCalc = TPHelpers.EnsureVectorIsMinMax(itemEffectList.GetEstimatedResults(0));
		}
		_weatherFireDecrease.text = Localization.Format("WeatherPopup_FireDecrease",
			TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				false, true));
		_weatherFireDecrease.transform.parent.gameObject.SetActive(vectorCalc != Vector2.zero);
		if(vectorCalc != Vector2.zero) //prevent spamming "No effect" on every night panels
			_noNightWeatherEffects.gameObject.SetActive(false);

		// Relays out the weather night rows after their visibility changed.
		_weatherChangeHolder.Reposition();

		//Normal effects
		vectorCalc = Vector2.zero;
		// The baseline night effects come from DayManager rather than WeatherManager, and are
		// shown next to the weather-specific ones.
		itemEffectList = TPSingleton<DayManager>.Get(false)._NightStateEffectLists["Fatigue"];
		if(itemEffectList != null)
		{
			vectorCalc = TPHelpers.EnsureVectorIsMinMax(itemEffectList.GetEstimatedResults(0));
		}
		_normalFatigueChange.text = Localization.Format("WeatherPopup_FatigueIncrease",
			TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				true, true)); // inverted because a negative value is a good thing
		vectorCalc = Vector2.zero;
		itemEffectList = TPSingleton<DayManager>.Get(false)._NightStateEffectLists["Depression"];
		if(itemEffectList != null)
		{
			vectorCalc = TPHelpers.EnsureVectorIsMinMax(itemEffectList.GetEstimatedResults(0));
		}
		_normalDepressionChange.text = Localization.Format("WeatherPopup_DepressionIncrease",
			TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				true, true)); // inverted because a negative value is a good thing
		_normalDepressionChange.transform.parent.gameObject.SetActive(vectorCalc != Vector2.zero);

		vectorCalc = Vector2.zero;
		// Without a fire-over-night list, vectorCalc stays (0, 0) for the fire text.
		if(TPSingleton<DayManager>.Get(false)._FireOverNightEffectList != null)		
			vectorCalc = TPHelpers.EnsureVectorIsMinMax(TPSingleton<DayManager>.Get(false)._FireOverNightEffectList.GetEstimatedResults(0));
		_normalFireDecrease.text = Localization.Format("WeatherPopup_FireDecrease",	TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				false, true));
		_normalChangeHolder.Reposition();

		//special
		entity = TPSingleton<Logic>.Get(false).GetCampEntity("MeatDryer");
		// The dryer row appears only when the camp entity exists and is built; otherwise its text
		// is left untouched and the row is hidden.
		if(entity != null && entity._IsBuilt)
		{
			// Rain and Storm color the dryer figures red; every other weather colors them green.
			Color dryingIconColor = (weatherMgr.Weather == E_Weather.Rain || weatherMgr.Weather == E_Weather.Storm) ? Color.red : Color.green;
			string intResult = TPHelpers.NguiFormattedColoredStringDisplay(TPSingleton<Logic>.Get(false).PopupsRef.DryerPopup.GetRotProbability(weatherMgr.Weather) + "%",
				dryingIconColor);
			// Both ends of the dry rate are shown as percents in the same color as the rot
			// probability.
			vectorCalc = TPSingleton<Logic>.Get(false).PopupsRef.DryerPopup.GetDryRate(weatherMgr.Weather);
			_dryerEffect.text = Localization.Format("WeatherPopup_DryerEffects", intResult,
					TPHelpers.NguiFormattedColoredStringDisplay(vectorCalc.x + "%", dryingIconColor),
					TPHelpers.NguiFormattedColoredStringDisplay(vectorCalc.y + "%", dryingIconColor));
		}
		_dryerEffect.transform.parent.gameObject.SetActive(entity != null && entity._IsBuilt);
	


		// Same rule as the dryer: a missing or unbuilt Crops entity hides the garden row.
		entity = TPSingleton<Logic>.Get(false).GetCampEntity("Crops");
		if(entity != null && entity._IsBuilt)
		{
			vectorCalc = TPSingleton<Logic>.Get(false).PopupsRef.GardenPopup.GetNightHumidityChange(weatherMgr.Weather);
			// The humidity change's x and y are passed unformatted into the localized text.
			_gardenEffect.text = Localization.Format("WeatherPopup_GardenEffects", vectorCalc.x, vectorCalc.y);
		}
		_gardenEffect.transform.parent.gameObject.SetActive(entity != null && entity._IsBuilt);

		_campEntityEffectsHolder.Reposition();

		//storm damage
		if(weatherMgr.Weather == E_Weather.Storm)
		{
			// Storm damage range; the two multipliers below scale both ends, e.g. (10, 20) times
			// 1.5 gives (15, 30).
			vectorCalc = TPHelpers.EnsureVectorIsPositiveAndMinMax(weatherMgr._CampEntityDamageDueToStormRange);
			// Starts at 1 and each set workshop flag adds its own constant, so with both flags the
			// factor is 1 plus both constants.
			float ConditionLossReductionPercentage = 1;
			if(TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Workshop_Materials1").value)
				ConditionLossReductionPercentage += DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE1;// X% reduction of the loss of condition on all objects due to storm overnight
			if(TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_Workshop_Materials2").value)
				ConditionLossReductionPercentage += DataLookup.__CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE2;// X% reduction of the loss of condition on all objects due to storm overnight
			vectorCalc *= ConditionLossReductionPercentage;
			// Reset to 1 before the difficulty lookup so the workshop factor is not applied twice;
			// it is passed by ref, so it stays 1 unless the call writes it.
			ConditionLossReductionPercentage = 1;
			TPSingleton<Logic>.Get(false)._DifficultySettings.GetSettingValue(E_DifficultyModifierID.EntityConditionLossMultiplier, ref ConditionLossReductionPercentage);	
			vectorCalc *= ConditionLossReductionPercentage;


			_conditionEffects.text = Localization.Format("WeatherPopup_ConditionEffects", TPHelpers.NguiFormattedSignedAndColoredVector2Display(vectorCalc, Localization.Get("Vector2_Format_x_To_y"), "[b]{0}[/b]",
				true, true));// inverted here because a negavite value is a good thing
		}
		// The condition row is visible only during a storm, matching the branch above.
		_conditionEffects.transform.parent.gameObject.SetActive(weatherMgr.Weather == E_Weather.Storm);

		// Reads the three rows' activeSelf after they were set, and shows the sprite only when
		// none is active.
		_noSpecialEffect.gameObject.SetActive(!(_dryerEffect.transform.parent.gameObject.activeSelf
									|| _gardenEffect.transform.parent.gameObject.activeSelf
									|| _conditionEffects.transform.parent.gameObject.activeSelf));

		// The base display runs only after every label and row has been filled.
		base.OnPopupDisplay();
	}
	#endregion
	#endregion

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
