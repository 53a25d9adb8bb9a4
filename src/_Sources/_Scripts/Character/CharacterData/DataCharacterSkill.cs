using UnityEngine;
[System.Serializable]
public class DataCharacterSkill
{
    public DataSkill Skill;

    [SerializeField]
	protected float Value;

	protected float Xp;

	public const float __MAX_VALUE = 100;

	public DataCharacterSkill(DataCharacterSkill original) {
		Skill = original.Skill;
		Value = original.Value;
		Xp = original.Xp;
	}

	public DataCharacterSkill(DataSkill dataSkill, float val, float xp) {
		Skill = dataSkill;
		Value = val;
		Xp = xp;
	}

	public float GetBaseValue(bool roundValue = false) {
		return roundValue ? Mathf.Round(Value) : Value;
	}

	public float GetTraitsModifier(CharacterEntity character, bool roundValue = false) {
		float result = character._TraitsManager.GetSkillModifier(Skill.name);

		return roundValue ? Mathf.Round( result ) : result;
	}

	/// <summary>
	/// Gets the skill value with traits modifier, this is an absolute value
	/// </summary>
	/// <param name="roundValue"></param>
	/// <param name="clamped"></param>
	/// <returns></returns>
	public float GetOriginalValue(CharacterEntity character, bool roundValue = false, bool clamped = false) {
		float result = Value + GetTraitsModifier( character );

		if(clamped) {
			result = Mathf.Clamp(result, 0f, __MAX_VALUE);
		}

		return roundValue ? Mathf.Round(result) : result;
	}

	public float GetStatesMultiplier(CharacterEntity character) {
		// Turns the category's percentage into a fraction; for example, 20 becomes 0.2.
		return Skill._Category.GetStatesMultiplier(character) * 0.01f;
	}

	/// <summary>
	/// Gets the skill value with traits and categories modifier
	/// </summary>
	/// <param name="character"></param>
	public float GetModifiedValue(CharacterEntity character, bool roundValue = false, bool clamped = true) {
		// A negative original value is floored at 0 before the state multiplier applies, so states
		// cannot flip its sign. For example, original 60 with a 0.2 multiplier gives 60 * 1.2 =
		// 72.
		float result = Mathf.Max(0f, GetOriginalValue( character )) * (1f + GetStatesMultiplier( character ) );

		if(clamped) {
			result = Mathf.Clamp(result, 0f, __MAX_VALUE);
		}

		return roundValue ? Mathf.Round(result) : result;
	}

	/// <summary>
	/// Gets the action modifier using the skill value obtained through GetModifiedValue()
	/// </summary>
	/// <param name="character"></param>
	/// <returns></returns>
	public float GetActionModifier(CharacterEntity character) {
		float result = GetModifiedValue(character);

		// Centred on half the maximum. A value of 50 gives 0, 100 gives +0.5 * factor, and 0 gives
		// -0.5 * factor.
		return (result - __MAX_VALUE * 0.5f) * 0.01f * DataLookup.__ACTIONBONUS_SKILLS_FACTOR;
	}

	public float GetDisplayActionModifier(CharacterEntity character) {
		// Scales the fraction back to a percentage-style whole number for display.
		return Mathf.Round( GetActionModifier(character) * __MAX_VALUE );
	}

	public void AddToValue(float offset) {
		SetValue( Value + offset );
	}

	public void SetValue(float val) {
		Value = Mathf.Clamp(val, 0, __MAX_VALUE);
		// At the cap there is no next level, so Xp is reset.
		if(Value == __MAX_VALUE) {
			Xp = 0;
			// finished learning, unlock achievement

            // don't do it during day advancement, since some skills might be increased after day transition
            // also don't do it during dialogues, since some skill might be changing
            if (TPSingleton<SteamStatsAndAchievements>.Get(true) && !TPSingleton<DayManager>.Get()._AdvancingTime && !TPSingleton<Logic>.Get().PopupsRef.DialoguePopup._Visible)
            {
                TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement("Levels_01");
            }
		}
	}

	/// <summary>
	/// Gets remaining Xp before reaching next level
	/// </summary>
	/// <returns></returns>
	public float GetXp() {
		return Xp;
	}

	public float GetXpThresholdForNextLevel() {
		return Skill.GetXpThresholdPerLevelForSkillValue( Value );
	}

	/// <summary>
	/// Gets the Xp as percentage, for display 
	/// </summary>
	/// <returns>A percentage in the range [0,1]</returns>
	public float GetXpAsPercentage01() {
		return Xp / GetXpThresholdForNextLevel();
	}

	public float GetXpThresholdForLevel( float skillValue ) {
		return Skill.GetXpThresholdPerLevelForSkillValue( skillValue );
	}

	/// <summary>
	/// Adds an arbitrary Xp to the skill
	/// </summary>
	/// <param name="offset">The Xp</param>
	/// <param name="levelOffset">Increments if skill is leveling up</param>
	public int AddToXp(CharacterEntity character, float offset, int levelOffset = 0) {
		// Stops once the base value or the trait-modified value would reach the cap with the
		// levels already counted. It returns the levels gained so far and never changes Value
		// itself.
		if( Value + levelOffset >= __MAX_VALUE || GetOriginalValue( character ) + levelOffset >= __MAX_VALUE ) {
			return levelOffset;
		}

		// only multiply if it 1st iteration in case of level up
		if(levelOffset == 0) {
			// Only the first call applies the multiplier. Overflow carried into the recursion is
			// already multiplied.
			offset *= character._TraitsManager.GetXPGainMultiplier(Skill.name);
		}

		// Negative offsets can lower Xp only down to 0.
		Xp = Mathf.Max(0, Xp + offset);
		float xpThreshold = GetXpThresholdForLevel(Value + levelOffset);

		// Example: Xp 8 + 5 = 13 against a threshold of 10. That carries 3 into the next call,
		// which tests the threshold for Value + 1.
		if( Xp >= xpThreshold ) {
			offset = Xp - xpThreshold;
			Xp = 0;
			levelOffset = AddToXp(character, offset, levelOffset + 1);
		}

		return levelOffset;
	}

	public int GainStandardXp( CharacterEntity character ) {
		return AddToXp( character, DataLookup.__SKILL_XP_STANDARD, 0 );
	}
}
