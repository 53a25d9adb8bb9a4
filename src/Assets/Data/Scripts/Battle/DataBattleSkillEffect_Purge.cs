using System.Collections.Generic;

namespace ObdeVo.Battle
{
	public class DataBattleSkillEffect_Purge : DataBattleSkillEffect
	{
		protected readonly E_BuffType _buffType;

		public DataBattleSkillEffect_Purge(E_BuffType buffType, E_BattleSkillEffectTargeting target) : base(target)
		{
			_buffType = buffType;
		}

		protected override void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
		{
			// None makes the effect a no-op.
			if (_buffType != E_BuffType.None)
			{
				targetChars.ForEach(c =>
				{
					// Only debuff purges can be resisted; a buff purge ignores resistance.
					if (_buffType == E_BuffType.Debuff && c.BufferedEffectsResultOnMe.HasResistedEffects)
					{
						// Si le joueur a résisté à un effet secondaire négatif (i.e. un debuff), le sort concerne cumulatif de buffs/debuffs
						// verra tout entier son effet annulé.
						c.BufferedEffectsResultOnMe.ContainedSomeNegativeEffectsThatHaveBeenResisted = true;
					}
					else
					{
						// This assigns, so the last purge applied to a target wins.
						c.BufferedEffectsResultOnMe.Purge = _buffType;
					}
				});
			}
		}

		protected override string GetEffectSpecificInfos()
		{
			// The key comes from the enum name, e.g. BattleSkillEffect_Purge_Debuff.
			return Localization.Get("BattleSkillEffect_Purge_" + _buffType.ToString());
		}
	}
}
