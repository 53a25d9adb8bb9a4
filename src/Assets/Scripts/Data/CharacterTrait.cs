/*
 * Applies one trait definition to one character and answers that trait's modifier queries. The
 * constructor rolls a duration. Unless the trait is being loaded, it then writes the definition's
 * game flags, adds its opinion modifiers and may chain a follow-up trait for the Started event.
 * Destroy undoes those flag and opinion changes, so it is meant to pair with a constructor call
 * made with loading false. The getters read lookup tables from the definition, and most of them
 * fold in an "All" entry.
 */
using System.Collections.Generic;
using ObdeVo.Battle;
using UnityEngine;



public class CharacterTrait
{
	#region FIELDS
	protected DataTrait _data;
	protected bool _alreadySeen;
	
	
	protected CharacterEntity _character;
	protected int _durationLeft = -1;
	#endregion
	public CharacterTrait(CharacterEntity targetCharacter, DataTrait trait, bool loading)
	{
		_data = trait;
		_character = targetCharacter;
		// The int overload of Random.Range excludes its upper bound, so adding 1 makes y
		// reachable. For example, a duration of (2, 4) gives 2, 3 or 4. The duration is rolled
		// even when loading.
		_durationLeft = Random.Range((int)_data._Duration.x, (int)(_data._Duration.y + 1f));
		
		// When loading is true, the flag writes, opinion changes and Started chain are all
		// skipped. Only the data, character and rolled duration are set.
		if (!loading)
		{
			if (_data._Flags != null)
			{
				foreach (KeyValuePair<string, bool> kv in _data._Flags)
				{
					// Keys that GameFlags does not know return null and are skipped.
					GameFlag flag = TPSingleton<GameFlags>.Get(false).GetFlag(kv.Key);
					if (flag != null)
					{
						flag.value = kv.Value;
					}
				}
			}
			if (_data._OpinionModifiers != null)
			{
				foreach (KeyValuePair<string, int> kv in _data._OpinionModifiers)
				{
					_character.AddToOpinionValue(kv.Key, kv.Value, true, true);
				}
			}
			Chain(E_TraitEvent.Started);
		}
	}
	/// <summary>
	/// Reverses the constructor's side effects. Each listed flag is set to the negation of the
	/// trait's value rather than to any earlier value, and each opinion modifier is added again
	/// with its sign flipped.
	/// </summary>
	public void Destroy()
	{
		if (_data._Flags != null)
		{
			foreach (KeyValuePair<string, bool> kv in _data._Flags)
			{
				GameFlag flag = TPSingleton<GameFlags>.Get(false).GetFlag(kv.Key);
				if (flag != null)
				{
					flag.value = !kv.Value;
				}
			}
		}
		if (_data._OpinionModifiers != null)
		{
			foreach (KeyValuePair<string, int> kv in _data._OpinionModifiers)
			{
				_character.AddToOpinionValue(kv.Key, -kv.Value, true, true);
			}
		}
	}
	/// <summary>
	/// Picks at most one follow-up trait by weighted roll. Weights add up in dictionary order until
	/// the running sum reaches the random value. With {A: 0.2, B: 0.3} and r = 0.35, A's band ends
	/// at 0.2, so B is added. If the weights sum below r, nothing is added and the method returns
	/// false.
	/// </summary>
	public bool Chain(E_TraitEvent eventId)
	{
		// The event enum value indexes the chained-trait array, and a null slot means this event
		// chains nothing.
		if (_data._ChainedTraits[(int)eventId] != null)
		{
			float r = Random.value;
			float sum = 0f;
			foreach (KeyValuePair<string, float> kv in _data._ChainedTraits[(int)eventId])
			{
				sum += kv.Value;
				if (r <= sum)
				{
					_character.AddTrait(kv.Key);
					return true;
				}
			}
		}
		return false;
	}
	#region ACCESSORS
	public CharacterEntity _Character
	{
		get
		{
			return _character;
		}
	}
	public DataTrait _Data
	{
		get
		{
			return _data;
		}
	}
	public int DurationLeft
	{
		get
		{
			return _durationLeft;
		}
		set
		{
			_durationLeft = value;
		}
	}
	public bool AlreadySeen
	{
		get
		{
			return _alreadySeen;
		}
		set
		{
			_alreadySeen = value;
		}
	}
	
	
	/// <summary>
	/// Returns an additive skill bonus, or 0 when the skill is not listed.
	/// </summary>
	public int GetSkillModifier(string skillID)
	{
		if (_data._SkillModifiers != null && _data._SkillModifiers.ContainsKey(skillID))
		{
			return _data._SkillModifiers[skillID];
		}
		else
		{
			return 0;
		}
	}
	public float GetXPGainMultiplier(string skillID)
	{
		// An empty ID asks for the trait-wide multiplier and skips all per-skill and category
		// tables.
		if (skillID == string.Empty)
		{
			return _data._GlobalXPGainMultiplier;
		}
		
		// The multiplier starts at 1 and multiplies in the skill entry, the "All" entry and the
		// skill's category entry. For example, 1.5 × 0.8 × 2 = 2.4.
		float m = 1f;
		
		if (_data._XPGainMultipliers != null)
		{
			if (_data._XPGainMultipliers.ContainsKey(skillID))
			{
				m *= _data._XPGainMultipliers[skillID];
			}
			// Checking for "All" first keeps a query for "All" from applying its own entry twice.
			if (skillID != "All" && _data._XPGainMultipliers.ContainsKey("All"))
			{
				m *= _data._XPGainMultipliers["All"];
			}
		}
		DataSkill dataSkill = _character.GetDataSkill(skillID);
		if (dataSkill != null && _data._SkillCategoryXPGainMultipliers != null && _data._SkillCategoryXPGainMultipliers.ContainsKey(dataSkill._Category.name))
		{
			m *= _data._SkillCategoryXPGainMultipliers[dataSkill._Category.name];
		}
		
		return m;
	}
	public float GetSkillCategoryXPGainMultiplier(string skillCategoryID)
	{
		float m = 1f;
		
		if (_data._SkillCategoryXPGainMultipliers != null && _data._SkillCategoryXPGainMultipliers.ContainsKey(skillCategoryID))
		{
			m *= _data._SkillCategoryXPGainMultipliers[skillCategoryID];
		}
		// The "All" entry from the per-skill table also scales category queries.
		if (_data._XPGainMultipliers != null && _data._XPGainMultipliers.ContainsKey("All"))
		{
			m *= _data._XPGainMultipliers["All"];
		}
		
		return m;
	}
	public float GetStateGainMultiplier(string stateID)
	{
		float m = 1f;
		
		// Uses the same product of a specific entry and an "All" entry as the XP multiplier. The
		// result is 1 when the table is null or has neither key.
		if (_data._StateGainMultipliers != null)
		{
			if (_data._StateGainMultipliers.ContainsKey(stateID))
			{
				m *= _data._StateGainMultipliers[stateID];
			}
			if (stateID != "All" && _data._StateGainMultipliers.ContainsKey("All"))
			{
				m *= _data._StateGainMultipliers["All"];
			}
		}
		
		return m;
	}
	public float GetStateLossMultiplier(string stateID)
	{
		float m = 1f;
		
		if (_data._StateLossMultipliers != null)
		{
			if (_data._StateLossMultipliers.ContainsKey(stateID))
			{
				m *= _data._StateLossMultipliers[stateID];
			}
			if (stateID != "All" && _data._StateLossMultipliers.ContainsKey("All"))
			{
				m *= _data._StateLossMultipliers["All"];
			}
		}
		
		return m;
	}
	public Vector2 GetNightStateChangeOffset(string stateID)
	{
		// A missing table or state yields a zero offset, not an error.
		if (_data._NightStateChangeOffsets != null && _data._NightStateChangeOffsets.ContainsKey(stateID))
		{
			return _data._NightStateChangeOffsets[stateID];
		}
		else
		{
			return Vector2.zero;
		}
	}
	public float GetOpinionGainMultiplier()
	{
		return _data._OpinionGainMultiplier;
	}
	public float GetOpinionLossMultiplier()
	{
		return _data._OpinionLossMultiplier;
	}
	public DataBattleBuff GetBattleBuff()
	{
		return _data._BattleBuff;
	}
	public DataBattleBuff GetBattleDebuff()
	{
		return _data._BattleDebuff;
	}
	public DataBattleBuff GetTotalBattleBuff()
	{
		return _data.GetTotalBattleBuff();
	}
	#endregion
}
