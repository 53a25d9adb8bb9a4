using System.Collections.Generic;

namespace ObdeVo.Battle
{
	public class DataBattleSkillEffect_EmptyAp : DataBattleSkillEffect
	{
		public DataBattleSkillEffect_EmptyAp(E_BattleSkillEffectTargeting target) : base(target)
		{
		}

		/// <summary>
		/// Unlike the other effects, this one writes Ap directly instead of going through the
		/// buffered results, so it takes effect immediately.
		/// </summary>
		protected override void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
		{
			targetChars.ForEach(c =>
			{
				// On ne fait pas BufferedEffectsResultOnMe.Ap = 0 pour que cet effet ne soit pas stacké. Ainsi rejouer
				// le même sort de basse dans le même tour annulera les AP économisés avec le premier : ça peut être amusant en
				// changeant l'ordre des personnages.
				c.Ap = 0;
			});
		}

		protected override string GetEffectSpecificInfos()
		{
			return Localization.Get("BattleSkillEffect_EmptyAp");
		}
	}
}
