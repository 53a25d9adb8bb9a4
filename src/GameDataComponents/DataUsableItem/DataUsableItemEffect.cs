/*
 * Base for usable item effects. Execute resolves the targets, can filter them one by one through a
 * skill check, and hands them to the subclass's OnExecute. The setters and Add methods each return
 * the same instance so calls can be chained to configure the effect after construction. The value
 * helpers draw a random number from _valueRange shifted by flag-dependent offsets.
 * GetTotalBonusMultiplier then scales it by combining actor count, skill, opinion, flag
 * multipliers and camp entity condition and attrition, and clamps the result. Flagged modifiers
 * read game flags each time they are evaluated, so results follow the current flags rather than
 * those at setup.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class	DataUsableItemEffect
{
	#region Constants
	public const string	__STRING_TO_PARSE_FLAG = "@";

	protected enum E_BonusType
	{
		None,
		Standard,
		TowardsPositive,
		TowardsNegative,
		Custom,
	}
	#endregion Constants



	#region Variables
	protected Vector2	_valueRange;

	protected string	_skillMultiplierId;
	protected bool		_addXpToSkill;
	protected bool		_addInjuryIfInjured;

	protected string	_skillCheckId;
	protected bool		_invertedSkillCheck;

	protected string	_targetType;

	/// <summary>
	/// Standard by default, so GetValue applies the bonus multiplier unless a subclass picks
	/// another type.
	/// </summary>
	protected E_BonusType _bonusType = E_BonusType.Standard;

	protected List<FlaggedMultiplier>		_flaggedMultipliers;
	protected List<FlaggedValueRangeOffset>	_flaggedValueRangeOffsets;

	protected bool _useCampEntityCondition = false;
	/// <summary>
	/// Read only when the matching _useCampEntity flag is set; UpdateCampEntityCondition and
	/// UpdateCampEntityAttrition overwrite these values.
	/// </summary>
	protected float _campEntityCondition = 1f;
	protected bool _useCampEntityAttrition = false;
	protected float _campEntityAttrition = 1f;
	#endregion Variables



	#region Methods
	#region Constructor
	public DataUsableItemEffect(	Vector2 valueRange,
									string skillMultiplierId,
									string skillCheckId,
									bool invertedSkillCheck = false,
									bool addXpToSkill = true,
									string targetType = null,
									bool addlnjuryIfInjured = false,
									bool useCampEntityCondition = false)
	{
		_valueRange = valueRange;
		TPHelpers.EnsureVectorIsMinMax(_valueRange);
		_skillMultiplierId = skillMultiplierId;
		_skillCheckId = skillCheckId;
		_invertedSkillCheck = invertedSkillCheck;
		_addXpToSkill = addXpToSkill;
		_addInjuryIfInjured = addlnjuryIfInjured;
		_targetType = targetType;
		_useCampEntityCondition = useCampEntityCondition;
	}
	/// <summary>
	/// Builds an effect with no skill multiplier and no skill check; the setters can add them
	/// afterwards.
	/// </summary>
	public DataUsableItemEffect(Vector2 valueRange)
	: this(valueRange, null, null)
	{}


	public DataUsableItemEffect	SetSkillMultiplier(string skillId)
	{
		_skillMultiplierId = skillId;
		return (this);
	}


	public DataUsableItemEffect	SetUseCampEntityCondition(bool useCampEntityCondition = true)
	{
		_useCampEntityCondition = useCampEntityCondition;
		return (this);
	}


	public DataUsableItemEffect SetUseCampEntityAttrition(bool useCampEntityAttrition = true)
	{
		_useCampEntityAttrition = useCampEntityAttrition;
		return (this);
	}


	public DataUsableItemEffect	SetDontAddXpToSkill(bool dontAddXpToSkill = true)
	{
		// Stores the negation, so calling with no argument turns XP gain off.
		_addXpToSkill = !dontAddXpToSkill;
		return (this);
	}


	public DataUsableItemEffect	SetTargetIsEverybody()
	{
		// "All" makes GetOverridingTargets replace whatever targets Execute receives with every
		// character.
		_targetType = "All";
		return (this);
	}


	public DataUsableItemEffect	SetTargets(string targets)
	{
		_targetType = targets;
		return (this);
	}


	public DataUsableItemEffect	SetSkillCheck(string skillId, bool invertedSkillCheck = false)
	{
		_skillCheckId = skillId;
		_invertedSkillCheck = invertedSkillCheck;
		return (this);
	}


	public DataUsableItemEffect	AddFlaggedMultiplier(string flagId, float multiplier, bool flagNeedsToBeTrue = true)
	{
		// The lists are created on first use, so an effect without flagged modifiers keeps them
		// null and the getters return zero.
		if (_flaggedMultipliers == null)
			_flaggedMultipliers = new List<FlaggedMultiplier>();
		_flaggedMultipliers.Add(new FlaggedMultiplier(flagId,
													  multiplier,
													  flagNeedsToBeTrue));
		return (this);
	}


	public DataUsableItemEffect	AddFlaggedValueRangeOffset(string flagId, Vector2 offset, bool flagNeedsToBeTrue = true)
	{
		if (_flaggedValueRangeOffsets == null)
			_flaggedValueRangeOffsets = new List<FlaggedValueRangeOffset>();
		_flaggedValueRangeOffsets.Add(new FlaggedValueRangeOffset(flagId,
																 offset,
																 flagNeedsToBeTrue));
		return (this);
	}
	#endregion Constructor



	#region Effect execution
	public virtual bool	Execute(List<CharacterEntity> targets = null)
	{
		List<CharacterEntity> overridingTargets = GetOverridingTargets();
		if (overridingTargets != null)
			targets = overridingTargets;

		// Without a skill check the whole target list, even a null one, goes to OnExecute in a
		// single call.
		if (string.IsNullOrEmpty(_skillCheckId))
		{
			return (OnExecute(targets));
		}
		else
		{
			// With a skill check, each non-null target is tested separately and passed alone to
			// OnExecute; a null list runs nothing and returns true.
			for (int charIdx = 0; targets != null && charIdx < targets.Count; charIdx++)
			{
				// A target passes when SkillCheck differs from _invertedSkillCheck: a success
				// passes a normal check, while a failure passes an inverted one.
				if (targets[charIdx] != null && (targets[charIdx].SkillCheck(_skillCheckId) != _invertedSkillCheck))
				{
					// The first OnExecute that returns false stops the loop, so later targets are
					// not processed.
					if (!OnExecute(new List<CharacterEntity>(){targets[charIdx]}))
						return (false);
				}
			}

			return (true);
		}
	}



	protected abstract bool	OnExecute(List<CharacterEntity> targets);
	#endregion Effect execution



	#region Value
	/// <summary>
	/// Example: a range of (2, 6) with one active offset of (1, 1) yields (3, 7).
	/// </summary>
	protected Vector2	_modifiedValueRange { get { return (_valueRange + GetFlaggedValueRangeOffset()); } }



	protected Vector2	GetFlaggedValueRangeOffset()
	{
		if (_flaggedValueRangeOffsets == null)
			return (Vector2.zero);

		Vector2	offset = Vector2.zero;
		// An offset whose flag condition is not met contributes Vector2.zero, so only active
		// offsets add up.
		_flaggedValueRangeOffsets.ForEach(fv => offset += fv._Modifier);
		return (offset);
	}



	/// <summary>
	/// Get a random value (from a range) from the parameters set in this effect
	/// </summary>
	protected virtual float	GetValue(List<CharacterEntity> targets)
	{
		switch (_bonusType)
		{
		// Any value not matched below falls through to the no-bonus path.
		default:
		case E_BonusType.None:
			return (GetValueWithNoBonus(targets));
		case E_BonusType.Standard:
			return (GetValueWithBonusStandard(targets, _addXpToSkill));
		case E_BonusType.TowardsPositive:
			return (GetValueWithBonusTowardsPositive(targets, _addXpToSkill));
		case E_BonusType.TowardsNegative:
			return (GetValueWithBonusTowardsNegative(targets, _addXpToSkill));
		case E_BonusType.Custom:
			return (GetValueWithBonusCustom(targets, _addXpToSkill));
		}
	}



	protected float	GetValueWithNoBonus(List<CharacterEntity> targets)
	{
		return (Random.Range(_modifiedValueRange.x, _modifiedValueRange.y));
	}



	protected float	GetValueWithBonusStandard(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		return (Random.Range(_modifiedValueRange.x, _modifiedValueRange.y) * GetTotalBonusMultiplier(targets, addXpToSkill, invertComputation: false));
	}



	protected float	GetValueWithBonusTowardsPositive(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		float	value = Random.Range(_modifiedValueRange.x, _modifiedValueRange.y);
		// Inverting when the roll is negative makes a higher bonus pull a negative value toward
		// zero. With a bonus rate of 0.3 for one actor, 10 becomes 13 but -10 becomes -7.
		value *= GetTotalBonusMultiplier(targets, addXpToSkill, invertComputation: value < 0f);
		return (value);
	}



	protected float	GetValueWithBonusTowardsNegative(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		float	value = Random.Range(_modifiedValueRange.x, _modifiedValueRange.y);
		// Mirror of the positive case: a higher bonus shrinks a positive roll and amplifies a
		// negative one.
		value *= GetTotalBonusMultiplier(targets, addXpToSkill, invertComputation: value > 0f);
		return (value);
	}



	protected virtual float	GetValueWithBonusCustom(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		// Returns -1 unless a subclass overrides it for the Custom bonus type.
		return (-1f);
	}



	protected virtual float	GetSkillMultiplier(List<CharacterEntity> characters, bool addXpToSkill = true)
	{
		// Zero means no skill contribution, which leaves the base multiplier unchanged.
		if (string.IsNullOrEmpty(_skillMultiplierId) || characters == null || characters.Count == 0)
			return (0f);

		float multiplier = 0f;
		for (int i = 0; i < characters.Count; i++)
		{
			if (characters[i] != null)
			{
				// The modifiers of all acting characters are summed. When addXpToSkill is set,
				// each character also gains XP as a side effect of computing the value.
				multiplier += characters[i].GetSkillActionModifier(_skillMultiplierId);
				if (addXpToSkill)
					characters[i].SkillGainStandardXp(_skillMultiplierId);
			}
		}
		return (multiplier);
	}



	protected virtual float	GetOpinionMultiplier(List<CharacterEntity> characters)
	{
		return (CharacterEntity.GetDefaultOpinionMultiplier(characters));
	}



	protected virtual float	GetNbActorsBonusMultiplier(List<CharacterEntity> characters)
	{
		if (characters == null)
			return (0f);

		// One actor yields exactly 1; each extra actor adds 1 minus
		// __ACTIONBONUS_NB_ACTORS_FACTOR.
		return (characters.Count - DataLookup.__ACTIONBONUS_NB_ACTORS_FACTOR * (characters.Count - 1));
	}



	protected float	GetFlaggedMultiplier()
	{
		if (_flaggedMultipliers == null)
			return (0f);

		float mult = 0f;
		_flaggedMultipliers.ForEach(fm => mult += fm._Modifier);
		return (mult);
	}



	protected float	GetTotalBonusMultiplier(List<CharacterEntity> characters, bool addXpToSkill, bool invertComputation)
	{
		float	multiplier = 1f;

		// With no characters the multiplier stays at 1, and only flags and camp entity factors
		// change it.
		if (characters != null && characters.Count > 0)
		{
			multiplier = GetNbActorsBonusMultiplier(characters);
			// Example: one actor with skill modifier 0.2 and opinion 0.1 gives 1.3, or 0.7 when
			// inverted. An active flagged multiplier of 0.1 then makes these 1.4 and 0.8, before
			// the camp entity factors and the clamp.
			float	totalRateMultiplier = GetSkillMultiplier(characters, addXpToSkill) + GetOpinionMultiplier(characters);
			if (invertComputation)
				multiplier -= totalRateMultiplier;
			else
				multiplier += totalRateMultiplier;
		}

		multiplier += GetFlaggedMultiplier();

		if (_useCampEntityAttrition)
		{
			float attritionMultiplier;
			if (invertComputation)
				attritionMultiplier = TPSingleton<Logic>.Get()._DataCampEntityCondition.GetInvertedMultForAttritionValue(_campEntityAttrition);
			else
				attritionMultiplier = TPSingleton<Logic>.Get()._DataCampEntityCondition.GetMultForAttritionValue(_campEntityAttrition);
			multiplier *= attritionMultiplier;
		}

		if (_useCampEntityCondition)
		{
			float conditionMultiplier;
			if (invertComputation)
				conditionMultiplier = TPSingleton<Logic>.Get()._DataCampEntityCondition.GetInvertedMultForConditionValue(_campEntityCondition);
			else
				conditionMultiplier = TPSingleton<Logic>.Get()._DataCampEntityCondition.GetMultForConditionValue(_campEntityCondition);
			multiplier *= conditionMultiplier;
		}

		// Whatever the contributions, the result is kept within __ACTIONBONUS_CLAMP.
		multiplier = Mathf.Clamp(multiplier, DataLookup.__ACTIONBONUS_CLAMP.x, DataLookup.__ACTIONBONUS_CLAMP.y);
		return (multiplier);
	}



	public virtual void	UpdateCampEntityCondition(float condition)
	{
		// When condition is not in use this stores 100 instead of the given value; the field is
		// read only when _useCampEntityCondition is set.
		_campEntityCondition = _useCampEntityCondition ? condition : 100f;
	}



	public virtual void	UpdateCampEntityAttrition(float attrition)
	{
		// Same rule for attrition, which is read only when _useCampEntityAttrition is set.
		_campEntityAttrition = _useCampEntityAttrition ? attrition : 100f;
	}



	/// <summary>
	/// Compute results without randomness
	/// /!\ Does not work if item has more randomness
	/// </summary>
	public virtual Vector2	GetEstimatedResults(List<CharacterEntity> targets = null)
	{
		return (Vector2.zero);
	}



	public virtual int	GetActionPower(List<CharacterEntity> targets)
	{
		// Passes addXpToSkill false, so querying the power grants no XP; the multiplier becomes a
		// rounded percentage, so 1.3 gives 130.
		return (Mathf.RoundToInt(GetTotalBonusMultiplier(targets, addXpToSkill: false, invertComputation: false) * 100f));
	}
	#endregion Value



	#region Flags
	public class	FlaggedModifier<T>
	{
		private readonly string	_flagId;
		private readonly T		_modifier;
		private readonly bool	_flagNeedsToBeTrue;

		public FlaggedModifier(string flagId, T modifier, bool flagNeedsToBeTrue)
		{
			_flagId = flagId;
			_modifier = modifier;
			_flagNeedsToBeTrue = flagNeedsToBeTrue;
		}

		public T	_Modifier
		{
			get
			{
				GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(_flagId);
				// A missing flag always yields the default, 0 or Vector2.zero, even when
				// _flagNeedsToBeTrue is false.
				if (flag != null && flag.value == _flagNeedsToBeTrue)
					return (_modifier);

				return (default(T));
			}
		}
	}
	public class	FlaggedValueRangeOffset : FlaggedModifier<Vector2>
	{
		public FlaggedValueRangeOffset(string flagId, Vector2 offset, bool flagNeedsToBeTrue) : base(flagId, offset, flagNeedsToBeTrue){}
	}
	public class	FlaggedMultiplier : FlaggedModifier<float>
	{
		public FlaggedMultiplier(string flagId, float multiplier, bool flagNeedsToBeTrue) : base(flagId, multiplier, flagNeedsToBeTrue){}
	}
	#endregion Flags



	public virtual string	GetEffectContentId()
	{
		return (null);
	}



	public virtual string	GetEffectContentName()
	{
		return (null);
	}
	#endregion Methods



	#region Target
	/// <summary>
	/// Checks if the target type is an overriding type and gets the overriding targets if so
	/// </summary>
	private List<CharacterEntity>	GetOverridingTargets()
	{
		if (string.IsNullOrEmpty(_targetType))
			return (null);

		List<CharacterEntity>	overriddingTargets = new List<CharacterEntity>();
		// Only the outer spaces are trimmed here; each comma-separated entry is trimmed again
		// below, so "A, B" matches both names.
		string[] targetTypes = _targetType.Trim(' ').Split(',');
		if (targetTypes == null || targetTypes.Length == 0)
			return (null);

		// "All" is recognised only as the first entry, and any later entries are then ignored.
		if (targetTypes[0] == "All")
			overriddingTargets = TPSingleton<CharactersManager>.Get()._Characters;
		else
		{
			// A lone CurrentActor returns null, so Execute keeps the targets it was given.
			// Combined with other names, the current dialogue actor is added alongside them.
			if (targetTypes[0] == "CurrentActor" && targetTypes.Length < 2)
				return (null);

			for (int i = 0; i < targetTypes.Length; i++)
			{
				CharacterEntity target;
				if (targetTypes[i].Trim(' ') == "CurrentActor")
				{
					target = TPSingleton<Logic>.Get().PopupsRef.DialoguePopup._CurrentActor;
					// The Contains checks keep each character once when names repeat.
					if (!overriddingTargets.Contains(target))
						overriddingTargets.Add(target);
				}
				else
				{
					// Names that GetCharacter does not resolve are skipped.
					target = TPSingleton<CharactersManager>.Get().GetCharacter(targetTypes[i].Trim(' '), true);
					if (target != null && !overriddingTargets.Contains(target))
						overriddingTargets.Add(target);
				}
			}
		}
		return (overriddingTargets);
	}
	#endregion Target

	public virtual string	GetAssociatedModifiedStateId()
	{
		return (null);
	}

	public virtual string	GetAssociatedModifiedSkillId()
	{
		return (null);
	}

	public virtual string	GetAffectedTraitType()
	{
		return (null);
	}
}
