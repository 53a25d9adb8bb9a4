// Stand-in for NGUI: event delegates, BetterList, RealTime, NGUIText and NGUITools, written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

// A callback, or a target behaviour plus the name of a parameterless method called by reflection (the serialized part).
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    Callback mCallback;
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public MonoBehaviour target => mTarget;
    public string methodName => mMethodName;
    public bool isValid => mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName));

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        // Only parameterless methods are looked up, whereas NGUI's EventDelegate also binds
        // methods with parameters; such a method here logs an error and is not called.
        MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null) { Debug.LogError("EventDelegate: no method " + mTarget.GetType().Name + "." + mMethodName + "()"); return false; }
        m.Invoke(mTarget, null);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // Unlike NGUI, which catches and logs an exception from each delegate and goes on to the
        // next, an exception thrown by one delegate here stops the ones after it.
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }

    public static bool IsValid(List<EventDelegate> list) => list != null && list.Exists(d => d != null && d.isValid);

    public static EventDelegate Set(List<EventDelegate> list, Callback callback) => Set(list, new EventDelegate(callback));

    public static EventDelegate Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate found = list.Find(d => d != null && d.mCallback != null && d.mCallback == callback);
        if (found != null) return found;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback) => list != null && list.RemoveAll(d => d != null && d.mCallback == callback) > 0;
}

public class BetterList<T>
{
    readonly List<T> mList = new List<T>();
    public int size => mList.Count;
    public T this[int i] { get => mList[i]; set => mList[i] = value; }
    public void Add(T item) => mList.Add(item);
    public void RemoveAt(int index) => mList.RemoveAt(index);
    public void Clear() => mList.Clear();
}

public static class RealTime
{
    public static float time => Time.unscaledTime;
    public static float deltaTime => Time.unscaledDeltaTime;
}

public static class NGUIText
{
    static readonly HashSet<string> mTags = new HashSet<string> { "-", "b", "/b", "i", "/i", "u", "/u", "s", "/s", "c", "/c", "sub", "/sub", "sup", "/sup", "/url" };

    static string Hex(float v) => ((int)Mathf.Clamp(Mathf.Round(v * 255f), 0f, 255f)).ToString("X2");

    public static string EncodeColor(Color c) => Hex(c.r) + Hex(c.g) + Hex(c.b);

    public static string EncodeAlpha(float a) => Hex(a);

    // Skips one markup symbol ([b], [-], [RRGGBB], [url=...] ...) at index; true when one was skipped.
    public static bool ParseSymbol(string text, ref int index)
    {
        if (text == null || index >= text.Length || text[index] != '[') return false;
        int end = text.IndexOf(']', index + 1);
        if (end < 0) return false;
        string tag = text.Substring(index + 1, end - index - 1);
        bool hex = (tag.Length == 2 || tag.Length == 6 || tag.Length == 8) && tag.TrimStart("0123456789abcdefABCDEF".ToCharArray()).Length == 0;
        if (!hex && !mTags.Contains(tag) && !tag.StartsWith("url=")) return false;
        index = end + 1;
        return true;
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        // A null prefab gives a new empty object here, where Unity's Instantiate, which NGUI
        // calls, throws.
        GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject("GameObject");
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    // Detaches a game object from its parent before destroying it, so that the parent's child count drops at once.
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject ?? (obj as Transform)?.gameObject;
        // NGUI uses DestroyImmediate when the application is not playing; this stub always uses
        // Destroy.
        if (go != null) { go.transform.SetParent(null); UnityEngine.Object.Destroy(go); }
        else UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyChildren(Transform t)
    {
        while (t.childCount > 0) Destroy(t.GetChild(0).gameObject);
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
    }
}
