using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// A bunch of DataCondition that behave like a collection.
/// </summary>
public class DataConditionList
{

	#region DataListenerClass


	protected readonly List<DataCondition> _conditions;
	protected E_DataConditionEventsType _eventsType;
	protected bool _lastKnownValue;
	protected readonly bool _canHaveDynamicEvents;


	public DataConditionList(List<DataCondition> conditions)
	{
		// Null entries are skipped. Dynamic support is the AND of every child's support, so one
		// child without it makes the whole list unable to be Dynamic.
		_conditions = new List<DataCondition>();
		_canHaveDynamicEvents = true;

		for (int i = 0; i < conditions.Count; ++i)
		{
			if(conditions[i] != null)
			{
				_conditions.Add(conditions[i]);
				_canHaveDynamicEvents &= conditions[i]._CanHaveDynamicEvents;
			}
		}
	}


	public DataConditionList(params DataCondition[] conditions)
	{
		_conditions = new List<DataCondition>();
		_canHaveDynamicEvents = true;

		for (int i = 0; i < conditions.Length; ++i)
		{
			if (conditions[i] != null)
			{
				_conditions.Add(conditions[i]);
				_canHaveDynamicEvents &= conditions[i]._CanHaveDynamicEvents;
			}
		}
	}


	/// <summary>
	/// Sets the events type contained by this list. I.e. if the collection of DataCondition triggers
	/// the Changed event or only notify its result when polling it with Refresh().
	/// </summary>
	public DataConditionList SetEventsType(E_DataConditionEventsType type)
	{
		// A Dynamic request that cannot be honoured is downgraded to Static, not rejected, so the
		// call still changes the mode.
		if(!_CanHaveDynamicEvents && type == E_DataConditionEventsType.Dynamic)
		{
			TPDebug.LogError("Cannot set events type to Dynamic - a DataCondition inside does not support Dynamic events");
			type = E_DataConditionEventsType.Static;
		}

		// Setting the current type again does nothing, which keeps OnConditionChanged from being
		// subscribed twice to the same child.
		if (type != _eventsType)
		{
			for (int i = 0; i < _conditions.Count; ++i)
			{
				if (type == E_DataConditionEventsType.Dynamic)
				{
					_conditions[i].Changed += OnConditionChanged;
				}
				else
				{
					_conditions[i].Changed -= OnConditionChanged;
				}

				_conditions[i].SetEventsType(type);
			}

			// The cache is recomputed when leaving None or entering Dynamic. Going from Dynamic to
			// Static keeps the last cached value.
			if(_eventsType == E_DataConditionEventsType.None || type == E_DataConditionEventsType.Dynamic)
			{ 
				_lastKnownValue = AreConditionsMet();
			}

			_eventsType = type;
		}

		return this;
	}


	public event UnityEngine.Events.UnityAction<DataConditionList, ChangedEventArgs> Changed;


	public bool _CanHaveDynamicEvents
	{
		get { return _canHaveDynamicEvents; }
	}


	/// <summary>
	/// Sets the events type contained by this list. I.e. if the collection of DataCondition triggers
	/// the Changed event or only notify its result when polling it with Refresh().
	/// </summary>
	public E_DataConditionEventsType EventsType
	{
		get { return _eventsType; }
		set { SetEventsType(value); }
	}


	public int _ConditionsCount
	{
		get { return _conditions != null ? _conditions.Count : 0; }
	}


	/// <summary>
	/// Returns true when all conditions contained by this list are met, false otherwise.
	/// </summary>
	public bool AreConditionsMet()
	{
		// No conditions counts as met.
		if(_conditions == null)
		{
			return true;
		}

		for(int i = 0; i < _conditions.Count; ++i)
		{
			if(!_conditions[i].IsConditionMet())
			{
				return false;
			}
		}

		return true;
	}


	/// <summary>
	/// Returns the tooltip containing a list of all children conditions, or null if no condition is in the list.
	/// Used to show a tooltip explaining the conditions to access the object/action/etc. that contains this list.
	/// </summary>
	public string GetTooltipText()
	{
		string tooltip = null;
		if(_ConditionsCount > 0)
		{
			tooltip = Localization.Get("TOOLTIP_DataCondition_Title");
			foreach (var condition in _conditions)
			{
				// Each child's tooltip goes on its own bulleted line under the localized title.
				tooltip = string.Format("{0}\n• {1}", tooltip, condition.GetTooltipText());
			}
		}

		return tooltip;
	}


	/// <summary>
	/// If this list is of type 'None', checks if all DataConditions are met.
	/// Otherwise, checks them against the cached state and raises Changed when it differs.
	/// </summary>
	public bool Refresh()
	{
		// In None mode the cache is neither read nor updated, and Changed is never raised.
		if(_eventsType == E_DataConditionEventsType.None)
		{
			return AreConditionsMet();
		}
		else
		{
			return Refresh_Internal();
		}
	}

		
	protected bool Refresh_Internal(DataCondition sender = null)
	{
		if (_lastKnownValue != AreConditionsMet())
		{
			// The value is boolean, so flipping it gives the same result as storing the new
			// result.
			_lastKnownValue = !_lastKnownValue;
			if (Changed != null)
			{
				// The sender is null when the refresh comes from polling with Refresh() rather
				// than from a child's event.
				Changed(this, new ChangedEventArgs(_lastKnownValue, sender));
			}
		}
		return _lastKnownValue;
	}

	protected void OnConditionChanged(DataCondition sender, bool value)
	{
		Refresh_Internal(sender);
	}


	/// <summary>
	/// Custom Event class.
	/// </summary>
	public class ChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Current boolean value of the DataCondition.
		/// </summary>
		public readonly bool Value;

		/// <summary>
		/// The DataCondition which changed.
		/// </summary>
		public readonly DataCondition Condition;

		public ChangedEventArgs(bool value, DataCondition condition)
		{
			Value = value;
			Condition = condition;
		}
	}
	#endregion
}
