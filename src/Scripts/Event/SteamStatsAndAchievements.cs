/*
 * Mirrors the game's Steam user stats and achievements in a singleton and pushes local progress
 * back to Steam. Awake registers the Steam callbacks and hooks every achievement's Unlocked event.
 * Update retries RequestCurrentStats until Steam accepts it, then calls StoreStats whenever a
 * change is pending, but only after OnUserStatsReceived has set _statsInited. Unlocks from
 * conditions, from UnlockAchievement and from the count properties all reach Steam through
 * OnAchievementUnlocked. Sessions call InitStatsAndAchievementsForGameSession and
 * CleanStatsAndAchievementsForGameSession around play, which switch the achievement conditions
 * between dynamic and static events.
 */
using Steamworks;
using UnityEngine;

internal class SteamStatsAndAchievements : TPSingleton<SteamStatsAndAchievements>
{
	[System.Serializable]
	public class SteamStatsAndAchievementsDebug
	{
	}

	public SteamStatsAndAchievementsDebug CustomDebug = new SteamStatsAndAchievementsDebug();

	/// <summary>
	/// Compared against the game ID in every Steam callback. It keeps its default value when Steam
	/// was not initialized in Awake.
	/// </summary>
	private CGameID _gameID;

	/// <summary>
	/// Local copies of Steam stats. RefreshStats overwrites them with Steam's values once stats
	/// arrive.
	/// </summary>
	private int _battlesWonCount;

	private int _upgradesCraftedCount;

	private int _itemsForgedCount;

	/// <summary>
	/// _exploredZonesCount and _sheepsCount are never sent to Steam. They are only compared against
	/// achievement thresholds.
	/// </summary>
	private int _exploredZonesCount;

	private int _sheepsCount;

	/// <summary>
	/// Set only by a successful OK result in OnUserStatsReceived. Until then the stat setters
	/// ignore writes and Update never stores.
	/// </summary>
	private bool _statsInited;

	/// <summary>
	/// Stays true while RequestCurrentStats returns false, so Update retries the request every
	/// frame.
	/// </summary>
	private bool _needToRequestStats;

	/// <summary>
	/// Set by any stat or achievement change and cleared once StoreStats returns true, so several
	/// changes in one frame lead to a single store.
	/// </summary>
	private bool _needToStoreStats;

	/// <summary>
	/// Held in fields so that the callback objects stay referenced for as long as this singleton
	/// lives.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;

	protected Callback<UserStatsStored_t> m_UserStatsStored;

	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// Holds every achievement this class knows, searched linearly by GetAchievementByID. Entries
    /// given a condition unlock themselves through DataCondition events. The rest unlock only
    /// through UnlockAchievement or the count properties. Craft_01 needs every listed camp entity
    /// flag set at the same time.
    /// </summary>
    private SteamAchievement[] _achievements = new SteamAchievement[] {
			// COMBAT

			new SteamAchievement("Combat_04"),
			new SteamAchievement("Combat_05"),
			new SteamAchievement("Combat_06"),
			new SteamAchievement("Combat_07"),

			// FAILS

			new SteamAchievement("Fails_01").SetCondition(DataCondition.Flag("ANIMOSITY-MAX-REACHED")),
			new SteamAchievement("Fails_02"),
			new SteamAchievement("Fails_03"),
			new SteamAchievement("Fails_04"),
			new SteamAchievement("Fails_05"),

			// EXPLORATION

			new SteamAchievement("Exploration_01"),
			new SteamAchievement("Exploration_02"),
			new SteamAchievement("Exploration_03"),
			new SteamAchievement("Exploration_04"),
			new SteamAchievement("Exploration_05").SetCondition(DataCondition.Flag("VOLCANO-SURVIVOR")),

			// CRAFTING

			new SteamAchievement("Craft_01").SetCondition(
				DataCondition.And(
					DataCondition.Flag("CAMP_ENTITY_MedicalTent"),
					DataCondition.Flag("CAMP_ENTITY_RestArea"),
					DataCondition.Flag("CAMP_ENTITY_Workshop"),
					DataCondition.Flag("CAMP_ENTITY_Forge"),
					DataCondition.Flag("CAMP_ENTITY_Tavern"),
					DataCondition.Flag("CAMP_ENTITY_MeatDryer"),
					DataCondition.Flag("CAMP_ENTITY_WaterSupplies"),
					DataCondition.Flag("CAMP_ENTITY_Shelter"),
					DataCondition.Flag("CAMP_ENTITY_CookingPot"),
					DataCondition.Flag("CAMP_ENTITY_FruitsHarvesting"),
					DataCondition.Flag("CAMP_ENTITY_Herbalist"),
					DataCondition.Flag("CAMP_ENTITY_Crops"),
					DataCondition.Flag("CAMP_ENTITY_Pens"),
					DataCondition.Flag("CAMP_ENTITY_Fishing"),
					DataCondition.Flag("CAMP_ENTITY_Hunting"),
					DataCondition.Flag("CAMP_ENTITY_Sawmill"),
					DataCondition.Flag("CAMP_ENTITY_Quarry"),
					DataCondition.Flag("CAMP_ENTITY_Exploration")
				)),
			new SteamAchievement("Craft_04"),

			// STORY

			new SteamAchievement("Story_01"),
			new SteamAchievement("Story_02"),
			new SteamAchievement("Story_03").SetCondition(DataCondition.Flag("EGILL-QUEST-COMPLETE")),
			new SteamAchievement("Story_04").SetCondition(DataCondition.Flag("NJALL-QUEST-COMPLETE")),
			new SteamAchievement("Story_05").SetCondition(DataCondition.Flag("GWENDOLEN-QUEST-COMPLETE")),
			new SteamAchievement("Story_06").SetCondition(DataCondition.Flag("GRIM-QUEST-COMPLETE")),
			new SteamAchievement("Story_07").SetCondition(DataCondition.Flag("ELOF-DEAD")),
			new SteamAchievement("Story_08"),
			new SteamAchievement("Story_09").SetCondition(DataCondition.Flag("TRIBUTE-MAX-PAID")),
			new SteamAchievement("Story_11").SetCondition(DataCondition.Flag("LOKI-KILLED")),
			new SteamAchievement("Story_12").SetCondition(DataCondition.Item("Skull Ball", 1, TPHelpers.E_GenericComparison.MoreEqual)),
			new SteamAchievement("Story_13").SetCondition(DataCondition.Item("Orichalcum Helmet", 1, TPHelpers.E_GenericComparison.MoreEqual)),
			new SteamAchievement("Story_14").SetCondition(DataCondition.Item("Orichalcum Breast Plate", 1, TPHelpers.E_GenericComparison.MoreEqual)),
			new SteamAchievement("Story_15").SetCondition(DataCondition.Item("Orichalcum Greaves", 1, TPHelpers.E_GenericComparison.MoreEqual)),
			new SteamAchievement("Story_16").SetCondition(DataCondition.Item("Orichalcum Gauntlets", 1, TPHelpers.E_GenericComparison.MoreEqual)),
			new SteamAchievement("Story_17").SetCondition(DataCondition.Flag("VOLCANO-DEAD")),

			// RECRUITMENT

			new SteamAchievement("Recruitment_01"),
			new SteamAchievement("Recruitment_02"),
			new SteamAchievement("Recruitment_03"),
			new SteamAchievement("Recruitment_04"),

			// DIFFICULTY

			new SteamAchievement("Difficulty_01"),
			new SteamAchievement("Difficulty_02"),
			new SteamAchievement("Difficulty_03"),
			new SteamAchievement("Difficulty_04"),
			new SteamAchievement("Difficulty_05"),

			// LEVELS

			new SteamAchievement("Levels_01"),
			new SteamAchievement("Levels_02"),
			new SteamAchievement("Levels_03"),
			new SteamAchievement("Levels_04")
		};

	/// <summary>
	/// When Steam is not initialized, Awake returns before creating callbacks or hooking Unlocked
	/// handlers, and _needToRequestStats stays false, so Update never requests stats.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (!SteamManager.Initialized)
		{
			return;
		}

		// Cache the GameID for use in the Callbacks
		_gameID = new CGameID(SteamUtils.GetAppID());

		// Callbacks
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		// The stats request itself is issued from Update.
		_needToRequestStats = true;
		_statsInited = false;

		// Lets condition-driven unlocks reach Steam through OnAchievementUnlocked.
		for (int i = 0; i < _achievements.Length ; ++i)
		{
			_achievements[i].Unlocked += OnAchievementUnlocked;
		}

		// Subscribes to console commands only when a debug console instance exists.
		if (TPSingleton<DebugConsole>.Get(justCheck: true) != null)
		{
			TPSingleton<DebugConsole>.Get().CommandEmitted += OnDebugConsoleCommandEmitted;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (!SteamManager.Initialized)
		{
			return;
		}

		// A false return from RequestCurrentStats keeps the flag set, so the request is retried on
		// the next frame.
		if (_needToRequestStats)
		{
			_needToRequestStats = !SteamUserStats.RequestCurrentStats();
		}

        // Stores are deferred until stats have been received. A false return from StoreStats keeps
        // the store pending for the next frame.
        if (_statsInited && _needToStoreStats)
        {
            _needToStoreStats = !SteamUserStats.StoreStats();
        }
    }

	/// <summary>
	/// Switches every achievement condition to dynamic events, so condition changes during the
	/// session can unlock achievements.
	/// </summary>
	public void InitStatsAndAchievementsForGameSession()
	{
		for (int i = 0; i < _achievements.Length ; ++i)
		{
			_achievements[i].InitConditions();
		}
	}

	/// <summary>
	/// Switches every achievement condition back to static events once the session is over.
	/// </summary>
	public void CleanStatsAndAchievementsForGameSession()
	{
		for (int i = 0; i < _achievements.Length ; ++i)
		{
			_achievements[i].CleanConditions();
		}
	}

	/// <summary>
	/// An unknown ID is logged by GetAchievementByID and otherwise ignored.
	/// </summary>
	public void UnlockAchievement(string achievementId)
	{
		SteamAchievement achievement = GetAchievementByID(achievementId);
		if (achievement != null)
		{
			UnlockAchievement(achievement);
		}
	}

	/// <summary>
	/// Already achieved entries are skipped, so Steam is not called twice. This path sets Achieved
	/// itself and calls OnAchievementUnlocked directly, without raising the achievement's Unlocked
	/// event.
	/// </summary>
	private void UnlockAchievement(SteamAchievement achievement)
	{
		if (achievement.Achieved)
		{
			return;
		}

		achievement.Achieved = true;

		OnAchievementUnlocked(achievement);
	}

	/// <summary>
	/// Also receives Unlocked events from condition-driven achievements. It only calls
	/// SetAchievement here; the StoreStats call follows in a later Update.
	/// </summary>
	private void OnAchievementUnlocked(SteamAchievement achievement)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}

		SteamUserStats.SetAchievement(achievement.ID);
		_needToStoreStats = true;
	}

	/// <summary>
	/// Compares IDs with ordinal string equality and returns the first match. When nothing matches,
	/// it logs an error and returns null.
	/// </summary>
	private SteamAchievement GetAchievementByID(string id)
	{
		foreach(SteamAchievement achievement in _achievements)
		{
			if (achievement.ID == id)
			{
                return achievement;
			}
		}

		TPDebug.LogError("GetAchievementByID() => Achievement not found: " + id, this);
		return null;
	}

	/// <summary>
	/// Reads each achievement's unlocked state from Steam straight into Achieved through the out
	/// parameter. The display name and description are copied only when the lookup succeeds; an
	/// achievement Steam does not know logs a warning and keeps its previous Name and Description.
	/// </summary>
	private void RefreshAchievements()
	{
		foreach (SteamAchievement achievement in _achievements)
		{
			bool ret = SteamUserStats.GetAchievement(achievement.ID.ToString(), out achievement.Achieved);
			if (ret)
			{
				achievement.Name = SteamUserStats.GetAchievementDisplayAttribute(achievement.ID.ToString(), "name");
				achievement.Description = SteamUserStats.GetAchievementDisplayAttribute(achievement.ID.ToString(), "desc");
			}
			else
			{
				Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement.ID + "\nIs it registered in the Steam Partner site?");
			}
		}
	}

    //STATS
    public int BattlesWonCount
	{
		get { return _battlesWonCount; }
		// Writes are accepted only after stats have been received and only when the new value is
		// larger, so the stat never decreases. For example, setting 5 and then 3 keeps 5. The same
		// rule holds for the next two counts.
		set
        {
            if (_statsInited && value > _battlesWonCount) //can only count
            {
                _battlesWonCount = value;
                SteamUserStats.SetStat("BattlesWonCount", _battlesWonCount);
                _needToStoreStats = true;
            }
        }
	}

	public int UpgradesCraftedCount
	{
		get { return _upgradesCraftedCount; }
		set
        {
            if (_statsInited && value > _upgradesCraftedCount) //can only count
            {
                _upgradesCraftedCount = value;
                // This Steam stat name must match the one used in RefreshStats and
                // SetSteamUserStatsStats.
                SteamUserStats.SetStat("UpgradesCraftedCound", _upgradesCraftedCount);
                _needToStoreStats = true;
            }
        }
	}

	public int ItemsForgedCount
	{
		get { return _itemsForgedCount; }
		set
        {
            if (_statsInited && value > _itemsForgedCount) //can only count
            {
                _itemsForgedCount = value;
                SteamUserStats.SetStat("ItemsForgedCount", _itemsForgedCount);
                _needToStoreStats = true;
            }
        }
	}

	/// <summary>
	/// Unlike the Steam-backed counts, this setter accepts any value, even before stats arrive, and
	/// rechecks every threshold on each set. Reaching 11, 51 or 101 zones unlocks Exploration_01,
	/// 02 or 03; for example, 60 unlocks the first two. Exploration_04 compares against the level's
	/// _MaxExplorableRooms and is checked only when a Logic singleton exists.
	/// </summary>
	public int ExploredZonesCount
	{
		get { return _exploredZonesCount; }
		set
		{
			_exploredZonesCount = value;

			if (_exploredZonesCount >= 11)
			{
				UnlockAchievement("Exploration_01");
			}
			if (_exploredZonesCount >= 51)
			{
				UnlockAchievement("Exploration_02");
			}
			if (_exploredZonesCount >= 101)
			{
				UnlockAchievement("Exploration_03");
			}
			        
			if (TPSingleton<Logic>.Get(justCheck: true) != null && _exploredZonesCount >= TPSingleton<LevelData>.Get()._MaxExplorableRooms)
			{
				UnlockAchievement("Exploration_04");
			}
		}
    }

	/// <summary>
	/// Stores any value as given. Reaching 5 or more unlocks Craft_04.
	/// </summary>
	public int SheepsCount
	{
		get { return _sheepsCount; }
		set
        {
            _sheepsCount = value;
            if (_sheepsCount >= 5)
            {
                UnlockAchievement("Craft_04");
            }

        }
	}

    /// <summary>
    /// Replaces the three local counts with Steam's values. Called after stats are received and
    /// after a reset.
    /// </summary>
    private void RefreshStats()
	{
		SteamUserStats.GetStat("BattlesWonCount", out _battlesWonCount);
		SteamUserStats.GetStat("UpgradesCraftedCound", out _upgradesCraftedCount);
		SteamUserStats.GetStat("ItemsForgedCount", out _itemsForgedCount);
	}

	/// <summary>
	/// Writes the three local counts to Steam under the same names RefreshStats reads. A StoreStats
	/// call is still needed to persist them.
	/// </summary>
	private void SetSteamUserStatsStats()
	{
		SteamUserStats.SetStat("BattlesWonCount", _battlesWonCount);
		SteamUserStats.SetStat("UpgradesCraftedCound", _upgradesCraftedCount);
		SteamUserStats.SetStat("ItemsForgedCount", _itemsForgedCount);
	}

	/// <summary>
	/// Success sets _statsInited, which unblocks the stat setters and the stores in Update, then
	/// loads achievements and stats. A failed result is only logged, and Update issues no new
	/// request because _needToRequestStats was already cleared.
	/// </summary>
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)_gameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				UnityEngine.Debug.Log("Received stats and achievements from Steam\n");

				_statsInited = true;

				RefreshAchievements();
				RefreshStats();
			}
			else
			{
				UnityEngine.Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}


	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)_gameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				UnityEngine.Debug.Log("StoreStats - success");
			}
			else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
			{
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				UnityEngine.Debug.Log("StoreStats - some failed to validate");
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				// The result and game ID are filled in so that OnUserStatsReceived passes its game
				// check and takes the OK branch.
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)_gameID;
				OnUserStatsReceived(callback);
			}
			else
			{
				UnityEngine.Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}


	/// <summary>
	/// Only logs: a max progress of zero means a full unlock, any other value is a progress report.
	/// </summary>
	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)_gameID == pCallback.m_nGameID)
		{
			if (0 == pCallback.m_nMaxProgress)
			{
				UnityEngine.Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				UnityEngine.Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}


	/// <summary>
	/// Only the exact string "reset steamstats" triggers the reset.
	/// </summary>
	private void OnDebugConsoleCommandEmitted(string command)
	{
		if (command == "reset steamstats")
		{
			DBG_ResetAllStatsAndAchievements();
		}
	}


	protected override void DebugInputs()
	{
		base.DebugInputs();
	}


	/// <summary>
	/// The true argument makes Steam reset achievements as well as stats. Afterwards the local
	/// counts are reloaded and the result is printed to the debug console when one exists.
	/// </summary>
	[ContextMenu("Reset all stats and achievements")]
	protected void DBG_ResetAllStatsAndAchievements()
	{
		bool result = SteamUserStats.ResetAllStats(true);
		RefreshStats();

		if (TPSingleton<DebugConsole>.Get(justCheck: true) != null)
		{
			TPSingleton<DebugConsole>.Get().AppendText(result ? "Done\n" : "Failed\n");
		}
	}
}
