using System.Collections.Generic;

namespace ObdeVo.Battle
{
	public class DataBattleSkillEffect_AddBuff : DataBattleSkillEffect
	{
		protected readonly string _id;

		public DataBattleSkillEffect_AddBuff(string id, E_BattleSkillEffectTargeting target) : base(target)
		{
			_id = id;
		}

		protected override void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
		{
			// An unknown id makes the whole effect a no-op: no target is touched.
			DataBattleBuff buff = DataBattleBuffs.GetBuff(_id);
			if (buff == null)
			{
				return;
			}
			targetChars.ForEach(c =>
			{
				// Only debuffs can be resisted; a buff is added even when the target has resisted
				// effects.
				if (buff._IsDebuff && c.BufferedEffectsResultOnMe.HasResistedEffects)
				{
					// Si le joueur a résisté à un effet secondaire négatif (i.e. un debuff), le sort concerne cumulatif de buffs/debuffs
					// verra tout entier son effet annulé.
					c.BufferedEffectsResultOnMe.ContainedSomeNegativeEffectsThatHaveBeenResisted = true;
				}
				else
				{
					// Each application adds its own entry with a count of 1, so the same buff
					// applied twice gives two entries.
					c.BufferedEffectsResultOnMe.Buffs.Add(new KeyValuePair<DataBattleBuff, int>(buff, 1));
				}
			});
		}

		protected override string GetEffectSpecificInfos()
		{
			DataBattleBuff buff = DataBattleBuffs.GetBuff(_id);
			if (buff != null)
			{
				return buff.GetTooltipText(true, false);
			}
			return string.Empty;
		}
	}
}
