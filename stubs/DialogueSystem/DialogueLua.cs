// Stand-in for the PixelCrushers Dialogue System: Lua variables (kept by the Dialogue Manager) and the link conditions that read them.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        public struct Result
        {
            readonly object _value;

            public Result(object value) { _value = value; }

            public string AsString { get { return _value == null ? "nil" : _value is bool ? ((bool)_value ? "true" : "false") : Convert.ToString(_value, CultureInfo.InvariantCulture); } }
            public bool AsBool { get { return _value is bool ? (bool)_value : AsString == "true"; } }
        }
    }

    public static class DialogueLua
    {
        public static void SetVariable(string variable, object value) { DialogueManager.Instance.Variables[variable] = value; }

        public static Lua.Result GetVariable(string variable)
        {
            object value;
            DialogueManager.Instance.Variables.TryGetValue(variable, out value);
            return new Lua.Result(value);
        }

        // Conditions as written on entries: empty, or clauses `Variable["Name"] == value` / `~= value` joined by `and`.
        internal static bool IsTrue(string conditions)
        {
            if (string.IsNullOrWhiteSpace(conditions)) return true;
            foreach (string clause in conditions.Split(new[] { " and " }, StringSplitOptions.RemoveEmptyEntries))
            {
                Match m = Regex.Match(clause.Trim(), "^Variable\\[\"(.+?)\"\\]\\s*(==|~=)\\s*\"?(.*?)\"?$");
                // A clause that doesn't match is logged and skipped, so it counts as passing; the
                // Dialogue System instead runs the whole condition string as Lua.
                if (!m.Success)
                {
                    Debug.LogWarning("Dialogue System stand-in: unsupported condition '" + clause + "'");
                    continue;
                }
                bool equal = GetVariable(m.Groups[1].Value).AsString == m.Groups[3].Value;
                if (equal != (m.Groups[2].Value == "==")) return false;
            }
            return true;
        }
    }
}
