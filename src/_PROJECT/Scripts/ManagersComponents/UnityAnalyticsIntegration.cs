/*
 * Sends Unity Analytics custom events for game milestones such as level-ups, new days, battles,
 * deaths and game endings. Each public sender first checks that BuildSettings exists and has
 * analytics switched on. It then builds a dictionary through GetDefaultEventData, adds
 * event-specific entries, and hands it to SendCustomEvent, which logs an error on any result other
 * than Ok. The fullData flag decides whether character and camp counts are gathered on top of the
 * basic difficulty, playtime and day values.
 */
using System.Collections.Generic;

using UnityEngine.Analytics;


public class UnityAnalyticsIntegration : TPSingleton<UnityAnalyticsIntegration>
{
    // Const
    private const int __LEVELUPEVENT_FACTOR = 5;
    /// <summary>
    /// Every fifth day is reported, plus day 1, so days 1, 5 and 10 send an event and days 2 to 4
    /// do not.
    /// </summary>
    private const int __NEWDAYEVENT_FACTOR = 5;


    // Debugging
    [System.Serializable]
    public class UnityAnalyticsIntegrationDebug
    {
    }
    public UnityAnalyticsIntegrationDebug CustomDebug;


    // Send
    public void SendCheckpointLoaded()
    {
        if (BuildSettings.Get(true) && BuildSettings.Get(false)._UnityAnalytics)
        {
            Dictionary<string, object> eventData = GetDefaultEventData(true);

            SendCustomEvent("CheckpointLoaded", eventData);
        }
    }
    public void SendLevelUpEvent(CharacterEntity character)
    {
        if (BuildSettings.Get(true) && BuildSettings.Get(false)._UnityAnalytics)
        {
            if (character._Level % __LEVELUPEVENT_FACTOR == 0)
            {
                Dictionary<string, object> eventData = GetDefaultEventData();
                
                eventData["Name"] = character.name;
                eventData["Level"] = character._Level;

                SendCustomEvent("LevelUp", eventData);
            }
        }
    }
    public void SendNewDayEvent()
    {
        if (BuildSettings.Get(true) && BuildSettings.Get(false)._UnityAnalytics)
        {
            // Day 1 is added explicitly because 1 % 5 is not 0.
            if (DayManager.Get(false)._DayNumber % __NEWDAYEVENT_FACTOR == 0 || DayManager.Get(false)._DayNumber == 1)
            {
                Dictionary<string, object> eventData = GetDefaultEventData(true);

                SendCustomEvent("NewDay", eventData);
            }
        }
    }
    public void SendBattleEvent(bool victory, int fightersCount)
    {
        if (BuildSettings.Get(true) && BuildSettings.Get(false)._UnityAnalytics)
        {
            Dictionary<string, object> eventData = GetDefaultEventData();

            eventData["Victory"]      = victory;
            eventData["FightersCount"] = fightersCount;
            
            SendCustomEvent("Battle", eventData);
        }
    }
    public void SendCharacterDeadEvent(CharacterEntity character)
    {
        if (BuildSettings.Get(true) && BuildSettings.Get(false)._UnityAnalytics)
        {
            Dictionary<string, object> eventData = GetDefaultEventData();

            eventData["Cause"] = character._SavedData.Statistics.DeathCause;
            eventData["Name"]  = character.name;
            
            SendCustomEvent("CharacterDead", eventData);
        }
    }
    public void SendGameOverEvent()
    {
        if (BuildSettings.Get(true) && BuildSettings.Get(false)._UnityAnalytics)
        {
            // Returns without sending unless Logic exists and reports the game as over.
            if (!Logic.Get(true) || !Logic.Get(false)._GameIsOver)
                return;

            Dictionary<string, object> eventData = GetDefaultEventData(true);

            // A BadEnd sends "GameOver" with its cause. Any other game-over type sends
            // "GameFinished" with two values: whether the BJORN-POISON flag is set (false when the
            // flag is missing), and whether it was a GoodEnd.
            if (Logic.Get(false).GameOverInfos.GameOverType == E_GameOverType.BadEnd)
            {
                eventData["Cause"] = Logic.Get(false).GameOverInfos.BadEndingCause;
                
                SendCustomEvent("GameOver", eventData);
            }
            else
            {
                GameFlag bjornPoisonFlag = GameFlags.Get(false).GetFlag("BJORN-POISON");
                eventData["BjornPoisoned"] = bjornPoisonFlag != null && bjornPoisonFlag.value;
                eventData["GoodEnd"]      = Logic.Get(false).GameOverInfos.GameOverType == E_GameOverType.GoodEnd;

                SendCustomEvent("GameFinished", eventData);
            }
        }
    }


    /// <summary>
    /// Sends an event under any given name, carrying the default data, or the full data when asked.
    /// </summary>
    public void SendImportantEventOccuredEvent(string eventName, bool fullData = false)
    {
        if (BuildSettings.Get(true) && BuildSettings.Get(false)._UnityAnalytics)
        {
            SendCustomEvent(eventName, GetDefaultEventData(fullData));
        }
    }


    protected void SendCustomEvent(string name, Dictionary<string, object> args)
    {
        AnalyticsResult resultEvent = Analytics.CustomEvent(name, args);

        if (resultEvent != AnalyticsResult.Ok)
            TPDebug.LogError("SendCustomEvent() for event '" + name + "' failed with error " + resultEvent, this);
    }
    /// <summary>
    /// Basic entries are added only for the managers that exist, so the dictionary can lack keys
    /// such as DayNumber. With fullData, the counts start at 0 even when no characters or entities
    /// are found.
    /// </summary>
    protected Dictionary<string, object> GetDefaultEventData(bool fullData = false)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        
        // Basic data
        if (Logic.Get(true))
        {
            eventData["Difficulty"] = Logic.Get(false)._DifficultySettings._Difficulty;
            eventData["IronMan"]    = Logic.Get(false)._DifficultySettings._IronMan;
            eventData["Playtime"]   = Logic.Get(false)._Timer.GlobalTimer;
        }
        if (DayManager.Get(true))
            eventData["DayNumber"] = DayManager.Get(false)._DayNumber;
        
        // Full data
        if (fullData)
        {
            // Characters
            if (CharactersManager.Get(true))
            {
                eventData["CharactersCount"] = 0;
                eventData["DeadCharactersCount"] = 0;

                Dictionary<string, SavedData_Character> characters = CharactersManager.Get(false).GetCharactersSavedData();
                if (characters != null)
                {
                    foreach (var kvp in characters)
                    {
                        // Counts are stored as boxed ints, so each increment unboxes, adds one and
                        // stores the result. Three living characters and one dead one give
                        // CharactersCount 3 and DeadCharactersCount 1.
                        if (kvp.Value.Alive)
                            eventData["CharactersCount"] = (int)eventData["CharactersCount"] + 1;
                        else
                            eventData["DeadCharactersCount"] = (int)eventData["DeadCharactersCount"] + 1;
                    }
                }
            }

            // Camp
            if (Logic.Get(true))
            {
                eventData["CampEntitiesCount"] = 0;

                List<CampEntity> entities = Logic.Get(false).CampRoom._EntitiesAsCamp;
                if (entities != null)
                {
                    for (int i = 0; i < entities.Count; i++)
                    {
                        // Only built camp entities count, and those named ShipWreck and
                        // NightFireCamp are left out.
                        if (entities[i]._IsBuilt && entities[i].gameObject.name != "ShipWreck" && entities[i].gameObject.name != "NightFireCamp")
                            eventData["CampEntitiesCount"] = (int)eventData["CampEntitiesCount"] + 1;
                    }
                }

                eventData["UpgradesCount"] = DataCraftingRecipes.GetCraftedRecipesCount();
            }
        }

        return eventData;
    }
    

    // Debugging
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
