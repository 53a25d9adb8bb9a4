/*
 * Holds every trait definition in one static dictionary keyed by trait id, built once by the
 * static constructor before the class is first used, and serves lookups through GetTrait. Each
 * entry is a DataTrait made from its id, an E_TraitType and a third argument of 1 or -1. Chained
 * calls then add durations, heal probabilities, nightly state change pairs, skill modifiers,
 * multipliers or a battle buff. GetTrait returns the same stored DataTrait instance for a known id
 * and null otherwise, so callers must check for null, and a change one caller makes to a trait is
 * seen by every later caller. Nothing in this class adds to or removes from the dictionary after
 * construction.
 */
using ObdeVo.Battle;
using System.Collections.Generic;
using UnityEngine;

public static class DataTraitsList
{
	/// <summary>
	/// Assigned only at the end of the static constructor. Ids are compared with the default
	/// ordinal, case-sensitive string comparer, so "fever" or "Fever " do not match "Fever".
	/// </summary>
	private static readonly Dictionary<string, DataTrait> _traits;

	/// <summary>
	/// Returns the trait for traitID or null. log only chooses whether a miss writes a Unity
	/// warning; pass false to look up without logging.
	/// </summary>
	public static DataTrait GetTrait(string traitID, bool log = true)
	{
		DataTrait result = null;
		// IsNullOrEmpty is tested first and short-circuits, so TryGetValue never receives null,
		// which would throw ArgumentNullException; null, empty and unknown ids all reach the
		// warning branch. Example: GetTrait("Vomiting 1") finds its entry, while
		// GetTrait("Vomiting1") returns null and logs.
		if (string.IsNullOrEmpty(traitID) || !_traits.TryGetValue(traitID, out result))
		{
			if (log)
			{
				Debug.LogWarning($"traitID \"{traitID}\" doesn't exist");
			}
		}
		// On every miss result is still null, because TryGetValue writes the default when the key
		// is absent.
		return result;
	}

	/// <summary>
	/// Runs once, before the first access to the class. Dictionary.Add throws on a repeated key,
	/// and an exception here makes the type initializer fail, so every later use of DataTraitsList
	/// throws TypeInitializationException; each new id must therefore be unique. Every key is also
	/// passed as the DataTrait's first argument, and the gear entries repeat it a third time for
	/// their DataBattleBuff.
	/// </summary>
	static DataTraitsList()
	{
		// Filled as a local and published to _traits only after all entries have been added.
		Dictionary<string, DataTrait> dictionary = new Dictionary<string, DataTrait>();
		// Dehydration (DataLookup._DehydrationTraits: one per thirst level)
		dictionary.Add("Dehydration 1", new DataTrait("Dehydration 1", E_TraitType.Dehydration, -1).AddNightStateChangeOffset("Fatigue", new Vector2(1f, 3f)));
		// Each dehydration level raises the Fatigue pair, and later levels add Sickness and skill
		// penalties: level 1 has only Fatigue (1, 3), while level 4 has Fatigue (8, 12), Sickness
		// (5, 8), Strength -3 and Agility -2. In every pair in this table the first number is the
		// smaller, including negative pairs such as (-3, -1).
		dictionary.Add("Dehydration 2", new DataTrait("Dehydration 2", E_TraitType.Dehydration, -1).AddNightStateChangeOffset("Fatigue", new Vector2(3f, 5f)).AddSkillModifier("Strength", -1));
		dictionary.Add("Dehydration 3", new DataTrait("Dehydration 3", E_TraitType.Dehydration, -1).AddNightStateChangeOffset("Fatigue", new Vector2(5f, 8f)).AddNightStateChangeOffset("Sickness", new Vector2(2f, 4f)).AddSkillModifier("Strength", -2).AddSkillModifier("Agility", -1));
		dictionary.Add("Dehydration 4", new DataTrait("Dehydration 4", E_TraitType.Dehydration, -1).AddNightStateChangeOffset("Fatigue", new Vector2(8f, 12f)).AddNightStateChangeOffset("Sickness", new Vector2(5f, 8f)).AddSkillModifier("Strength", -3).AddSkillModifier("Agility", -2));
		// Diseases (weather night rolls, food, beverages)
		dictionary.Add("Coughing", new DataTrait("Coughing", E_TraitType.Diseases, -1).SetDuration(2, 4).SetHealProbability(0.8f).AddNightStateChangeOffset("Sickness", new Vector2(2f, 4f)));
		dictionary.Add("Sore Throat", new DataTrait("Sore Throat", E_TraitType.Diseases, -1).SetDuration(2, 4).SetHealProbability(0.8f).AddNightStateChangeOffset("Sickness", new Vector2(1f, 3f)));
		dictionary.Add("Sneezing", new DataTrait("Sneezing", E_TraitType.Diseases, -1).SetDuration(1, 3).SetHealProbability(0.9f).AddNightStateChangeOffset("Sickness", new Vector2(1f, 2f)));
		dictionary.Add("Nausea", new DataTrait("Nausea", E_TraitType.Diseases, -1).SetDuration(1, 2).SetHealProbability(0.8f).AddNightStateChangeOffset("Sickness", new Vector2(2f, 4f)));
		dictionary.Add("Rash", new DataTrait("Rash", E_TraitType.Diseases, -1).SetDuration(2, 5).SetHealProbability(0.7f).AddNightStateChangeOffset("Depression", new Vector2(1f, 3f)));
		dictionary.Add("Vomiting", new DataTrait("Vomiting", E_TraitType.Diseases, -1).SetDuration(1, 2).SetHealProbability(0.7f).AddNightStateChangeOffset("Sickness", new Vector2(3f, 5f)).AddNightStateChangeOffset("Hunger", new Vector2(3f, 5f)));
		// This is a separate id from Vomiting: SetDuration gets a single argument, and only Hunger
		// is offset.
		dictionary.Add("Vomiting 1", new DataTrait("Vomiting 1", E_TraitType.Diseases, -1).SetDuration(1).SetHealProbability(0.9f).AddNightStateChangeOffset("Hunger", new Vector2(2f, 4f)));
		dictionary.Add("Fever", new DataTrait("Fever", E_TraitType.Diseases, -1).SetDuration(2, 4).SetHealProbability(0.6f).AddNightStateChangeOffset("Sickness", new Vector2(4f, 8f)).AddNightStateChangeOffset("Fatigue", new Vector2(2f, 4f)));
		dictionary.Add("Diarrhea", new DataTrait("Diarrhea", E_TraitType.Diseases, -1).SetDuration(2, 3).SetHealProbability(0.7f).AddNightStateChangeOffset("Sickness", new Vector2(3f, 5f)).AddNightStateChangeOffset("Hunger", new Vector2(2f, 4f)));
		dictionary.Add("Headache", new DataTrait("Headache", E_TraitType.Diseases, -1).SetDuration(1, 3).SetHealProbability(0.9f).AddNightStateChangeOffset("Fatigue", new Vector2(1f, 2f)).AddSkillModifier("Crafting", -1));
		dictionary.Add("Sweating", new DataTrait("Sweating", E_TraitType.Diseases, -1).SetDuration(1, 2).SetHealProbability(0.9f).AddNightStateChangeOffset("Fatigue", new Vector2(2f, 3f)));
		dictionary.Add("Dysentery", new DataTrait("Dysentery", E_TraitType.Diseases, -1).SetDuration(3, 6).SetHealProbability(0.5f).AddNightStateChangeOffset("Sickness", new Vector2(5f, 10f)).AddNightStateChangeOffset("Hunger", new Vector2(3f, 6f)));
		// The only disease entry with no SetDuration call, and it has the lowest heal probability
		// in the table, 0.25.
		dictionary.Add("Chronic Disease", new DataTrait("Chronic Disease", E_TraitType.Diseases, -1).SetHealProbability(0.25f).AddNightStateChangeOffset("Sickness", new Vector2(3f, 6f)));
		// Mind (weather night rolls, food, beverages)
		dictionary.Add("Depressed", new DataTrait("Depressed", E_TraitType.None, -1).SetDuration(1, 3).AddNightStateChangeOffset("Depression", new Vector2(3f, 6f)));
		dictionary.Add("Insomnia", new DataTrait("Insomnia", E_TraitType.None, -1).SetDuration(2, 4).AddNightStateChangeOffset("Fatigue", new Vector2(4f, 8f)));
		// Paranoia is the only entry that calls SetOpinionLossMultiplier.
		dictionary.Add("Paranoia", new DataTrait("Paranoia", E_TraitType.None, -1).SetDuration(3, 6).AddNightStateChangeOffset("Depression", new Vector2(3f, 6f)).SetOpinionLossMultiplier(1.5f));
		// The mind traits use E_TraitType.None and have no SetHealProbability call; Insanity also
		// has no SetDuration.
		dictionary.Add("Insanity", new DataTrait("Insanity", E_TraitType.None, -1).AddNightStateChangeOffset("Depression", new Vector2(5f, 10f)));
		// Wounds (battle: the ids the battle's wounds table holds)
		dictionary.Add("Light Wound", new DataTrait("Light Wound", E_TraitType.Wounds, -1).SetDuration(2, 4).SetHealProbability(0.8f).AddNightStateChangeOffset("Injury", new Vector2(1f, 3f)));
		dictionary.Add("Deep Wound", new DataTrait("Deep Wound", E_TraitType.Wounds, -1).SetDuration(3, 6).SetHealProbability(0.5f).AddNightStateChangeOffset("Injury", new Vector2(3f, 6f)));
		// Broken Bone has the longest wound duration pair, (5, 8), and the lowest wound heal
		// probability, 0.3. It is also the only wound with skill modifiers.
		dictionary.Add("Broken Bone", new DataTrait("Broken Bone", E_TraitType.Wounds, -1).SetDuration(5, 8).SetHealProbability(0.3f).AddNightStateChangeOffset("Injury", new Vector2(2f, 4f)).AddSkillModifier("Strength", -2).AddSkillModifier("Agility", -2));
		// Meals, beverages and camp actions
		dictionary.Add("Tasty Meal", new DataTrait("Tasty Meal", E_TraitType.None, 1).SetDuration(1).AddNightStateChangeOffset("Depression", new Vector2(-3f, -1f)));
		dictionary.Add("Healthy Meal", new DataTrait("Healthy Meal", E_TraitType.None, 1).SetDuration(1).AddNightStateChangeOffset("Sickness", new Vector2(-3f, -1f)));
		// Glutton is the only entry that uses AddStateGainMultiplier, here 1.25 on Hunger.
		dictionary.Add("Glutton", new DataTrait("Glutton", E_TraitType.None, -1).SetDuration(2, 3).AddStateGainMultiplier("Hunger", 1.25f));
		dictionary.Add("Excited", new DataTrait("Excited", E_TraitType.None, 1).SetDuration(1).AddNightStateChangeOffset("Depression", new Vector2(-3f, -1f)));
		// Drunk has a negative Depression pair, (-5, -2), like the entries made with 1 around it,
		// but it is made with -1 and also takes 2 from Agility.
		dictionary.Add("Drunk", new DataTrait("Drunk", E_TraitType.None, -1).SetDuration(1).AddNightStateChangeOffset("Depression", new Vector2(-5f, -2f)).AddSkillModifier("Agility", -2));
		dictionary.Add("Energized", new DataTrait("Energized", E_TraitType.None, 1).SetDuration(1).AddNightStateChangeOffset("Fatigue", new Vector2(-5f, -2f)));
		// Strength 1 carries only a skill modifier and has no duration.
		dictionary.Add("Strength 1", new DataTrait("Strength 1", E_TraitType.None, 1).AddSkillModifier("Strength", 1));
		// Gear (forged weapons and armors)
		dictionary.Add("Sharp Weapon 1", new DataTrait("Sharp Weapon 1", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Sharp Weapon 1").AddStatOffset(E_BuffEffectStat.DmgMax, 1)));
		dictionary.Add("Sharp Weapon 2", new DataTrait("Sharp Weapon 2", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Sharp Weapon 2").AddStatOffset(E_BuffEffectStat.DmgMax, 2)));
		// From tier 3 on, weapons also offset DmgMin. Every gear trait is E_TraitType.Fight made
		// with 1, and its DataBattleBuff carries the same id as the trait.
		dictionary.Add("Sharp Weapon 3", new DataTrait("Sharp Weapon 3", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Sharp Weapon 3").AddStatOffset(E_BuffEffectStat.DmgMin, 1).AddStatOffset(E_BuffEffectStat.DmgMax, 2)));
		dictionary.Add("Sharp Weapon 4", new DataTrait("Sharp Weapon 4", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Sharp Weapon 4").AddStatOffset(E_BuffEffectStat.DmgMin, 2).AddStatOffset(E_BuffEffectStat.DmgMax, 3)));
		dictionary.Add("Strong Armor 1", new DataTrait("Strong Armor 1", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Strong Armor 1").AddStatOffset(E_BuffEffectStat.DmgResist, 1)));
		dictionary.Add("Strong Armor 2", new DataTrait("Strong Armor 2", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Strong Armor 2").AddStatOffset(E_BuffEffectStat.DmgResist, 2)));
		// Armor tier 3 keeps tier 2's DmgResist of 2 and adds CritResist 5; tier 4 has DmgResist 3
		// and CritResist 10.
		dictionary.Add("Strong Armor 3", new DataTrait("Strong Armor 3", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Strong Armor 3").AddStatOffset(E_BuffEffectStat.DmgResist, 2).AddStatOffset(E_BuffEffectStat.CritResist, 5)));
		dictionary.Add("Strong Armor 4", new DataTrait("Strong Armor 4", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Strong Armor 4").AddStatOffset(E_BuffEffectStat.DmgResist, 3).AddStatOffset(E_BuffEffectStat.CritResist, 10)));
		_traits = dictionary;
	}
}
