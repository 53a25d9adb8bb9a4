// Stand-in for NGUI: Localization, its table read from the CSV TextAsset "Localization" (src/Resources/Localization.csv):
// header KEY,<language>,<language>..., then one key per line; quoted fields may hold commas, quotes ("") and line breaks.
// The chosen language is kept in PlayerPrefs "Language"; a key with no entry comes back as the key itself.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    public delegate void OnLocalizeNotification();

    public static OnLocalizeNotification onLocalize;
    public static bool localizationHasBeenSet;
    static string[] mLanguages;
    static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static bool mTried;

    public static string[] knownLanguages { get { Load(); return mLanguages; } }

    public static string language
    {
        get
        {
            Load();
            if (mLanguages == null || mLanguages.Length == 0) return PlayerPrefs.GetString("Language", "English");
            string lang = PlayerPrefs.GetString("Language", mLanguages[0]);
            return Array.IndexOf(mLanguages, lang) >= 0 ? lang : mLanguages[0];
        }
        set
        {
            if (value == language) return;
            PlayerPrefs.SetString("Language", value);
            UIRoot.Broadcast("OnLocalize");
            onLocalize?.Invoke();
        }
    }

    static void Load()
    {
        if (mTried) return;
        mTried = true;
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null) { Debug.LogWarning("Localization: no Resources/Localization.csv"); return; }
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0) return;
        mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int i = 1; i < rows.Count; ++i)
            if (rows[i].Count > 0 && rows[i][0].Length > 0) mDictionary[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
        localizationHasBeenSet = true;
    }

    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
                row.Add(field.ToString()); field.Clear();
                if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        row.Add(field.ToString());
        if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
        return rows;
    }

    // The entry for the current language, else the first language's (an empty one too, as NGUI gives it), else the key.
    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key)) return key;
        Load();
        if (!mDictionary.TryGetValue(key, out string[] vals)) return key;
        int index = mLanguages != null ? Array.IndexOf(mLanguages, language) : -1;
        if (index >= 0 && index < vals.Length && vals[index].Length > 0) return vals[index];
        return vals.Length > 0 ? vals[0] : key;
    }

    public static string Format(string key, params object[] parameters)
    {
        string text = Get(key);
        try { return string.Format(text, parameters); }
        catch (FormatException) { Debug.LogError("Localization.Format: bad format for key " + key + ": " + text); return text; }
    }

    public static bool Exists(string key)
    {
        Load();
        return key != null && mDictionary.ContainsKey(key);
    }
}

// Puts Localization.Get(key) into the UILabel of its object when enabled and when the language changes.
public class UILocalize : MonoBehaviour
{
    public string key;

    void OnEnable() { OnLocalize(); }

    void OnLocalize()
    {
        if (string.IsNullOrEmpty(key)) return;
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Localization.Get(key);
    }
}
