/*
 * Flags each skill target as guarding in its buffered effect result; the tooltip formats the guard
 * transferred-damage value in the guard effect color.
 */
using System.Collections.Generic;

namespace ObdeVo.Battle
{
	public class DataBattleSkillEffect_Guard : DataBattleSkillEffect
	{
		/// <summary>
		/// Targeting is fixed to SkillTargets, so this effect takes no targeting argument.
		/// </summary>
		public DataBattleSkillEffect_Guard() : base(E_BattleSkillEffectTargeting.SkillTargets)
		{}

		protected override void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
		{
			for (int i = 0; i < targetChars.Count; i++)
			{
				targetChars[i].BufferedEffectsResultOnMe.Guard = true;
			}
		}

		protected override string GetEffectSpecificInfos()
		{
			string res = Localization.Format("BattleSkillEffect_Guard", DataLookupBattle.__BATTLESKILLEFFECT_GUARD_TRANSFERRED_DAMAGE);
			return TPHelpers.NguiFormattedColoredStringDisplay(res, DataLookupBattle.GetGuardEffectColor());
		}
	}
}
