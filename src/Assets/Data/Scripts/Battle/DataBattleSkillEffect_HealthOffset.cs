/*
 * Stores one fixed health offset in each target's buffered effect result; the tooltip shows the HP
 * stat name followed by that offset.
 */
using System.Collections.Generic;

namespace ObdeVo.Battle
{
	public class DataBattleSkillEffect_HealthOffset : DataBattleSkillEffect
	{
		protected readonly int _offset;

		public DataBattleSkillEffect_HealthOffset(int offset, E_BattleSkillEffectTargeting target) : base(target)
		{
			_offset = offset;
		}

		protected override void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
		{
			// Uses plain assignment, not +=, for every target.
			targetChars.ForEach(c => c.BufferedEffectsResultOnMe.HealthOffset = _offset);
		}

		protected override string GetEffectSpecificInfos()
		{
			return string.Format("{0} {1}", DataLookupBattle.GetBuffEffectStatName(E_BuffEffectStat.Hp), _offset);
		}
	}
}
