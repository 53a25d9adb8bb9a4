/*
 * Water supplies entity whose night action depends on how full the supplies are, and whose special
 * action adds water from the weather.
 */
using UnityEngine;
using System.Collections;

public class WaterSuppliesCampEntity : CampEntity
{
	public override bool _NeedsToExecuteSpecialAction
	{
		get
		{
			// Also true in rain or storm unless both water types are full, e.g. rain with only
			// potable water full gives true.
			return base._NeedsToExecuteSpecialAction ||
				   ((TPSingleton<DayManager>.Get()._WeatherManager.Weather == E_Weather.Rain ||
					 TPSingleton<DayManager>.Get()._WeatherManager.Weather == E_Weather.Storm) &&
					!(TPSingleton<WaterSupplies>.Get().IsWaterSuppliesFull(E_WaterType.NonPotableWater) &&
					  TPSingleton<WaterSupplies>.Get().IsWaterSuppliesFull(E_WaterType.PotableWater)));
		}
	}

	public override bool _NeedsToExecuteAction
	{
		get
		{
			// Only a full non-potable supply blocks the regular action.
			return base._NeedsToExecuteAction && 
					!TPSingleton<WaterSupplies>.Get().IsWaterSuppliesFull(E_WaterType.NonPotableWater);
		}
	}

	public override IEnumerator ExecuteSpecialAction()
	{
		// The base special action finishes before the weather effects are applied.
		yield return base.ExecuteSpecialAction();

		DataUsableItemEffectList weatherGivesWaterEffectsList = TPSingleton<DayManager>.Get()._WeatherManager.GetWaterEffectList();

		if (weatherGivesWaterEffectsList != null)
		{
			weatherGivesWaterEffectsList.Execute();

			// The titles and the log are shown only when executing the effects produced logs.
			if (TPSingleton<EffectsLog>.Get()._HasLogs)
			{
				yield return TPSingleton<DayManager>.Get().DisplayNightTimeStepTitle("Night_WeatherEffects");

				// Normal mode is set only if no log was displayed yet during this entity's action;
				// the flag then records that one was shown.
				if (!_hasDisplayedDleDuringExecuteAction) TPSingleton<EffectsLog>.Get().SetDynamicLogToNormalMode();
				yield return TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog();

				yield return TPSingleton<DayManager>.Get().DisplayNightTimeStepTitle(null);

				_hasDisplayedDleDuringExecuteAction = true;
			}
		}
	}

	#region Inspector
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class WaterSuppliesCampEntityDebug
	{
	}
	[Space(10)]
	public WaterSuppliesCampEntityDebug DbgDataWaterSuppliesCampEntity;
	#endregion
}
