/*
 * Reads, writes and prunes the per-profile save data kept through ES2 for the main menu. Each
 * profile folder holds one profile file plus checkpoint save files, and GetProfileSaveFilesIds
 * lists them with the profile file's entry blanked so callers deal only with checkpoints. The
 * latest-save queries all go through LatestSaveId, which picks the file named for checkpoint -1
 * when present and otherwise the name that sorts highest as text. GetCheckpointIndexFromSaveName
 * then turns that name back into an index. Awake must run ES2.Init before any of these calls, and
 * Start removes profiles 0 to 2 when they exist but their file list is empty.
 */
using System.IO;
using System.Linq;
using System;
using CydaRex;

/// <summary> Manager that is in charge of handling info about profiles in save files. </summary>
public class MenuSaveManager : TPSingleton<MenuSaveManager>
{
    //============================================================================================================================
    protected bool _isSteamVersion = false;

    //============================================================================================================================
    #region Debug

    /// <summary>
    /// Save manager debug settings.
    /// </summary>
    [Serializable]
    public class SaveManagerDebug
    {
    }   // Nested class SaveManagerDebug

    /// <summary> Toggle debug settings. </summary>
    public SaveManagerDebug CustomDebug;


    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    #endregion
    //============================================================================================================================
    protected override void Awake()
    {
        base.Awake();

        // ES2.Init sets up the storage library; every load, save, exists and delete call below
        // depends on it, so it runs right after the base Awake.
        ES2.Init();

        // The build counts as Steam whenever a SteamChecker singleton can be found; in this class
        // the flag is read only by the logging below.
        _isSteamVersion = TPSingleton<SteamChecker>.Get(true) != null;
        if (_extendedDebug.Logs)
        {
            // This message may be problematic if you forget an executable from build (test steam workshop files)
            // but better safe than sorry, taking care of the player progress is safe being somewhat annoying
            TPDebug.LogWarning("Is this STEAM build? " + _isSteamVersion, this);

            if (_isSteamVersion)
            {
                // Reports the Steam user ID when Steamworks is ready, and logs an error when a
                // Steam build has no initialized SteamManager.
                if (SteamManager.Initialized)
                {
                    TPDebug.Log("Steam user ID is " + Steamworks.SteamUser.GetSteamID());
                }
                else
                {
                    TPDebug.LogError("It is supposed to be Steam version but SteamManager isn't initialized! This may really be dangerous towards save files...");
                }
            }
        }
    }

    //============================================================================================================================
    // Use this for initialization
    protected void Start()
    {
        // Make sure we don't have empty profiles that would hinder game's startup
        for (int p = 0; p < 3; ++p)
        {
            // ProfileExist is checked first, so IsProfileEmpty only lists folders already known to
            // exist.
            if (ProfileExist(p) && IsProfileEmpty(p))
            {
                DeleteProfile(p);
            }
        }
    }

    //============================================================================================================================
    public bool IsIdForProfileSaveFile(string idToCheck) { return idToCheck == SaveManager.GetProfileSaveFileName(); }


    //============================================================================================================================
    public static string[] GetProfileSaveFilesIds(int profileId)
    {
        // The returned array keeps one slot per file. The profile file's slot is set to null
        // rather than removed, so callers must skip null entries, as DeleteCheckpointsSuperiorTo
        // does.
        string[] filesIds = ES2.GetFiles(SaveManager.GetProfileFolderPath(profileId));
        if (filesIds != null)
        {
            string profileSaveId = SaveManager.GetProfileSaveFileName();
            int indexOfProfileSave = Array.FindIndex(filesIds, s => s == profileSaveId);
            if (indexOfProfileSave != -1)
            {
                filesIds[indexOfProfileSave] = null;
            }
        }

        return filesIds;
    }
    //============================================================================================================================
    public static SavedData_PlayerProfile GetPlayerProfileSavedData(int profileID)
    {
        // With checkIfFileExists set, a null prefix means there is nothing to load, and the method
        // returns null.
        string path = SaveManager.GetProfileSavePrefix(profileID, checkIfFileExists: true);
        if (path != null)
        {
            try
            {
                // The version goes into the shared SaveHelper.CurrentlyLoadedFileVersion. It stays
                // set after a successful load and is reset to -1 on any path that falls through
                // the try block without returning.
                SaveHelper.CurrentlyLoadedFileVersion = ES2.Load<float>(path + "SaveVersion");

                // Files older than version 0.4 are refused. For example, 0.35 logs this error and
                // the method returns null, while 0.4 itself loads.
                if (SaveHelper.CurrentlyLoadedFileVersion < 0.4f)
                {
                    TPDebug.LogError("Obsolete profile savefile (version " + SaveHelper.CurrentlyLoadedFileVersion + " | last supported " + 0.4f + "), cannot load");
                }
                else
                {
                    // Key names are appended to the prefix; this "Profiles" key matches the one
                    // SavePlayerProfileData_Internal writes.
                    path += "Profiles";
                    if (ES2.Exists(path))
                    {
                        return ES2.Load<SavedData_PlayerProfile>(path);
                    }
                }

                SaveHelper.CurrentlyLoadedFileVersion = -1f;
            }
            catch (Exception e)
            {
                // Any exception thrown while loading is logged and turned into a null result.
                TPDebug.LogError("Error while loading profile " + profileID + " savedata : " + e);
                return null;
            }
        }

        return null;
    }

    //============================================================================================================================
    public static void SavePlayerProfileData_Internal(int profileId, SavedData_PlayerProfile profileData)
    {
        // The prefix is requested without requiring an existing file, so a brand-new profile can
        // be written. The version is saved first, so the reader's 0.4 gate accepts the data that
        // follows.
        string profilePath = SaveManager.GetProfileSavePrefix(profileId, checkIfFileExists: false);
        if (profilePath != null)
        {
            SaveManager.SaveVersion(profilePath);

            ES2.Save(profileData, profilePath + "Profiles");
        }
    }

    //============================================================================================================================
    public void SavePlayerProfileData(int profileId, SavedData_PlayerProfile profileData)
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log(string.Format("________ Saving Player Profile {0} ________", profileId), this);
        }

        // Logs only when extended debug logs are on, then delegates to the static writer.
        SavePlayerProfileData_Internal(profileId, profileData);
    }

    //============================================================================================================================
    public SavedData_PlayerProfile LoadPlayerProfileData(int profileId)
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log(string.Format("________ Loading Player Profile {0} ________", profileId), this);
        }

        return GetPlayerProfileSavedData(profileId);
    }

    //============================================================================================================================
    #region Save slot info

    //============================================================================================================================
    public bool IsIdForSaveFile(string idToCheck, int checkpoint = -1) { return idToCheck == SaveManager.GetSaveFileName(checkpoint); }

    //============================================================================================================================
    public bool ProfileExist(int profileId = 0)
    {
        // A null folder path counts as no profile and is never passed to ES2.
        string folderPath = SaveManager.GetProfileFolderPath(profileId);
        return folderPath != null && ES2.Exists(folderPath);
    }

    //============================================================================================================================
    public void DeleteProfile(int profileId = 0)
    {
        string folderPath = SaveManager.GetProfileFolderPath(profileId);
        if (folderPath != null && ES2.Exists(folderPath))
        {
            // Removes the whole profile folder, including the profile file and every checkpoint in
            // it. Start calls this for empty profiles, and DeleteCheckpointsSuperiorTo calls it
            // for a new game (-2).
            ES2.Delete(folderPath);
        }
    }

    //============================================================================================================================
    private bool IsProfileEmpty(int profile = 0) { return GetProfileSaveFilesIds(profile).Length == 0; }

    //============================================================================================================================
    public SaveSlotData LoadSaveSlotData(int checkpointNumber, int profileIndex = -1)
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log(string.Format("________ Loading Save slot Info (profile = {0}, checkpoint = {1})________", profileIndex, checkpointNumber), this);
        }
        // profileIndex defaults to -1, and checkpoint -1 names the latest save file. The four keys
        // read below make up the slot summary.
        string path = SaveManager.GetSavePrefix(profileIndex, checkpointNumber);
        if (path != null && ES2.Exists(path))
        {
            int days = ES2.Load<int>(path + "CurrentDay");
            int timeOfDay = ES2.Load<int>(path + "CurrentTimeOfDay");
            int survivors = ES2.Load<int>(path + "Nb_Survivors");
            string timestamp = ES2.Load<string>(path + "Timestamp");

            return new SaveSlotData(days, timeOfDay, survivors, timestamp) { CheckpointIndex = checkpointNumber };
        }

        //  if not found, check for latest saved file
        if (checkpointNumber == -1)
        {
            // Only a missing latest file falls back to LatestSave, which finds the highest-sorting
            // checkpoint and reloads it through this method with that index. A missing numbered
            // checkpoint returns null.
            return LatestSave(profileIndex);
        }

        return null;
    }

    #endregion
    //============================================================================================================================
    #region Save manipulation

    public static int InvertedAlphaNumericalSort(string id1, string id2)
    {
        //  use inverted number sort for the 'latest file' naming convention
        return -string.Compare(id1, id2);
    }

    //============================================================================================================================
    public void CopyCheckpointAsCurrent(int profileId, int checkpointNumber = -1)
    {
        //  do nothing if file doesn't exist
        string path = SaveManager.GetSaveFilePath(profileId, checkpointNumber);
        // Copying over the -1 file makes the chosen checkpoint the one LatestSaveId returns first.
        // The write uses File.Copy on the path rather than ES2.
        if (ES2.Exists(path))
        {
            //  copy path into current file
            File.Copy(path, SaveManager.GetSaveFilePath(profileId, -1), overwrite: true);
        }
    }

    //============================================================================================================================
    public void Delete(int profileId, int checkpointNumber = -1)
    {
        string filePath = SaveManager.GetSaveFilePath(profileId, checkpointNumber);
        if (ES2.Exists(filePath))
        {
            ES2.Delete(filePath);
        }
    }

    //============================================================================================================================
    public void Delete(string fileName)
    {
        // Takes a full path, as DeleteCheckpointsSuperiorTo builds it from the folder path plus a
        // file id.
        if (ES2.Exists(fileName))
        {
            ES2.Delete(fileName);
        }
    }

    //============================================================================================================================
    public void DeleteCheckpointsSuperiorTo(int profileId, int checkpointNumber)
    {
        // -1 means the latest save was chosen, so no save is newer and nothing is deleted.
        if (checkpointNumber == -1)
        {
            return;
        }
        else if (checkpointNumber == -2)
        {
            // -2 is MenuLogic.__SAVEFILE_DEFAULT, which means a new game or a reset, so the whole
            // profile folder is removed.
            DeleteProfile(profileId);
            return;
        }
        
        //  delete the latest save file the desired save file is not the latest
        Delete(profileId, -1);

        //  get list of previous save files for that profile
        string folderPath = SaveManager.GetProfileFolderPath(profileId);
        // The files are listed after the latest file has been deleted, so that file is no longer
        // in this array.
        string[] filesIds = GetProfileSaveFilesIds(profileId);

        //  sort them in descending order (latest first)
        Array.Sort(filesIds, InvertedAlphaNumericalSort);

        //  we're looking for the desired savefile
        //  when desired savefile is found, every subsequent save can be deleted
        //  in a descending ordered sorted array, all subsequent saves are located before the index
        for (int i = 0; i < filesIds.Length; ++i)
        {
            // Null entries come from the profile file's blanked slot. Because string.Compare ranks
            // null below any string, the inverted sort puts them last.
            if (string.IsNullOrEmpty(filesIds[i]))  // sanity check, required to ignore the profile save file
            {
                continue;
            }

            // For example, checkpoints 1, 2 and 3 sorted as text give 3, 2, 1. Choosing 2 deletes
            // 3 and stops at 2, keeping 2 and 1.
            if (IsIdForSaveFile(filesIds[i], checkpointNumber))
            {
                return;
            }

            // Ids are bare file names, so the folder path is prepended to reach the file.
            Delete(folderPath + filesIds[i]);
        }
    }

    #endregion
    #region Latest save check

    //============================================================================================================================
    public string LatestSaveId(string[] ids)
    {
        // A null or empty list yields null, which every caller in this class treats as no save
        // found.
        if (ids == null || ids.Length == 0)
        {
            return null;
        }

        //  avoid sorting if there are only one file with 'latest' suffix in id list
        //  (saves re-loading checkpoint sub-saves and deleting file that were previously loaded)
        var latestId = SaveManager.GetSaveFileName(-1);
        // The latest-named file wins outright whenever it is present, with no sort needed;
        // Array.Find returns null when it is absent.
        if (Array.Find(ids, s => s == latestId) != null)
        {
            return latestId;
        }

        //  use inverted number sort for the 'latest file' naming convention
        Array.Sort(ids, InvertedAlphaNumericalSort);

        // The sort works in place on the caller's array. Afterwards the name that sorts highest as
        // text comes first, and any nulls come last.
        return ids[0];
    }

    //============================================================================================================================
    public bool LatestSaveIndex(int profileId, out int saveIndex)
    {
        string id = LatestSaveId(GetProfileSaveFilesIds(profileId));
        if (string.IsNullOrEmpty(id))
        {
            TPDebug.LogError("LatestSaveIndex() => no save found for profile " + profileId + "! Aborting...", this);
            // -2 equals MenuLogic.__SAVEFILE_DEFAULT, the new-game value, and false tells the
            // caller that no index was found.
            saveIndex = -2;
            return false;
        }

        return GetCheckpointIndexFromSaveName(id, out saveIndex);
    }

    //============================================================================================================================
    public SaveSlotData LatestSave(int profileId)
    {
        string id = LatestSaveId(GetProfileSaveFilesIds(profileId));
        if (string.IsNullOrEmpty(id))
        {
            TPDebug.LogError("LatestSave() => no save found for profile " + profileId + "! Aborting...", this);
            return null;
        }

        int index;
        // A name that fails to parse gives null, the same result as a missing save.
        if (GetCheckpointIndexFromSaveName(id, out index))
        {
            return LoadSaveSlotData(index, profileId);
        }

        return null;
    }

    //============================================================================================================================
    public bool IsLatestSave(int checkpoint, int profile = -1)
    {
        string id = LatestSaveId(GetProfileSaveFilesIds(profile));
        if (string.IsNullOrEmpty(id))
        {
            TPDebug.LogError("IsLatestSave() => no save found for profile " + profile + "! Aborting...", this);
            return false;
        }

        int index;
        if (GetCheckpointIndexFromSaveName(id, out index))
        {
            // Returns true only when the given checkpoint equals the parsed index; -1 matches when
            // the latest-named file exists.
            return checkpoint == index;
        }

        return false;
    }

    //============================================================================================================================
    public bool GetCheckpointIndexFromSaveName(string saveName, out int checkpoint)
    {
        //  if saveName matches the current save format, then return
        if (IsIdForSaveFile(saveName))
        {
            // The latest file's name maps to -1, the same checkpoint value this class uses for it
            // everywhere. Any other name is split on '_' and '.', and its second piece is parsed
            // as the number.
            checkpoint = -1;
            return true;
        }

        //  assumes explicit file name
        return Int32.TryParse(saveName.Split(new char[] { '_', '.' })[1], out checkpoint);
    }

    #endregion
}
