/*
 * Camp entity for a crafting station, keyed by _craftType. It needs to act only when the base
 * check passes, a recipe is selected for that type, and that recipe either has progress or is
 * craftable. Init subscribes to inventory changes, so the HUD refreshes whenever an item used by
 * the selected, not yet started recipe changes.
 */
using System;
using UnityEngine;
using CydaRex;

public class CraftingCampEntity : CampEntity
{
		[SerializeField]
		private E_CraftTargetType _craftType;
    
    [Serializable]
	public class WorkshopCampEntityDebug
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Init()
	{
		base.Init();
		TPSingleton<Inventory>.Get(false)._OnInventoryChanged.AddListener(new UnityEngine.Events.UnityAction<DataInventoryEntry, int>(OnInventoryChanged));
	}

	public override bool _NeedsToExecuteAction
	{
		get
		{
			return base._NeedsToExecuteAction && TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType) != null && GetRecipeCanBeCrafted();
		}
	}

	public bool GetRecipeCanBeCrafted()
	{
		// A recipe with progress (CurrentCraftValue above zero) counts as craftable without
		// rechecking _IsCraftable. A selected recipe must exist; _NeedsToExecuteAction checks for
		// null before calling this.
		if(TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType).CurrentCraftValue > 0)
		{
			return true;
		}
		else
		{
			return TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType)._IsCraftable;
		}
	}

	public void OnInventoryChanged(DataInventoryEntry entry, int quantity)
	{
		if(TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType) != null && TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType).CurrentCraftValue <= 0)
		{
			// The HUD refreshes once for each matching material entry, so an item listed twice
			// triggers two refreshes.
			for(int i = 0; i < TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType)._CraftMaterials.Length; i++)
			{
				if(entry.ItemId == TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType)._CraftMaterials[i].ItemId)
				{
					if(_hudInfo != null)
						_hudInfo.RefreshEverything();
				}
			}
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
