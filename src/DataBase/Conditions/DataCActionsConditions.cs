/*
 * Holds a fixed table from action identifier strings to DataConditionList objects, built once in
 * the static constructor and read through GetConditionList. The constructor fills a local
 * dictionary and only then assigns it to _conditions, so the field is either null before type
 * initialization or fully populated. Each entry bundles one or more DataCond_* objects, sometimes
 * grouped with DataCondition.Or, And or Not; how a list is evaluated is decided by
 * DataConditionList, not here. Callers look up by exact key and get null for an action with no
 * entry.
 */
using System.Collections.Generic;

public static class DataCActionsConditions
{
	/// <summary>
	/// Null until the static constructor finishes; the runtime runs that constructor before the
	/// first call into GetConditionList, so lookups never see the null value. Keys use the default
	/// string comparer, so matching is ordinal and case-sensitive: "CACTION_Entity_Rune13_CHECK THE
	/// RUNE" and the same text in lower case are different keys.
	/// </summary>
	private static Dictionary<string, DataConditionList> _conditions = null;
	
	/// <summary>
	/// Returns the list registered under id, or null when none is registered, because TryGetValue
	/// sets its out value to default on a miss. A null id makes Dictionary throw
	/// ArgumentNullException rather than return null, so a caller that may hold no id has to check
	/// before calling.
	/// </summary>
	public static DataConditionList GetConditionList(string id)
	{
		DataConditionList datConds;
		// The bool result of TryGetValue is ignored; a miss shows up only as datConds being null.
		_conditions.TryGetValue(id, out datConds);
		return datConds;
	}
	
	/// <summary>
	/// Every Add throws ArgumentException if its key is already present; thrown inside a static
	/// constructor, that surfaces as a TypeInitializationException and leaves the whole class
	/// unusable for the rest of the process, so each new key must be unique. Keys come in two
	/// shapes, numbered suffixes such as _A1 and literal labels with spaces such as _LIGHT THE
	/// FIRE, and both are matched verbatim.
	/// </summary>
	static DataCActionsConditions()
	{
		// Filled locally and published in one assignment at the end, so an exception partway
		// through never leaves _conditions half-built.
		Dictionary<string, DataConditionList> condlDefinitions = new Dictionary<string, DataConditionList>();
		// Test entry holding one instance of each DataCond_ type that appears in this table: flag,
		// day number, trait, fire intensity, character existence, opinion, skill, relationship,
		// water quantity and inventory. It shows their constructor shapes: most take a target
		// value, a TPHelpers.E_GenericComparison and a trailing bool, while DataCond_Flag is given
		// only a name here and DataCond_HasTrait gets false as its last argument.
		condlDefinitions.Add("CACTION_Test1", new DataConditionList(
			new DataCond_Flag("Toto"),
			new DataCond_DayNumber(2, TPHelpers.E_GenericComparison.Equal, true),
			new DataCond_HasTrait("CurrentActor", "Strength 1", false),
			new DataCond_FireIntensity(40.0f, TPHelpers.E_GenericComparison.LessEqual, true),
			new DataCond_CharExist("Kari", true),
			new DataCond_CharOpinionOnOther("Kari", "Eirik", 59, TPHelpers.E_GenericComparison.More, true),
			new DataCond_CharSkill("CurrentActor", "Agility", 10, TPHelpers.E_GenericComparison.MoreEqual, true),
			new DataCond_CharsRelationship("Kari", "Eirik", 0, TPHelpers.E_GenericComparison.Less, true),
			new DataCond_WaterQuantity(E_WaterType.NonPotableWater, 25.0f, TPHelpers.E_GenericComparison.Equal, true),
			new DataCond_InventoryEntry("Wood", 10, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		// A1 calls DataCond_Flag with one argument for QUEST_ELOF-STEP-3, while A2 passes false
		// for the same flag; the one-argument form relies on the constructor's default for the
		// second parameter. A1 also tests ELOF-DEAD with false.
		condlDefinitions.Add("CACTION_Entity_ElofCave_A1", new DataConditionList(
			new DataCond_Flag("QUEST_ELOF-STEP-3"),
			new DataCond_Flag("ELOF-DEAD", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_ElofCave_A2", new DataConditionList(
			new DataCond_Flag("QUEST_ELOF-STEP-3", false)
		));

		condlDefinitions.Add("CACTION_Entity_Rune24_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune24_RuneMeaning", false)
		));
		
		// A2 and A3 pass the same flag with false and true respectively; the same pairing on one
		// flag's two values recurs in Rune17_A3/A4, the Rune13 gate keys, Trap, Ashes A1/A2,
		// VolcanoEntrance and others.
		condlDefinitions.Add("CACTION_Entity_Rune24_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune24_TwoStones", false)
		));

		condlDefinitions.Add("CACTION_Entity_Rune24_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune24_TwoStones", true)
		));

		condlDefinitions.Add("CACTION_Entity_Rune23_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune23_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune23_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune23_MattressOpen", false)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune22_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune22_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune22_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune22_HoleDug", false)
		));

		// A3 and A4 chain three conditions: A3 pairs HoleDug true with HoleExamined false, and A4
		// tests HoleExamined true plus a Seeds count compared MoreEqual against 1, so a count of 0
		// fails that check and a count of 1 passes it.
		condlDefinitions.Add("CACTION_Entity_Rune22_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune22_HoleExamined", false),
			new DataCond_Flag("Entity_Rune22_HoleDug", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune22_A4", new DataConditionList(
			new DataCond_Flag("Entity_Rune22_HoleExamined", true),
			new DataCond_InventoryEntry("Seeds", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune21_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune21_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune21_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune21_BeardSearched", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune21_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune21_AskFuture", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune20_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune20_RuneMeaning", false)
		));
		
		// Three conditions in one list: RuneMeaning true, FireLit false and a Fire Crystal count
		// MoreEqual 1; with 0 crystals the inventory check fails whatever the flags hold. A3 and
		// A4 continue the chain through FireLit true with Citrinitas false, then Citrinitas true.
		condlDefinitions.Add("CACTION_Entity_Rune20_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune20_RuneMeaning", true),
			new DataCond_Flag("Entity_Rune20_FireLit", false),
			new DataCond_InventoryEntry("Fire Crystal", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune20_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune20_FireLit", true),
			new DataCond_Flag("Entity_Rune20_Citrinitas", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune20_A4", new DataConditionList(
			new DataCond_Flag("Entity_Rune20_Citrinitas", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune19_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune19_EHWAZmeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune18_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune18_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune18_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune18_TreeClimbed", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune17_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune17_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune17_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune17_NauseaResisted", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune17_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune17_JawsOpen", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune17_A4", new DataConditionList(
			new DataCond_Flag("Entity_Rune17_JawsOpen", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune16_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune16_RuneMeaning", false)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune15_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune15_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune15_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune15_PendantGained", false)
		));
		
		// Two false flag tests, with PendantGained false shared with A2; A4 tests PendantGained
		// true.
		condlDefinitions.Add("CACTION_Entity_Rune15_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune15_HelmetHeld", false),
			new DataCond_Flag("Entity_Rune15_PendantGained", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune15_A4", new DataConditionList(
			new DataCond_Flag("Entity_Rune15_PendantGained", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune14_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune14_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune14_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune14_ThirdRoll", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune14_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune14_ThirdRoll", true),
			new DataCond_Flag("Entity_Rune14_FifthRoll", false)
		));
	
		// These Rune13 keys use action labels with spaces instead of _A1-style suffixes, and their
		// flags carry a MISC_ prefix rather than Entity_Rune13_; the two gate keys test
		// MISC_RuneGateOpen with opposite booleans.
		condlDefinitions.Add("CACTION_Entity_Rune13_CHECK THE RUNE", new DataConditionList(
			new DataCond_Flag("MISC_EIHWAZmeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune13_APPROACH THE GATE", new DataConditionList(
			new DataCond_Flag("MISC_RuneGateOpen", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune13_CROSS THE GATE", new DataConditionList(
			new DataCond_Flag("MISC_RuneGateOpen", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune12_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune12_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune12_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune12_RemoveSkeleton", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune12_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune12_SailsRepaired", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune12_A4", new DataConditionList(
			new DataCond_Flag("Entity_Rune12_RemoveSkeleton", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune11_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune11_ISAZmeaning", false)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune10_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune10_NAUDIZmeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune10_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune10_NAUDIZmeaning", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune09_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune09_HAGALAZmeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune09_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune09_WallClimbed", false)
		));

		// Label-style keys again, each testing its own Rune08 flag with false.
		condlDefinitions.Add("CACTION_Entity_Rune08_TALK TO HER", new DataConditionList(
			new DataCond_Flag("Entity_Rune08_TalkedTo", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune08_SMILE AT HER", new DataConditionList(
			new DataCond_Flag("Entity_Rune08_Smiled", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune08_EXAMINE THE TATOOED RUNE", new DataConditionList(
			new DataCond_Flag("Entity_Rune08_RuneMeaning", false)
		));
	
		// Combines a flag test with an inventory count; a Tinder count of 0 fails the MoreEqual 1
		// check regardless of FireLit.
		condlDefinitions.Add("CACTION_Entity_Rune07_LIGHT THE FIRE", new DataConditionList(
			new DataCond_Flag("Entity_Rune07_FireLit", false),
			new DataCond_InventoryEntry("Tinder", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune07_EXAMINE THE RUNESTONE", new DataConditionList(
			new DataCond_Flag("Entity_Rune07_RuneMeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune06_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune06_KAUNANmeaning", false)
		));
		
		// A2 and A3 hold identical conditions, both testing outerCircleOut with false, yet remain
		// separate keys, each with its own list object.
		condlDefinitions.Add("CACTION_Entity_Rune06_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune06_outerCircleOut", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune06_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune06_outerCircleOut", false)	// if(!FLAG_Activate('Entity_Rune06_outerCircleOut')) 
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune06_A4", new DataConditionList(
			new DataCond_Flag("Entity_Rune06_outerCircleOut", true)		// if(FLAG_Activate('Entity_Rune06_outerCircleOut')) 
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune06_A5", new DataConditionList(
			new DataCond_InventoryEntry("Raw Meat", 1, TPHelpers.E_GenericComparison.MoreEqual, true) // if(PlayerInventory('Raw Meat')>0)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune05_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune05_RAIDOmeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune05_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune05_MechanismMap", false)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune04_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune04_ANSUZmeaning", false)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune03_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune03_THURISAZmeaning", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune03_A2", new DataConditionList(
			new DataCond_Flag("Entity_Rune03_THURISAZmeaning", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune03_A3", new DataConditionList(
			new DataCond_Flag("Entity_Rune03_ShieldAvailable", false)
		));
		
		// A3 and A4 both test ShieldAvailable false, and A4 adds OuterTrapsDone true, so A4's
		// conditions are A3's plus one more; A5 tests ShieldAvailable true.
		condlDefinitions.Add("CACTION_Entity_Rune03_A4", new DataConditionList(
			new DataCond_Flag("Entity_Rune03_ShieldAvailable", false),
			new DataCond_Flag("Entity_Rune03_OuterTrapsDone", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_Rune03_A5", new DataConditionList(
			new DataCond_Flag("Entity_Rune03_ShieldAvailable", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Rune02_A1", new DataConditionList(
			new DataCond_Flag("Entity_Rune02_URUZmeaning", false)
		));
	
		// A3 tests only findclue and no rewardvolcano state, so its list does not depend on the
		// A1/A2 pair.
		condlDefinitions.Add("CACTION_Entity_VolcanoCave_A1", new DataConditionList(
			new DataCond_Flag("Entity_VolcanoCave_rewardvolcano", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_VolcanoCave_A2", new DataConditionList(
			new DataCond_Flag("Entity_VolcanoCave_rewardvolcano", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_VolcanoCave_A3", new DataConditionList(
			new DataCond_Flag("Entity_VolcanoCave_findclue", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Trap_A1", new DataConditionList(
			new DataCond_Flag("Entity_Trap_trapDiscovered", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Trap_A2", new DataConditionList(
			new DataCond_Flag("Entity_Trap_trapDiscovered", true)
		));

		condlDefinitions.Add("CACTION_Entity_TiedMan_A1", new DataConditionList(
			new DataCond_InventoryEntry("Arrows", 1, TPHelpers.E_GenericComparison.MoreEqual, true) // if(PlayerInventory("Arrows")>0)
		));
		
		condlDefinitions.Add("CACTION_Entity_TiedMan_A2", new DataConditionList(
			new DataCond_Flag("Entity_TiedMan_shootapple", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_TiedMan_A3", new DataConditionList(
			new DataCond_Flag("Entity_TiedMan_ArrowsTaked", false)
		));
	
		condlDefinitions.Add("CACTION_Entity_Scrolls_A1", new DataConditionList(
			new DataCond_Flag("Entity_Scrolls_StrangeRitual", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_RockPickaxe_A1", new DataConditionList(
			new DataCond_Flag("Entity_RockPickaxe_RockPicked", true)
		));
	
		// Two inventory checks, Wood and Rope, each compared MoreEqual against 1.
		condlDefinitions.Add("CACTION_Entity_MedicinalHerbs_A1", new DataConditionList(
			new DataCond_InventoryEntry("Wood", 1, TPHelpers.E_GenericComparison.MoreEqual, true),
			new DataCond_InventoryEntry("Rope", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
	
		condlDefinitions.Add("CACTION_Entity_HangedMan_A1", new DataConditionList(
			new DataCond_Flag("Entity_HangedMan_Detached", false)
		));
	
		condlDefinitions.Add("CACTION_Entity_Bones_A1", new DataConditionList(
			new DataCond_InventoryEntry("Bones", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
		
		condlDefinitions.Add("CACTION_Entity_Bones_A2", new DataConditionList(
			new DataCond_Flag("Entity_Bones_DestroyPile", true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Boar_A1", new DataConditionList(
			new DataCond_InventoryEntry("Arrows", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
	
		condlDefinitions.Add("CACTION_Entity_Ashes_A1", new DataConditionList(
			new DataCond_Flag("Entity_Ashes_AshesStep1", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Ashes_A2", new DataConditionList(
			new DataCond_Flag("Entity_Ashes_AshesStep1", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_Ashes_A3", new DataConditionList(
			new DataCond_Flag("Entity_Ashes_AshesStep2", true)
		));

		condlDefinitions.Add("CACTION_Entity_Loki_A1", new DataConditionList(
			new DataCond_Flag("THOR-DEAD", true)
		));
		
		// The Or node is one element of the list next to THOR-DEAD false, so LOKI-QUEST-1 and
		// LOKI-QUEST-2 are combined inside that node rather than by the list itself. A1 and A3
		// hold the same single test on THOR-DEAD true.
		condlDefinitions.Add("CACTION_Entity_Loki_A2", new DataConditionList(
			new DataCond_Flag("THOR-DEAD", false),
			DataCondition.Or(
				new DataCond_Flag("LOKI-QUEST-1", true),
				new DataCond_Flag("LOKI-QUEST-2", true)
			)
		));
		
		condlDefinitions.Add("CACTION_Entity_Loki_A3", new DataConditionList(
			new DataCond_Flag("THOR-DEAD", true)
		));

		condlDefinitions.Add("CACTION_Entity_Thor_A1", new DataConditionList(
			new DataCond_InventoryEntry("Mysterious Package", 1, TPHelpers.E_GenericComparison.MoreEqual, true),
			new DataCond_Flag("THOR-MEET", true)
		));

		// A1 and A2 both need a Skull Key count of at least 1 and differ only in BJORN-POISON true
		// versus false.
		condlDefinitions.Add("CACTION_Entity_BjornCamp_A1", new DataConditionList(
			new DataCond_Flag("BJORN-POISON", true),
			new DataCond_InventoryEntry("Skull Key", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
		
		condlDefinitions.Add("CACTION_Entity_BjornCamp_A2", new DataConditionList(
			new DataCond_Flag("BJORN-POISON", false),
			new DataCond_InventoryEntry("Skull Key", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
		
		condlDefinitions.Add("CACTION_Entity_GrimCave_A1", new DataConditionList(
			new DataCond_Flag("GRIM-CAVE-LESS-GUARDS", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_GrimCave_A2", new DataConditionList(
			new DataCond_Flag("GRIM-CAVE-LESS-GUARDS", true),
			new DataCond_Flag("GRIM-CAVE-NO-GUARDS", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_GrimCave_A3", new DataConditionList(
			new DataCond_Flag("GRIM-CAVE-NO-GUARDS", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_SwearWordMachine_A1", new DataConditionList(
			new DataCond_Flag("INSULT-STEP-4", false)
		));
		
		// Built through DataCondition.Flag wrapped in DataCondition.Not instead of new
		// DataCond_Flag with false. A2 groups the three negated NJALL-INSULT flags with Or while
		// A3 groups the same three plain flags with And; read as logic, not(a) or not(b) or not(c)
		// equals not(a and b and c), the negation of A3's group, with INSULT-STEP-4 true in both.
		condlDefinitions.Add("CACTION_Entity_SwearWordMachine_A2", new DataConditionList(
			new DataCond_Flag("INSULT-STEP-4", true),
			DataCondition.Or(
				DataCondition.Not(DataCondition.Flag("NJALL-INSULT-1")),
				DataCondition.Not(DataCondition.Flag("NJALL-INSULT-2")),
				DataCondition.Not(DataCondition.Flag("NJALL-INSULT-3"))
			)
		));
		
		condlDefinitions.Add("CACTION_Entity_SwearWordMachine_A3", new DataConditionList(
			new DataCond_Flag("INSULT-STEP-4", true),
			DataCondition.And(
				DataCondition.Flag("NJALL-INSULT-1"),
				DataCondition.Flag("NJALL-INSULT-2"),
				DataCondition.Flag("NJALL-INSULT-3")
			)
		));

		condlDefinitions.Add("CACTION_Entity_Megingjord_A1", new DataConditionList(
			new DataCond_Flag("CHALLENGE-BELT", true)
		));

		condlDefinitions.Add("CACTION_Entity_VolcanoEntrance_A1", new DataConditionList(
			new DataCond_Flag("FREYJA-QUEST-9", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_VolcanoEntrance_A2", new DataConditionList(
			new DataCond_Flag("FREYJA-QUEST-9", true)
		));

		// Four conditions: HarpoonCrafted false plus Wood, Iron and Rope counts, each MoreEqual 1;
		// A2 tests HarpoonCrafted true.
		condlDefinitions.Add("CACTION_Entity_MonsterBack_A1", new DataConditionList(
			new DataCond_Flag("Entity_MonsterBack_HarpoonCrafted", false),
			new DataCond_InventoryEntry("Wood", 1, TPHelpers.E_GenericComparison.MoreEqual, true),
			new DataCond_InventoryEntry("Iron", 1, TPHelpers.E_GenericComparison.MoreEqual, true),
			new DataCond_InventoryEntry("Rope", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));
		
		condlDefinitions.Add("CACTION_Entity_MonsterBack_A2", new DataConditionList(
			new DataCond_Flag("Entity_MonsterBack_HarpoonCrafted", true)
		));


		condlDefinitions.Add("CACTION_Entity_FishBank_GO FISHING", new DataConditionList(
			new DataCond_InventoryEntry("Fish Bait", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		condlDefinitions.Add("CACTION_Entity_FloatingChest_BURY SOMEWHERE", new DataConditionList(
			new DataCond_Flag("MISC_ChestAshore", true)
		));

		
		// The same action labels appear again with a trailing " 2", and the two sets test
		// MISC_DeadVulture with opposite booleans; the suffix is part of the key, so a caller must
		// ask for the exact variant. SHOOT THE BIRD has only the false form.
		condlDefinitions.Add("CACTION_Entity_SunkenShipWreck_SEARCH THE WRECKAGE", new DataConditionList(
			new DataCond_Flag("MISC_DeadVulture", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_SunkenShipWreck_SCAVENGE WOOD", new DataConditionList(
			new DataCond_Flag("MISC_DeadVulture", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_SunkenShipWreck_SCAVENGE WOOD 2", new DataConditionList(
			new DataCond_Flag("MISC_DeadVulture", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_SunkenShipWreck_SEARCH THE WRECKAGE 2", new DataConditionList(
			new DataCond_Flag("MISC_DeadVulture", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_SunkenShipWreck_SHOOT THE BIRD", new DataConditionList(
			new DataCond_Flag("MISC_DeadVulture", false)
		));

		// The Or node groups the Wood and Fabric counts, and a FireIntensity check at MoreEqual 10
		// sits beside it as a separate list element; here FireIntensity receives an int literal,
		// while the test entry passes 40.0f.
		condlDefinitions.Add("CACTION_Entity_WebbedDarkHole_BURN THE WEBS", new DataConditionList(
			DataCondition.Or(
				new DataCond_InventoryEntry("Wood", 1, TPHelpers.E_GenericComparison.MoreEqual, true),
				new DataCond_InventoryEntry("Fabric", 1, TPHelpers.E_GenericComparison.MoreEqual, true)
			),
			new DataCond_FireIntensity(10, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		condlDefinitions.Add("CACTION_Entity_HollowTree_DIG", new DataConditionList(
			new DataCond_Flag("MISC_FloatingChestBuried", true)
		));
		
		
		// STEAL THEIR FOOD and STEAL THEIR FOOD 2 split on MISC_NoRacoon true and false; HUNT SOME
		// and TRAP SOME share the false test and each adds its own item count at MoreEqual 1.
		condlDefinitions.Add("CACTION_Entity_LittleAnimals_STEAL THEIR FOOD", new DataConditionList(
			new DataCond_Flag("MISC_NoRacoon", true)
		));
		
		condlDefinitions.Add("CACTION_Entity_LittleAnimals_STEAL THEIR FOOD 2", new DataConditionList(
			new DataCond_Flag("MISC_NoRacoon", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_LittleAnimals_HUNT SOME", new DataConditionList(
			new DataCond_InventoryEntry("Arrows", 1, TPHelpers.E_GenericComparison.MoreEqual, true),
			new DataCond_Flag("MISC_NoRacoon", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_LittleAnimals_TRAP SOME", new DataConditionList(
			new DataCond_InventoryEntry("Traps", 1, TPHelpers.E_GenericComparison.MoreEqual, true),
			new DataCond_Flag("MISC_NoRacoon", false)
		));

		condlDefinitions.Add("CACTION_Entity_Freyja_MOVE CLOSER", new DataConditionList(
			new DataCond_Flag("MISC_FreyjaTabletGet", false)
		));
		
		condlDefinitions.Add("CACTION_Entity_Freyja_TALK", new DataConditionList(
			new DataCond_Flag("FreyjaTabletRead", true)
		));

		// After this assignment the class never modifies the dictionary again, so GetConditionList
		// only reads it.
		_conditions = condlDefinitions;
	}
}
