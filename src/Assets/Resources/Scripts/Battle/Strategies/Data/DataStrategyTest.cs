/*
 * Builds a small test strategy of six unconstrained actions in its constructor and stores them in
 * the inherited _actions.
 */
using System.Collections.Generic;

namespace ObdeVo.Battle
{
	public class DataStrategyTest : Strategy
	{
		protected const string BerzerkAttack = "Berzerk Attack";
		protected const string BullCharge = "Bull Charge";
		protected const string MeleeStrike = "Melee Strike";
		protected const string WarCry = "War Cry";
		protected const string WildSwing = "Wild Swing";
		
		public DataStrategyTest()
		{
			#region Strategy_Monster actions
			List<StrategyAction> actions = new List<StrategyAction>();
			
			actions.Add(CreateAction(BerzerkAttack).SetWeight(2));
			// Moves first and then uses Berzerk Attack, with skill infos overridden to Back row,
			// Any lane, Enemy ground and Front row targeting.
			actions.Add(CreateAction(__MOVE, BerzerkAttack).SetWeight(2).OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Any, E_BattleGroundTargeting.Enemy, E_BattleRowTargeting.Front, false));
			actions.Add(CreateAction(MeleeStrike));
			actions.Add(CreateAction(__MOVE, MeleeStrike).OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Any, E_BattleGroundTargeting.Enemy, E_BattleRowTargeting.Front, false));
			// War Cry then Bull Charge as one action at the default weight.
			actions.Add(CreateAction(WarCry, BullCharge));
			// The highest weight in this list, at 5.
			actions.Add(CreateAction(WildSwing).SetWeight(5));
			
			_actions = actions;
			#endregion
		}
		
	}
}
