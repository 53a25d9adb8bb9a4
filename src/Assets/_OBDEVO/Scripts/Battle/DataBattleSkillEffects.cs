/*
 * Holds a fixed, in-memory table that maps skill id strings to ordered lists of battle skill
 * effect objects, and answers lookups into it. A static field initializer builds the table once,
 * the first time the class is touched. The table is private and reachable only through GetEffects.
 * Callers pass a skill id and get back either the stored list for that id or null, so they must
 * handle the null case. No other state is kept, and no call order is needed beyond the type being
 * initialized before the first lookup.
 */
namespace ObdeVo.Battle
{
    using System.Collections.Generic;

    /// <summary>
    /// Being static, the class cannot be instantiated. Its only state is the single private table,
    /// so every lookup anywhere in the program shares the same lists and the same effect instances.
    /// </summary>
    public static class DataBattleSkillEffects
    {
        /// <summary>
        /// Keys are matched by the default ordinal, case-sensitive string comparer, spaces
        /// included: "Change Row" is found, but "change row" or "ChangeRow" is not. Keys ending in
        /// " 1" are separate entries from their base names. The collection initializer calls Add
        /// for each pair, so a duplicate key throws ArgumentException during type initialization,
        /// which surfaces as TypeInitializationException on first use. Each list keeps its declared
        /// order. For "Bull Charge", that means the self Move comes first and the targets Move with
        /// SetOnlyFromBack comes second. Every effect object is created once here and reused by
        /// every lookup.
        /// </summary>
        private static readonly Dictionary<string, List<DataBattleSkillEffect>> _effects = new Dictionary<string, List<DataBattleSkillEffect>>()
        {
            // test
            { "TestPurge", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Purge(E_BuffType.Debuff, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "TestHealthOffsetPos", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_HealthOffset(1, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "TestHealthOffsetNeg", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_HealthOffset(-1, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "TestMoveSelfFront", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "TestMoveSelfBack", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "TestMoveTargets", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "TestMoveTargetsBack", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "TestMoveComplex", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Both),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Both),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Test_WarCry_With_Debuffs", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("WarCry_Buff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("Test_WarCry_Debuff_Targets", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("Test_WarCry_Debuff_Self", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Test_Buffs_Ap", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Test_AP_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("Test_Init_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("Test_DebuffRes_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("Test_AP_Buff", E_BattleSkillEffectTargeting.SkillTargets),
                }
            },
            { "Test_ShieldMaiden_Dodge", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Test_LotsOfDodgeOnMe_Buff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Change Row", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Swap, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Focus", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_EmptyAp(E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("EndTurnStance_Buff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "War Cry", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("WarCry_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Bull Charge", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.SkillTargets).SetOnlyFromBack()
                }
            },
            { "Berzerk Attack", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("BerzerkAttack_SelfDebuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Guard", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Guard(),
                    new DataBattleSkillEffect_AddBuff("Guard_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Shield Wall", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("ShieldWall_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Shield Bash", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("ShieldBash_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Taunt", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("Taunt_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Turtle Strike", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("TurtleStrike_SelfBuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Mark Target", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("MarkTarget_Debuff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("MarkTargetFront_Debuff", E_BattleSkillEffectTargeting.SkillTargets).SetOnlyFromFront(),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Self).SetOnlyFromBack()
                }
            },
            { "Hit n Run", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Evasion Stance", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("EvasionStance_Buff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Prayer To The Gods", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("PrayerToTheGods_Buff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("PrayerToTheGods_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Uncanny Litany", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("UncannyLitany_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Ancient Curse", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("AncientCurse_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Surprising Blow", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("SurprisingBlow_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Out Of Reach", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Self).SetOnlyFromFront(),
                    new DataBattleSkillEffect_AddBuff("OutOfReach_Buff", E_BattleSkillEffectTargeting.Self).SetOnlyFromBack()
                }
            },
            { "Words Of Encouragement", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("WordsOfEncouragement_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Disruptive Behaviour", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Swap, E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Swap, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Better Safe Than Sorry", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("BetterSafeThanSorry_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("BetterSafeThanSorry_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Live Bait", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("LiveBait_Target_Debuff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("LiveBait_Self_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Desperate Assault", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Swap, E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("DesperateAssault_Target_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            
            { "Insult", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Insult_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Insult 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Insult_Elite_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Forward Lunge", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Maim", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Maim_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Tactical Retreat", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("TacticalRetreat_Buff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Maim 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Maim_Elite_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Tactical Retreat 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("TacticalRetreat_Elite_Buff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Arrow To The Knee", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("ArrowToTheKnee_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Opportunistic", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Opportunistic_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("Opportunistic_Debuff", E_BattleSkillEffectTargeting.Self).SetOnlyFromFront()
                }
            },
            { "Arrow To The Knee 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("ArrowToTheKnee_Elite_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Opportunistic 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Opportunistic_Elite_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("Opportunistic_Debuff", E_BattleSkillEffectTargeting.Self).SetOnlyFromFront()
                }
            },
            { "Drinks On Me", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("DrinksOnMe_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Triple Fermented Ale", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("TripleFermentedAle_Buff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("TripleFermentedAle_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Drinks On Me 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("DrinksOnMe_Elite_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Triple Fermented Ale 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("TripleFermentedAle_Elite_Buff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("TripleFermentedAle_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Come Say Hi", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Ensnare", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Ensnare_Debuff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("Ensnare_Self_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Fight For Me", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("FightForMe_Buff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("FightForMe_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Ensnare 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Ensnare_Elite_Debuff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("Ensnare_Self_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Fight For Me 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("FightForMe_Elite_Buff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("FightForMe_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Axe Hacks", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Frenzy", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Frenzy_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Rage", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Rage_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("Rage_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Rage 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Rage_Elite_Buff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("Rage_Debuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "I Protect You", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Guard()
                }
            },
            { "Behind My Shield", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("BehindMyShield_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Raise Your Shields", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("RaiseYourShields_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Get Out Of The Way", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Behind My Shield 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("BehindMyShield_Elite_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Raise Your Shields 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("RaiseYourShields_Elite_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Violent Outburst", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_HealthOffset(-1, E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Crippling Slash", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("CripplingSlash_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            { "Shield Smack", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("ShieldSmack_Debuff", E_BattleSkillEffectTargeting.SkillTargets).SetOnlyFromBack()
                }
            },
            { "Egill Rage 1", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddPermanentBuff("Rage 1", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Egill Rage 2", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddPermanentBuff("Rage 2", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Egill Rage 3", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddPermanentBuff("Rage 3", E_BattleSkillEffectTargeting.Self)
                }
            },
            { "Prayer To Thor", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("PrayerToThor_SelfBuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Cleansing", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Purge(E_BuffType.Debuff, E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Cautious Attack", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("CautiousAttack_SelfBuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Impaling Jump", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("ImpalingJump_Debuff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Front, E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Nonchalant Throw", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("NonchalantThrow_SelfDebuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Step Back", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("StepBack_Debuff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Threatening Remark", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Purge(E_BuffType.Buff, E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            {"Incapacitate", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("Incapacitate_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            {"Raining Blood", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("RainingBlood_SelfDebuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Patient Aim", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("PatientAim_SelfBuff", E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Stun And Repel", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Move(E_MoveTarget.Back, E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("StunAndRepel_Debuff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            {"Reign Of Terror", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("ReignOfTerror_Buff", E_BattleSkillEffectTargeting.SkillTargets)
                }
            },
            {"Fear Me Peasants", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_AddBuff("FearMePeasants_Debuff", E_BattleSkillEffectTargeting.SkillTargets),
                    new DataBattleSkillEffect_AddBuff("FearMePeasants_SelfBuff", E_BattleSkillEffectTargeting.Self)
                }
            },
            {"Cant Touch This", new List<DataBattleSkillEffect>()
                {
                    new DataBattleSkillEffect_Purge(E_BuffType.Debuff, E_BattleSkillEffectTargeting.Self),
                    new DataBattleSkillEffect_AddBuff("CantTouchThis_SelfBuff", E_BattleSkillEffectTargeting.Self)
                }
            }
        };

        /// <summary>
        /// Returns the stored list by reference, not a copy. Adding, removing or reordering items
        /// in the result changes what every later caller gets for that id. Null and unknown ids
        /// both produce null, so the result alone cannot tell them apart. Example:
        /// GetEffects("Taunt") gives a two-item list, a Move toward Front on the skill targets
        /// followed by AddBuff "Taunt_Debuff" on the same targets, while GetEffects("taunt") gives
        /// null because the match is case-sensitive.
        /// </summary>
        public static List<DataBattleSkillEffect> GetEffects(string id)
        {
            // The null test runs first and short-circuits, because Dictionary.TryGetValue throws
            // ArgumentNullException for a null key. Without it, a null id would raise an exception
            // instead of returning null. When the lookup succeeds, the out variable named index
            // holds the found list, not a position.
            if (id == null || !_effects.TryGetValue(id, out List<DataBattleSkillEffect> index))
            {
                // Null here means the table has no entry for this id. Any caller that iterates the
                // result without checking will get a NullReferenceException from the foreach.
                return null;
            }

            // Reached only when TryGetValue returned true. So index is the exact list object
            // stored for id, and it is not null, since every entry in the table is given a newly
            // constructed list.
            return index;
        }
    }
}
