/*
 * Saves and loads a game run through ES2, taking the profile and checkpoint from PlayerPrefs or
 * from the CustomDebug settings. Awake resolves those IDs and decides whether a game is being
 * resumed. Start then reads the global file, then the checkpoint file tag by tag into the
 * singletons that own each piece of state, appending each missing required tag or exception to
 * _loadFailedInfos. Saving writes the same tags into the profile's current file and, when allowed,
 * a per-day checkpoint file, then rewrites the global file. A counter of blockers can suspend
 * saving, and a failed load cancels the quit-time autosave.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gestion necessaire a la reprise d'un temps sauvegardé au debut d'une nouvelle scene
/// Gere également les sauvegardes dues a des changements de scene
/// </summary>
public class SaveManager : TPSingleton<SaveManager>
{

  #region public vars & accessors

  /// <summary>
  /// Inspector overrides for where loads and saves come from. UseCustom reads ProfileID and
  /// LoadCheckpointID from here, and DontLoad or DontSave make the matching ID getters return the
  /// none values.
  /// </summary>
  [Serializable]
  public class SaveManagerDebug
  {
    public enum E_LoadType
    {
      UsePlayerPrefs,
      DontLoad,
      UseCustom,
    }

    public enum E_SaveType
    {
      UsePlayerPrefs,
      DontSave,
      UseCustom,
    }

    public E_LoadType LoadType = E_LoadType.UsePlayerPrefs;
    public E_SaveType SaveType = E_SaveType.UsePlayerPrefs;
    public bool AutoSave = true;
    public bool IronMan = false;

    public int ProfileID = -1;
    public int LoadCheckpointID = SaveManager.__CHECKPOINT_NONE;
    /// <summary>
    /// Difficulty and IronMan apply only when Load finds no load profile and starts a new game with
    /// them.
    /// </summary>
    public int Difficulty = 1;

    public bool WriteOnGlobalIfOldVersion = false; // force l'ecriture dans les global files même si la version est trop ancienne
  }
  public SaveManagerDebug CustomDebug;

  public bool _LoadedGame { get { return _loadedGame; } }
  /// <summary>
  /// Any text in _loadFailedInfos counts as a failed load. Each failure appends a dash-prefixed
  /// line, so several causes can accumulate.
  /// </summary>
  public bool _LoadFailed { get { return !string.IsNullOrEmpty(_loadFailedInfos); } }
  public string _LoadFailedInfos { get { return _loadFailedInfos; } }
  /// <summary>
  /// Saving is blocked when the save type is DontSave or when at least one BlockSave call has not
  /// yet been matched by UnblockSave. Save's force argument bypasses this.
  /// </summary>
  public bool _SaveBlocked { get { return CustomDebug.SaveType == SaveManagerDebug.E_SaveType.DontSave || _saveBlockerCount > 0; } }

  #endregion

  #region private vars & accessors

  protected bool _loadedGame = false;

  protected int _profileID = __PROFILE_NONE;
  protected int _checkpointID = __CHECKPOINT_NONE;

  protected string _loadFailedInfos = string.Empty;
  protected int _saveBlockerCount = 0;

  protected const int __PROFILE_NONE = -1;

  /// <summary>
  /// With a frequency of 1, any day number % 1 is 0, so every save that allows checkpoints also
  /// writes that day's file.
  /// </summary>
  protected const int __CHECKPOINTS_FREQUENCY = 1; // save every X days
  /// <summary>
  /// -2 marks no checkpoint and -1 the current file, so any ID above -2 is valid: -1 maps to the
  /// undated file and day numbers to numbered files.
  /// </summary>
  protected const int __CHECKPOINT_NONE = -2;
  public const int __CHECKPOINT_CURRENT = -1;

  protected UnityEngine.Events.UnityEvent _onGameSaved;
  /// <summary>
  /// Created on first access, so listeners can subscribe before any save has happened.
  /// </summary>
  public UnityEngine.Events.UnityEvent _OnGameSaved
  {
    get
    {
      if (_onGameSaved == null)
        _onGameSaved = new UnityEngine.Events.UnityEvent();
      return _onGameSaved;
    }
  }

  #endregion

  protected override void Awake()
  {
    base.Awake();

    //preload Demo manager to override load and save settings
    if (TPSingleton<DemoManager>.Get()._Convention)
    {
      // Convention mode turns loading and saving off, which also makes _loadedGame false below.
      CustomDebug.LoadType = SaveManagerDebug.E_LoadType.DontLoad;
      CustomDebug.SaveType = SaveManagerDebug.E_SaveType.DontSave;
    }

    // mise en place des differentes variables de save
    bool isSteamBuild = TPSingleton<SteamChecker>.Get(true) != null;
    if (_extendedDebug.Logs)
    {
      TPDebug.LogWarning("Is this STEAM build? " + isSteamBuild, this);
      if (isSteamBuild)
      {
        if (SteamManager.Initialized)
          TPDebug.Log("Steam user ID is " + Steamworks.SteamUser.GetSteamID().ToString());
        else
          TPDebug.LogError("It is supposed to be Steam version but SteamManager isn't initialized! This may really be dangerous towards save files...");
      }
    }

    // Absent keys fall back to the none values, which leads Load into the new-game branch.
    _profileID = PlayerPrefs.GetInt("LoadProfileIndex", __PROFILE_NONE);
    _checkpointID = PlayerPrefs.GetInt("LoadCheckpointIndex", __CHECKPOINT_NONE);

    // the game is loaded if in game (checkpoint save file exists)
    _loadedGame = _LoadProfileID > __PROFILE_NONE && _LoadCheckpointID > __CHECKPOINT_NONE;
  }

  protected void Start()
  {
    // pour ne pas être pris de cours si le save manager est executé après GameManager
    LoadGlobal();
    Load();
  }

  #region Public Methods

  /// <summary>
  /// Return _SaveBlocked value
  /// blockerCount incremented of 1
  /// </summary>
  public bool BlockSave()
  {
    // Blocks nest: two BlockSave calls followed by one UnblockSave leave the count at 1, and
    // saving stays blocked.
    _saveBlockerCount++;
    return _SaveBlocked;
  }

  /// <summary>
  /// Return _SaveBlocked value
  /// blockerCount decremented of 1 but never less than 0
  /// </summary>
  public bool UnblockSave()
  {
    // The clamp keeps an unmatched UnblockSave from leaving a negative count that would cancel a
    // later BlockSave.
    _saveBlockerCount = Mathf.Max(_saveBlockerCount - 1, 0);
    return _SaveBlocked;
  }

  public void Save(bool allowCheckpoints = false, bool force = false, bool displayFeedback = true)
  {
    if (!_SaveBlocked || force)
    {
      bool saveSuccess = false;
      // The non-short-circuit |= still runs the checkpoint save after the current save succeeds.
      // Feedback fires if either write returned true.
      saveSuccess |= Save(__CHECKPOINT_CURRENT);
      // On day 12 this also writes the file suffixed _012 next to the current one.
      if (allowCheckpoints && (TPSingleton<DayManager>.Get()._DayNumber % __CHECKPOINTS_FREQUENCY) == 0)
        saveSuccess |= Save(TPSingleton<DayManager>.Get()._DayNumber);

      if (saveSuccess && displayFeedback)
        _OnGameSaved.Invoke();
    }
  }

  public void SaveGameOver()
  {
    try
    {
      if (_extendedDebug.Logs)
        TPDebug.Log("________ Saving GameOver ________", this);

      // Game-over data goes to a single file at the save root, outside any profile folder,
      // together with the game save version. Exceptions are only logged.
      string generalSavePrefix = GetGameOverSavePrefix();
      if (generalSavePrefix != null)
      {
        ES2.Save(TPSingleton<Logic>.Get().GameOverInfos, generalSavePrefix + "GameOverInfos");
        SaveVersion(generalSavePrefix);
      }
    }
    catch (Exception e)
    {
      TPDebug.Log(string.Format("error while saving game over : {0}", e));
    }
  }

  /// <summary>
  /// Delete save file of last switch free checkpoint
  /// </summary>
  public void DeleteCurrentCheckpoint()
  {
    if (CustomDebug.SaveType != SaveManagerDebug.E_SaveType.DontSave)
    {
      // Only the undated current file is deleted. Per-day checkpoint files remain, and since
      // RemoveProfile defaults to removeOnlyIfEmpty, they keep the profile folder in place.
      string currentCheckpointSaveFile = GetSaveFilePath(_SaveProfileID, __CHECKPOINT_CURRENT);
      if (currentCheckpointSaveFile != null)
        ES2.Delete(currentCheckpointSaveFile);

      RemoveProfile(_SaveProfileID);
    }
  }

  /// <summary>
  /// Returns true only when the folder was deleted. A none profile ID gives a null folder path and
  /// returns false.
  /// </summary>
  public static bool RemoveProfile(int profileID, bool removeOnlyIfEmpty = true)
  {
    string profileFolder = GetProfileFolderPath(profileID);
    if (profileFolder != null)
    {
      if (removeOnlyIfEmpty)
      {
        string[] filesList = ES2.GetFiles(profileFolder);
        if (filesList == null || filesList.Length == 0)
        {
          ES2.Delete(profileFolder);
          return true;
        }
      }
      else
      {
        ES2.Delete(profileFolder);
        return true;
      }
    }
    return false;
  }
  #endregion

  public int _LoadCheckpointID
  {
    get
    {
      switch (CustomDebug.LoadType)
      {
        case SaveManagerDebug.E_LoadType.UsePlayerPrefs:
          return _checkpointID;
        case SaveManagerDebug.E_LoadType.UseCustom:
          return CustomDebug.LoadCheckpointID;
        default:
          return SaveManager.__CHECKPOINT_NONE;
      }
    }
  }

  protected int _LoadProfileID
  {
    get
    {
      switch (CustomDebug.LoadType)
      {
        case SaveManagerDebug.E_LoadType.UsePlayerPrefs:
          return _profileID;
        case SaveManagerDebug.E_LoadType.UseCustom:
          return CustomDebug.ProfileID;
        default:
          return SaveManager.__PROFILE_NONE;
      }
    }
  }

  /// <summary>
  /// Save and load IDs resolve separately. Loading through PlayerPrefs while saving with UseCustom
  /// reads one profile and writes another.
  /// </summary>
  public int _SaveProfileID
  {
    get
    {
      switch (CustomDebug.SaveType)
      {
        case SaveManagerDebug.E_SaveType.UsePlayerPrefs:
          return _profileID;
        case SaveManagerDebug.E_SaveType.UseCustom:
          return CustomDebug.ProfileID;
        default:
          return SaveManager.__PROFILE_NONE;
      }
    }
  }

  #region static path getters

  public static string GetSaveRootFolder()
  {
    bool isSteamBuild = TPSingleton<SteamChecker>.Get(true) != null;
    // Steam builds nest every file under a folder named after the user's Steam ID. Otherwise the
    // prefix is empty and paths start at the profile folder or file name.
    return isSteamBuild ? Steamworks.SteamUser.GetSteamID().ToString() + "/" : string.Empty;
  }

  public static string GetGlobalSaveFilePath()
  {
    return GetSaveRootFolder() + "Global.dis";
  }

  public static string GetGlobalSavePrefix(bool checkIfFileExists = false)
  {
    string globalSaveFilePath = GetGlobalSaveFilePath();
    if (checkIfFileExists && !ES2.Exists(globalSaveFilePath))
      return null;

    // The ?tag= suffix lets each ES2 call address a named value inside this one file, so many tags
    // share a file.
    return globalSaveFilePath + "?tag=";
  }

  public static string GetProfileFolderPath(int profileID)
  {
    if (profileID > __PROFILE_NONE)
      return GetSaveRootFolder() + string.Format("Profile{0}/", profileID);

    return null;
  }
  public static string GetProfileSaveFileName()
  {
    return "Profile.dis";
  }

  public static string GetProfileSaveFilePath(int profileID)
  {
    if (profileID > __PROFILE_NONE)
      return GetProfileFolderPath(profileID) + GetProfileSaveFileName();

    return null;
  }

  public static string GetProfileSavePrefix(int profileID, bool checkIfFileExists = false)
  {
    if (profileID > __PROFILE_NONE)
    {
      string profileSaveFilePath = GetProfileSaveFilePath(profileID);
      if (checkIfFileExists && !ES2.Exists(profileSaveFilePath))
        return null;

      return profileSaveFilePath + "?tag=";
    }
    return null;
  }

  public static string GetSaveFileName(int checkpointID)
  {
    if (checkpointID > __CHECKPOINT_NONE)
    {
      // Checkpoint -1 gets no suffix, while day 7 is formatted as "_007".
      string checkpointAppendStr = (checkpointID != __CHECKPOINT_CURRENT) ? string.Format("_{0:000}", checkpointID) : string.Empty;
      return string.Format("ObdeVoSave{0}.dis", checkpointAppendStr);
    }
    return null;
  }

  public static string GetSaveFilePath(int profileID, int checkpointID)
  {
    if (profileID > __PROFILE_NONE && checkpointID > __CHECKPOINT_NONE)
      return GetProfileFolderPath(profileID) + GetSaveFileName(checkpointID);

    return null;
  }

  public static string GetSavePrefix(int profileID, int checkpointID, bool checkIfFileExists = false)
  {
    if (profileID > __PROFILE_NONE && checkpointID > __CHECKPOINT_NONE)
    {
      string saveFilePath = GetSaveFilePath(profileID, checkpointID);
      if (checkIfFileExists && !ES2.Exists(saveFilePath))
        return null;

      return saveFilePath + "?tag=";
    }
    return null;
  }

  public static string GetGameOverSavePrefix()
  {
    return GetSaveRootFolder() + "GameOverSave.dis" + "?tag=";
  }

  #endregion

  #region Save for global

  /// <summary>
  /// Writes version 0.3 plus the played dialogues and tutorial data with no existence check, so the
  /// file is created when absent. Returns false on any exception.
  /// </summary>
  public bool SaveGlobal()
  {
    try
    {
      if (_extendedDebug.Logs)
        TPDebug.Log("________ Saving Global ________", this);

      string generalSavePrefix = GetGlobalSavePrefix();
      SaveGlobalVersion(generalSavePrefix);

      ES2.Save(TPSingleton<Logic>.Get().PopupsRef.DialoguePopup._PlayedDialogues, generalSavePrefix + "PlayedDialogues");
      ES2.Save(TPSingleton<Logic>.Get()._Tutorial.GetSavedData(), generalSavePrefix + "AlreadySeenInfos");
    }
    catch (Exception e)
    {
      TPDebug.Log(string.Format("error while saving global : {0}", e));
      return false;
    }
    return true;
  }

  #endregion

  #region Save Game

  /// <summary>
  /// Exécuté depuis un DeadPool
  /// Sauvegarde l'état des joueurs, inventaire , temps , campfire ...
  /// </summary>
  private bool Save(int checkpointID)
  {
    try
    {
      if (_extendedDebug.Logs)
        TPDebug.Log(string.Format("________ Saving Game {0} ________", checkpointID), this);

      // Null when the save profile is none. Nothing game-specific is then written, yet the method
      // still reaches SaveGlobal and returns true.
      string generalSavePrefix = GetSavePrefix(_SaveProfileID, checkpointID);
      if (generalSavePrefix != null)
      {
        SaveRooms(generalSavePrefix);
        SaveCampEntities(generalSavePrefix);
        SaveGameFlags(generalSavePrefix);
        SaveCharacters(generalSavePrefix);
        SaveRessources(generalSavePrefix);
        SaveDialogues(generalSavePrefix);
        SaveCraft(generalSavePrefix);
        SaveDayManager(generalSavePrefix);
        SaveMisc(generalSavePrefix);
        SaveMeta(generalSavePrefix);

        // Passing true returns null when the profile file is missing, so a profile record is
        // created only on a profile's first save, from the current difficulty settings.
        string profileSavePrefix = GetProfileSavePrefix(_SaveProfileID, true);
        if (profileSavePrefix == null)
        {
          SavedData_PlayerProfile playerProfileData = new SavedData_PlayerProfile()
          {
            Name = string.Format("Profile {0}", _SaveProfileID),
            Difficulty = TPSingleton<Logic>.Get()._DifficultySettings._Difficulty,
            IronMan = TPSingleton<Logic>.Get()._DifficultySettings._IronMan
          };
          MenuSaveManager.SavePlayerProfileData_Internal(_SaveProfileID, playerProfileData);
        }
      }
    }
    catch (Exception e)
    {
      TPDebug.Log(string.Format("error while saving game : {0}", e));
      return false;
    }

    // Reached only when the game save did not throw, because the catch returns early. The global
    // save's own result is ignored.
    SaveGlobal();

    return true;
  }

  protected void SaveGameFlags(string savePrefix)
  {
    Dictionary<string, bool> saveFlags = new Dictionary<string, bool>();
    // Flags are flattened to key/boolean pairs. LoadGameFlags hands them back through
    // LoadedFlagValues.
    TPSingleton<GameFlags>.Get().DoForEachFlag((string key, GameFlag flag) => { saveFlags.Add(key, flag.value); });

    ES2.Save(saveFlags, savePrefix + "GameFlags");
  }

  protected void SaveRessources(string savePrefix)
  {
    // The array is positional: index 0 holds potable water and index 1 non-potable. LoadRessources
    // passes the array back as loaded.
    ES2.Save(new float[]{
      TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.PotableWater).Value,
      TPSingleton<WaterSupplies>.Get().GetSupplies(E_WaterType.NonPotableWater).Value
    }, savePrefix + "WaterSupplies");
    ES2.Save(TPSingleton<FireIntensityManager>.Get().Value, savePrefix + "FireIntensity");

    ES2.Save(TPSingleton<Inventory>.Get()._Entries, savePrefix + "Inventory");
  }

  protected void SaveRooms(string savePrefix)
  {
    // Sauvegarde de 2D ARRAY de LevelData 
    int width = TPSingleton<LevelData>.Get()._Rooms.GetLength(0);
    int height = TPSingleton<LevelData>.Get()._Rooms.GetLength(1);

    // Empty map cells stay null in the saved array, so indices line up with LevelData's grid on
    // load.
    SavedData_Room[,] saveRooms = new SavedData_Room[width, height];

    for (int i = 0; i < width; ++i)
    {
      for (int j = 0; j < height; ++j)
      {
        Room room = TPSingleton<LevelData>.Get()._Rooms[i, j];
        if (room != null)
          saveRooms[i, j] = room._SavedData;
        else
          saveRooms[i, j] = null;
      }
    }

    ES2.Save2DArray(saveRooms, savePrefix + "Rooms");

    // Sauvegarde de la room courante
    if (TPSingleton<Logic>.Get().CurrentlyExploredRoom != null)
      ES2.Save(TPSingleton<Logic>.Get().CurrentlyExploredRoom.MapPosition, savePrefix + "CurrentlyExploredRoom");
    else if (ES2.Exists(savePrefix + "CurrentlyExploredRoom"))
      ES2.Delete(savePrefix + "CurrentlyExploredRoom");
  }

  protected void SaveCampEntities(string savePrefix)
  {
    Dictionary<string, SavedData_CampEntity> campEntitiesData = new Dictionary<string, SavedData_CampEntity>();
    for (int i = 0; i < TPSingleton<Logic>.Get().CampRoom._Entities.Count; ++i)
    {
      CampEntity entity = TPSingleton<Logic>.Get().CampRoom._Entities[i] as CampEntity;
      // Entities that aren't CampEntity are skipped. Two entities with the same name would make
      // Add throw, and the caller's catch turns that into a failed save.
      if (entity != null)
        campEntitiesData.Add(entity.name, entity._SavedData);
    }
    ES2.Save(campEntitiesData, savePrefix + "CampEntities");

    // Pens are stored as two tags, which LoadCampEntities reassembles into one SavedData_Pens.
    ES2.Save(TPSingleton<Logic>.Get().PopupsRef.PensPopup._SavedData.FoodQuantity, savePrefix + "Pens_FoodQuantity");
    ES2.Save(TPSingleton<Logic>.Get().PopupsRef.PensPopup._SavedData.Pens, savePrefix + "Pens_Sheeps");

    ES2.Save(TPSingleton<Logic>.Get().PopupsRef.GardenPopup.GetSavedData(), savePrefix + "Garden_Parcels");

    ES2.Save(TPSingleton<Cooking>.Get().GetFoodToBeCookedList(), savePrefix + "Cooking_FoodToBeCooked");

    ES2.Save(TPSingleton<Logic>.Get().PopupsRef.HuntingPopup.GetTrapStates(), savePrefix + "Hunting_TrapStates");

    ES2.Save(TPSingleton<Logic>.Get().PopupsRef.DryerPopup.GetDryerSlotsSavedData(), savePrefix + "Dryer_DryerSlots");
  }

  protected void SaveDialogues(string savePrefix)
  {
    ES2.Save(DataNightDialogues.GetAlreadyPlayedDialoguesIds(), savePrefix + "Dialogues");
  }

  protected void SaveCraft(string savePrefix)
  {
    ES2.Save(TPSingleton<Crafting>.Get()._SavedData, savePrefix + "Craft");
  }

  protected void SaveCharacters(string savePrefix)
  {
    ES2.Save(TPSingleton<CharactersManager>.Get().GetCharactersSavedData(), savePrefix + "Characters");
  }

  protected void SaveDayManager(string savePrefix)
  {
    ES2.Save(TPSingleton<DayManager>.Get()._DayNumber, savePrefix + "CurrentDay");
    ES2.Save(TPSingleton<DayManager>.Get()._TimeOfDay, savePrefix + "CurrentTimeOfDay");
    ES2.Save(TPSingleton<DayManager>.Get()._WeatherManager.Weather, savePrefix + "Weather");
    ES2.Save(TPSingleton<DayManager>.Get()._TributeManager._Counter, savePrefix + "TributeCounter");
  }

  protected void SaveMisc(string savePrefix)
  {
    ES2.Save(TPSingleton<Logic>.Get()._Animosity.GetSaveData(), savePrefix + "Animosity");
    ES2.Save(TPSingleton<Logic>.Get()._Timer.GlobalTimer, savePrefix + "Timer");
  }

  protected void SaveMeta(string savePrefix)
  {
    // Writes 0.5, which Load accepts because it rejects only versions below 0.4.
    SaveVersion(savePrefix);

    ES2.Save(TPSingleton<CharactersManager>.Get()._NbCharactersAlive, savePrefix + "Nb_Survivors");

    // Local time formatted with the current culture's short patterns and stored as text.
    System.DateTime dt = System.DateTime.Now;
    ES2.Save(string.Format("{0} {1}", dt.ToShortDateString(), dt.ToShortTimeString()), savePrefix + "Timestamp");
  }
  #endregion

  #region Load Game

  /// <summary>
  /// Chargement de la save selon l'ID de profil et de checkpoint rentrés
  /// </summary>
  protected void Load()
  {
    // No profile means a new game, which also happens under DontLoad or under UseCustom with
    // ProfileID -1. Difficulty then comes from CustomDebug.
    if (_LoadProfileID == __PROFILE_NONE)
    {
      TPDebug.LogWarning("Trying to load a Game but profile not found. New Game with debug difficulty", this);
      TPSingleton<Logic>.Get()._DifficultySettings.Init(CustomDebug.Difficulty, CustomDebug.IronMan);
    }
    else
    {
      // Profile meta sets difficulty even when no game is resumed. The checkpoint file is read
      // only when _LoadedGame also holds.
      if (LoadProfileMeta(_LoadProfileID) && _LoadedGame)
      {
        string generalSavePrefix = GetSavePrefix(_LoadProfileID, _LoadCheckpointID, true);
        if (generalSavePrefix != null)
        {
          if (_extendedDebug.Logs)
            TPDebug.Log(string.Format("________ Load save {0}:{1} ________", _LoadProfileID, _LoadCheckpointID), this);

          try
          {
            // A missing SaveVersion tag is recorded as a failure and skips every Load step.
            if (CheckES2Tag(generalSavePrefix, "SaveVersion"))
            {
              // The version is exposed on SaveHelper only while the Load steps run, then reset to
              // -1.
              SaveHelper.CurrentlyLoadedFileVersion = ES2.Load<float>(generalSavePrefix + "SaveVersion");
              // A file written as 0.3 is rejected, while 0.4 and the current 0.5 load.
              if (SaveHelper.CurrentlyLoadedFileVersion < 0.4f)
              {
                TPDebug.LogError(string.Format("Obsolete savefile (version {0} | last supported {1}), cannot load", SaveHelper.CurrentlyLoadedFileVersion, 0.4f), this);
                _loadFailedInfos += "- save file version obsolete\n";
              }
              else
              {
                LoadRooms(generalSavePrefix);
                LoadCampEntities(generalSavePrefix);
                LoadGameFlags(generalSavePrefix);
                LoadCharacters(generalSavePrefix);
                LoadRessources(generalSavePrefix);
                LoadDialogues(generalSavePrefix);
                LoadCraft(generalSavePrefix);
                LoadDayManager(generalSavePrefix);
                LoadMisc(generalSavePrefix);
              }
              SaveHelper.CurrentlyLoadedFileVersion = -1f;
            }
          }
          catch (Exception e)
          {
            // An exception stops the remaining steps, and steps already run keep their effects.
            _loadFailedInfos += string.Format("- error while loading save file : {0}\n", e);
          }
        }
        else
        {
          _loadFailedInfos += "- save file not found or wrong profile/checkpoint\n";
        }
      }
    }
  }

  protected bool LoadProfileMeta(int profileID)
  {
    if (_extendedDebug.Logs)
      TPDebug.Log(string.Format("________ Loading Profile {0} Meta ________", profileID), this);

    try
    {
      SavedData_PlayerProfile playerProfileData = MenuSaveManager.GetPlayerProfileSavedData(profileID);
      if (playerProfileData != null)
      {
        TPSingleton<Logic>.Get()._DifficultySettings.Init(playerProfileData.Difficulty, playerProfileData.IronMan);
        return true;
      }
      else
      {
        _loadFailedInfos += "- profile loading failed\n";
        return false;
      }
    }
    catch (Exception e)
    {
      _loadFailedInfos += string.Format("- error while loading profile save file : {0}\n", e);
      return false;
    }
  }

  protected void LoadGameFlags(string savePrefix)
  {
    // Flag values are only staged in LoadedFlagValues, so they must arrive before GameFlags
    // initializes. An already-inited instance is reported, but loading continues.
    if (TPSingleton<GameFlags>.Get()._IsInited)
      TPDebug.LogError("fatal error : GameFlags is _Inited, but shouldn't be ! the loading will go bad...", this);

    if (_extendedDebug.Logs)
      TPDebug.Log("(with GameFlags NOT inited)", this);

    if (CheckES2Tag(savePrefix, "GameFlags"))
      TPSingleton<GameFlags>.Get().LoadedFlagValues = ES2.LoadDictionary<string, bool>(savePrefix + "GameFlags");
  }

  protected void LoadRessources(string savePrefix)
  {
    if (CheckES2Tag(savePrefix, "WaterSupplies"))
      TPSingleton<WaterSupplies>.Get().Load(ES2.LoadArray<float>(savePrefix + "WaterSupplies"));

    if (CheckES2Tag(savePrefix, "FireIntensity"))
      TPSingleton<FireIntensityManager>.Get().Load(ES2.Load<float>(savePrefix + "FireIntensity"));

    if (CheckES2Tag(savePrefix, "Inventory"))
      TPSingleton<Inventory>.Get().Load(ES2.LoadList<DataInventoryEntry>(savePrefix + "Inventory"));
  }

  protected void LoadDayManager(string savePrefix)
  {
    // Day and time are restored together or not at all. If CurrentDay is missing, && stops before
    // checking CurrentTimeOfDay, so only the first missing tag is reported.
    if (CheckES2Tag(savePrefix, "CurrentDay") && CheckES2Tag(savePrefix, "CurrentTimeOfDay"))
      TPSingleton<DayManager>.Get().Load(ES2.Load<int>(savePrefix + "CurrentDay"), ES2.Load<int>(savePrefix + "CurrentTimeOfDay"));

    if (CheckES2Tag(savePrefix, "Weather"))
      TPSingleton<DayManager>.Get()._WeatherManager.Weather = ES2.Load<E_Weather>(savePrefix + "Weather");

    if (CheckES2Tag(savePrefix, "TributeCounter"))
      TPSingleton<DayManager>.Get()._TributeManager.Load(ES2.Load<int>(savePrefix + "TributeCounter"));
  }

  protected void LoadRooms(string savePrefix)
  {
    if (CheckES2Tag(savePrefix, "Rooms"))
      TPSingleton<LevelData>.Get().LoadedDataRooms = ES2.Load2DArray<SavedData_Room>(savePrefix + "Rooms");

    // Uses ES2.Exists instead of CheckES2Tag because the tag is deleted whenever no room was being
    // explored, which is not a failure.
    if (ES2.Exists(savePrefix + "CurrentlyExploredRoom"))
      TPSingleton<Logic>.Get().CurrentlyExploredRoomAtStartupPos = ES2.Load<Vector2>(savePrefix + "CurrentlyExploredRoom");
  }

  protected void LoadCampEntities(string savePrefix)
  {
    // Camp Entities
    if (CheckES2Tag(savePrefix, "CampEntities"))
      TPSingleton<Logic>.Get().LoadedCampEntities = ES2.LoadDictionary<string, SavedData_CampEntity>(savePrefix + "CampEntities");

    // Pens
    SavedData_Pens pensData = new SavedData_Pens();
    if (CheckES2Tag(savePrefix, "Pens_FoodQuantity"))
      pensData.FoodQuantity = ES2.Load<int>(savePrefix + "Pens_FoodQuantity");
    if (CheckES2Tag(savePrefix, "Pens_Sheeps"))
      pensData.Pens = ES2.LoadArray<SavedData_Pen>(savePrefix + "Pens_Sheeps");
    TPSingleton<Logic>.Get().PopupsRef.PensPopup.Load(pensData);

    // Garden
    if (CheckES2Tag(savePrefix, "Garden_Parcels"))
      TPSingleton<Logic>.Get().PopupsRef.GardenPopup.Load(ES2.LoadArray<SavedData_GardenParcel>(savePrefix + "Garden_Parcels"));

    // Cooking
    if (CheckES2Tag(savePrefix, "Cooking_FoodToBeCooked"))
      TPSingleton<Cooking>.Get().Load(ES2.LoadList<DataInventoryEntry>(savePrefix + "Cooking_FoodToBeCooked"));

    // Hunting
    if (CheckES2Tag(savePrefix, "Hunting_TrapStates"))
      TPSingleton<Logic>.Get().PopupsRef.HuntingPopup.Load(ES2.LoadList<E_HuntingTrapState>(savePrefix + "Hunting_TrapStates"));

    // Dryer
    if (CheckES2Tag(savePrefix, "Dryer_DryerSlots"))
      TPSingleton<Logic>.Get().PopupsRef.DryerPopup.Load(ES2.LoadList<SavedData_DryerSlot>(savePrefix + "Dryer_DryerSlots"));
  }

  protected void LoadDialogues(string savePrefix)
  {
    if (CheckES2Tag(savePrefix, "Dialogues"))
      TPSingleton<Logic>.Get().LoadedDialoguesStates = ES2.LoadHashSet<int>(savePrefix + "Dialogues");
  }

  protected void LoadCraft(string savePrefix)
  {
    if (CheckES2Tag(savePrefix, "Craft"))
      TPSingleton<Crafting>.Get().Load(ES2.Load<SavedData_Craft>(savePrefix + "Craft"));
  }

  protected void LoadCharacters(string savePrefix)
  {
    if (CheckES2Tag(savePrefix, "Characters"))
      TPSingleton<CharactersManager>.Get().Load(ES2.LoadDictionary<string, SavedData_Character>(savePrefix + "Characters"));
  }

  protected void LoadMisc(string savePrefix)
  {
    if (CheckES2Tag(savePrefix, "Animosity"))
      TPSingleton<Logic>.Get()._Animosity.Load(ES2.Load<SavedData_Animosity>(savePrefix + "Animosity"));

    // chargement du timer
    if (CheckES2Tag(savePrefix, "Timer", false))
      TPSingleton<Logic>.Get()._Timer.GlobalTimer = ES2.Load<float>(savePrefix + "Timer");
  }
  #endregion

  /// <summary>
  /// Load common infos (dialogues already seen & tutorial popups already seen)
  /// </summary>
  protected void LoadGlobal()
  {
    // Passing true makes a missing global file return null, so a first run loads nothing here and
    // records no failure.
    string generalSavePrefix = GetGlobalSavePrefix(true);
    if (generalSavePrefix != null)
    {
      if (_extendedDebug.Logs)
        TPDebug.Log("________ Loading Global ________", this);

      try
      {
        if (CheckES2Tag(generalSavePrefix, "SaveVersion"))
        {
          SaveHelper.CurrentlyLoadedFileVersion = ES2.Load<float>(generalSavePrefix + "SaveVersion");
          // Global files below 0.3 are not read. WriteOnGlobalIfOldVersion only keeps the failure
          // out of _loadFailedInfos, so _LoadFailed stays false and later saves can rewrite the
          // file through SaveGlobal.
          if (SaveHelper.CurrentlyLoadedFileVersion < 0.3f)
          {
            if (!CustomDebug.WriteOnGlobalIfOldVersion)
            {
              TPDebug.LogError(string.Format("Obsolete global savefile (version {0} | last supported {1}), cannot load", SaveHelper.CurrentlyLoadedFileVersion, 0.3f), this);
              _loadFailedInfos += "- global savefile version is obsolete\n";
            }
          }
          else
          {
            // Both tags are optional, so a global file without them loads without a failure
            // record.
            if (CheckES2Tag(generalSavePrefix, "PlayedDialogues", false))
              TPSingleton<Logic>.Get().PopupsRef.DialoguePopup._PlayedDialogues = ES2.LoadHashSet<int>(generalSavePrefix + "PlayedDialogues");

            if (CheckES2Tag(generalSavePrefix, "AlreadySeenInfos", false))
              TPSingleton<Logic>.Get()._Tutorial.Load(ES2.LoadList<string>(generalSavePrefix + "AlreadySeenInfos"));
          }
          SaveHelper.CurrentlyLoadedFileVersion = -1f;
        }
      }
      catch (Exception e)
      {
        _loadFailedInfos += string.Format("- error while loading global save file : {0}\n", e);
      }
    }
  }

  /// <summary>
  /// Returns whether the tag exists. A missing tag never throws: when throwErrorIfNotFound is true
  /// it appends a line instead, which makes _LoadFailed true.
  /// </summary>
  protected bool CheckES2Tag(string savePrefix, string saveTag, bool throwErrorIfNotFound = true)
  {
    if (ES2.Exists(savePrefix + saveTag))
      return true;
    else if (throwErrorIfNotFound)
      _loadFailedInfos += string.Format("- {0} tag not found\n", saveTag);

    return false;
  }

  #region Save version

  /// <summary>
  /// Game and game-over files carry 0.5. Load's 0.4 threshold must stay at or below this value, or
  /// fresh saves would be rejected.
  /// </summary>
  public static void SaveVersion(string savePrefix)
  {
    ES2.Save(0.5f, savePrefix + "SaveVersion");
  }

  /// <summary>
  /// The global file carries 0.3, the lowest version LoadGlobal reads.
  /// </summary>
  public static void SaveGlobalVersion(string savePrefix)
  {
    ES2.Save(0.3f, savePrefix + "SaveVersion");
  }
  #endregion

  #region autosave for quit game

  protected override void OnApplicationQuit()
  {
    // A failed load skips the autosave so the partly loaded state doesn't overwrite the file it
    // came from. The save is neither forced nor a checkpoint, so blockers still apply.
    if (!_LoadFailed)
      Save(false, false);
  }

  #endregion

  #region Debug

  protected override void DebugInputs()
  {
    base.DebugInputs();

    // Calls the checkpoint overload directly, writing only the current file, and fires the saved
    // event whatever the result.
    if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S) && !_SaveBlocked)
    {
      Save(__CHECKPOINT_CURRENT);
      _OnGameSaved.Invoke();
    }
  }
  #endregion
}
