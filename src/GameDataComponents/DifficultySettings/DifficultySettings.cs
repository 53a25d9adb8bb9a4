/*
 * Holds per-difficulty values for one game mode and turns them into lookups and a tooltip. Init
 * stores the chosen difficulty and the iron-man choice. The lookup methods default their
 * difficulty argument to that stored value, so before Init they find nothing, because the stored
 * value is still __DIFFICULTY_ERROR. Each DifficultyModifier holds one value per difficulty index.
 * GetSettingValue writes into the caller's variable only when a value exists, so callers preset a
 * default first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Data definition of the difficulty settings related to a difficulty
/// </summary>
[CreateAssetMenu(fileName = "DifficultySettings", menuName = "ObdeVoGames/Difficulty Settings")]
public class	DifficultySettings : ScriptableObject
{
	#region Constants
	protected const int		__DIFFICULTY_ERROR = -1;
	protected const int		__DIFFICULTY_NORMAL = 1;
	#endregion Constants



	#region Variables
	/// <summary>
	/// Unity's FormerlySerializedAs lets data serialized under the name _settings still load into
	/// this list.
	/// </summary>
	[SerializeField]
	[FormerlySerializedAs("_settings")]
	[Tooltip("Various modifiers")]
	protected List<DifficultyModifier>	_modifiers;



	/// <summary>
	/// Not serialized here; Init sets it for the running game.
	/// </summary>
	protected bool	_ironMan;



	protected int	_difficulty = __DIFFICULTY_ERROR;
	public int	_Difficulty { get { return (_difficulty); } }
	public bool	_IronMan { get { return (_ironMan); } }



	[SerializeField]
	[Tooltip("EffectsLists to execute at the beginning of the game")]
	protected string[]	_newGameEffectsListIds = new string[3];



	[SerializeField]
	[Tooltip("Trait to add to all characters")]
	protected string[]	_characterTrait = new string[3];
	#endregion Variables



	#region Methods
	public void	Init(int difficulty, bool ironMan)
	{
		_difficulty = difficulty;
		_ironMan = ironMan;
	}



	public DifficultyModifier	GetSetting(E_DifficultyModifierID id, int difficulty = __DIFFICULTY_ERROR)
	{
		if (difficulty == __DIFFICULTY_ERROR)
			difficulty = _difficulty;
		if (difficulty > __DIFFICULTY_ERROR && id != E_DifficultyModifierID.None)
			return (_modifiers.Find(x => x._ID == id));
		return (null);
	}



	public bool	GetSettingValue(E_DifficultyModifierID id, ref float value, int difficulty = __DIFFICULTY_ERROR)
	{
		if (difficulty == __DIFFICULTY_ERROR)
			difficulty = _difficulty;
		DifficultyModifier modifier = GetSetting(id, difficulty);
		if (modifier != null)
			return (modifier.GetValue(difficulty, ref value));
		return (false);
	}



	public string	GetTrait(int difficulty = __DIFFICULTY_ERROR)
	{
		if (difficulty == __DIFFICULTY_ERROR)
			difficulty = _difficulty;
		// A difficulty outside the array returns null.
		if (difficulty > __DIFFICULTY_ERROR && difficulty < _characterTrait.Length)
			return (_characterTrait[difficulty]);
		return (null);
	}


	public static string	GetDifficultyDisplayName(int difficulty)
	{
		// Only difficulties 0 to 2 have display names.
		if (difficulty < 0 || difficulty > 2)
			return (null);

		return (Localization.Get(string.Format("GameDifficulty_{0}", difficulty)));
	}


	public static string	GetIronManDisplayName()
	{
		return (Localization.Get(string.Format("GameDifficulty_IronMan")));
	}



	public string	GetNewGameEffectsListId()
	{
		// Uses only the stored difficulty, so this returns null before Init.
		if (_difficulty >= 0 && _difficulty < _newGameEffectsListIds.Length)
			return (_newGameEffectsListIds[_difficulty]);
		return (null);
	}



	#region Description
	public string	GetTooltip(int difficulty)
	{
		StringBuilder	tooltip = new StringBuilder();

		tooltip.Append(string.Format("[i]{0}[/i]", Localization.Get(string.Format("GameDifficulty_{0}_Tooltip", difficulty))));

		// A null or empty trait id skips the trait lookup, and nothing is appended.
		var trait = string.IsNullOrEmpty(GetTrait(difficulty)) ? null : DataLookup.GetTrait(GetTrait(difficulty));
		if (trait != null)
			tooltip.Append(trait.GetDescription());



		float	dehydrationChance = 1f;
		float	baseDehydrationChance = 1f;
		float	diseaseChanceMult = 1f;
		GetSettingValue(E_DifficultyModifierID.DehydrationChance, ref dehydrationChance, difficulty);
		// The dehydration chance is compared with difficulty 1, the value of __DIFFICULTY_NORMAL,
		// rather than with 1. Only the difference from that difficulty is shown, so 0.3 against
		// 0.2 displays +10.
		GetSettingValue(E_DifficultyModifierID.DehydrationChance, ref baseDehydrationChance, 1);
		GetSettingValue(E_DifficultyModifierID.DiseaseChanceMultiplier, ref diseaseChanceMult, difficulty);
		// The section header is written only if at least one line under it will differ.
		if (dehydrationChance != baseDehydrationChance || diseaseChanceMult != 1f)
		{
			tooltip.AppendLine();
			tooltip.AppendLine();
			tooltip.Append("• " + Localization.Get("DifficultyTooltip_Title_Traits"));

			if (dehydrationChance != baseDehydrationChance)
			{
				tooltip.AppendLine();
				string	modifier = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((dehydrationChance - baseDehydrationChance) * 100f), goodNegative: true);
				tooltip.Append("    ◦ " + Localization.Format("DifficultyModifier_" + E_DifficultyModifierID.DehydrationChance, modifier));
			}
			if (diseaseChanceMult != 1f)
			{
				tooltip.AppendLine();
				// Disease gets no number, only a good or bad text chosen by whether the multiplier
				// is above 1.
				string color = diseaseChanceMult > 1f ? "_Bad" : "_Good";
				tooltip.Append("    ◦ " + Localization.Get("DifficultyModifier_" + E_DifficultyModifierID.DiseaseChanceMultiplier + color));
			}
		}



		float	itemGainMult = 1f;
		float	entityCondLossMult = 1f;
		GetSettingValue(E_DifficultyModifierID.ItemGainMultiplier, ref itemGainMult, difficulty);
		GetSettingValue(E_DifficultyModifierID.EntityConditionLossMultiplier, ref entityCondLossMult, difficulty);
		if (itemGainMult != 1f || entityCondLossMult != 1f)
		{
			tooltip.AppendLine();
			tooltip.AppendLine();
			tooltip.Append("• " + Localization.Get("DifficultyTooltip_Title_Other"));
			if (itemGainMult != 1f)
			{
				tooltip.AppendLine();
				// An item gain multiplier of 1.25 shows +25; unlike the other two lines, this one
				// passes goodNegative false.
				string	modifier = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((itemGainMult - 1f) * 100f), goodNegative: false);
				tooltip.Append("    ◦ " + Localization.Format("DifficultyModifier_" + E_DifficultyModifierID.ItemGainMultiplier, modifier));
			}
			if (entityCondLossMult != 1f)
			{
				tooltip.AppendLine();
				string	modifier = TPHelpers.NguiFormattedSignedAndColoredIntDisplay(Mathf.RoundToInt((entityCondLossMult - 1f) * 100f), goodNegative: true);
				tooltip.Append("    ◦ " + Localization.Format("DifficultyModifier_" + E_DifficultyModifierID.EntityConditionLossMultiplier, modifier));
			}
		}

		return (tooltip.ToString());
	}
	#endregion Description
	#endregion Methods
}



[Serializable]
public class DifficultyModifier
{
	#region Variables
	[SerializeField]
	protected E_DifficultyModifierID _id;

	[SerializeField]
	protected float[] _values = new float[3];
	#endregion Variables



	#region Methods
	public E_DifficultyModifierID	_ID { get { return (_id); } }



	public bool	GetValue(int difficulty, ref float value)
	{
		// _values is indexed directly by difficulty; an index outside it returns false and leaves
		// value as the caller set it.
		if (difficulty >= 0 && difficulty < _values.Length)
		{
			value = _values[difficulty];
			return (true);
		}
		return (false);
	}
	#endregion Methods
}
