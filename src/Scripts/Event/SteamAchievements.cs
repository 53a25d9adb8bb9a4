/*
 * Wraps one Steam achievement ID with an optional DataCondition that can unlock it. When the
 * condition reports true, the achievement marks itself achieved and raises Unlocked.
 * InitConditions switches the condition's events to Dynamic and CleanConditions to Static.
 * SetCondition detaches any previous condition and returns the instance, so it can be chained in
 * initializers.
 */
using UnityEngine;

public class SteamAchievement
{
	public readonly string ID;
    public string Name;
    public string Description;
	public bool Achieved;

	protected DataCondition _condition;

    public SteamAchievement(string achievementID)
    {
		ID = achievementID;
        Name = null;
        Description = null;
		Achieved = false;
    }

	public event UnityEngine.Events.UnityAction<SteamAchievement> Unlocked;

	public SteamAchievement SetCondition(DataCondition condition)
	{
		if (_condition != null)
		{
			_condition.SetEventsType(E_DataConditionEventsType.None);
			_condition.Changed -= OnConditionChanged;
		}
		_condition = condition;
		if (_condition != null)
		{
			_condition.Changed += OnConditionChanged;
		}

		return this;
	}

	public void InitConditions()
	{
		if (_condition != null)
		{
			_condition.SetEventsType(E_DataConditionEventsType.Dynamic);
		}
	}

	public void CleanConditions()
	{
		if (_condition != null)
		{
			_condition.SetEventsType(E_DataConditionEventsType.Static);
		}
	}

	/// <summary>
	/// Only the first true value unlocks. Later true values are ignored because Achieved is already
	/// set.
	/// </summary>
	protected void OnConditionChanged(DataCondition sender, bool value)
	{
		if (value && !Achieved)
		{
			Achieved = true;
			if (Unlocked != null)
			{
				Unlocked(this);
			}
		}
	}
}
