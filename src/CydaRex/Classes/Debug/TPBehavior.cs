using UnityEngine;
using System;
using System.Collections.Generic;
using static TPHelpers;

/// <summary>
/// TPBehavior is the base type for the library's classes inheriting from unity MonoBehavior.
///
/// It extends MonoBehavior by automatically caching often used Components, provides some custom callbacks and also introduces extended debugging features.
/// You should always derive your classes from TPBehavior instead of MonoBehavior if you plan to use those features.
///
/// TRANSFORM
/// For example, it usually saves you a few .transform statements in your Update() and Start() functions
/// by providing a cached reference under the name of "_transform".
/// You can also tell your TPBehavior derived class to cache other components such as Renderer, Collider, etc..
///
/// DEBUG
/// The debug extensions provide simple toggles (graphs, inputs, logs) that call
/// DebugGraphs() and DebugInputs() on your TPBehavior derived type.
/// </summary>
public class TPBehavior : MonoBehaviour
{
    public TPDebug _extendedDebug;

    #region Cached Components

    [Flags]
    public enum CachedComponents
    {
        None = 0,
        CTransform = 1 << 0,
        CRenderer = 1 << 1,
        CCollider = 1 << 2,
        CAnimation = 1 << 3,
    }
    /// <summary>
    /// Only the transform is cached by default. Subclasses must change this before base.Awake runs
    /// for the other cache flags to take effect.
    /// </summary>
    protected CachedComponents _cacheMask = CachedComponents.CTransform;
    #endregion

    #region SubComponenets

    /// <summary>
    /// Snapshot of the children taken at registration. Children added later are missed until
    /// re-registered.
    /// </summary>
    protected class SubComponentsData
    {
        public UnityEngine.Component[] SubComponents { get; protected set; }
        public int __IterationIndex;
        
        public void SetContent<T>(TPBehavior caller) where T : UnityEngine.Component
        {
            __IterationIndex = 0;
            SubComponents = caller.GetComponentsInChildren<T>();
        }

        public void Do<T>(Action<T> thingToDo)
        {
            // The stored array is created as T[] by GetComponentsInChildren<T>, so this cast holds
            // only for the type it was registered with.
            T[] subs = (object)SubComponents as T[];
            __IterationIndex = 0;
            while (__IterationIndex < subs.Length)
            {
                thingToDo(subs[__IterationIndex]);
                ++__IterationIndex;
            }
        }

        public void Clear()
        {
            SubComponents = null;
        }
    }

    /// <summary>
    /// Holds the subcomponent of type inferred by dictionary key
    /// 
    /// We may need this if:
    /// 
    /// - The script has Renderers in children that need to come and go on events
    /// - The script applies services visually on all its children
    /// 
    /// </summary>
    protected Dictionary<string, SubComponentsData> AllMySubComponents = new Dictionary<string, SubComponentsData>();
    #endregion


	#region Callbacks
	protected virtual void Awake()
    {
		// Setup Debug
        if (_extendedDebug == null) {
            // Created here when none is serialized. Update dereferences it, so overrides of Awake
            // must call the base.
            _extendedDebug = new TPDebug();
        }
        if (!Application.isEditor)
        {
            // Debug inputs are editor-only, so DebugInputs never runs in a build.
            _extendedDebug.Inputs = false;
        }
        
        // Cached Components

		if (!TPFlagsHelper.IsSet(_cacheMask, CachedComponents.None))
		{
			if (TPFlagsHelper.IsSet(_cacheMask, CachedComponents.CTransform))
			{
				_transform = base.transform;
			}

			if (TPFlagsHelper.IsSet(_cacheMask, CachedComponents.CRenderer))
			{
				_renderer = GetComponent<Renderer>();
			}

			if (TPFlagsHelper.IsSet(_cacheMask, CachedComponents.CCollider))
			{
				_collider = GetComponent<Collider>();
			}

			if (TPFlagsHelper.IsSet(_cacheMask, CachedComponents.CAnimation))
			{
				_animation = GetComponent<Animation>();
			}
		}
    }

    protected virtual void OnEnable()
    {
        if (_extendedDebug != null)
        {
            // Removed again in OnDisable, so a disabled behaviour gets no graph callbacks and
            // re-enabling never subscribes twice.
            _extendedDebug.OnGraphsEnable += OnGraphsEnable;
            _extendedDebug.OnGraphsDisable += OnGraphsDisable;
        }
    }

    protected virtual void OnDisable()
    {
        if (_extendedDebug != null)
        {
            _extendedDebug.OnGraphsEnable -= OnGraphsEnable;
            _extendedDebug.OnGraphsDisable -= OnGraphsDisable;
        }
    }

    protected virtual void OnApplicationQuit()
    {
        if (_extendedDebug != null)
        {
            TPDebug.EnableOnscreenDisplay(false);
        }
    }
    #endregion

    public virtual void Init() { }

    protected virtual void Update()
    {
        _extendedDebug.Update();
        if (_extendedDebug.Inputs)
        {
            DebugInputs();
        }
        if (_extendedDebug.Graphs)
        {
            DebugGraphs();
        }
    }

    public virtual void NotifiedBySubCollider(TPSubCollider notifier, string methodName) { }

    #region Cashed Components

    public Transform _transform { get; protected set; }
    public Renderer _renderer { get; protected set; }
    public Collider _collider { get; protected set; }
    public Animation _animation { get; protected set; }
    #endregion

    #region Debug

    /// <summary>
    /// Toggles Behavior enabled state
    /// </summary>
    /// <param name="b"></param>
    public static void ToggleBehaviour(Behaviour b)
    {
        b.enabled = !b.enabled;
    }

    /// <summary>
    /// Registers and cache subcomponents of given Type
    /// This means that subsequent accesses to them can be done via DoToAllSubComponents()
    /// 
    /// - You MUST call this to cache desired subcomponents of any given type, but only once!
    /// - To change a type of cached subcomponents, call ClearSubComponents first
    /// </summary>
    /// <typeparam name="T">type of subcomponent to register</typeparam>
    protected void RegisterSubComponents<T>(bool forceOverride = false) where T : UnityEngine.Component
    {
        string t = TPHelpers.TypeName<T>();

        // The key is the type name. A repeat registration without forceOverride only logs a
        // warning and keeps the old snapshot.
        if (forceOverride || !AllMySubComponents.ContainsKey(t))
        {
            // forceOverride replaces an existing entry with a fresh snapshot of the children.
            if (forceOverride && AllMySubComponents.ContainsKey(t))
            {
                AllMySubComponents.Remove(t);
            }
		    SubComponentsData subCmp = new SubComponentsData();
		    subCmp.SetContent<T>(this);
		    AllMySubComponents.Add(t, subCmp);
		}
		else
		{
			TPDebug.LogWarning("Trying to register " + t + " sub components but its already registered!");
		}
    }

    /// <summary>
    /// Executes an action for all cached subcomponents of the given type.
    /// </summary>
    /// <typeparam name="T">type of subcomponents to call action for</typeparam>
    /// <param name="thingToDo">action delegate</param>
    public void DoToAllSubComponents<T>(Action<T> thingToDo)
    {
        string t = TPHelpers.TypeName<T>();
        SubComponentsData subCmp;
        // An unregistered type logs an error and runs nothing.
        if (AllMySubComponents.TryGetValue(t, out subCmp))
        {
            subCmp.Do(thingToDo);
        }
        else
        {
            TPDebug.LogError("Trying to access " + t + " sub components but they aren't registered!");
        }
    }

    public bool AreSubComponentsRegistered<T>()
    {
        string t = TPHelpers.TypeName<T>();
        return AllMySubComponents.ContainsKey(t);
    }

    /// <summary>
    /// Clears the subcomponents of Type for updating.
    /// </summary>
    protected void ClearSubComponents<T>() where T : UnityEngine.Component
    {
        string t = TPHelpers.TypeName<T>();
        // Unregistered types are ignored, so this can precede a fresh RegisterSubComponents
        // unconditionally.
        if (AllMySubComponents.ContainsKey(t))
        {
            AllMySubComponents[t].Clear();
            AllMySubComponents.Remove(t);
        }
    }

    /// <summary>
    /// Called when Debug.Graphs is enabled
    /// </summary>
    protected virtual void OnGraphsEnable() { }
    /// <summary>
    /// Called when Debug.Graphs is disabled
    /// </summary>
    protected virtual void OnGraphsDisable() { }

    protected virtual void DebugInputs() { }
    protected virtual void DebugGraphs() { }

    #endregion

}
