/*
 * Base for buttons enabled only when the inventory holds enough of each item an effect list
 * consumes. Init resolves the list by id, caches the item ids of the chosen effect indices, lets
 * subclasses subscribe to their own events, then refreshes. Subclasses override
 * SubscribeToTargetEvents and RefreshState and combine _ItemsRequirementsMet with their own
 * checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIButton))]
public class ItemRequiringBtn : TPBehavior
{
	[SerializeField] protected string _targetEffectListId = null;
	[SerializeField] protected List<int> _targetEffectIndices = null;

	protected UIButton _btn = null;
	protected DataUsableItemEffectList _targetEffectList = null;
	protected List<string> _targetItemsIds = null;

	// debug data for the inspector
	public ItemRequiringBtnDebug CustomDebug;
	[Serializable] public class ItemRequiringBtnDebug
	{
	}
	// end of debug data for the inspector

	protected virtual void Start()
	{
		Init();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// On first enable this runs before Start, so unless Init already ran _btn is null and the
		// call returns; later enables refresh the state.
		RefreshState();
	}

	public override void Init()
	{
		base.Init();

		// Searches this object and its parents; if none is found, the component disables itself
		// and skips subscriptions.
		_btn = GetComponentInParent<UIButton>();			
		if(_btn == null)
		{
			TPDebug.LogError("Button is null! Aborting...", this);
			enabled = false;
			return;
		}

		if(!string.IsNullOrEmpty(_targetEffectListId))
		{
			_targetEffectList = DataLookup.GetEffectsList(_targetEffectListId);
		}
		if(_targetEffectList!=null)
		{
			// Item ids are cached only when the list resolves, so OnInventoryChanged ignores every
			// change when no list exists.
			_targetItemsIds = new List<string>(_targetEffectIndices.Count);
			foreach(int effectIndex in _targetEffectIndices)
			{
				_targetItemsIds.Add(_targetEffectList.GetEffectContentId(effectIndex));
			}
		}

		SubscribeToTargetEvents();
		RefreshState();
	}

	protected virtual void SubscribeToTargetEvents()
	{
		if(_targetEffectList == null)
		{
			return;
		}
		TPSingleton<Inventory>.Get()._OnInventoryChanged.AddListener(OnInventoryChanged);
	}

	public virtual bool _ItemsRequirementsMet
	{
		get
		{
			if(_targetEffectList != null)
			{
				foreach(int effectIndex in _targetEffectIndices)
				{
					// The amount needed is the absolute x of the estimated result, so a result of
					// -3 needs at least 3 in inventory. With no effect list the requirement always
					// holds.
					if(TPSingleton<Inventory>.Get().GetItemQuantity(_targetEffectList.GetEffectContentId(effectIndex)) < Mathf.Abs(_targetEffectList.GetEstimatedResults(null, effectIndex).x))
						{
						return false;
					}
				}
			}
			return true;
		}
	}

	public virtual void RefreshState()
	{
		if( _btn == null)
		{
			return;
		}
		_btn.isEnabled = _ItemsRequirementsMet;
	}

	protected virtual void OnInventoryChanged(DataInventoryEntry inventoryEntry, int offset)
	{
		if(_targetItemsIds == null)
		{
			return;
		}
		// Only changes to tracked item ids trigger a refresh.
		if(_targetItemsIds.Contains(inventoryEntry.ItemId))
		{
			RefreshState();
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
