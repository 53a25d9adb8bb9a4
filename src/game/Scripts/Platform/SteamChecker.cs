/*
 * Sets the game's language from the Steam client's UI language the first time the game runs. Start
 * calls SetLanguageToSteamDefault, which acts only when PlayerPrefs has no "Language" entry, so a
 * saved choice takes precedence. SetLanguage maps a Steam language id to a game id through the
 * two-column Constants.__LANGUAGES table and falls back to the table's first row. It then saves
 * the result, and applies it if Localization is ready, only when Localization lists that language.
 */
using UnityEngine;

public class SteamChecker : TPSingleton<SteamChecker>
{
    [System.Serializable]
    public class SteamCheckerDebug
    {

    }

    public SteamCheckerDebug CustomDebug;

    protected void Start()
    {
        SetLanguageToSteamDefault();
    }

    public void SetLanguageToSteamDefault()
    {
        if (PlayerPrefs.GetString("Language", "None") == "None")
        {
            SetLanguage(Steamworks.SteamUtils.GetSteamUILanguage());
        }
    }

    /// <summary>
    /// Used to connect a Steam Language Id and a Game Language Id
    /// </summary>
    /// <seealso href="https://partner.steamgames.com/doc/store/localization#supported_languages"/>
    /// <param name="steamLanguageId">Steam language id as described in the <see href="https://partner.steamgames.com/doc/store/localization#supported_languages">Steam doc</see></param>
    public void SetLanguage(string steamLanguageId)
    {
        if (string.IsNullOrEmpty(steamLanguageId))
        {
            TPDebug.LogError("Can't set language because steamLanguageId is null or empty! Aborting..", this);
            return;
        }

        if (Localization.knownLanguages == null)
        {
            TPDebug.LogError("Can't set language because Localization.knownLanguages is null! Aborting..", this);
            return;
        }

        string gameLanguageId = null;
        // Column 0 holds Steam ids and column 1 holds game ids; the first matching row wins.
        for (int i = 0; i < Constants.__LANGUAGES.GetLength(0); i++)
        {
            if (Constants.__LANGUAGES[i, 0] == steamLanguageId)
            {
                gameLanguageId = Constants.__LANGUAGES[i, 1];
                break;
            }
        }

        if (string.IsNullOrEmpty(gameLanguageId))
        {
            if (_extendedDebug.Logs)
            {
                TPDebug.Log($"Language with steamLanguageId {steamLanguageId} is not supported in the game; defaulting to English", this);
            }
            // Row 0 is the fallback, which the log message above calls English.
            gameLanguageId = Constants.__LANGUAGES[0, 1];
        }

        // A game id missing from knownLanguages, the fallback included, is dropped without
        // logging, and nothing is saved.
        if (System.Array.IndexOf(Localization.knownLanguages, gameLanguageId) != -1)
        {
            // The live language changes only once Localization has been set; otherwise the choice
            // is written to PlayerPrefs alone.
            if (Localization.localizationHasBeenSet)
            {
                Localization.language = gameLanguageId;
            }
            PlayerPrefs.SetString("Language", gameLanguageId);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
