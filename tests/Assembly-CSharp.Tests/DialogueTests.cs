/*
 * Checks the rules under dialogues at two levels. DialogueTests reaches DialoguePopup's private
 * ParseEffectList by reflection and queries DataNightDialogues directly, restoring the shared
 * static state in finally blocks so that later tests find it unchanged. DialogueTestsInGame starts
 * a game with InGame.Start and plays conversations through the scripted player. It waits with
 * RunUntil for skill checks, popups and time advances, then checks played dialogue ids, inventory,
 * pending battles and animosity.
 */
using System.Collections.Generic;
using System.Reflection;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

// The rules under dialogues: which effect list a line runs, and which night dialogues can still play.
public class DialogueTests : EngineTestBase
{
    /// <summary>
    /// Lets reflection reach private and static members as well as public ones.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    public DialogueTests()
    {
        // xUnit builds a new test instance for each test, so every test gets a freshly initialised
        // GameFlags object.
        new GameObject("GameFlags").AddComponent<GameFlags>().Init();
    }

    // The effect list DialoguePopup picks for line 3 of conversation 7.
    static string EffectsListFor(DialoguePopup popup, params Field[] fields)
    {
        var entry = new DialogueEntry { id = 3, conversationID = 7, fields = new List<Field>(fields) };
        typeof(DialoguePopup).GetMethod("ParseEffectList", Any).Invoke(popup, new object[] { new Subtitle { dialogueEntry = entry } });
        return (string)typeof(DialoguePopup).GetField("_effectsListId", Any).GetValue(popup);
    }

    [Fact]
    public void ALineRunsItsOverrideListElseItsDialogueListElseItsEntityList()
    {
        var go = new GameObject("DialoguePopup");
        // Because the object is inactive when the component is added, Unity does not run the
        // popup's Awake and OnEnable.
        go.SetActive(false);
        var popup = go.AddComponent<DialoguePopup>();
        var lists = (Dictionary<string, DataUsableItemEffectList>)typeof(DataDialoguesEffects).GetField("_effectsLists", Any).GetValue(null);

        Assert.Equal("ENTITY_D0007_003", EffectsListFor(popup));
        // Registers a list under the line's dialogue id, which then takes precedence over the
        // entity id; the finally block removes it again.
        lists["DIALOGUE_D0007_003"] = DataLookup.GetEffectsList("Night_DecreaseFire");
        try
        {
            Assert.Equal("DIALOGUE_D0007_003", EffectsListFor(popup));
            // An Override Effects List field takes precedence over both.
            Assert.Equal("Night_DecreaseFire", EffectsListFor(popup, new Field("Override Effects List", "Night_DecreaseFire")));
        }
        finally { lists.Remove("DIALOGUE_D0007_003"); }
    }

    [Fact]
    public void ANightDialoguePlayedInASavedGameStaysPlayedUntilANewGameResetsIt()
    {
        WorldTests.Day(1);
        try
        {
            // On day 1, dialogue 101 starts out mandatory.
            Assert.Contains(DataNightDialogues.GetMandatoryDialoguesForThisNight(), d => d._Id == 101);

            DataNightDialogues.ResetDialogues(new HashSet<int> { 101 });   // a save where it was played
            Assert.DoesNotContain(DataNightDialogues.GetMandatoryDialoguesForThisNight(), d => d._Id == 101);
            Assert.Contains(101, DataNightDialogues.GetAlreadyPlayedDialoguesIds());

            GameFlags.Get().GetFlag("DIALOGUE_FREYJA-1").value = false;    // its condition no longer holds
            DataNightDialogues.ResetDialogues(null);
            // With a null reset and its flag false, 101 is neither mandatory nor counted as
            // played.
            Assert.Empty(DataNightDialogues.GetMandatoryDialoguesForThisNight());
            Assert.DoesNotContain(101, DataNightDialogues.GetAlreadyPlayedDialoguesIds());
        }
        finally { DataNightDialogues.ResetDialogues(null); }
    }
}

// J56, J57: dialogues from the start, as a player reads them.
public class DialogueTestsInGame : EngineTestBase
{
    readonly System.IO.StringWriter _screen = new System.IO.StringWriter();

    [Fact]
    public void J56_AForcedLockIsASkillCheckWhoseBranchRunsItsLinesEffectsOrItsBattleAtTheEnd()
    {
        var player = InGame.Start(_screen);
        var popup = Logic.Get().PopupsRef.DialoguePopup;
        var stats = CharactersManager.Get()._Characters[0]._SavedData.Statistics;
        int tinder = Inventory.Get().GetItemQuantity("Tinder");

        player.Talk("VALIDATED/RoomEntities/Entity_Chest/0");
        player.Next();
        player.Answer(1);                                        // "Force the lock."
        player.Next();
        // Waits for the forced lock's skill check; whether it passed is read from the succeeded
        // count.
        Assert.True(player.RunUntil(() => stats.SkillCheckCount == 1));
        bool success = stats.SkillCheckSucceededCount == 1;
        player.Next();                                            // the branch the check chose
        if (!success) player.Next();                              // "Plunderers!"
        player.RunUntil(() => !popup._Visible, 15f);

        Assert.Contains(204, popup._PlayedDialogues);
        Assert.DoesNotContain(EngineLoop.Errors, e => e.Contains("not found in loc file"));   // the skill check's line has its (empty) text
        // A success gives one Tinder, while a failure gives none and leaves a battle pending.
        Assert.Equal(success ? tinder + 1 : tinder, Inventory.Get().GetItemQuantity("Tinder"));
        Assert.Equal(!success, BattleLauncher.Get()._BattlePending);
    }

    [Fact]
    public void J57_TheFirstNightPlaysItsMandatoryDialogueOnceAndTheSaveRemembersIt()
    {
        var player = InGame.Start(_screen);
        var popup = Logic.Get().PopupsRef.DialoguePopup;
        for (int i = 0; i < 2; i++)                              // morning, afternoon, then the evening
        {
            player.Do("click AdvanceTime");
            // Waits up to 30 seconds for each time advance to finish before the next click.
            player.RunUntil(() => !DayManager.Get()._AdvancingTime, 30f);
        }
        Assert.True(DayManager.Get()._IsBeforeNight);
        player.Do("click EndDay");
        // Ending the day must bring up the dialogue popup with 101 played.
        Assert.True(player.RunUntil(() => popup._Visible && popup._PlayedDialogues.Contains(101), 60f));
        player.Next();
        player.RunUntil(() => !popup._Visible);

        Assert.Contains(101, DataNightDialogues.GetAlreadyPlayedDialoguesIds());
        // Once played, 101 is remembered and no longer offered as mandatory.
        Assert.DoesNotContain(DataNightDialogues.GetMandatoryDialoguesForThisNight(), d => d._Id == 101);
    }

    [Fact]
    public void J57_TakingSidesInTheMidDayQuarrelQueuesTheAnimosityDialogueForALaterAfternoon()
    {
        var player = InGame.Start(_screen);
        var popup = Logic.Get().PopupsRef.DialoguePopup;
        var animosity = Logic.Get()._Animosity;
        player.Do("key Pause", "key PageDown", "key PageDown", "click AdvanceTime");   // day 3: Blodeuwedd and Eirik quarrel
        Assert.True(player.RunUntil(() => popup._Visible && popup._PlayedDialogues.Contains(103), 60f));
        player.Next();
        player.Answer(1);                                                              // "Take Blodeuwedd's side."
        player.Next();
        player.RunUntil(() => !popup._Visible);

        // Taking a side lifts animosity to at least 50.
        Assert.True(animosity.Value >= 50f);
        Assert.Contains(105, DataNightDialogues.GetAlreadyPlayedDialoguesIds());      // queued, not yet played
        Assert.False(animosity._IsAnAnimosityDialWaitingToBePlayed);                    // it waits one or two days

        DayManager.Get()._OnDayStarted.Invoke();                                        // two dawns later, the next afternoon
        DayManager.Get()._OnDayStarted.Invoke();
        player.Do("key X", "key X", "click AdvanceTime");                               // evening, morning, then afternoon
        // On the later afternoon the queued dialogue 105 must play.
        Assert.True(player.RunUntil(() => popup._Visible && popup._PlayedDialogues.Contains(105), 60f));
    }
}
