/*
 * Gathers stateless helpers, many written as extension methods, which callers use directly. Some
 * build on others: RandomIntInRange orders its range through EnsureVectorIsMinMax, Shuffle relies
 * on Swap, and the NGUI text builders all go through NguiFormattedValue, SignColor and ColorToHex.
 * The only shared state is read-only: error sentinels, two fixed sign colours, and the
 * localization language, which is read on every letter-key check. Random helpers draw from
 * UnityEngine.Random, so they follow its global seed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static toolbox of the library: maths, random, enums, strings, hierarchy, inputs and NGUI text helpers.
/// </summary>
public static class TPHelpers
{
    #region Enums
    public enum E_GenericComparison
    {
        /// <summary>
        /// Error (-1) matches no case in GenericComparison, so it logs an error and yields false;
        /// ToText renders it as "?".
        /// </summary>
        Error = -1,
        Equal,
        NotEqual,
        Less,
        LessEqual,
        More,
        MoreEqual,
    }
    #endregion

    #region Constants
    /// <summary>
    /// Error sentinels for value types that cannot be null; the colour uses -1 channels, outside
    /// the usual 0..1 range.
    /// </summary>
    public static readonly Vector2 __VECTOR2_ERROR = new Vector2(float.MinValue, float.MinValue);
    public static readonly Vector3 __VECTOR3_ERROR = new Vector3(float.MinValue, float.MinValue, float.MinValue);
    public static readonly Color __COLOR_ERROR = new Color(-1f, -1f, -1f, -1f);

    /// <summary>
    /// Fixed colours picked by SignColor for favourable and unfavourable values.
    /// </summary>
    private static readonly Color __POSITIVE_COLOR = new Color(0.3f, 0.75f, 0.3f);
    private static readonly Color __NEGATIVE_COLOR = new Color(0.85f, 0.25f, 0.2f);
    #endregion

    #region Comparison
    public static bool GenericComparison<T>(T a, T b, E_GenericComparison comparison) where T : IComparable<T>
    {
        // Every mode reads only the sign of CompareTo, e.g. a=3, b=5 gives a negative result,
        // making Less, LessEqual and NotEqual true.
        int cmp = a.CompareTo(b);
        switch (comparison)
        {
            case E_GenericComparison.Equal: return cmp == 0;
            case E_GenericComparison.NotEqual: return cmp != 0;
            case E_GenericComparison.Less: return cmp < 0;
            case E_GenericComparison.LessEqual: return cmp <= 0;
            case E_GenericComparison.More: return cmp > 0;
            case E_GenericComparison.MoreEqual: return cmp >= 0;
        }
        TPDebug.LogError("GenericComparison() => invalid comparison type " + comparison);
        return false;
    }

    /// <summary>
    /// Operator symbol for display; Error and any undefined value give "?".
    /// </summary>
    public static string ToText(this E_GenericComparison comparison)
    {
        switch (comparison)
        {
            case E_GenericComparison.Equal: return "==";
            case E_GenericComparison.NotEqual: return "!=";
            case E_GenericComparison.Less: return "<";
            case E_GenericComparison.LessEqual: return "<=";
            case E_GenericComparison.More: return ">";
            case E_GenericComparison.MoreEqual: return ">=";
        }
        return "?";
    }

    public static bool IsApproxEqual(float a, float b, float tolerance)
    {
        // Inclusive: a difference exactly equal to the tolerance counts as equal, and a tolerance
        // of 0 demands exact equality.
        return Mathf.Abs(a - b) <= tolerance;
    }
    #endregion

    #region Maths
    public static float Clamp(float value, Vector2 range)
    {
        // Bounds are sorted first, so a reversed range such as (10, 2) still clamps 12 to 10.
        return Mathf.Clamp(value, Mathf.Min(range.x, range.y), Mathf.Max(range.x, range.y));
    }

    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // Equal source bounds would divide by zero, so every input maps to from2 instead.
        if (from1 == to1)
            return from2;
        // Linear and unclamped: 5 in 0..10 maps to 50 in 0..100, while 15 maps to 150.
        return from2 + (value - from1) * (to2 - from2) / (to1 - from1);
    }

    public static float RoundToQuarter(float value)
    {
        // Rounds to the nearest 0.25: 1.13 * 4 = 4.52 rounds to 5, giving 1.25; exact halves
        // follow Mathf.Round's round-to-even, so 0.125 becomes 0.
        return Mathf.Round(value * 4f) / 4f;
    }

    public static Vector2 EnsureVectorIsMinMax(Vector2 v)
    {
        return v.x <= v.y ? v : new Vector2(v.y, v.x);
    }

    public static Vector2 EnsureVectorIsPositiveAndMinMax(Vector2 v)
    {
        // Takes absolute values before ordering, so (-5, 2) becomes (2, 5).
        return EnsureVectorIsMinMax(new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y)));
    }

    public static float GetValueAsPercentage01(float value, float max, float min)
    {
        // Max comes before min in the parameters; equal bounds return 0 rather than divide by
        // zero.
        if (max == min)
            return 0f;
        // Not clamped: 15 with min 0 and max 10 gives 1.5, and values below min go negative.
        return (value - min) / (max - min);
    }

    public static float GetValueAsPercentage(float value, float max, float min)
    {
        return GetValueAsPercentage01(value, max, min) * 100f;
    }

    public static void RGBToHSV(Color color, out float h, out float s, out float v)
    {
        Color.RGBToHSV(color, out h, out s, out v);
    }

    public static Color HSVToRGB(float h, float s, float v)
    {
        // Wraps hue into 0..1 (1.25 becomes 0.25, -0.25 becomes 0.75) and scales it to six sectors
        // of the colour wheel.
        h = Mathf.Repeat(h, 1f) * 6f;
        // The modulo keeps the sector within 0..5; f is the fractional position inside the sector.
        int sector = Mathf.FloorToInt(h) % 6;
        float f = h - Mathf.Floor(h);
        // For h = 0.5, s = 1, v = 1: sector 3, f = 0, p = 0, q = 1, so case 3 returns (0, 1, 1),
        // cyan.
        float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
        switch (sector)
        {
            case 0: return new Color(v, t, p);
            case 1: return new Color(q, v, p);
            case 2: return new Color(p, v, t);
            case 3: return new Color(p, q, v);
            case 4: return new Color(t, p, v);
            default: return new Color(v, p, q);
        }
    }
    #endregion

    #region Random
    public static bool RandomBool()
    {
        return UnityEngine.Random.value < 0.5f;
    }

    public static float RandomFloatInRange(this Vector2 range)
    {
        // The float Random.Range includes both ends; the bounds are used as given, without
        // ordering.
        return UnityEngine.Random.Range(range.x, range.y);
    }

    public static int RandomIntInRange(Vector2 range)
    {
        Vector2 r = EnsureVectorIsMinMax(range);
        // The integer Random.Range excludes its maximum, hence the +1: (1.4, 3.6) rounds to 1 and
        // 4 and returns 1, 2, 3 or 4.
        return UnityEngine.Random.Range(Mathf.RoundToInt(r.x), Mathf.RoundToInt(r.y) + 1);
    }

    public static float RandomIfNotEqual(float a, float b)
    {
        return a == b ? a : UnityEngine.Random.Range(a, b);
    }

    public static T RandomElement<T>(this T[] array)
    {
        // Null or empty input returns default(T), which cannot be told apart from a real element
        // with that value.
        if (array == null || array.Length == 0)
            return default(T);
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T RandomElement<T>(this List<T> list)
    {
        if (list == null || list.Count == 0)
            return default(T);
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void Shuffle<T>(List<T> list)
    {
        // Fisher-Yates: each position from the end swaps with a random index at or below it, so
        // every ordering is equally likely; lists of 0 or 1 elements stay as they are.
        for (int i = list.Count - 1; i > 0; i--)
        {
            Swap(list, i, UnityEngine.Random.Range(0, i + 1));
        }
    }

    public static void Swap<T>(List<T> list, int indexA, int indexB)
    {
        T tmp = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = tmp;
    }
    #endregion

    #region Types & Enums
    public static string TypeName<T>()
    {
        // Lower-cases the short type name without its namespace: List<int> gives "list`1".
        return typeof(T).Name.ToLower();
    }

    public static object GetDefault(Type type)
    {
        // Activator builds a zero-filled instance for value types, matching default(T); reference
        // types yield null.
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }

    public static int EnumAsIndex<T>(this T value) where T : struct, Enum
    {
        // Returns the underlying numeric value, so explicitly numbered members give those numbers,
        // not their declaration position.
        return Convert.ToInt32(value);
    }

    public static T HighestValueInEnum<T>() where T : struct, Enum
    {
        // Max compares members numerically; an enum without members makes Max throw.
        return ((T[])Enum.GetValues(typeof(T))).Max();
    }

    public static int HighestValueInEnumAsIndex<T>() where T : struct, Enum
    {
        return EnumAsIndex(HighestValueInEnum<T>());
    }
    #endregion

    #region Collections & Strings
    public static void ForEach<K, V>(Dictionary<K, V> dictionary, Action<K, V> action)
    {
        // Iterates a copy of the pairs, so the action may add or remove entries without
        // invalidating the enumeration.
        foreach (KeyValuePair<K, V> pair in new List<KeyValuePair<K, V>>(dictionary))
        {
            action(pair.Key, pair.Value);
        }
    }

    public static string PrintableCSV<T>(List<T> list, Func<T, string> toString)
    {
        // A null list and an empty list both give an empty string.
        return list == null ? string.Empty : string.Join(", ", list.Select(toString));
    }

    public static string RemoveFirstOccurrence(string source, string toRemove)
    {
        // Ordinal, case-sensitive match; only the first hit is removed.
        int index = source.IndexOf(toRemove, StringComparison.Ordinal);
        return index < 0 ? source : source.Remove(index, toRemove.Length);
    }

    public static string RemoveWhitespace(string source)
    {
        return new string(source.Where(c => !char.IsWhiteSpace(c)).ToArray());
    }

    public static string GetFloatSignString(float value, bool includeMinus = false)
    {
        // Zero gets no sign, and negatives get "-" only when includeMinus is set.
        if (value > 0f)
            return "+";
        return value < 0f && includeMinus ? "-" : string.Empty;
    }
    #endregion

    #region Hierarchy
    public static T AddComponentIfMissing<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        // Unity's overloaded == also treats a destroyed component as null, so a new one is added
        // in that case.
        if (component == null)
            component = go.AddComponent<T>();
        return component;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        // Starts at the object itself and climbs to the root; a null object returns null.
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null)
                return component;
        }
        return null;
    }

    public static Transform RecursiveFind(Transform root, string name)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            // Depth-first: each child is tested before its own descendants, and the root's own
            // name is never tested.
            if (child.name == name)
                return child;
            Transform found = RecursiveFind(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static void RecursiveGetComponents<T>(Transform root, ref T[] components) where T : Component
    {
        // Existing entries are kept and new ones appended; GetComponentsInChildren(true) includes
        // the root and inactive objects, so two calls on the same root list components twice.
        List<T> list = new List<T>(components ?? new T[0]);
        list.AddRange(root.GetComponentsInChildren<T>(true));
        components = list.ToArray();
    }

    public static void DestroyChildren(Transform root)
    {
        // Object.Destroy is deferred to the end of the frame, so the children still count in
        // childCount right after this returns.
        for (int i = root.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(root.GetChild(i).gameObject);
        }
    }

    public static void RemoveCloneStringFromName(GameObject go)
    {
        // Removes every "(Clone)" occurrence, then trims the surrounding spaces.
        go.name = go.name.Replace("(Clone)", string.Empty).Trim();
    }

    public static void SetLayerRecursively(GameObject go, int layer, List<int> excludedLayers = null)
    {
        // The exclusion tests the object's current layer; excluded objects keep it, but their
        // children are still visited.
        if (excludedLayers == null || !excludedLayers.Contains(go.layer))
            go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetLayerRecursively(go.transform.GetChild(i).gameObject, layer, excludedLayers);
        }
    }

    public static void OffsetAllChildrenRenderersSortingOrder(GameObject root, int offset)
    {
        foreach (Renderer r in root.GetComponentsInChildren<Renderer>(true))
        {
            // Inactive renderers are shifted too; the offset adds to each renderer's current
            // order.
            r.sortingOrder += offset;
        }
    }

    public static void NguiOffsetAllChildrenDepth(GameObject root, int offset)
    {
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(true))
        {
            w.depth += offset;
        }
    }

    /// <summary>Normalized pivot (0..1) of the sprite.</summary>
    public static Vector2 GetSpritePivot(Sprite sprite)
    {
        // A missing sprite or a zero-sized rect returns the centre rather than dividing by zero.
        if (sprite == null || sprite.rect.width == 0f || sprite.rect.height == 0f)
            return new Vector2(0.5f, 0.5f);
        // sprite.pivot is in pixels within the sprite rect; pivot (16, 0) in a 32x32 rect gives
        // (0.5, 0).
        return new Vector2(sprite.pivot.x / sprite.rect.width, sprite.pivot.y / sprite.rect.height);
    }

    public static IEnumerator DelayAction(object waitInstruction, Action action)
    {
        // The routine runs only when passed to StartCoroutine; Unity waits on the yielded
        // instruction, and a null action is skipped.
        yield return waitInstruction;
        if (action != null)
            action();
    }
    #endregion

    #region Inputs
    public static bool AnyEnterKeyPressed()
    {
        return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter);
    }

    // The letter keys follow the keyboard layout of the language: ZQSD on french (AZERTY) keyboards, WASD otherwise.
    private static bool _IsAzerty { get { return Localization.language == "Français"; } }

    private static bool CheckKeys(Func<KeyCode, bool> check, KeyCode arrow, KeyCode qwerty, KeyCode azerty, bool includeLetters)
    {
        // Arrow keys always count; the letter key is checked only when includeLetters is set, and
        // its layout is chosen on each call.
        return check(arrow) || (includeLetters && check(_IsAzerty ? azerty : qwerty));
    }

    public static bool IsLocalizedUpKeyDown(bool includeLetters = true)
    {
        // Up uses W, or Z on AZERTY; GetKeyDown is true only on the press frame.
        return CheckKeys(Input.GetKeyDown, KeyCode.UpArrow, KeyCode.W, KeyCode.Z, includeLetters);
    }

    public static bool IsLocalizedDownKeyDown(bool includeLetters = true)
    {
        // S sits in the same place on both layouts, so both letter arguments are S.
        return CheckKeys(Input.GetKeyDown, KeyCode.DownArrow, KeyCode.S, KeyCode.S, includeLetters);
    }

    public static bool IsLocalizedLeftKeyPressed(bool includeLetters = true)
    {
        // GetKey stays true while held; left uses A, or Q on AZERTY.
        return CheckKeys(Input.GetKey, KeyCode.LeftArrow, KeyCode.A, KeyCode.Q, includeLetters);
    }

    public static bool IsLocalizedRightKeyPressed(bool includeLetters = true)
    {
        return CheckKeys(Input.GetKey, KeyCode.RightArrow, KeyCode.D, KeyCode.D, includeLetters);
    }

    public static bool IsLocalizedLeftKeyUp(bool includeLetters = true)
    {
        // GetKeyUp is true only on the release frame.
        return CheckKeys(Input.GetKeyUp, KeyCode.LeftArrow, KeyCode.A, KeyCode.Q, includeLetters);
    }

    public static bool IsLocalizedRightKeyUp(bool includeLetters = true)
    {
        return CheckKeys(Input.GetKeyUp, KeyCode.RightArrow, KeyCode.D, KeyCode.D, includeLetters);
    }
    #endregion

    #region NGUI Text
    private static string ColorToHex(Color c)
    {
        // Alpha is dropped and channels are clamped, then rounded: (1, 0.5, 0) gives 255, 128, 0,
        // written "ff8000".
        return string.Format("{0:x2}{1:x2}{2:x2}", Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f), Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f), Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f));
    }

    private static Color SignColor(float value, bool goodNegative)
    {
        // Zero counts as positive; goodNegative flips the choice, so -3 with goodNegative gets the
        // positive colour.
        return (value >= 0f) != goodNegative ? __POSITIVE_COLOR : __NEGATIVE_COLOR;
    }

    /// <summary>"[rrggbb]text[-]"</summary>
    public static string NguiFormattedColoredStringDisplay(string text, Color color)
    {
        return string.Format("[{0}]{1}[-]", ColorToHex(color), text);
    }

    private static string NguiFormattedValue(float value, bool signed, bool goodNegative, bool neutralIfZero, bool percentage)
    {
        // Only positives get an added "+", since negatives carry their own minus; the float's
        // default ToString follows the current culture, so 0.5 may read "0,5".
        string text = (signed && value > 0f ? "+" : string.Empty) + value + (percentage ? "%" : string.Empty);
        // With neutralIfZero, exactly 0 stays uncoloured; anything else is wrapped in its sign
        // colour.
        return neutralIfZero && value == 0f ? text : NguiFormattedColoredStringDisplay(text, SignColor(value, goodNegative));
    }

    public static string NguiFormattedColoredFloatDisplay(float value, bool goodNegative = false, bool percentage = false)
    {
        // Unsigned: positives get no "+", and zero is always coloured.
        return NguiFormattedValue(value, false, goodNegative, false, percentage);
    }

    public static string NguiFormattedSignedAndColoredFloatDisplay(float value, bool goodNegative = false, bool neutralIfZero = false, bool percentage = false)
    {
        return NguiFormattedValue(value, true, goodNegative, neutralIfZero, percentage);
    }

    public static string NguiFormattedSignedAndColoredIntDisplay(int value, bool goodNegative = false, bool neutralIfZero = false, bool percentage = false)
    {
        // The int widens to float, so it still prints without decimals, e.g. "+3".
        return NguiFormattedValue(value, true, goodNegative, neutralIfZero, percentage);
    }

    public static string NguiFormattedSignedAndColoredIntDisplay(int value, Color positiveColor, Color negativeColor)
    {
        // Zero takes positiveColor and shows no sign.
        return NguiFormattedColoredStringDisplay((value > 0 ? "+" : string.Empty) + value, value >= 0 ? positiveColor : negativeColor);
    }

    /// <param name="format">format of the range, e.g. "{0} to {1}"</param>
    /// <param name="valueFormat">format of each value, e.g. "[b]{0}[/b]"</param>
    public static string NguiFormattedSignedAndColoredVector2Display(Vector2 range, string format, string valueFormat, bool goodNegative = false, bool neutralIfZero = false, bool percentage = false)
    {
        string x = string.Format(valueFormat, NguiFormattedSignedAndColoredFloatDisplay(range.x, goodNegative, neutralIfZero, percentage));
        // Equal bounds show one value and skip format; (-2, 3) with "{0} to {1}" shows both, each
        // in its own sign colour.
        if (range.x == range.y)
            return x;
        string y = string.Format(valueFormat, NguiFormattedSignedAndColoredFloatDisplay(range.y, goodNegative, neutralIfZero, percentage));
        return string.Format(format, x, y);
    }
    #endregion
}
