using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game-wide constants: version, languages, layers and UI colours.
/// </summary>
public static class Constants
{
    #region Delegates
    public delegate void CharacterTargetsDelegate(List<CharacterEntity> targets);
    #endregion

    #region Game
    public const string __GAME_VERSION = "1.0";

    /// <summary>
    /// Steam language id (https://partner.steamgames.com/doc/store/localization#supported_languages) → game language id.
    /// The first row is the default language.
    /// </summary>
    public static readonly string[,] __LANGUAGES = new string[,]
    {
        { "english", "English" },
        { "french", "Français" },
        { "german", "Deutsch" },
        { "russian", "Русский" },
    };
    #endregion

    #region Layers
    public const int __LAYER_DEFAULT = 0;
    public const int __LAYER_ENTITY = 8;
    public const int __LAYER_CAMP_SLOTS = 9;
    public const int __LAYER_CAMP_BG = 10;
    public const int __LAYER_DONT_BLUR = 11;
    public const int __LAYER_LUT_MASK = 12;
    #endregion

    #region Colors
    public static readonly Color __REQUIRMENT_OK = new Color(0.45f, 0.85f, 0.35f);
    public static readonly Color __REQUIRMENT_OK_WHITEBG = new Color(0.15f, 0.5f, 0.1f);
    public static readonly Color __REQUIRMENT_NOTOK = new Color(0.9f, 0.25f, 0.2f);
    #endregion
}
