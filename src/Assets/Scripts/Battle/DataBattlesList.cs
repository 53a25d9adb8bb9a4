/*
 * Holds a fixed table of battle setups, keyed by string, and hands them out to the rest of the
 * game by ID. Each setup is a DataBattle built once, when the static class is first used, by
 * chaining calls. The calls list the opposing side's characters and, for some entries, add victory
 * flags, loot overrides, a game-over trigger or a wound cap. Callers get a setup through
 * GetDataBattle, which returns a shallow copy rather than the stored object. GetRandomBattleID and
 * GetAllBattleIDs let callers discover keys, and GetAllNpcIDs lists the character ID constants
 * declared near the end.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObdeVo.Battle{
/// <summary>
/// Being static, the class is never constructed, and all callers share one table. Comment headers
/// split the table into these groups: scripted Bjorn fights, elite test setups, bosses, location
/// fights, a large pool of generic enemy groups, debug entries and animosity fights. A generic key
/// names its roster: "BERS2x2-SHIELD" holds two Berserker Elites and one Shieldmaiden. The key is
/// only a label, though, because the roster comes from the chained calls. The order of those calls
/// does not always follow the key: "PLUNDx2-ARCHER" adds Plunderer, Archer, Plunderer.
/// </summary>
public static class DataBattlesList
{

	/// <summary>
	/// The collection initializer calls Add for each pair. A duplicate key throws
	/// ArgumentException, and because this runs during static initialization the class would then
	/// fail to load with a TypeInitializationException, so each new ID must be unique. Keys use the
	/// default string comparer, so lookups are exact and case-sensitive: "boss-egill" does not find
	/// "Boss-Egill". AddPlayer2Character takes either a bare NPC ID or a DataBattleCharacterInfos
	/// that carries traits or stats, and every call in the table passes false as its second
	/// argument. The readonly modifier fixes only the dictionary reference; it does not freeze the
	/// stored DataBattle objects.
	/// </summary>
	private static readonly Dictionary<string, DataBattle> _battles = new Dictionary<string, DataBattle>{
		{ "Bjorn-Arrival-Minions", 		new DataBattle()
			.AddPlayer2Character(__NPC_KNIVESGUY, false)
			.AddPlayer2Character(__NPC_PLUNDERER, false) 
		},
		{ "Bjorn-Arrival-Bjorn", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BJORN_IMBA).AddTrait("Iron Man"), false)
			.SetMaxLethalDamageForWounds(3)
		},

		// OLD BOSSES
		{ "Test-Archer-Elite", 			new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
			.AddPlayer2Character(__NPC_BERSERKER, false)
			.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
		},
		{ "Test-KnivesGuy-Elite", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			.AddPlayer2Character(__NPC_SLAVER, false)
			.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
		},
		{ "Test-Plunderer-Elite", 		new DataBattle()
			.AddPlayer2Character(__NPC_BERSERKER, false)
			.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
		},
		{ "Test-Drunkard-Elite", 	new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false)
			.AddPlayer2Character(__NPC_SLAVER, false)
			.AddPlayer2Character(__NPC_BERSERKER, false)
		},
		{ "Test-Shieldmaiden-Elite", 	new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
			.AddPlayer2Character(__NPC_SLAVER, false)
			.AddPlayer2Character(__NPC_BERSERKER, false)
		},
		{ "Test-Slaver-Elite", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false)
			.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			.AddPlayer2Character(__NPC_BERSERKER, false)
		},
		{ "Test-Archer-Elite-2", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)	
			.AddPlayer2Character(__NPC_ARCHER, false)
			.AddPlayer2Character(__NPC_BERSERKER, false)
		},
		{ "Test-Berserker-Elite", 		new DataBattle()
			.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
			.AddPlayer2Character(__NPC_ARCHER, false)
			.AddPlayer2Character(__NPC_BERSERKER, false)
		},
		// BOSSES
		{ "Boss-Bjorn-Unbeatable", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BJORN_IMBA).AddTrait("Iron Man"), false)
		},
		{ "Boss-Bjorn-Healthy", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BJORN).AddTrait("Iron Man"), false)
			.AddPlayer2Character( __NPC_ARCHER_ELITE, false)
			.SetTriggerGameOver()
		},
		{ "Boss-Bjorn-Poisoned", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BJORN).AddTrait("Bjorn-Poisoned").AddTrait("Iron Man"), false)
			.AddPlayer2Character( __NPC_ARCHER_ELITE, false)
			.SetTriggerGameOver()
		},
		{ "Boss-Egill", 				new DataBattle()
			.AddPlayer2Character(__NPC_EGILL,false)
			.AddPlayer2Character(__NPC_SLAVER_ELITE, false)
			.AddPlayer2Character(__NPC_SHIELDMAIDEN_ELITE, false)
			.AddVictoryFlag("EGILL-QUEST-1", true)
			.AddVictoryFlag("EGILL-QUEST-0", false)
			.AddVictoryFlag("QUEST_EGILL-STEP-1", true)
		},
		{ "Boss-Njall", 				new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_NJALL).AddTrait("Fleet Footed"), false)
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BERSERKER_ELITE).AddTrait("Njall Henchman"), false)
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait("Njall Henchman"), false)
			.AddVictoryFlag("NJALL-QUEST-3", true)
			.AddVictoryFlag("QUEST_NJALL-STEP-2", true)
			.AddVictoryFlag("NJALL-QUEST-2", false)
		},
		{ "Boss-Gwendolen", 			new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_GWENDOLEN).AddTrait("1v3"), false)
			.AddVictoryFlag("GWENDOLEN-QUEST-5", true)
			.AddVictoryFlag("GWENDOLEN-QUEST-4", false)
			.AddVictoryFlag("QUEST_GWENDOLEN-STEP-4", true)
		},
		{ "Boss-Grim", 				new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_GRIM).AddTrait("Ulls Favor"), false)
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BERSERKER_ELITE).AddTrait("Grim Henchman"), false)
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Grim Henchman"), false)
			.AddVictoryFlag("GRIM-QUEST-1", true)
			.AddVictoryFlag("QUEST_GRIM-STEP-1", true)
			.AddVictoryFlag("GRIM-QUEST-0", false)
		},
		{ "AbandonedTent-Fight", 		new DataBattle()
			.AddPlayer2Character(__NPC_DRUNKARD, false)
			.AddPlayer2Character(__NPC_PLUNDERER, false)
			.AddPlayer2Character(__NPC_KNIVESGUY, false)
		},
		{ "AbandonedCart-Fight-Easy", 		new DataBattle()
			.AddPlayer2Character(__NPC_PLUNDERER, false)
			.AddPlayer2Character(__NPC_PLUNDERER, false)
			.AddPlayer2Character(__NPC_KNIVESGUY, false)
		},
		{ "AbandonedCart-Fight-Hard", 		new DataBattle()
			.AddPlayer2Character(__NPC_BERSERKER, false)
			.AddPlayer2Character(__NPC_BERSERKER, false)
			.AddPlayer2Character(__NPC_KNIVESGUY, false)
			.OverrideVictoryLoot( Loot("Bandage", new Vector2(2,4)), Loot("Mead", new Vector2(2,4)), Loot("Arrows", new Vector2(3,5)))
			.OverrideDefeatLoot( Loot("Wood", new Vector2(-3,-5)) )
		},
		{ "GrimCave-Fight", 		new DataBattle()
			.AddPlayer2Character(__NPC_DRUNKARD, false)
			.AddPlayer2Character(__NPC_ARCHER, false)
			.AddPlayer2Character(__NPC_KNIVESGUY, false)
			.AddVictoryFlag("GRIM-CAVE-NO-GUARDS",true)
		},

// FINAL BATTLE SYSTEM

			{ "PLUNDx2", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
			},
			{ "KNIVES-PLUND", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
			},
			{ "ARCHER-PLUND", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
			},
			{ "KNIVESx2", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
			},
			{ "PLUNDx3", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
			},
			{ "PLUND-ARCHER-KNIVES", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
			},
			{ "PLUND-DRUNK-KNIVES", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
			},
			{ "ARCHER-DRUNK-KNIVES", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
			},
			{ "PLUNDx2-ARCHER", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
			},
			{ "PLUNDx2-KNIVES", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
			},
			{ "PLUNDx2-DRUNK", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
			},
			{ "KNIVESx2-DRUNK", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
			},
			{ "KNIVESx2-PLUND", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
			},
			{ "KNIVESx2-ARCHER", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_ARCHER, false)
			},
			{ "PLUNDx2-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "KNIVESx2-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "PLUND-KNIVES-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "KNIVES-ARCHER-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "PLUND-ARCHER-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "PLUND-ARCHER-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "DRUNK-ARCHER-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "DRUNK-PLUND-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "KNIVES-PLUND-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "KNIVES-ARCHER-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "DRUNK-PLUND-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "ARCHER-PLUND-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "KNIVES-DRUNK-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "ARCHER-DRUNK-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "PLUND-KNIVES-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "SLAVER-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "BERSx2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "BERS-SHIELD", new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "PLUND-SHIELD-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "KNIVES-SHIELD-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "ARCHER-SHIELD-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "KNIVES-SHIELD-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "PLUND-SHIELD-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "PLUND-SLAVER-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "KNIVES-SLAVER-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "ARCHER-SLAVER-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "DRUNK-SLAVER-BERS", 		new DataBattle()
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "ARCHER-BERSx2", 		new DataBattle()
				.AddPlayer2Character(__NPC_ARCHER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "DRUNK-BERSx2", 		new DataBattle()
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "PLUND-ARCHER2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "PLUND-PLUND2x2", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
			},
			{ "BERS-ARCHER2-KNIVES", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
			},
			{ "PLUND-SHIELD-KNIVES2", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "PLUND-SLAVER-PLUND2", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
			},
			{ "DRUNK-KNIVES2x2", 		new DataBattle()
				.AddPlayer2Character(__NPC_DRUNKARD, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "PLUND2-SHIELD-KNIVES", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_KNIVESGUY, false)
			},
			{ "SLAVER-BERS-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "SLAVER-BERSx2", 		new DataBattle()
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "SHIELD-BERSx2", 		new DataBattle()
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "BERS-ARCHER2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "BERS-PLUND2-DRUNK2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false)
			},
			{ "BERS-PLUND2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "SLAVER-PLUND2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "SLAVER-KNIVES2-DRUNK2", 		new DataBattle()
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false)
			},
			{ "SHIELD-ARCHER2-PLUND2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "SHIELD-PLUND2x2", 		new DataBattle()
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "BERS-ARCHER2-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "SLAVER-SHIELD-KNIVES2", 		new DataBattle()
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "BERSx2-DRUNK2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false)
			},
			{ "BERSx2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "BERS-DRUNK2-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "BERS-PLUND2-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "SHIELD2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "BERS2-PLUND2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
			},
			{ "BERS2-BERS-ARCHER2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "BERS2-BERS-DRUNK2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "SHIELD2-BERS-ARCHER2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "BERS-SLAVER2-PLUND2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false)
			},
			{ "BERS2-KNIVES2-SHIELD", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "BERS2-KNIVES2-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "SHIELD2-KNIVES2-SLAVER", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character(__NPC_SLAVER, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "BERS2-PLUND2-ARCHER2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false)
			},
			{ "BERS2-KNIVES2-DRUNK2", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "SLAVER2-KNIVES2-PLUND2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false)
				.AddPlayer2Character(__NPC_PLUNDERER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "SLAVER2-KNIVES2x2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
			},
			{ "BERS2-SHIELD-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
				.AddPlayer2Character(__NPC_SLAVER, false)
			},
			{ "SHIELD2-BERSx2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "SLAVER2-KNIVES2-SHIELD", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false)
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false)
			},
			{ "BERS2-SHIELD-BERS", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "BERS2x2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
			},
			{ "BERS2-SHIELD2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
			},
			{ "SLAVER2-DRUNK2-BERS", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false) 
				.AddPlayer2Character(__NPC_BERSERKER, false)
			},
			{ "BERS2-SLAVER2-SHIELD2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "BERS2x2-SHIELD2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
			},
			{ "BERS2x2-SLAVER2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
			},
			{ "BERS2x3", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
			},
			{ "BERS2-SLAVER2-ARCHER2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "BERS2-SLAVER2-PLUND2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_PLUNDERER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "BERS2-SLAVER2-DRUNK2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "BERS2-SLAVER2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "BERS2x2-ARCHER2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false) 
			},
			{ "BERS2x2-PLUND2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_PLUNDERER_ELITE, false) 
			},
			{ "BERS2x2-DRUNK2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_DRUNKARD_ELITE).AddTrait(__NPC_DRUNKARD_ELITE), false) 
			},
			{ "BERS2x2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false) 
			},
			{ "PLUND2-SLAVER2-SHIELD2", 		new DataBattle()
				.AddPlayer2Character( __NPC_PLUNDERER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "ARCHER2-SLAVER2-SHIELD2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "KNIVES2-SLAVER2-SHIELD2", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
			},
			{ "BERS2-SHIELD2-ARCHER2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_ARCHER_ELITE).AddTrait(__NPC_ARCHER_ELITE), false) 
			},
			{ "BERS2-SHIELD2-PLUND2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( __NPC_PLUNDERER_ELITE, false) 
			},
			{ "BERS2-SHIELD2-KNIVES2", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_KNIVESGUY_ELITE).AddTrait(__NPC_KNIVESGUY_ELITE), false) 
			},
			{ "BERS2-SLAVER2-BERS", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
				.AddPlayer2Character( __NPC_BERSERKER, false) 
			},
			{ "BERS2-SLAVER2-SHIELD", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false) 
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false) 
			},
			{ "BERS2x2-BERS", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER, false) 
			},
			{ "BERS2x2-SHIELD", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character(__NPC_SHIELDMAIDEN, false) 
			},
			{ "BERS2x2-SLAVER", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( __NPC_SLAVER, false) 
			},
			{ "SHIELD2-SLAVER2-BERS", 		new DataBattle()
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SLAVER_ELITE).AddTrait(__NPC_SLAVER_ELITE), false)
				.AddPlayer2Character(__NPC_BERSERKER, false) 
			},
			{ "BERS2-SHIELD2-BERS", 		new DataBattle()
				.AddPlayer2Character( __NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character(__NPC_BERSERKER, false) 
			},
			{ "SHIELD2-BERS2-SLAVER", 		new DataBattle()
				.AddPlayer2Character(__NPC_BERSERKER_ELITE, false) 
				.AddPlayer2Character(new DataBattleCharacterInfos(__NPC_SHIELDMAIDEN_ELITE).AddTrait("Shieldmaiden Elite"), false)
				.AddPlayer2Character( __NPC_SLAVER, false) 
			},

		// DEBUGS
		{ "FINAL-EASY-DBG", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_PLUNDERER).SetStats(1,1,1,0), false)
			.SetTriggerGameOver()
		},
		{ "FINAL-HARD-DBG", 		new DataBattle()
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BERSERKER).SetStats(20,20,99,100), false)
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BERSERKER).SetStats(20,20,99,100), false)
			.AddPlayer2Character( new DataBattleCharacterInfos(__NPC_BERSERKER).SetStats(20,20,99,100), false)
			.SetTriggerGameOver()
		},

		// OTHERS
		// FIGHT
		{ "Fight-Animosity-1", 	new DataBattle()
			.AddPlayer2Character(__NPC_SHIELDMAIDEN_ELITE, false)
			.AddPlayer2Character( __NPC_ARCHER_ELITE, false)
			.AddPlayer2Character( __NPC_KNIVESGUY_ELITE, false)
			.OverrideDefeatLoot( Loot("Wood", new Vector2(-5,-5)), Loot("Rope", new Vector2(-5,-5)), Loot("Fabric", new Vector2(-5,-5)))
		},
		{ "Fight-Animosity-2", 	new DataBattle()
			.AddPlayer2Character(__NPC_BERSERKER_ELITE, false)
			.AddPlayer2Character( __NPC_SLAVER_ELITE, false)
			.AddPlayer2Character( __NPC_ARCHER_ELITE, false)
			.OverrideDefeatLoot( Loot("Wood", new Vector2(-5,-5)), Loot("Rope", new Vector2(-5,-5)), Loot("Fabric", new Vector2(-5,-5)))
		},
		{ "Fight-Animosity-3", 	new DataBattle()
			.AddPlayer2Character(__NPC_SHIELDMAIDEN_ELITE, false)
			.AddPlayer2Character( __NPC_SLAVER_ELITE, false)
			.AddPlayer2Character( __NPC_BERSERKER_ELITE, false)
			.OverrideDefeatLoot( Loot("Wood", new Vector2(-5,-5)), Loot("Rope", new Vector2(-5,-5)), Loot("Fabric", new Vector2(-5,-5)))
		},
	};

	/// <summary>
	/// Looks up a battle by key and returns a copy, so a caller that adjusts the returned setup
	/// leaves the table entry as it was. For a known ID such as "Boss-Egill", TryGetValue fills
	/// battle and its copy is returned. For an unknown ID a warning naming it is logged and null
	/// comes back. For a null ID no lookup and no warning happen, and the result is also null.
	/// Callers must therefore check for null in every failure case.
	/// </summary>
	public static DataBattle GetDataBattle( string battleID ){
		// Returns null before any lookup if the table reference is null, so the TryGetValue call
		// below never runs on a missing table.
		if( _battles == null ) return null;

		// Starts as null so that any path which skips the lookup or fails it falls through to the
		// null branch of the return below.
		DataBattle battle = null;

		// The null test comes first because Dictionary.TryGetValue throws ArgumentNullException
		// for a null key, and the short-circuiting && keeps a null ID from reaching it. Only a
		// non-null ID that is absent from the table enters this block. A found ID skips it and
		// leaves battle holding the stored entry.
		if( battleID != null && !_battles.TryGetValue( battleID, out battle ) ){
			// The message puts the requested ID in quotes, so a misspelled key in calling code,
			// such as "Boss-Eghill", shows up in the Unity console. Execution does not stop here:
			// battle is still null, and the method goes on to return null.
			Debug.LogWarning( string.Format("battleID \"{0}\" doesn't exist", battleID) );
		}

		// Return a shallow copy so that it doesn't modify the dictionary item
		return (battle == null)? null : battle.ShallowCopy();
	}

	/// <summary>
	/// Chooses one key from the whole table through TPHelpers.RandomElement. Boss, scripted, debug
	/// and "Fight-Animosity" entries are all candidates alongside the generic enemy groups, so
	/// "FINAL-HARD-DBG" can be drawn. A caller that wants only one group must filter the keys
	/// itself. The chosen key can be passed straight to GetDataBattle.
	/// </summary>
	public static string GetRandomBattleID(){
		// Both tests must pass before any selection happens. A null or empty table skips the block
		// entirely, so RandomElement is never given an empty list by this method.
		if( _battles != null && _battles.Count > 0 ){
			// Copies the keys into a new List because Dictionary.KeyCollection has no indexer,
			// while RandomElement is called here with a List. The copy is rebuilt on every call,
			// so the cost grows with the number of entries.
			List<string> keys = new List<string>( _battles.Keys );
			return TPHelpers.RandomElement( keys );
		}
		// Returned when the table is null or empty, so callers must handle null before using the
		// result. Passing that null on to GetDataBattle also yields null, without a logged
		// warning.
		return null;
	}

	/// <summary>
	/// Returns every key in a new list on each call, so callers may sort, filter or change it
	/// without touching the table. The order follows the dictionary's key enumeration, which
	/// Dictionary does not promise to match the order in which the initializer lists entries.
	/// </summary>
	public static List<string> GetAllBattleIDs() {
		// Only a non-null table has keys to copy. Otherwise control falls through to the
		// empty-list return below.
		if( _battles != null ){
			// The List constructor copies the keys at call time. Later changes to the returned
			// list have no effect on the dictionary, and the dictionary does not alter the list.
			return new List<string>(_battles.Keys);
		}
		// An empty list, not null, comes back when there is no table, so callers can loop over the
		// result without a null check. GetRandomBattleID treats the same case by returning null
		// instead.
		return new List<string>();
	}

	/// <summary>
	/// Builds a new list of the twenty NPC ID constants declared below, each added once: the seven
	/// regular kinds, each followed by its elite counterpart, then six boss IDs. The list is
	/// written out by hand and is not derived from the battle table, so a new NPC constant shows up
	/// here only if it is also added to this method. An ID can appear here even if no entry uses
	/// it, and an entry could reference an ID that is not listed.
	/// </summary>
	public static List<string> GetAllNpcIDs() {

		List<string> list = new List<string>();

// Module Plunderer
		list.Add( __NPC_PLUNDERER );
		// Each elite ID is added directly after its base ID, so indices 0 to 13 alternate base and
		// elite. For example, index 0 is "Plunderer" and index 1 is "Plunderer Elite", and index
		// 12 is "ShieldMaiden" and index 13 is "ShieldMaiden Elite".
		list.Add( __NPC_PLUNDERER_ELITE );
// Module Knives Guy
		list.Add( __NPC_KNIVESGUY );
		// The order of kinds here is Plunderer, KnivesGuy, Archer, Drunkard, Slaver, Berserker,
		// Shieldmaiden. That differs from the order in which the constants are declared below, so
		// code that relies on positions must follow this method, not the declarations.
		list.Add( __NPC_KNIVESGUY_ELITE );
// Module Archer
		list.Add( __NPC_ARCHER );
		list.Add( __NPC_ARCHER_ELITE );
// Module Drunkard
		list.Add( __NPC_DRUNKARD );
		list.Add( __NPC_DRUNKARD_ELITE );
// Module Slaver
		list.Add( __NPC_SLAVER );
		list.Add( __NPC_SLAVER_ELITE );
// Module Berserker
		list.Add( __NPC_BERSERKER );
		list.Add( __NPC_BERSERKER_ELITE );
// Module Shieldmaiden
		list.Add( __NPC_SHIELDMAIDEN );
		list.Add( __NPC_SHIELDMAIDEN_ELITE );
// Bosses
		list.Add( __NPC_EGILL );
		// The boss IDs start at index 14 with Egill, then come Gwendolen, Njall and Grim, and the
		// two Bjorn IDs end the list at indices 18 and 19.
		list.Add( __NPC_GWENDOLEN );
		list.Add( __NPC_NJALL );
		list.Add( __NPC_GRIM );
		list.Add( __NPC_BJORN );
		// Both Bjorn IDs are listed. "Bjorn" is used by the Boss-Bjorn-Healthy and
		// Boss-Bjorn-Poisoned entries. "BjornImba" is used by Bjorn-Arrival-Bjorn and
		// Boss-Bjorn-Unbeatable. Every entry that uses either ID adds the "Iron Man" trait to it.
		list.Add( __NPC_BJORN_IMBA );
// Done
		return list;
	}

	// ==========================================================
	// IDs de battles - Conventions - Pour clarité et éviter les fautes de frappe
	public const string __NPC_KNIVESGUY = "KnivesGuy";
	/// <summary>
	/// These constants are the NPC IDs passed to AddPlayer2Character and to
	/// DataBattleCharacterInfos. As public const fields, their values are compiled into any
	/// assembly that reads them. A changed value therefore reaches other assemblies only after
	/// those assemblies are rebuilt.
	/// </summary>
	public const string __NPC_PLUNDERER = "Plunderer";
	public const string __NPC_ARCHER = "Archer";
	public const string __NPC_SLAVER = "Slaver";
	public const string __NPC_DRUNKARD = "Drunkard";
	public const string __NPC_BERSERKER = "Berserker";
	/// <summary>
	/// The M in "ShieldMaiden" is upper case, and the same holds for the elite ID below. Under the
	/// default ordinal comparison, an ID spelled "Shieldmaiden" is a different string.
	/// </summary>
	public const string __NPC_SHIELDMAIDEN = "ShieldMaiden";
	public const string __NPC_EGILL = "Egill";
	/// <summary>
	/// Gwendolen's only entry, Boss-Gwendolen, puts her alone on the opposing side with the "1v3"
	/// trait and no henchmen. Egill, by contrast, is added by bare ID with no trait at all.
	/// </summary>
	public const string __NPC_GWENDOLEN = "Gwendolen";
	public const string __NPC_NJALL = "Njall";
	/// <summary>
	/// Grim's boss entry gives him the "Ulls Favor" trait and wraps both of his companions with
	/// "Grim Henchman". Njall's entry follows the same pattern, with "Fleet Footed" for him and
	/// "Njall Henchman" for his companions.
	/// </summary>
	public const string __NPC_GRIM = "Grim";
	public const string __NPC_BJORN = "Bjorn";
	/// <summary>
	/// This is a separate ID for the same named boss. Entries choose between "Bjorn" and
	/// "BjornImba" to pick which character data the battle loads, and each entry carries the "Iron
	/// Man" trait in both cases.
	/// </summary>
	public const string __NPC_BJORN_IMBA = "BjornImba";
	/// <summary>
	/// Each elite ID is its base ID plus a space and "Elite": "KnivesGuy" becomes "KnivesGuy
	/// Elite". Many entries also pass these same strings to AddTrait, so an elite's ID then doubles
	/// as the name of the trait it receives.
	/// </summary>
	public const string __NPC_KNIVESGUY_ELITE = "KnivesGuy Elite";
	/// <summary>
	/// Plunderer Elite is always added by its bare ID and is never wrapped in
	/// DataBattleCharacterInfos, so it never receives a trait or stats from this table.
	/// </summary>
	public const string __NPC_PLUNDERER_ELITE = "Plunderer Elite";
	/// <summary>
	/// Archer Elite is usually wrapped with its own ID as a trait. It is passed bare, with no
	/// trait, in Boss-Bjorn-Healthy, Boss-Bjorn-Poisoned, Fight-Animosity-1 and Fight-Animosity-2.
	/// The same character ID can therefore arrive with or without that trait, depending on the
	/// entry.
	/// </summary>
	public const string __NPC_ARCHER_ELITE = "Archer Elite";
	public const string __NPC_SLAVER_ELITE = "Slaver Elite";
	public const string __NPC_DRUNKARD_ELITE = "Drunkard Elite";
	/// <summary>
	/// Berserker Elite never receives its own ID as a trait. Most entries add it bare, and only the
	/// Njall and Grim boss entries wrap it, giving it their henchman trait.
	/// </summary>
	public const string __NPC_BERSERKER_ELITE = "Berserker Elite";
	/// <summary>
	/// Entries that give this character a trait pass the literal "Shieldmaiden Elite", with a
	/// lower-case m, instead of this constant. The two strings differ in letter case, so changing
	/// one leaves the other as it is.
	/// </summary>
	public const string __NPC_SHIELDMAIDEN_ELITE = "ShieldMaiden Elite";


	// ==========================================================
	// ==========================================================
	// Helpers


	private static PossibleLoot Loot( string itemID, Vector2 quantityRange, bool looterOnly = false ){
		// Wraps one item ID and its quantity range in a PossibleLoot_Unique, returned as the
		// PossibleLoot base type so several results can be passed together to OverrideVictoryLoot
		// or OverrideDefeatLoot. The range is a Vector2 pair written as given, for example (2,4)
		// for Bandage on victory or (-3,-5) for Wood on defeat. The components are not reordered
		// here, so (-3,-5) keeps x greater than y. looterOnly defaults to false, and no entry in
		// the table passes it.
		return new PossibleLoot_Unique(itemID, quantityRange, looterOnly);
	}

	/// <summary>
	/// Groups the given loots into a single PossibleLoot_Or, which can itself be passed wherever a
	/// PossibleLoot is expected, including inside another Or. Because the parameter is params,
	/// calling Or() with no arguments passes an empty array rather than null.
	/// </summary>
	private static PossibleLoot Or( params PossibleLoot[] loots ){
		return new PossibleLoot_Or(loots);
	}
}




}
