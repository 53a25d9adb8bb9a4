using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using ObdeVo;
using ObdeVo.Battle;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The battle (jobs J50-J55) through the Fight scene as host/ builds it, then the rules the battle rests on.
public class BattleTests : EngineTestBase
{
    /// <summary>
    /// Reflection flags for the private fields and methods that the rules tests read or call
    /// directly.
    /// </summary>
    const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    readonly StringWriter _screen = new StringWriter();
    Player _player;

    static BattleManager Manager => BattleManager.Get();
    /// <summary>
    /// First throws when no fighter in the scene has that name, so a missing fighter fails the test
    /// here.
    /// </summary>
    static BattleCharacter Fighter(string name) => Object.FindObjectsOfType<BattleCharacter>().First(c => c.name == name);

    static void RunUntil(System.Func<bool> done, float seconds = 60f)
    {
        // Counts 30 frames per simulated second, so 10 seconds is at most 300 frames. When time
        // runs out it returns without failing, and the asserts that follow report the problem.
        for (int i = 0; i < seconds * 30 && !done(); i++) Frames(1);
    }

    // The Fight scene on its own (as J55 opens it) with these fighters, until the first turn is given.
    void OpenFight(string[] player1, string[] player2, int seed = 1)
    {
        // Seeded before the scene starts, so every roll made while the fight is built and played
        // repeats from run to run.
        Random.InitState(seed);
        FightScene.Player1 = player1;
        FightScene.Player2 = player2;
        FightScene.Register();
        _player = new Player(_screen);
        _player.Start("Fight");
        // A current fighter alone is not enough; input must also be allowed before the test sends
        // commands.
        RunUntil(() => Manager._CurrentCharacter != null && Manager.IsActionInputAllowed, 10f);
    }

    void Do(params string[] commands)
    {
        foreach (var c in commands) _player.Do(c);
    }

    // Runs a coroutine through at once (its waits skipped).
    static void Run(IEnumerator routine)
    {
        while (routine.MoveNext()) if (routine.Current is IEnumerator inner) Run(inner);
    }

    // J55: the Fight scene opened on its own fights the debug fighters; the fastest side plays first, by hand.
    [Fact]
    public void TheFightSceneOnItsOwnFightsTheDebugFighters()
    {
        OpenFight(new[] { "Kari", "Eirik" }, new[] { "Plunderer", "Archer" });

        var humans = Object.FindObjectsOfType<BattleCharacter>().Where(c => c.IsHumanControlled).Select(c => c.name).OrderBy(n => n);
        var enemies = Object.FindObjectsOfType<BattleCharacter>().Where(c => !c.IsHumanControlled).Select(c => c.name).OrderBy(n => n);
        Assert.Equal(new[] { "Eirik", "Kari" }, humans);
        Assert.Equal(new[] { "Archer", "Plunderer" }, enemies);
        Assert.True(Manager._CurrentCharacter.IsHumanControlled);              // initiative 5 before 4
        // The Skill1 button shows the current fighter's first skill.
        Assert.Equal(Manager._CurrentCharacter._Skills[0]._Name, Object.FindObjectsOfType<BattleSkillBtn>().First(b => b.name == "Skill1").GetComponentInChildren<UILabel>().text);
    }

    // J51: the player's turn: key 1 picks the first skill, a click on an enemy's portrait uses it, Focus ends the turn.
    [Fact]
    public void ThePlayerPicksASkillByKeyATargetByClickAndEndsTheTurn()
    {
        OpenFight(new[] { "Kari" }, new[] { "Plunderer" });
        var kari = Fighter("Kari");

        // Kari starts with 3 AP, as the background test shows. Her first skill costs 1, so 3 - 1 =
        // 2.
        Do("key Alpha1", "click Plunderer", "wait 3");
        Assert.Equal(2, kari.Ap);
        // Key 7 is Focus, which ends the turn.
        Do("key Alpha7");
        RunUntil(() => Manager._CurrentCharacter != kari, 5f);

        Assert.Equal("Plunderer", Manager._CurrentCharacter.name);
    }

    // J51: a click on the battle's background resets the choice: the right button drops the skill picked (a click on the enemy
    // then only shows it, with "It is Kari's turn"), the left one brings Kari back, the sign hidden with its container.
    [Fact]
    public void AClickOnTheBackgroundDropsTheSkillAndBringsBackTheCurrentFighter()
    {
        OpenFight(new[] { "Kari" }, new[] { "Plunderer" });
        // After the right click no skill is picked, so clicking the Plunderer costs nothing and
        // Kari keeps her 3 AP.
        Do("key Alpha1", "rclick BattleBackground", "click Plunderer", "wait 3");
        var sign = Object.FindObjectsOfType<UILabel>().First(l => l.name == "Sign");
        Assert.Equal(3, Fighter("Kari").Ap);
        Assert.True(Player.Visible(sign.gameObject));

        Do("click BattleBackground");
        Assert.Equal("Kari", GameObject.Find("CharacterInfo/Name").GetComponent<UILabel>().text);
        Assert.False(Player.Visible(sign.gameObject));
    }

    // J52: an enemy plays its turn with the strategy of its name (DataStrategies) and hands the turn back.
    [Fact]
    public void TheEnemyPlaysItsStrategysSkills()
    {
        OpenFight(new[] { "Kari" }, new[] { "Plunderer" });
        // Ends Kari's turn, waits for the Plunderer, then waits until it hands the turn back or
        // the battle ends.
        Do("key Alpha7");
        RunUntil(() => Manager._CurrentCharacter.name == "Plunderer", 5f);
        RunUntil(() => Manager._CurrentCharacter.name == "Kari" || Manager._BattleIsOver, 30f);

        string used = GameObject.Find("SkillName").GetComponent<UILabel>().text;
        // Move and Focus are allowed on top of the strategy's skills, since the label may show
        // either.
        Assert.Contains(used, BattleAssets.StrategySkills("Plunderer").Concat(new[] { "Move", "Focus" }));
        Assert.Equal("Kari", Manager._CurrentCharacter.name);
    }

    // J53: Bjorn's passive calls reinforcements: two turns in, a Plunderer joins his side.
    [Fact]
    public void BjornsPassiveCallsAPlundererAfterTwoTurns()
    {
        OpenFight(new[] { "Kari", "Eirik", "Moira" }, new[] { "Bjorn" });
        // The enemy ground is private, so it is read by reflection.
        var p2 = (BattleGround)typeof(BattleManager).GetField("_player2Ground", Inst).GetValue(Manager);
        // Only Bjorn acts, because the player's side only uses Focus. The loop stops once a second
        // fighter has joined him, or after 12 rounds.
        for (int i = 0; i < 12 && p2._Characters.Count < 2 && !Manager._BattleIsOver; i++)
        {
            RunUntil(() => Manager.IsActionInputAllowed || Manager._BattleIsOver, 30f);
            Do("key Alpha7");
        }
        Assert.Contains("Plunderer", p2._Characters.Select(c => c.name));
    }

    // J54: the last enemy down ends the battle: victory announced, the loop stopped.
    [Fact]
    public void DefeatingTheLastEnemyEndsTheBattleInVictory()
    {
        OpenFight(new[] { "Kari" }, new[] { "Plunderer" });
        for (int i = 0; i < 40 && !Manager._BattleIsOver; i++)
        {
            RunUntil(() => Manager.IsActionInputAllowed || Manager._BattleIsOver, 30f);
            Do("key Alpha1", "click Plunderer", "wait 2");
        }
        // The result label stays empty until the end of the battle is announced.
        RunUntil(() => GameObject.Find("BattleResult").GetComponent<UILabel>().text != "", 10f);

        Assert.True(Manager._PlayerWon);
        Assert.Equal(Localization.Get("BattleAnnouncement_Victory"), GameObject.Find("BattleResult").GetComponent<UILabel>().text);
    }

    // ---------------- rules ----------------

    // Hit, damage and crit: a roll under the hit chance hits for a damage in range; crit chance makes it a crit;
    // buff offsets add to the attack and are clamped (hit at most 100).
    [Fact]
    public void AnAttackHitsWithinItsChanceForDamageInItsRangeAndCritsWithinItsCritChance()
    {
        var skill = ScriptableObject.CreateInstance<DataBattleSkill>();
        // The attacks below come from the Front row, and the source row All covers it.
        typeof(DataBattleSkill).GetField("_sourceRow", Inst).SetValue(skill, E_BattleRow.All);
        void Attack(int hit, int min, int max, int crit) =>
            typeof(DataBattleSkill).GetField("_attack", Inst).SetValue(skill, new DataBattleSkillAttack { Hit = hit, Damage = new Vector2(min, max), Crit = crit });

        // A hit chance of 0 always misses.
        Attack(0, 3, 5, 0);
        Assert.Equal(E_AttackResultType.Missed, skill.ComputeAttackResult(E_BattleRow.Front, null).ResultType);
        // Hit -50 + 200 = 150, clamped to 100, so the attack always hits. Damage 3..5 plus 2 gives
        // 5..7.
        Attack(-50, 3, 5, 0);
        var buffed = skill.ComputeAttackResult(E_BattleRow.Front, new DataBattleSkillAttack { Hit = 200, Damage = new Vector2(2, 2) });
        Assert.Equal(E_AttackResultType.Damage, buffed.ResultType);
        Assert.InRange(buffed.Damage, 5, 7);
        // Hit and crit at 100 always crit, and the damage stays at the fixed 4.
        Attack(100, 4, 4, 100);
        var crit = skill.ComputeAttackResult(E_BattleRow.Front, null);
        Assert.Equal((E_AttackResultType.Crit, 4), (crit.ResultType, crit.Damage));
    }

    // Guard: a guarded fighter takes a third of the damage, its guardian the rest (rounded up); the guard ends with
    // the guardian's next turn (ResetAllGuarding).
    [Fact]
    public void AGuardianTakesTwoThirdsOfTheDamageUntilItsNextTurn()
    {
        OpenFight(new[] { "Kari", "Eirik" }, new[] { "Plunderer" });
        var kari = Fighter("Kari");
        var eirik = Fighter("Eirik");
        // SetGuarded is a coroutine. Run drives it to the end, leaving Eirik guarded by Kari.
        Run((IEnumerator)typeof(BattleCharacter).GetMethod("SetGuarded", Inst).Invoke(eirik, new object[] { kari, true }));
        eirik.BufferedAttackResultOnMe = new DataBattleSkillAttackResult { ResultType = E_AttackResultType.Damage, Damage = 9 };
        typeof(BattleCharacter).GetMethod("ExecuteAttackEffects", Inst).Invoke(eirik, null);

        // Both fighters start at 14 HP. The 9 damage splits as 3 to Eirik and 6 to Kari.
        Assert.Equal((14 - 3, 14 - 6), (eirik._Hp, kari._Hp));
        typeof(BattleCharacter).GetMethod("ResetAllGuarding", Inst).Invoke(kari, null);
        // The guard change is checked two frames later, not at once.
        Frames(2);
        Assert.False(eirik._Guarded);
    }

    // Buffs: a buff stacks up to its maximum (WarCry: 1, Fast_AttackHit: no limit), adds its offsets per stack, and the
    // buffs a caster gave are taken back when its next turn starts.
    [Fact]
    public void BuffsStackUpToTheirMaximumAndEndWithTheCastersNextTurn()
    {
        OpenFight(new[] { "Kari", "Eirik" }, new[] { "Plunderer" });
        var kari = Fighter("Kari");
        var eirik = Fighter("Eirik");
        // Two rounds of both buffs. WarCry stays at one stack, while Fast_AttackHit reaches two.
        for (int i = 0; i < 2; i++)
        {
            Run(eirik.AddBuff(DataBattleBuffs.GetBuff("WarCry_Buff"), 1, kari));
            Run(eirik.AddBuff(DataBattleBuffs.GetBuff("Fast_AttackHit_Buff"), 1, kari));
        }
        // Eirik's init is 5 without buffs, as after the removal below, so the stacks add 2.
        Assert.Equal((15, 7, 5 + 2), (eirik.GetBuffsOffsetForStat(E_BuffEffectStat.Hit), eirik.GetBuffsOffsetForStat(E_BuffEffectStat.Crit), eirik._InitWithOffsets));

        // Called on Kari, the caster, not on Eirik, who received the buffs.
        typeof(BattleCharacter).GetMethod("RemoveAllCastBuffs", Inst).Invoke(kari, null);
        Frames(2);
        Assert.False(eirik._HasBuffs);
        Assert.Equal(5, eirik._InitWithOffsets);
    }

    // Passives: Egill's wrath (LowHealth tiers: 9, 6 and 3 HP) gives him the Rage traits as his HP falls past each
    // tier, once each; Rage 1 then counts in his stats as a permanent buff.
    [Fact]
    public void EgillsWrathAddsARageTraitForEachHealthTierPassed()
    {
        OpenFight(new[] { "Kari" }, new[] { "Egill" });
        var egill = Fighter("Egill");
        List<string> Rages(int from, int to)
        {
            // A fresh result for each call, so only the traits of this HP change are read.
            egill.BufferedEffectsResultOnMe = new DataBattleSkillEffectsResult(egill, false);
            DataBattlePassive.TryApplyLowHealthEffects(egill, from, to);
            return egill.BufferedEffectsResultOnMe.Traits.Select(t => t._ID).ToList();
        }

        // Falling from 18 to 10 passes no tier (9, 6, 3).
        Assert.Empty(Rages(18, 10));
        // Falling from 10 to 8 passes tier 9 only.
        Assert.Equal(new[] { "Rage 1" }, Rages(10, 8));
        // Falling from 8 to 2 passes tiers 6 and 3 at once.
        Assert.Equal(new[] { "Rage 2", "Rage 3" }, Rages(8, 2));
        Assert.Empty(Rages(8, 12));   // healed back above every tier
        int init = egill._InitWithOffsets;
        // The collection initializer adds Rage 1 to the new result's trait list.
        egill.BufferedEffectsResultOnMe = new DataBattleSkillEffectsResult(egill, false) { Traits = { DataLookup.GetTrait("Rage 1") } };
        Run(egill.ExecutePermanentBuffEffects());
        // Rage 1 adds 1 to his init.
        Assert.Equal(init + 1, egill._InitWithOffsets);
    }

    // Strategy weights: a modifier multiplies by its true or false factor; a constraint (false factor 0) rules an
    // action out, so the strategy picks the only action left (Plunderer: Insult only on a target not yet insulted).
    [Fact]
    public void AStrategyPicksAmongActionsByWeightAndConstraintsRuleActionsOut()
    {
        var modifier = new WeightModifier("ap", TPHelpers.E_GenericComparison.MoreEqual, 2, 0.5f, 3f);
        // The threshold is 2 with MoreEqual. Values 2 and 4 meet it and get the true factor 0.5;
        // value 1 fails it and gets the false factor 3.
        Assert.Equal((0.5f, 0.5f, 3f), (modifier.GetMultiplier(2), modifier.GetMultiplier(4), modifier.GetMultiplier(1)));

        OpenFight(new[] { "Kari" }, new[] { "Plunderer" });
        var kari = Fighter("Kari");
        var plunderer = Fighter("Plunderer");
        // The constraint holds only while the target has no Insult_Debuff stack. The base weight
        // is 2.
        var insult = new StrategyAction("Insult").AddConstraintForTargetSelection("Insult_Debuff", TPHelpers.E_GenericComparison.Equal, 0).SetWeight(2);
        insult.Init(plunderer._Skills);
        Assert.Equal(2f, insult.ComputeWeight(plunderer));
        // Kari now carries the debuff, so the constraint fails and the weight drops to 0.
        Run(kari.AddBuff(DataBattleBuffs.GetBuff("Insult_Debuff"), 1, plunderer));
        Assert.Equal(0f, insult.ComputeWeight(plunderer));
    }

    // Loot rolls: each possible loot rolls in its range; looter-only loot counts once per looter (none without one);
    // a defeat's loot is a loss (AbandonedCart-Fight-Hard: 3 to 5 wood).
    [Fact]
    public void LootRollsInItsRangesLooterLootPerLooterAndDefeatsCostItems()
    {
        // Hemp, 2 to 3, is looter-only. Wood, exactly 1, is always given.
        var battle = new DataBattle().OverrideVictoryLoot(new PossibleLoot_Unique("Hemp", new Vector2(2, 3), true), new PossibleLoot_Unique("Wood", new Vector2(1, 1)));
        var none = battle.ComputeLoot(true, 0).ToDictionary(e => e.ItemId, e => e.Quantity);
        var two = battle.ComputeLoot(true, 2).ToDictionary(e => e.ItemId, e => e.Quantity);
        // With no looter Hemp is still listed, with quantity 0.
        Assert.Equal((0, 1), (none["Hemp"], none["Wood"]));
        // Two looters give between 2 × 2 and 2 × 3 Hemp.
        Assert.InRange(two["Hemp"], 4, 6);

        // Single throws unless this battle's defeat loot is exactly one entry.
        var defeat = DataBattlesList.GetDataBattle("AbandonedCart-Fight-Hard").ComputeLoot(false, 0).Single();
        Assert.Equal("Wood", defeat.ItemId);
        // A loss comes out as a negative quantity.
        Assert.InRange(defeat.Quantity, -5, -3);
    }

    // ---------------- from the camp ----------------

    // The camp with its crew (new game, no intro, no tutorial), ready for a battle (the Game scene gives the choice popup
    // its parts and the crew their battle infos).
    void StartCamp()
    {
        GameOverTests.UseGameResources();
        MenuSaveManager.SavePlayerProfileData_Internal(1, new SavedData_PlayerProfile { Name = "Fight", Difficulty = 1 });
        PlayerPrefs.SetInt("LoadProfileIndex", 1);
        PlayerPrefs.SetInt("LoadCheckpointIndex", -2);
        PlayerPrefs.SetInt("SkipIntro", 1);
        PlayerPrefs.SetInt("SkipTuto", 1);
        Scenes.RegisterAll();
        // Fixed seed, so the camp and the battle roll the same each run.
        Random.InitState(3);
        _player = new Player(_screen);
        _player.Start("Game");
        // Up to 40 simulated seconds for the game logic to finish its start.
        for (int i = 0; i < 40 && !Logic.Get()._IsInited; i++) _player.Run(1f);
    }

    // J50: a battle launched from the camp loads Fight additively, the player picks the fighters, and they fight.
    [Fact]
    public void ABattleFromTheCampLetsThePlayerChooseTheFighters()
    {
        StartCamp();
        BattleLauncher.Get().TryLaunchBattle("AbandonedTent-Fight");
        // One second for the fighter choice popup to appear before Kari is clicked.
        _player.Run(1f);
        Do("click Kari", "click Validate");
        // Eight seconds for Fight to load and the battle to begin.
        _player.Run(8f);

        Assert.Equal("Fight", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "Kari" }, Object.FindObjectsOfType<BattleCharacter>().Where(c => c.IsHumanControlled).Select(c => c.name));
        // AbandonedTent-Fight puts three enemies against her.
        Assert.Equal(3, Object.FindObjectsOfType<BattleCharacter>().Count(c => !c.IsHumanControlled));
    }

    // Kari alone fights the battle from the camp, playing the same turn each time until the battle is over.
    void FightWithKari(DataBattle battle, int turns, params string[] turn)
    {
        BattleLauncher.Get().TryLaunchBattle(battle);
        _player.Run(1f);
        Do("click Kari", "click Validate");
        _player.Run(8f);
        // Stops as soon as the battle is over, even if turns remain.
        for (int i = 0; i < turns && !Manager._BattleIsOver; i++)
        {
            RunUntil(() => Manager.IsActionInputAllowed || Manager._BattleIsOver, 30f);
            Do(turn);
        }
    }

    // Kari strikes the Plunderer until it falls.
    void WinWithKari(DataBattle battle) => FightWithKari(battle, 40, "key Alpha1", "click Plunderer", "wait 2");

    // J54: a battle won from the camp: the end popup shows the injuries and the loot, the loot reaches the inventory,
    // the victory flags are set, and Continue goes back to the camp with the Fight scene unloaded.
    [Fact]
    public void AWonBattleGivesItsLootAndFlagsAndGoesBackToTheCamp()
    {
        StartCamp();
        int wood = Inventory.Get().GetItemQuantity("Wood");
        // The victory flag is set to false, the value checked after Continue.
        var battle = new DataBattle().AddPlayer2Character("Plunderer").AddVictoryFlag("QUEST_GENERAL-STEP-1", false)
            .OverrideVictoryLoot(new PossibleLoot_Unique("Wood", new Vector2(2, 2)));
        WinWithKari(battle);
        // The property pattern is false while no popup exists, so this waits for one that exists
        // and is visible.
        RunUntil(() => Object.FindObjectOfType<BattleEndPopup>() is { _Visible: true }, 10f);
        Assert.True(Manager._PlayerWon);
        Assert.Equal(wood + 2, Inventory.Get().GetItemQuantity("Wood"));

        Do("wait 1", "click Continue", "wait 8");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("Fight").isLoaded);
        Assert.False(GameFlags.Get().GetFlag("QUEST_GENERAL-STEP-1").value);
    }

    // J54: a battle lost from the camp: the fighter is injured, the defeat's loss leaves the inventory, the defeat flags
    // are set, and Continue goes back to the camp.
    [Fact]
    public void ALostBattleInjuresTheFighterTakesItsLossAndSetsTheDefeatFlags()
    {
        StartCamp();
        int wood = Inventory.Get().GetItemQuantity("Wood");
        var kari = CharactersManager.Get().GetCharacter("Kari");
        float injury = kari.GetStateValueFromId("Injury");
        // The flag starts false, so a true value at the end comes from the defeat.
        Assert.False(GameFlags.Get().GetFlag("QUEST_GENERAL-CAMP-2").value);
        var battle = new DataBattle().AddPlayer2Character(new DataBattleCharacterInfos("Berserker").SetStats(20, 20, 99, 100))
            .AddDefeatFlag("QUEST_GENERAL-CAMP-2", true).OverrideDefeatLoot(new PossibleLoot_Unique("Wood", new Vector2(-3, -3)));
        FightWithKari(battle, 20, "key Alpha7");   // she only ends her turns
        RunUntil(() => Object.FindObjectOfType<BattleEndPopup>() is { _Visible: true }, 10f);

        Assert.False(Manager._PlayerWon);
        Assert.True(kari.GetStateValueFromId("Injury") > injury);
        Assert.Equal(wood - 3, Inventory.Get().GetItemQuantity("Wood"));
        Do("wait 1", "click Continue", "wait 8");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("Fight").isLoaded);
        Assert.True(GameFlags.Get().GetFlag("QUEST_GENERAL-CAMP-2").value);
    }

    // J54: a final battle (SetTriggerGameOver) won ends the game: no end popup; the game over (a good end) follows.
    [Fact]
    public void AFinalBattleWonEndsTheGame()
    {
        StartCamp();
        WinWithKari(new DataBattle().AddPlayer2Character("Plunderer").SetTriggerGameOver());
        // Up to 20 seconds for the game over scene to become active.
        RunUntil(() => SceneManager.GetActiveScene().name == "GameOver", 20f);

        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        // Also passes when no end popup exists at all.
        Assert.False(Object.FindObjectOfType<BattleEndPopup>() is { _Visible: true });
    }
}
