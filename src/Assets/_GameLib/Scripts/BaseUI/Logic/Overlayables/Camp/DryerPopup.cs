/*
 * Runs the camp meat dryer, which holds one slot list for meat and fish and another for fruit. It
 * fills empty slots, rolls rot, theft or drying progress for each drying slot, and on collection
 * runs the matching effect list and empties the slot. Rot and theft odds come from
 * upgrade-dependent tables scaled by the dryer's condition. Every state change raises
 * _OnSlotStateChanged with whether the slot is a meal slot. Save and load share one order: meal
 * slots, then fruit slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class DryerPopup : CampEntityBasicPopup
{
/// <summary>
/// Attributes
/// </summary>

	#region Food evolution
	[Header("Food evolution")]
	[SerializeField]
	protected DataFloatToStringTable[] _stealChancesTables;
	/// <summary>
	/// The accessors below pick index 0 or 1 of the rain and storm arrays and up to index 2 of the
	/// steal array, according to upgrade flags.
	/// </summary>
	[SerializeField]
	protected DataFloatToStringTable[] _rainRotChancesTables;
	[SerializeField]
	protected DataFloatToStringTable[] _stormRotChancesTables;

	/// <summary>
	/// Maps a weather value, cast to int, to a minimum and maximum dryness gain per roll.
	/// </summary>
	[SerializeField]
	protected DataFloatToVec2Table _weatherToDryingValueRangeTable;
	#endregion

	#region Food effects
	[Header("Food effects")]
	[SerializeField]
	protected string _driedMealEffectListId;
	[SerializeField]
	protected string _driedFruitEffectListId;
	[SerializeField]
	protected string _rottenFoodEffectListId;

	/// <summary>
	/// These effect lists are resolved from the ids once in Awake; a null list is skipped when a
	/// slot is collected.
	/// </summary>
	private DataUsableItemEffectList _driedMealEffectList;
	private DataUsableItemEffectList _driedFruitEffectList;
	private DataUsableItemEffectList _rottenFoodEffectList;
	#endregion
	
	#region DLE
	
	[Header("DLE")]
	[SerializeField]
	protected GameObject _dlesContainer;
	/// <summary>
	/// This ItemStock serves as a template, cloned under _dlesContainer for each item that enters
	/// the inventory during collection.
	/// </summary>
	[SerializeField]
	protected ItemStock _dleItemStockRef;
	#endregion
	
	#region Refs

	[Header("Refs")]
	[SerializeField]
	protected List<DryerSlot> _mealSlots;
	[SerializeField]
	protected UIGrid _mealSlotsGrid;
	[SerializeField]
	protected List<DryerSlot> _fruitSlots;
	[SerializeField]
	protected UIGrid _fruitSlotsGrid;

	[SerializeField]
	protected UILabel _stealChancesLbl;
	[SerializeField]
	protected UILabel _rainRotChancesLbl;
	[SerializeField]
	protected UILabel _stormRotChancesLbl;

	private CampEntity _dryerEntity;
	private CydaRex.BoolEvent _onSlotStateChanged;
	#endregion

/// <summary>
/// PRIVATE Accessors
/// </summary>
	protected DataFloatToStringTable _stealChancesTable
	{
		get
		{
			// The higher trap flag is checked first, so Traps2 wins over Traps1; with neither flag
			// set, index 0 is used.
			if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_MeatDryer_Traps2").value)
			{
				return _stealChancesTables[2];
			}
			if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_MeatDryer_Traps1").value)
			{
				return _stealChancesTables[1];
			}
			return _stealChancesTables[0];
		}
	}

	protected DataFloatToStringTable _rainRotChancesTable
	{
		get
		{
			if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_MeatDryer_Shelter1").value)
			{
				return _rainRotChancesTables[1];
			}
			return _rainRotChancesTables[0];
		}
	}

	protected DataFloatToStringTable _stormRotChancesTable
	{
		get
		{
			if (TPSingleton<GameFlags>.Get(false).GetFlag("CAMP_ENTITY_MeatDryer_Shelter2").value)
			{
				return _stormRotChancesTables[1];
			}
			return _stormRotChancesTables[0];
		}
	}

/// <summary>
/// PROTECTED Accessors
/// </summary>
	protected CampEntity _DryerEntity
	{
		get
		{
			// Looks up the MeatDryer camp entity on first use and caches it.
			return _dryerEntity == null ? _dryerEntity = TPSingleton<Logic>.Get(false).GetCampEntity("MeatDryer") : _dryerEntity;
		}
	}

/// <summary>
/// PUBLIC Accessors
/// </summary>
	public List<DryerSlot> _MealSlots
	{
		get
		{
			return _mealSlots;
		}
	}

	public List<DryerSlot> _FruitSlots
	{
		get
		{
			return _fruitSlots;
		}
	}

/// <summary>
/// Methods
/// </summary>

#region Inheritance
	protected override void Awake()
	{
		base.Awake();

		_driedMealEffectList = DataLookup.GetEffectsList(_driedMealEffectListId);
		_driedFruitEffectList = DataLookup.GetEffectsList(_driedFruitEffectListId);
		_rottenFoodEffectList = DataLookup.GetEffectsList(_rottenFoodEffectListId);
	}

	public override void Init()
	{
		base.Init();
		
		for (int i = 0; i < _mealSlots.Count; i++)
		{
			_mealSlots[i].Init();
		}
		
		for (int i = 0; i < _fruitSlots.Count; i++)
		{
			_fruitSlots[i].Init();
		}
	}
#endregion

#region Save
	// SAVE
	public List<SavedData_DryerSlot> GetDryerSlotsSavedData()
	{
		List<SavedData_DryerSlot> dryerSlots = new List<SavedData_DryerSlot>();
		
		// Meal slots are written before fruit slots, and Load depends on this order.
		List<DryerSlot> slots = GetSlots(true);
		for (int i = 0; i < slots.Count; i++)
		{
			dryerSlots.Add(slots[i].GetSavedData());
		}
		
		slots = GetSlots(false);
		for (int i = 0; i < slots.Count; i++)
		{
			dryerSlots.Add(slots[i].GetSavedData());
		}

		return dryerSlots;
	}
	
	// LOAD
	public void Load(List<SavedData_DryerSlot> savedData)
	{
		// The meal list is copied before appending, so the serialized _mealSlots list is not
		// extended.
		List<DryerSlot> slots = new List<DryerSlot>(GetSlots(true));
		slots.AddRange(GetSlots(false));
		
		// Entries map by position onto meal-then-fruit slots, so savedData cannot be longer than
		// the combined slot count.
		for (int i = 0; i < savedData.Count; i++)
		{
			slots[i].AssignedItemId = savedData[i].AssignedItemId;
			slots[i].State = savedData[i].State;
			slots[i].Dryness = savedData[i].Dryness;
		}
	}
#endregion

#region Popup
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		if (_mealSlotsGrid != null)
		{
			_mealSlotsGrid.Reposition();
		}

		if (_fruitSlotsGrid != null)
		{
			_fruitSlotsGrid.Reposition();
		}

		RefreshExplanationsContent();
	}
#endregion

#region Drying
	public float GetStealProbability()
	{
		// Scales the table chance by the dryer condition. With a table chance of 25 and a
		// condition multiplier of 0.8, the result is 25 × 1.2 = 30; a multiplier of 1 leaves it at
		// 25.
		return Mathf.Round(GetEventChancesForIndex(_stealChancesTable, 0) * (1f + (1f - TPSingleton<Logic>.Get(false)._DataCampEntityCondition.GetMultForConditionValue(_DryerEntity.Condition))));
	}

	public float GetRotProbability(E_Weather weather)
	{
		float eventChances;
		// Only rain and storm can rot food; any other weather returns 0 before the condition is
		// read.
		switch (weather)
		{
		case E_Weather.Rain:
			eventChances = GetEventChancesForIndex(_rainRotChancesTable, 0);
			break;
		case E_Weather.Storm:
			eventChances = GetEventChancesForIndex(_stormRotChancesTable, 0);
			break;
		default:
			return 0f;
		}

		return Mathf.Round(eventChances * (1f + (1f - TPSingleton<Logic>.Get(false)._DataCampEntityCondition.GetMultForConditionValue(_DryerEntity.Condition))));
	}

	public Vector2 GetDryRate(E_Weather weather)
	{
		Vector2? result = _weatherToDryingValueRangeTable.GetVec2ForStrictValue((int)weather, true);
		// Weather missing from the table gives a zero range, so the slot gains no dryness that
		// roll.
		return result.HasValue ? result.Value : Vector2.zero;
	}

	public void RefreshExplanationsContent()
	{
		if (_stealChancesLbl != null)
		{
			_stealChancesLbl.text = string.Format("{0}%", GetStealProbability());
		}

		if (_rainRotChancesTables != null)
		{
			_rainRotChancesLbl.text = string.Format("{0}%", GetRotProbability(E_Weather.Rain));
		}

		if (_rainRotChancesTables != null)
		{
			_stormRotChancesLbl.text = string.Format("{0}%", GetRotProbability(E_Weather.Storm));
		}
	}

	public void FillNewSlot(string foodId)
	{
		// Raw meat and raw fish go to the meal slots; any other id goes to the fruit slots.
		List<DryerSlot> emptySlots = GetEmptySlots(foodId == "Raw Meat" || foodId == "Raw Fish");
		if (emptySlots == null || emptySlots.Count == 0 || emptySlots[0] == null)
		{
			return;
		}
		
		// Takes the first active empty slot; the state event fires before Dryness is reset to 0.
		emptySlots[0].AssignedItemId = foodId;
		SetSlotState(emptySlots[0], E_DryerSlotState.Drying);
		emptySlots[0].Dryness = 0f;
	}

	public void FillNewSlotWithMeat()
	{
		FillNewSlot("Raw Meat");
	}

	public void FillNewSlotWithFish()
	{
		FillNewSlot("Raw Fish");
	}

	public void FillNewSlotWithFruit()
	{
		FillNewSlot("Fresh Fruits");
	}

	[ContextMenu("Watch stuff dry")]
	public void SlotsLiveTheirOwnLife()
	{
	    // Meal slots are processed before fruit slots; if the meal list is null, the fruit slots
	    // are not processed either.
	    var meals = GetDryingSlots(true);
	    if (meals == null)
	    {
	        return;
	    }
	    foreach (DryerSlot slot in meals)
	    {
	        CheckWhatHappensToSlot(slot);
	    }

	    var fruits = GetDryingSlots(false);
	    if (fruits == null)
	    {
	        return;
	    }
	    foreach (DryerSlot slot in fruits)
	    {
	        CheckWhatHappensToSlot(slot);
	    }
	}

	public void CheckWhatHappensToSlot(DryerSlot slot)
	{
		if (slot == null)
		{
			return;
		}
		
		// Random.Range with ints returns 0 to 99, so a probability of 30 succeeds on 30 of the 100
		// values. Rot is rolled first and theft only when no rot happens, so both never occur in
		// one call.
		if (Random.Range(0, 100) < GetRotProbability(TPSingleton<DayManager>.Get(false)._WeatherManager.Weather))
		{
			SetSlotState(slot, E_DryerSlotState.Rotten);
		}
		else if (Random.Range(0, 100) < GetStealProbability())
		{
			SetSlotState(slot, E_DryerSlotState.Stolen);
		}
		else
		{
			// Only when neither event happens does dryness grow, by a random float within the
			// weather's range.
			Vector2 dryRate = GetDryRate(TPSingleton<DayManager>.Get(false)._WeatherManager.Weather);
			slot.Dryness += Random.Range(dryRate.x, dryRate.y);
		}
	}

	protected void SetSlotState(DryerSlot slot, E_DryerSlotState newState)
	{
		if (slot == null)
		{
			return;
		}
		
		slot.State = newState;
		
		// The event argument is true for a meal slot and false for a fruit slot.
		_OnSlotStateChanged.Invoke(_mealSlots.Contains(slot));
	}

	public void ApplyEffectsAndResetSlot(DryerSlot slot)
	{
	    // While the effects run, each inventory change spawns an ItemStock at the slot showing the
	    // added amount (new quantity minus offset) and starts its TweenTo coroutine. The listener
	    // is removed right after the effects, so only changes from this collection are shown.
	    UnityEngine.Events.UnityAction<DataInventoryEntry, int> collectFoodToPickupAction = delegate(DataInventoryEntry entry, int offset)
	    {
	        int addedStockOnInventory = entry.Quantity - offset;
	        ItemStock itemInstance = NGUITools.AddChild(_dlesContainer, _dleItemStockRef.gameObject).GetComponent<ItemStock>();
	        itemInstance.Init(entry.ItemId, addedStockOnInventory);

	        itemInstance.transform.position = slot.transform.position + _dleItemStockRef.transform.TransformVector(_dleItemStockRef.transform.localPosition);
	        itemInstance.gameObject.SetActive(true);
	        StartCoroutine(itemInstance.TweenTo(offset, -1f, -1f));
	    };
	    TPSingleton<Inventory>.Get(false)._OnInventoryChanged.AddListener(collectFoodToPickupAction);
	    
		// Dried fruit and dried meal use separate effect lists, and rotten food uses a third.
		// Other states run no effect, but the slot is still emptied.
		if (slot.State == E_DryerSlotState.Dried)
		{
			if (slot.AssignedItemId == "Fresh Fruits")
			{
				if (_driedFruitEffectList != null)
				{
					_driedFruitEffectList.Execute(null);
				}
			}
			else
			{
				if (_driedMealEffectList != null)
				{
					_driedMealEffectList.Execute(null);
				}
			}
		}
		else if (slot.State == E_DryerSlotState.Rotten)
		{
			if (_rottenFoodEffectList != null)
			{
				_rottenFoodEffectList.Execute(null);
			}
		}

	    TPSingleton<Inventory>.Get(false)._OnInventoryChanged.RemoveListener(collectFoodToPickupAction);
	    
		SetSlotState(slot, E_DryerSlotState.Empty);
	}
#endregion

    // CUSTOM
    public CydaRex.BoolEvent _OnSlotStateChanged
    {
        get
        {
            // Created on first access, so callers never receive null.
            if (_onSlotStateChanged == null) _onSlotStateChanged = new CydaRex.BoolEvent();
            return _onSlotStateChanged;
        }
    }

	// TOOLS
	protected List<DryerSlot> GetSlots(bool isMeal)
	{
		return isMeal ? _mealSlots : _fruitSlots;
	}

	public List<DryerSlot> GetEmptySlots(bool isMeal)
	{
		List<DryerSlot> slots = GetSlots(isMeal);
		// Inactive slots are excluded, so disabled slots are never filled.
		return slots == null ? null : slots.FindAll((slot) => { return slot.gameObject.activeSelf && slot.State == E_DryerSlotState.Empty; });
	}

	public List<DryerSlot> GetDryingSlots(bool isMeal)
	{
		List<DryerSlot> slots = GetSlots(isMeal);
		// Drying slots are selected by _IsDrying, not by comparing State directly.
		return slots == null ? null : slots.FindAll((slot) => { return slot._IsDrying; });
	}

	private float GetEventChancesForIndex(DataFloatToStringTable table, int index)
	{
		Vector2 mealProbability = table.GetEncapsulatingThresholdsForIndex(index);
		// Both thresholds are clamped to 0..1, and their gap is turned into a rounded percent:
		// thresholds 0.1 and 0.35 give 25.
		mealProbability.x = Mathf.Clamp01(mealProbability.x);
		mealProbability.y = Mathf.Clamp01(mealProbability.y);
		return Mathf.Round((mealProbability.y - mealProbability.x) * 100f);
	}

/// <summary>
/// Inputs
/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

#pragma warning disable 414
#pragma warning disable 169
	[System.Serializable]
	/// <summary>
	/// Classe with all debug members
	/// </summary>
	public class DryerPopupDebug
	{}
	public DryerPopupDebug DbgDataDryerPopup;
#pragma warning restore

}
