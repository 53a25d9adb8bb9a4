using UnityEngine;
using System;

/// <summary>
/// _conditionDisplay is taken in Awake and used without null checks everywhere.
/// </summary>
[RequireComponent(typeof(CampEntityConditionDisplay))]
public class CampEntityConditionManager : TPBehavior
{
	#region Member Vars
	[Header("Init")]
	[Tooltip("Use this string to init the target CampEntity later via string.\n Useful when you want to setup manuall the target CampEntity in the inspector because you have no instance to link to at this time.\n\n Leave empty if not needed.")]
	[SerializeField] protected string _campEntityName;

	// Display
	[Header("CampEntity Infos")]
	[SerializeField] protected UILabel _nameDisplay;
	[SerializeField] protected CampEntityPortrait _portrait;
	[SerializeField] protected ItemQuantityDisplay _repairItemQuantityDisplay;
	[SerializeField] protected UILabel _repairEfficiencyDisplay;

	// Buttons
	[Header("Buttons")]
	[SerializeField] protected UIButton _focusEntityButton;
	[SerializeField] protected UIButton _repairButton;

	// Container that are shown depending on the boolean _HasCampEntityBeenBuilt
	[Header("Togglable containers")]
	[SerializeField] protected GameObject _campEntityNotBuiltContainer;
	[SerializeField] protected GameObject _campEntityBuiltContainer;

	protected CampEntityConditionDisplay _conditionDisplay;

	#endregion

	#region Custom Debug
	// Here you can specity anything you wish to manipulate via the custom Debug Inspector
	
	[Serializable]
	public class CampEntityConditionManagerDebug
	{
	}
	
	public CampEntityConditionManagerDebug CustomDebug;
	#endregion

	#region Main Loop
	protected override void Awake()
	{
		base.Awake();
		
		_conditionDisplay = GetComponent<CampEntityConditionDisplay>();

		if (_focusEntityButton != null)
		{
			EventDelegate.Set(_focusEntityButton.onClick, OnFocusEntityButtonClicked);
		}

		if (_repairButton != null)
		{
			EventDelegate.Set(_repairButton.onClick, OnRepairButtonClicked);
		}

		// Stock changes can enable or disable the repair button.
		Inventory.Get()._OnInventoryChanged.AddListener(OnInventoryChanged);
	}

	protected void Start()
	{
		// Init campEntity from its name
		SetCampEntity(Logic.Get().GetCampEntity(_campEntityName), true);

		Refresh();

		OnLocalize();
	}
	#endregion

	#region Public API
	public void Refresh()
	{
		if (CampEntity != null)
		{	
			// _Condition01 is 0-1, so repair needs less than full condition and at least one of
			// the associated resource.
			_repairButton.isEnabled = CampEntity._Condition01 < 1 && Inventory.Get().GetItemQuantity(CampEntity.ConditionAssociatedResourceId) > 0;
		}
	}

	public CampEntity CampEntity
	{
		get { return _conditionDisplay.CampEntity; }
		set
		{
			// Skipped when unchanged, so listeners are not removed and re-added needlessly.
			if(_conditionDisplay.CampEntity != value)
			{
				SetCampEntity(value);

				Refresh();
			}
		}
	}
	#endregion

	private void SetCampEntity(CampEntity campEntity, bool init = false)
	{
		if (_conditionDisplay.CampEntity != null)
		{
			_conditionDisplay.CampEntity._OnConditionChanged.RemoveListener(OnTargetCampEntityConditionChanged);

			// Unregister to built flag on previous campEntity, if we had one
			GameFlag builtFlag = GameFlags.Get().GetFlag("CAMP_ENTITY_" + _conditionDisplay.CampEntity.name);
			builtFlag.ValueChanged -= OnCampEntityBuiltFlagValueChanged;
		}

		if (init)
		{
			_conditionDisplay.Init(campEntity);
		}
		else
		{
			_conditionDisplay.CampEntity = campEntity;
		}

		// Read back after assignment because the display's setter clears entities that do not use
		// the condition system.
		if (_conditionDisplay.CampEntity != null)
		{
			// Listen for condition change to refresh
			_conditionDisplay.CampEntity._OnConditionChanged.AddListener(OnTargetCampEntityConditionChanged);
		
			// Toggle containers based on the current built state
			ToggleCampEntityBuilt(_conditionDisplay.CampEntity._IsBuilt);

			// Register to built flag on campEntity
			GameFlag builtFlag = GameFlags.Get().GetFlag("CAMP_ENTITY_" + _conditionDisplay.CampEntity.name);
			builtFlag.ValueChanged += OnCampEntityBuiltFlagValueChanged;
		}

		// With no entity, the name, portrait and resource displays keep their previous content.
		if (_conditionDisplay.CampEntity == null)
			return;

		// Name display
		_nameDisplay.text = _conditionDisplay.CampEntity._Name;

		// Portrait
		_portrait.SetContent(_conditionDisplay.CampEntity);

		// Target resource display
		_repairItemQuantityDisplay.AssignedItemId = _conditionDisplay.CampEntity.ConditionAssociatedResourceId;

		// Shows the range as given, e.g. x = 10 and y = 25 gives "10 - 25 %".
		_repairEfficiencyDisplay.text = String.Format("{0} - {1} %", _conditionDisplay.CampEntity.ConvertResourceIntoConditionRange.x, _conditionDisplay.CampEntity.ConvertResourceIntoConditionRange.y);
	}

	#region Events Management
	/// <summary>
	/// Called when the BuiltFlag for this camp entity changes
	/// </summary>
	/// <param name="built">If set to <c>true</c> the camp entity is built.</param>
	private void ToggleCampEntityBuilt(bool built)
	{
		_portrait.SetContent(_conditionDisplay.CampEntity);
	
		_campEntityNotBuiltContainer.SetActive(!built);
		_campEntityBuiltContainer.SetActive(built);
	}

	private void OnCampEntityBuiltFlagValueChanged(bool newValue)
	{
		ToggleCampEntityBuilt(newValue);
	}

	/// <summary>
	/// Refresh when the target CampEntity value changes
	/// </summary>
	private void OnTargetCampEntityConditionChanged(float condition)
	{
		Refresh();
	}

	/// <summary>
	/// Refresh validaiton status when inventory changes
	/// </summary>
	private void OnInventoryChanged(DataInventoryEntry entry, int offset)
	{
		Refresh();
	}

	private void OnFocusEntityButtonClicked()
	{
		if (CampEntity != null)
		{
			Logic.Get().StartCoroutine(Logic.Get().PopupsRef.CampEntitiesConditionPopup.HideAndAutoScrollToCampEntity(CampEntity));
		}
	}

	private void OnRepairButtonClicked()
	{
		// Validate
		if (CampEntity != null && Inventory.Get().GetItemQuantity(CampEntity.ConditionAssociatedResourceId) > 0 && CampEntity._Condition01 < 1)
		{
			// Remove item
			Inventory.Get().AddItem(CampEntity.ConditionAssociatedResourceId, -1, false);

			// Repair condition

			// Repair based on faults a specific int range
			CActionEffect.AddToEntityCondition(CampEntity, UnityEngine.Random.Range(CampEntity.ConvertResourceIntoConditionRange.x, CampEntity.ConvertResourceIntoConditionRange.y));
		}
	}

	private void OnLocalize()
	{
		if(_conditionDisplay.CampEntity != null)
			_nameDisplay.text = _conditionDisplay.CampEntity._Name;
	}
	#endregion

	#region Debug Menu
	/// <summary>
	/// Displays debug Inputs & Infos
	/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
