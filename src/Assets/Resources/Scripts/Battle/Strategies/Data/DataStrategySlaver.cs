/*
 * Builds the slaver's action list in its constructor and stores it in the inherited _actions; each
 * action is a skill name from CreateAction chained with constraints, weight modifiers and a base
 * weight. Come Say Hi appears three times with different target filters, so row 1 targets,
 * cornered targets and row 0 targets each have their own rule, the last at weight 0.001. Fight For
 * Me and Move each have a normal rule and a cornered rule at weight 1000. Ensnare and both Move
 * rules need alliesCounts above 0.
 */
using System.Collections.Generic;

namespace ObdeVo.Battle
{
	using E_GenericComparison = TPHelpers.E_GenericComparison;
	
	public class DataStrategySlaver : Strategy
	{
		/// <summary>
		/// Skill names passed to CreateAction; the _DEBUFF and _BUFF names serve as stat keys in
		/// constraints.
		/// </summary>
		protected const string __AMPLE_WHIP = "Ample Whip";
		
		protected const string __COME_SAY_HI = "Come Say Hi";
		
		protected const string __ENSNARE = "Ensnare";
		protected const string __ENSNARE_DEBUFF = "Ensnare_Debuff";
		protected const string __ENSNARE_SELF_DEBUFF = "Ensnare_Self_Debuff";
		
		protected const string __FIGHT_FOR_ME = "Fight For Me";
		protected const string __FIGHT_FOR_ME_BUFF = "FightForMe_Buff";
		
		public DataStrategySlaver()
		{
			#region slaver strategy actions
			List<StrategyAction> actions = new List<StrategyAction>();
			
			// Ensnare
			actions.Add(CreateAction(__ENSNARE).AddConstraintForTargetSelection(__ENSNARE_DEBUFF, E_GenericComparison.Equal, 0).AddConstraint(E_WeightModifierType.Self, __ENSNARE_SELF_DEBUFF, E_GenericComparison.Equal, 0).AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0));
			
			// Only targets with charCounts of at least 2 qualify, and a modifier of 100 applies
			// when the targets' charCounts equals 3.
			actions.Add(CreateAction(__AMPLE_WHIP).AddConstraintForTargetSelection("charCounts", E_GenericComparison.MoreEqual, 2)
				.AddWeightModifier(E_WeightModifierType.Targets, "charCounts", E_GenericComparison.Equal, 3, 100)
				);
			
			// Row 1 targets only. preferedRow -1 is favoured with 10 at selection and 2 on the
			// targets, while preferedRow 1 is scaled by 0.1 in both places.
			actions.Add(CreateAction(__COME_SAY_HI).AddConstraintForTargetSelection("row", E_GenericComparison.Equal, 1)
				.AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, -1, 10)
				.AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, 1, 0.1f)
				.AddWeightModifier(E_WeightModifierType.Targets, "preferedRow", E_GenericComparison.Equal, -1, 2)
				.AddWeightModifier(E_WeightModifierType.Targets, "preferedRow", E_GenericComparison.Equal, 1, 0.1f)
			);
			
			// Same skill for cornered targets, with the same selection modifiers but much smaller
			// targets modifiers of 0.2 and 0.01.
			actions.Add(CreateAction(__COME_SAY_HI).AddConstraintForTargetSelection("cornered", E_GenericComparison.Equal, 1)
				.AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, -1, 10)
				.AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, 1, 0.1f)
				.AddWeightModifier(E_WeightModifierType.Targets, "preferedRow", E_GenericComparison.Equal, -1, 0.2f)
				.AddWeightModifier(E_WeightModifierType.Targets, "preferedRow", E_GenericComparison.Equal, 1, 0.01f)
			);
			
			// backup
			actions.Add(CreateAction(__COME_SAY_HI).AddConstraintForTargetSelection("row", E_GenericComparison.Equal, 0)
				.SetWeight(0.001f));
			
			// While not cornered, buffs a target that lacks the buff and whose preferedRow is
			// neither -1 nor 0; preferedRow 1 and row 1 each add a modifier of 100.
			actions.Add(CreateAction(__FIGHT_FOR_ME).AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 0).AddConstraintForTargetSelection(__FIGHT_FOR_ME_BUFF, E_GenericComparison.Equal, 0).AddConstraintForTargetSelection("preferedRow", E_GenericComparison.NotEqual, -1).AddConstraintForTargetSelection("preferedRow", E_GenericComparison.NotEqual, 0)
				.AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, 1, 100)
				.AddWeightModifierForTargetSelection("row", E_GenericComparison.Equal, 1, 100));
			
			// Allowed with any ap except exactly 2, needs an ally, and carries a low weight of
			// 0.3.
			actions.Add(CreateAction(__MOVE)
				.AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.NotEqual, 2)
				.AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
				.SetWeight(0.3f));
			
			// Cornered variant: drops the check that the target lacks the buff and gets weight
			// 1000.
			actions.Add(CreateAction(__FIGHT_FOR_ME).AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1).AddConstraintForTargetSelection("preferedRow", E_GenericComparison.NotEqual, -1).AddConstraintForTargetSelection("preferedRow", E_GenericComparison.NotEqual, 0)
				.AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, 1, 10)
				.SetWeight(1000));
			
			// Cornered move, also at weight 1000, and it needs an ally.
			actions.Add(CreateAction(__MOVE).AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0).AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
				.SetWeight(1000));
			
			// Has no SetWeight call, so it keeps the weight CreateAction gives it; allowed only
			// with exactly 1 ap.
			actions.Add(CreateAction(__END_TURN).AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));
			
			_actions = actions;
			#endregion
		}
	}
}
