using System;
using System.Collections;
using System.Collections.Generic;
using CydaRex;


/// <summary>
/// Follows the same sequence as the base Execute, but applies cooking to the actors instead of the
/// effects list.
/// </summary>
public class CookingPotEntityAction : CampEntityAction
{
	public override IEnumerator Execute(List<CharacterEntity> actors)
	{
		TPSingleton<EffectsLog>.Get().FlushDynamicLog();

		if(_ActionSfxSource != null)
		{
			_ActionSfxSource.Play();
		}

		CActionEffect.Cook(actors);

		yield return StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(false));

		if(NbUses > 0)// => there remain uses
		{
			NbUses--;

			if(NbUses == 0) // => has been used as much as possible => kill it
			{
				yield return StartCoroutine(Kill());
			}
		}
	}

	/// <summary>
	/// Returning null also makes HasEnoughAmmo report enough ammo for any quantity.
	/// </summary>
	public override string GetEffectContentId(int listElemIndex = 0)
	{
		//Doesn't work the same way as other CampEntityActions since there's no effect in it.
		//Instead, the Cooking Pot contains (as an int member variable) the effect Id of the food consummed by the character(s). This effect Id is then translated into an item id through DataLookup.GetEffectFoodItem(int effectId).
		return null;
	}

	#region Debug

	[Serializable]
	public class CookingPotEntityActionDebug
	{
	}

	public CookingPotEntityActionDebug DbgDataCookingPotEntityAction;

	#endregion

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
