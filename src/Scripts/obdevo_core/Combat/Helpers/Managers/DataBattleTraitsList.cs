/*
 * Builds a fixed table of battle traits once, in the static constructor, and serves lookups
 * through GetTrait. Each entry is keyed by the same string it passes as the trait name and the
 * buff name. Each entry is a Fight trait with value 1, carrying a DataBattleBuff whose stat
 * offsets are chained onto it. The runtime runs the static constructor before GetTrait's first
 * access, so lookups never see an unfilled table.
 */
using ObdeVo.Battle;
using System.Collections.Generic;
using UnityEngine;

public static class DataBattleTraitsList
{
	/// <summary>
	/// Assigned only by the static constructor. Keys use the default ordinal string comparer, so
	/// lookups are case-sensitive and must match exactly.
	/// </summary>
	private static readonly Dictionary<string, DataTrait> _traits;

	public static DataTrait GetTrait(string traitID, bool log = true)
	{
		DataTrait result = null;
		// The null-or-empty check runs first, because TryGetValue throws on a null key. On a miss,
		// TryGetValue leaves result as null, so every failure path returns null instead of
		// throwing.
		if (string.IsNullOrEmpty(traitID) || !_traits.TryGetValue(traitID, out result))
		{
			// With log false, a missing or empty ID still returns null but writes no warning.
			if (log)
			{
				Debug.LogWarning($"traitID \"{traitID}\" doesn't exist");
			}
		}
		return result;
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key. A repeated name here would make the type
	/// initializer fail, and every later use of this class would then throw
	/// TypeInitializationException.
	/// </summary>
	static DataBattleTraitsList()
	{
		Dictionary<string, DataTrait> dictionary = new Dictionary<string, DataTrait>();
		// Each AddStatOffset call adds one stat offset, so an entry's buff holds as many offsets
		// as calls. For example, "Drunkard Elite" gets CritResist 15, DmgResist 1 and HitResist
		// 10.
		dictionary.Add("Tactical Fighter", new DataTrait("Tactical Fighter", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Tactical Fighter").AddStatOffset(E_BuffEffectStat.Ap, 1)));
		dictionary.Add("KnivesGuy Elite", new DataTrait("KnivesGuy Elite", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("KnivesGuy Elite").AddStatOffset(E_BuffEffectStat.HitResist, 10)));
		dictionary.Add("Archer Elite", new DataTrait("Archer Elite", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Archer Elite").AddStatOffset(E_BuffEffectStat.HitResist, 15)));
		dictionary.Add("Drunkard Elite", new DataTrait("Drunkard Elite", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Drunkard Elite").AddStatOffset(E_BuffEffectStat.CritResist, 15).AddStatOffset(E_BuffEffectStat.DmgResist, 1).AddStatOffset(E_BuffEffectStat.HitResist, 10)));
		dictionary.Add("Shieldmaiden Elite", new DataTrait("Shieldmaiden Elite", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Shieldmaiden Elite").AddStatOffset(E_BuffEffectStat.CritResist, 15).AddStatOffset(E_BuffEffectStat.DmgResist, 1).AddStatOffset(E_BuffEffectStat.HitResist, 10)));
		dictionary.Add("Slaver Elite", new DataTrait("Slaver Elite", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Slaver Elite").AddStatOffset(E_BuffEffectStat.CritResist, 15).AddStatOffset(E_BuffEffectStat.HitResist, 5)));
		dictionary.Add("Rage 1", new DataTrait("Rage 1", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Rage 1").AddStatOffset(E_BuffEffectStat.Init, 1).AddStatOffset(E_BuffEffectStat.DmgMax, 1).AddStatOffset(E_BuffEffectStat.Hit, 5)));
		dictionary.Add("Rage 2", new DataTrait("Rage 2", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Rage 2").AddStatOffset(E_BuffEffectStat.Init, 2).AddStatOffset(E_BuffEffectStat.DmgResist, 1).AddStatOffset(E_BuffEffectStat.Ap, 1).AddStatOffset(E_BuffEffectStat.DmgMin, 2).AddStatOffset(E_BuffEffectStat.Hit, 10)));
		dictionary.Add("Rage 3", new DataTrait("Rage 3", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Rage 3").AddStatOffset(E_BuffEffectStat.Init, 2).AddStatOffset(E_BuffEffectStat.DmgResist, 2).AddStatOffset(E_BuffEffectStat.CritResist, 12).AddStatOffset(E_BuffEffectStat.DmgMax, 2)));
		dictionary.Add("1v3", new DataTrait("1v3", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("1v3").AddStatOffset(E_BuffEffectStat.DmgResist, 2).AddStatOffset(E_BuffEffectStat.CritResist, 15).AddStatOffset(E_BuffEffectStat.Hit, 5)));
		dictionary.Add("Fleet Footed", new DataTrait("Fleet Footed", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Fleet Footed").AddStatOffset(E_BuffEffectStat.HitResist, 20).AddStatOffset(E_BuffEffectStat.DmgResist, 1).AddStatOffset(E_BuffEffectStat.CritResist, 5)));
		dictionary.Add("Njall Henchman", new DataTrait("Njall Henchman", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Njall Henchman").AddStatOffset(E_BuffEffectStat.HitResist, 13)));
		dictionary.Add("Ulls Favor", new DataTrait("Ulls Favor", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Ulls Favor").AddStatOffset(E_BuffEffectStat.Hit, 15).AddStatOffset(E_BuffEffectStat.HitResist, 10)));
		dictionary.Add("Grim Henchman", new DataTrait("Grim Henchman", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Grim Henchman").AddStatOffset(E_BuffEffectStat.Hit, 10)));
		// The key is spelled "Invicible", and callers must pass that exact spelling to find it.
		dictionary.Add("Invicible", new DataTrait("Invicible", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Invicible").AddStatOffset(E_BuffEffectStat.DmgResist, 10).AddStatOffset(E_BuffEffectStat.CritResist, 100).AddStatOffset(E_BuffEffectStat.HitResist, 100)));
		dictionary.Add("Iron Man", new DataTrait("Iron Man", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Iron Man").AddStatOffset(E_BuffEffectStat.DmgResist, 4).AddStatOffset(E_BuffEffectStat.CritResist, 5).AddStatOffset(E_BuffEffectStat.HitResist, 25)));
		// This is the only entry with negative offsets and the only one marked through
		// SetIsDebuff.
		dictionary.Add("Bjorn-Poisoned", new DataTrait("Bjorn-Poisoned", E_TraitType.Fight, 1).SetBattleBuff(new DataBattleBuff("Bjorn-Poisoned").AddStatOffset(E_BuffEffectStat.DmgResist, -1).AddStatOffset(E_BuffEffectStat.DmgMin, -1).AddStatOffset(E_BuffEffectStat.Init, -2).SetIsDebuff()));
		// The field is set only after all entries are added.
		_traits = dictionary;
	}
}
