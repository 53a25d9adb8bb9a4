/*
 * Carries the outcome of a finished run: the ending type, the days survived, an optional cause and
 * saved character data. Three static factories build it, and each fills only the type, the day
 * count and, for bad ends, the cause.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataGameOverInfos
{
    public E_GameOverType GameOverType;
    public int DaySurvived;
    /// <summary>
    /// Left empty for good and neutral ends. Both bad-end factories overwrite it, one with a cause
    /// and the other with a dead character's ID.
    /// </summary>
    public string BadEndingCause = string.Empty; // ex : "BjornFight"
    public const string __BADENDINGCAUSE_BJORNFIGHT = "BjornFight";
    public const string __BADENDINGCAUSE_DEMO = "Demo";
	/// <summary>
	/// None of the factories fills this, so it stays null until it is assigned after creation.
	/// </summary>
	public Dictionary<string, SavedData_Character> CharactersSavedData;

	public static DataGameOverInfos CreateMainCharacterDeadGameOverInfos(int daySurvived, string deadCharacterID)
	{
		DataGameOverInfos out_gameOverInfos = new DataGameOverInfos();

        out_gameOverInfos.GameOverType = E_GameOverType.BadEnd;
        out_gameOverInfos.DaySurvived = daySurvived;
        out_gameOverInfos.BadEndingCause = deadCharacterID;

		return out_gameOverInfos;
	}

    public static DataGameOverInfos CreateBadGameOverInfos(int daySurvived, string badEndingCause)
    {
        DataGameOverInfos out_gameOverInfos = new DataGameOverInfos();

        out_gameOverInfos.GameOverType = E_GameOverType.BadEnd;
        out_gameOverInfos.DaySurvived = daySurvived;
        out_gameOverInfos.BadEndingCause = badEndingCause;

        return out_gameOverInfos;
    }

    public static DataGameOverInfos CreateGoodGameOverInfos(int daySurvived, bool neutral)
    {
        DataGameOverInfos out_gameOverInfos = new DataGameOverInfos();

        out_gameOverInfos.GameOverType = neutral ? E_GameOverType.NeutralEnd : E_GameOverType.GoodEnd;
        out_gameOverInfos.DaySurvived = daySurvived;

        return out_gameOverInfos;
    }
}
