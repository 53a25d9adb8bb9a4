/*
 * Describes one crafting recipe and works out, from game flags, the inventory and water supplies,
 * whether it is unlocked, already built, craftable or in progress. The constructors store fixed
 * recipe data. CurrentCraftValue is the only state that changes: a progress amount clamped between
 * zero and _CraftDifficulty. _IsCraftable and _HasCraftingStarted both require _IsUnlocked first
 * and reject recipes for which _IsAlreadyCrafted holds. The text properties build localization
 * keys from _LocId.
 */
using UnityEngine;
using System;

/// <summary>
/// Data definition for a craftable material
/// </summary>
[Serializable]
public class DataCraftingRecipe
{
	public readonly string			_LocId;
	public readonly string			_IconName;
	public readonly string[]		_RequiredFlasgIds;
	public readonly int				_CraftDifficulty;
	public readonly DataInventoryEntry[]	_CraftMaterials;
	public readonly DataWaterEntry[]	_CraftWaterMaterials;
	public readonly int				_OutputQuantity;
	public readonly E_CraftTargetType	_Type;
	public readonly string			_OutputId;



	public DataCraftingRecipe(string locId, string outputId, DataInventoryEntry[] craftMaterials, string[] requiredFlagsIds, int craftDifficulty, string iconName,
		E_CraftTargetType type = E_CraftTargetType.Camp, int outputQuantity = 1)
	{
		_LocId = locId;
		_IconName = iconName;
		_RequiredFlasgIds = requiredFlagsIds;
		_CraftDifficulty = craftDifficulty;
		_CraftMaterials = craftMaterials;
		// Leaving water materials null makes _IsCraftable skip the water supply check for recipes
		// built with this constructor.
		_CraftWaterMaterials = null;
		_Type = type;
		_OutputQuantity = outputQuantity;
		_OutputId = outputId;
		// Set through the property so the clamp applies; _CraftDifficulty must already be
		// assigned, since the setter clamps against it.
		CurrentCraftValue = 0f;
	}

	public DataCraftingRecipe(string locId, string outputId, DataInventoryEntry[] craftMaterials, DataWaterEntry[] waterMaterials, string[] requiredFlagsIds, int craftDifficulty, string iconName,
		E_CraftTargetType type = E_CraftTargetType.Camp, int outputQuantity = 1)
	{
		_LocId = locId;
		_IconName = iconName;
		_RequiredFlasgIds = requiredFlagsIds;
		_CraftDifficulty = craftDifficulty;
		_CraftMaterials = craftMaterials;
		_Type = type;
		_OutputQuantity = outputQuantity;
		_OutputId = outputId;
		_CraftWaterMaterials = waterMaterials;
		// Same ordering rule as the other constructor: progress is reset only after
		// _CraftDifficulty is known.
		CurrentCraftValue = 0f;
	}



	/// <summary>
	/// Name in the current language
	/// </summary>
	public string	_Name { get { return Localization.Get("Craftable_Name_" + _LocId); } }



	/// <summary>
	/// Description in the current language
	/// </summary>
	public string	_Description { get { return Localization.Get("Craftable_Desc_" + _LocId); } }



	/// <summary>
	/// Effects description in the current language
	/// </summary>
	public string	_EffectsDescription { get { return Localization.Get("Craftable_EffectsDesc_" + _LocId); } }



	/// <summary>
	/// Tooltip in the current language
	/// </summary>
	public string	_LockedTooltip { get { return Localization.Get("Craftable_LockedTooltip"); } }



	public float	CurrentCraftValue
	{
		get { return (_currentCraftValue); }
		// For a difficulty of 5, assigning 7 stores 5 and assigning -1 stores 0, so progress never
		// exceeds what the recipe needs.
		set { _currentCraftValue = Mathf.Clamp(value, 0f, _CraftDifficulty); }
	}
	protected float			_currentCraftValue;



	/// <summary>
	/// With difficulty 5 and a value of 2 this gives 0.4, which _CraftValueAsPercentage turns into
	/// 40.
	/// </summary>
	public float	_CraftValueAsPercentage01 { get { return (CurrentCraftValue / _CraftDifficulty); } }
	public float	_CraftValueAsPercentage { get { return (_CraftValueAsPercentage01 * 100f); } }
	/// <summary>
	/// Exact equality holds once progress reaches the top, because the clamp in the setter stores
	/// _CraftDifficulty itself.
	/// </summary>
	public bool		_CraftValueIsFull { get { return (CurrentCraftValue == _CraftDifficulty); } }


	public bool		_HasNoRequirement { get { return (_RequiredFlasgIds == null || _RequiredFlasgIds.Length == 0); } }
	/// <summary>
	/// Is the anything locking craftability of this recipe
	/// </summary>
	public bool	_IsUnlocked
	{
		get
		{
			if (_HasNoRequirement)
				return (true);

			foreach (string requiredFlagId in _RequiredFlasgIds)
			{
				// Null or empty entries are ignored rather than treated as locking.
				if (string.IsNullOrEmpty(requiredFlagId))
					continue;
				GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(requiredFlagId);
				// A flag that GetFlag does not find does not lock the recipe; only a found flag
				// whose value is false does.
				if (flag != null && !flag.value)
					return (false);
			}
			return (true);
		}
	}


	/// <summary>
	/// Has this recipe already been crafted
	/// </summary>
	public bool	_IsAlreadyCrafted
	{
		get
		{
			// Only Camp recipes count as one-time builds; any other type reports not crafted, so
			// it can be made again.
			if (_Type != E_CraftTargetType.Camp)
				return (false);

			// The output id is used as the flag id that marks this camp target as built.
			GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(_OutputId);
			if (flag != null && flag.value)
				return (true);

			return (false);
		}
	}
	/// <summary>
	/// Can this recipe be crafted
	/// </summary>
	public bool	_IsCraftable
	{
		get
		{
			if (!_IsUnlocked)
				return (false);
			if (_IsAlreadyCrafted)
				return (false);

			for (int i = 0; i < _CraftMaterials.Length; i++)
			{
				// Each material line is compared against the current inventory count, and the
				// first shortfall ends the check as not craftable.
				if (TPSingleton<Inventory>.Get().GetItemQuantity(_CraftMaterials[i].ItemId) < _CraftMaterials[i].Quantity)
					return (false);
			}

			if (_CraftWaterMaterials != null)
			{
				for (int i = 0; i < _CraftWaterMaterials.Length; i++)
				{
					// Water needs are checked the same way against the supply for each water type.
					if (TPSingleton<WaterSupplies>.Get().GetSupplies(_CraftWaterMaterials[i].WaterType).Value < _CraftWaterMaterials[i].Quantity)
						return (false);
				}
			}

			return (true);
		}
	}



	/// <summary>
	/// Has the player started crafting this material
	/// </summary>
	public bool	_HasCraftingStarted
	{
		get
		{
			if (!_IsUnlocked)
				return (false);
			if (_IsAlreadyCrafted)
				return (false);
			// Any positive progress counts as started, provided the recipe is still unlocked and
			// not yet built.
			return (CurrentCraftValue > 0);
		}
	}
}
