/*
 * Log entry that animates a crafting gauge from an old to a new progress value, floored to whole
 * steps. When a camp recipe completes, it shows a popup and reveals the resulting camp entity.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class DLE_Crafting :DynamicLogEntry
{
		
	private DataCraftingRecipe _recipe;
	private float _oldVal;
	private float _newVal;
	private int _valMax;
	
	
	public DLE_Crafting(Entity targetEntity, DataCraftingRecipe recipe, float oldVal, float newVal, int valMax) : base(targetEntity)
	{
		_recipe = recipe;
		_oldVal = oldVal;
		_newVal = newVal;
		_valMax = valMax;
	}
	
	/// <summary>
	/// This compares the raw floats, so 2.2 to 2.8 still displays even though both floor to 2.
	/// EffectsLog drops entries for which this is false.
	/// </summary>
	public override bool _WillDisplay { get { return _recipe!= null && _oldVal != _newVal; } }
	
	public override IEnumerator Display(int offset)
	{
		
		if(!_WillDisplay) yield break;
		
		//Creation du LOG
		CraftingGauge gaugeEntry = InstantiateDL<CraftingGauge>("CraftingGauge");
		_currentTweener = gaugeEntry;
		_tweenedValueChanged = gaugeEntry._OnValueChanged;
		InitDisplayElement(gaugeEntry.transform, offset);
		
		gaugeEntry.Init(_recipe, Mathf.FloorToInt(_oldVal), _valMax);
		yield return TPSingleton<EffectsLog>.Get(false).StartCoroutine(gaugeEntry.TweenTo(Mathf.FloorToInt(_newVal), TPSingleton<EffectsLog>.Get(false)._DLE_Duration, TPSingleton<EffectsLog>.Get(false)._DLE_WaitDuration));
		// The popup runs only for camp recipes whose craft value is full. The camp entity flagged
		// with the output id is looked up after the popup closes, and the blur and appearance play
		// only if that entity exists.
		if(_recipe._CraftValueIsFull && _recipe._Type == E_CraftTargetType.Camp)
		{
			TPSingleton<Logic>.Get(false).PopupsRef.CraftingFinishedPopup.Display(_recipe);
			yield return TPSingleton<Logic>.Get(false).PopupsRef.CraftingFinishedPopup.WaitForClosure();
			CampEntity c = TPSingleton<Logic>.Get(false).CampRoom.GetFlaggedCampEntity(_recipe._OutputId);
			if(c != null)
			{
				yield return TPSingleton<EffectsLog>.Get(false).StartCoroutine(TPSingleton<EntityHighligther>.Get(false).AnimatedBlur(null, 0.5f));
				yield return TPSingleton<EffectsLog>.Get(false).StartCoroutine(c.Appear(true));
			}
		}
	}
}
