/*
 * Maps string ids to battle buff and debuff definitions that are built once and then looked up by
 * id. Each definition is put together by chaining calls on a new DataBattleBuff: AddStatOffset
 * adds a signed change to one E_BuffEffectStat, SetIsDebuff marks the entry as a debuff, and
 * SetMaxStack sets a stacking limit. All entries live in one private static dictionary, and
 * GetBuff is the only way to read it. GetBuff returns null for an id that is null or not
 * registered, so callers must check for null before using the result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdeVo.Battle
{
    /// <summary>
    /// Static holder with no instances and no mutable state beyond the dictionary it builds. The
    /// runtime runs the dictionary initializer once, on first use of the class, before GetBuff can
    /// run. If that initializer throws, for example because of a duplicate key, the class cannot be
    /// used at all, and each later access fails with a TypeInitializationException.
    /// </summary>
    public static class DataBattleBuffs
    {
        /// <summary>
        /// The collection initializer calls Add for each entry, so a repeated key throws while the
        /// class is being initialized instead of quietly replacing the earlier entry. Keys use the
        /// default string comparer, which is ordinal and case-sensitive, so "WarCry_Buff" and
        /// "warcry_buff" are different ids. Lookup goes by the key, not by the string passed to the
        /// constructor, and in several entries the two differ: the key PatientAim_SelfBuff holds a
        /// buff built with "Aim_SelfBuff". Both Insult_Debuff and Insult_Elite_Debuff are built
        /// with "Insult_Debuff". Test_LotsOfDegOnMe_Buff has a negative offset but no SetIsDebuff
        /// call.
        /// </summary>
        private static readonly Dictionary<string, DataBattleBuff> _buffs = new Dictionary<string, DataBattleBuff>()
        {
            { "Test_WarCry_Debuff_Self", new DataBattleBuff("Test_WarCry_Debuff_Self")
                                            .AddStatOffset(E_BuffEffectStat.Init, -1)
                                            .SetIsDebuff() },
            { "Test_WarCry_Debuff_Targets", new DataBattleBuff("Test_WarCry_Debuff_Targets")
                                            .AddStatOffset(E_BuffEffectStat.Hit, -1)
                                            .SetIsDebuff() },
            { "Test_LotsOfHit_Buff", new DataBattleBuff("Test_LotsOfHit_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Hit, 10)},
            { "Test_LotsOfDeg_Buff", new DataBattleBuff("Test_LotsOfDeg")
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, 8)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, 8)},
            { "Test_LotsOfDegOnMe_Buff", new DataBattleBuff("Test_LotsOfDegOnMe_Buff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, -20)} ,
            { "Test_AP_Buff", new DataBattleBuff("Test_AP_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, 2)
                                            },
            { "Test_AP_Debuff", new DataBattleBuff("Test_AP_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -2)
                                            .SetIsDebuff() },
            { "Test_Init_Buff", new DataBattleBuff("Test_Init_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 4)},
            { "Test_DebuffRes_Buff", new DataBattleBuff("Test_DebuffRes_Buff")
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 100)},
            { "Test_LotsOfDodgeOnMe_Buff", new DataBattleBuff("Test_LotsOfDodgeOnMe_Buff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 200)},
            #region SKILLS
            { "EndTurnStance_Buff", new DataBattleBuff("EndTurnStance_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, 1)},
            { "WarCry_Buff", new DataBattleBuff("WarCry_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Hit, 15)
                                            .AddStatOffset(E_BuffEffectStat.Crit, 7)},
            { "BerzerkAttack_SelfDebuff", new DataBattleBuff("BerzerkAttack_SelfDebuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, -1)
                                            .SetIsDebuff()},
            { "Guard_Buff", new DataBattleBuff("Guard_Buff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)},
            { "ShieldWall_Buff", new DataBattleBuff("ShieldWall_Buff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 25)
                                            .AddStatOffset(E_BuffEffectStat.CritResist, 10)},
            { "ShieldBash_Debuff", new DataBattleBuff("ShieldBash_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -1)
                                            .SetIsDebuff()},
            { "TurtleStrike_SelfBuff", new DataBattleBuff("TurtleStrike_SelfBuff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)},
            { "Taunt_Debuff", new DataBattleBuff("Taunt_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -5)
                                            .AddStatOffset(E_BuffEffectStat.Hit, -5)
                                            .SetIsDebuff()},
            { "MarkTarget_Debuff", new DataBattleBuff("MarkTarget_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, -1)
                                            .AddStatOffset(E_BuffEffectStat.CritResist, -10)
                                            .SetIsDebuff()},
            { "MarkTargetFront_Debuff", new DataBattleBuff("MarkTargetFront_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -15)
                                            .SetIsDebuff()},
            { "EvasionStance_Buff", new DataBattleBuff("EvasionStance_Buff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 40)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 35)},
            { "PrayerToTheGods_Buff", new DataBattleBuff("PrayerToTheGods_Buff")
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, 2)
                                            .AddStatOffset(E_BuffEffectStat.Hit, 5)},
            { "PrayerToTheGods_Debuff", new DataBattleBuff("PrayerToTheGods_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, -1)
                                            .SetIsDebuff()},
            { "UncannyLitany_Debuff", new DataBattleBuff("UncannyLitany_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, -1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, -1)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, -20)
                                            .SetIsDebuff()},
            { "AncientCurse_Debuff", new DataBattleBuff("AncientCurse_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .AddStatOffset(E_BuffEffectStat.Ap, -1)
                                            .SetIsDebuff()},
            { "SurprisingBlow_Debuff", new DataBattleBuff("SurprisingBlow_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Init, -3)
                                            .SetIsDebuff()},
            { "OutOfReach_Buff", new DataBattleBuff("OutOfReach_Buff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 15)},
            { "WordsOfEncouragement_Buff", new DataBattleBuff("WordsOfEncouragement_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 3)
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, 1)},
            { "BetterSafeThanSorry_Buff", new DataBattleBuff("BetterSafeThanSorry_Buff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 30)
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)},
            { "BetterSafeThanSorry_Debuff", new DataBattleBuff("BetterSafeThanSorry_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Init, -3)
                                            .SetIsDebuff()},
            { "LiveBait_Target_Debuff", new DataBattleBuff("LiveBait_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -1)
                                            .AddStatOffset(E_BuffEffectStat.Init, -2)
                                            .SetIsDebuff()},
            { "LiveBait_Self_Debuff", new DataBattleBuff("LiveBait_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -1)
                                            .SetIsDebuff()},
            { "DesperateAssault_Target_Debuff", new DataBattleBuff("DesperateAssault_Target_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, -30)
                                            .SetIsDebuff()},
            { "Insult_Debuff", new DataBattleBuff("Insult_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, -1)
                                            .SetIsDebuff()},
            { "Insult_Elite_Debuff", new DataBattleBuff("Insult_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, -1)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .AddStatOffset(E_BuffEffectStat.CritResist, -5)
                                            .SetIsDebuff()},
            { "Maim_Debuff", new DataBattleBuff("Maim_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Init, -1)
                                            .SetIsDebuff()},
            { "TacticalRetreat_Buff", new DataBattleBuff("TacticalRetreat_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 1)},
            { "Maim_Elite_Debuff", new DataBattleBuff("Maim_Elite_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Init, -3)
                                            .SetIsDebuff()},
            { "TacticalRetreat_Elite_Buff", new DataBattleBuff("TacticalRetreat_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 3)},
            { "ArrowToTheKnee_Debuff", new DataBattleBuff("ArrowToTheKnee_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -1)
                                            .SetIsDebuff()},
            { "Opportunistic_Buff", new DataBattleBuff("Opportunistic_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 5)
                                            .AddStatOffset(E_BuffEffectStat.Ap, 2)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 15)},
            { "Opportunistic_Debuff", new DataBattleBuff("Opportunistic_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .SetIsDebuff()},
            { "ArrowToTheKnee_Elite_Debuff", new DataBattleBuff("ArrowToTheKnee_Elite_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -2)
                                            .AddStatOffset(E_BuffEffectStat.Init, -2)
                                            .SetIsDebuff()},
            { "Opportunistic_Elite_Buff", new DataBattleBuff("Opportunistic_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 5)
                                            .AddStatOffset(E_BuffEffectStat.Ap, 2)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 20)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 10)},
            { "DrinksOnMe_Buff", new DataBattleBuff("DrinksOnMe_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, 2)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 25)},
            { "TripleFermentedAle_Buff", new DataBattleBuff("TripleFermentedAle_Buff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 2)
                                            .AddStatOffset(E_BuffEffectStat.Ap, 1)},
            { "TripleFermentedAle_Debuff", new DataBattleBuff("TripleFermentedAle_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -15)
                                            .SetIsDebuff()},
            { "DrinksOnMe_Elite_Buff", new DataBattleBuff("DrinksOnMe_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 3)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, 2)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 25)},
            { "TripleFermentedAle_Elite_Buff", new DataBattleBuff("TripleFermentedAle_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 3)
                                            .AddStatOffset(E_BuffEffectStat.Ap, 1)},
            { "Ensnare_Debuff", new DataBattleBuff("Ensnare_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -20)
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, -1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, -1)
                                            .SetIsDebuff()},
            { "Ensnare_Self_Debuff", new DataBattleBuff("Ensnare_Self_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .SetIsDebuff()},
            { "FightForMe_Buff", new DataBattleBuff("FightForMe_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, 1)
                                            .AddStatOffset(E_BuffEffectStat.Init, 1)},
            { "FightForMe_Debuff", new DataBattleBuff("FightForMe_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.CritResist, -5)
                                            .SetIsDebuff()},
            { "Ensnare_Elite_Debuff", new DataBattleBuff("Ensnare_Elite_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -40)
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, -1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, -1)
                                            .SetIsDebuff()},
            { "FightForMe_Elite_Buff", new DataBattleBuff("FightForMe_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, 1)
                                            .AddStatOffset(E_BuffEffectStat.Init, 3)
                                            .AddStatOffset(E_BuffEffectStat.Hit, 10)},
            { "Frenzy_Debuff", new DataBattleBuff("Frenzy_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Init, -2)
                                            .SetIsDebuff()},
            { "Rage_Buff", new DataBattleBuff("Rage_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, 1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, 2)},
            { "Rage_Debuff", new DataBattleBuff("Rage_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -15)
                                            .SetIsDebuff()},
            { "Rage_Elite_Buff", new DataBattleBuff("Rage_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 3)
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, 1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, 2)
                                            .AddStatOffset(E_BuffEffectStat.Hit, 10)},
            { "BehindMyShield_Buff", new DataBattleBuff("BehindMyShield_Buff")
                                            .AddStatOffset(E_BuffEffectStat.CritResist, 5)
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 10)},
            { "RaiseYourShields_Buff", new DataBattleBuff("RaiseYourShields_Buff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 10)},
            { "BehindMyShield_Elite_Buff", new DataBattleBuff("BehindMyShield_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.CritResist, 15)
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 20)},
            { "RaiseYourShields_Elite_Buff", new DataBattleBuff("RaiseYourShields_Elite_Buff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 20)},
            { "CripplingSlash_Debuff", new DataBattleBuff("CripplingSlash_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.CritResist, -5)
                                            .SetIsDebuff()},
            { "ShieldSmack_Debuff", new DataBattleBuff("ShieldSmack_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .SetIsDebuff()},
            { "PrayerToThor_SelfBuff", new DataBattleBuff("PrayerToThor_SelfBuff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 3)
                                            .AddStatOffset(E_BuffEffectStat.Ap, 2)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 25)
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, 1)},
            { "CautiousAttack_SelfBuff", new DataBattleBuff("CautiousAttack_SelfBuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 10)},
            { "ImpalingJump_Debuff", new DataBattleBuff("ImpalingJump_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.DmgResist, -1)
                                            .SetIsDebuff()},
            { "NonchalantThrow_SelfDebuff", new DataBattleBuff("NonchalantThrow_SelfDebuff")
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .SetIsDebuff()},
            { "StepBack_Debuff", new DataBattleBuff("StepBack_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Hit, -10)
                                            .SetIsDebuff()},
            { "Incapacitate_Debuff", new DataBattleBuff("Incapacitate_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Init, -2)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -10)
                                            .SetIsDebuff()},
            { "RainingBlood_SelfDebuff", new DataBattleBuff("RainingBlood_SelfDebuff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -1)
                                            .SetIsDebuff()},
            { "PatientAim_SelfBuff", new DataBattleBuff("Aim_SelfBuff")
                                            .AddStatOffset(E_BuffEffectStat.Hit, 10)
                                            .AddStatOffset(E_BuffEffectStat.DmgMin, 1)
                                            .AddStatOffset(E_BuffEffectStat.DmgMax, 1)},
            { "StunAndRepel_Debuff", new DataBattleBuff("StunAndRepel_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, -1)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, -15)
                                            .SetIsDebuff()},
            { "ReignOfTerror_Buff", new DataBattleBuff("ReignOfTerror_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Ap, 1)
                                            .AddStatOffset(E_BuffEffectStat.Init, 3)},
            { "FearMePeasants_Debuff", new DataBattleBuff("FearMePeasants_Debuff")
                                            .AddStatOffset(E_BuffEffectStat.Hit, -10)
                                            .AddStatOffset(E_BuffEffectStat.CritResist, -5)
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, -10)
                                            .SetIsDebuff()},
            { "FearMePeasants_SelfBuff", new DataBattleBuff("FearMePeasants_SelfBuff")
                                            .AddStatOffset(E_BuffEffectStat.CritResist, 10)},
            { "CantTouchThis_SelfBuff", new DataBattleBuff("CantTouchThis_SelfBuff")
                                            .AddStatOffset(E_BuffEffectStat.EffectsResist, 10)
                                            .AddStatOffset(E_BuffEffectStat.HitResist, 10)},
            #endregion
            #region OFFHAND
            { "Fast_AttackHit_Buff", new DataBattleBuff("Fast_AttackHit_Buff")
                                            .AddStatOffset(E_BuffEffectStat.Init, 1)
                                            .SetMaxStack(0)}
            #endregion
        };

        /// <summary>
        /// Returns the registered definition for an id, or null. Because DataBattleBuff can be
        /// returned as null, it is a reference type, so every call with the same id hands back the
        /// same shared instance held in the dictionary. Any change a caller makes to it is seen by
        /// every later caller. Example: GetBuff("WarCry_Buff") returns the entry with Hit +15 and
        /// Crit +7. GetBuff("Fast_AttackHit_Buff") returns the only entry that calls SetMaxStack,
        /// with Init +1 and max stack 0. An id such as "Missing" returns null.
        /// </summary>
        public static DataBattleBuff GetBuff(string id)
        {
            // The null check must come first because Dictionary.TryGetValue throws
            // ArgumentNullException for a null key. The || short-circuits, so TryGetValue never
            // sees null. An unknown id also gives null, so callers cannot tell a null argument
            // from an unregistered one.
            if (id == null || !_buffs.TryGetValue(id, out DataBattleBuff buff))
                return null;

            // Reached only when TryGetValue found the key. At that point buff holds the stored
            // value, which is never null because each entry is created with new.
            return buff;
        }
    }
}
