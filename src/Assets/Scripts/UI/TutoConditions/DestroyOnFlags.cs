using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys its GameObject once the listed flags hold their required values. With _onlyOneNeeded
/// false all must match; with it true any one is enough.
/// </summary>
public class DestroyOnFlags : TPBehavior
{
	#region Fields
	[SerializeField] protected List<DataFlag> _flagsData;

	[Tooltip("If true, the list is an \"OR\" list.\nIf false, the list is an \"AND\" list.\n")]
	[SerializeField] protected bool _onlyOneNeeded;

	#region Debug
	public FlaggedElementDebug CustomDebug;

	public static bool DBG_DisableFlagEventLogs = false;

	[System.Serializable]
	public class FlaggedElementDebug
	{
	}
	#endregion
	#endregion

	#region Unity API
	/// <summary>
	/// Flags that cannot be found are logged and skipped, so they take no part in the check.
	/// </summary>
	protected override void Awake()
	{
		// Subscribe to inspector-defined flags.
		if(TPSingleton<GameFlags>.Get(true) != null)
		{
			GameFlag flag = null;
			for(int i = 0; i < _flagsData.Count; i++)
			{
				flag = TPSingleton<GameFlags>.Get(false).GetFlag(_flagsData[i]._FlagId);
				if(flag == null)
				{
					TPDebug.LogError("Couldn't find the flag \"" + _flagsData[i]._FlagId + "...", this);
				}
				else
				{
					flag.ValueChanged += OnFlagValueChanged;
					// Also manually check if we're in "tuto" mode ("flags are ready") - because the DestroyOnFlag might not have subscribed to it in time (instantiated after Awake), and so must do a manual check.
					if(TPSingleton<GameFlags>.Get(false)._IsInited)
						OnFlagValueChanged(flag.value);
				}
			}
		}
	}

	/// <summary>
	/// Removes the same handler from each listed flag so flag changes stop calling into this
	/// destroyed instance.
	/// </summary>
	protected void OnDestroy()
	{
		// Unsubscribe to inspector-defined flags.
		if(TPSingleton<GameFlags>.Get(true) != null)
		{
			for(int i = 0; i < _flagsData.Count; i++)
			{
				GameFlag flag = TPSingleton<GameFlags>.Get(false).GetFlag(_flagsData[i]._FlagId);
				if(flag != null)
				{
					flag.ValueChanged -= OnFlagValueChanged;
				}
			}
		}
	}
	#endregion

	#region Class Methods
	//This fonction can be used to add a flag on the fly.
	//It is useful if the object is separate from this one somehow.
	public GameFlag AddFlag(string flagID, bool needToBeTrue)
	{ 
		// Returns the flag, or null when GameFlags or the flag is missing. The entry is added to
		// _flagsData only for a found flag. Once flags are inited, adding a flag that already
		// meets the condition destroys the object right away.
		if(TPSingleton<GameFlags>.Get(true) != null)
		{
			GameFlag flag = TPSingleton<GameFlags>.Get(false).GetFlag(flagID);
			if(flag != null)
			{
				_flagsData.Add(new DataFlag(flagID, needToBeTrue));
				flag.ValueChanged += OnFlagValueChanged;
				// Also manually check if we're in "tuto" mode ("flags are ready") - because the DestroyOnFlag might not have subscribed to it in time (instantiated after Awake), and so must do a manual check.
				if(TPSingleton<GameFlags>.Get(false)._IsInited)
					OnFlagValueChanged(flag.value);
			}
			else
			{
				TPDebug.LogError("Couldn't find the flag \"" + flagID + "...", this);
			}
			return flag;
		}
		return null;
	}

	public bool isFlagIdPresent(string idToFind)
	{
		foreach (DataFlag flag in _flagsData)
		{
			if(flag._FlagId == idToFind)
			{
				return true;
			}
		}
		return false;
	}

	//Goes through all flags to see if this DestroyOnFlags needs to be destroyed
	public bool CheckFlags()
	{
		// Unknown flags are skipped, so they neither satisfy an OR nor fail an AND. An empty list
		// gives true for AND and false for OR. Example AND: A needs true, B needs false; with A
		// and B both true it returns false at B.
		if(TPSingleton<GameFlags>.Get(true) != null)
		{
			GameFlag flag = null;
			for(int i = 0; i < _flagsData.Count; i++)
			{
				flag = TPSingleton<GameFlags>.Get(false).GetFlag(_flagsData[i]._FlagId);			
				if(flag == null)
					continue;
				//If the flag is on
				if(flag.value == _flagsData[i]._NeedsToBeTrue)
				{
					//If we only need one, we're done.
					if(_onlyOneNeeded)
						return true;
				}
				//If one flag isn't ok and we need them all, return false
				else if(!_onlyOneNeeded)
				{
					return false;
				}
			}
		}
		//If we're here, all flags have been checked, and finished processing.
		//By now, we have either :
		// - no * (-> needed AND)
		// - at least one * (-> needed OR)
		return !_onlyOneNeeded;
	}

	private void OnFlagValueChanged(bool val)
	{
		// The new value is ignored and every flag is re-checked, since one flag alone cannot
		// decide the combined result.
		bool destroy = CheckFlags();
		if(_extendedDebug.Logs && TPSingleton<GameFlags>.Get(false)._IsInited && !DBG_DisableFlagEventLogs)
			TPDebug.Log("OnFlagValueChanged => " + destroy, this);
		if(destroy)
			Destroy(gameObject);
	}
	#endregion
}
