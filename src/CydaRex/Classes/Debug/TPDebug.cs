/*
 * Holds per-behaviour debug toggles, global static switches for the whole scene, and logging
 * helpers. Each TPBehavior owns an instance and calls its Update every frame, which turns a change
 * of Graphs into one call to the OnGraphsEnable or OnGraphsDisable handlers the behaviour
 * subscribed in OnEnable. The static Enable and Toggle methods find every TPBehavior in the scene
 * and overwrite its instance flag, keeping the last global choice in private statics so the Toggle
 * variants can flip it. Log, LogWarning and LogError prefix optional context and write to the
 * browser console on WebGL or to UnityEngine.Debug elsewhere.
 */
using UnityEngine;
using System;
using CydaRex;

/// <summary>
/// Contains static variables for various toggles representing behavior transformations
/// </summary>
/// <remarks>
/// It's just a convenience pack to centralize debugs tools.
/// </remarks>
[Serializable]
public class TPDebug
{
    [SerializeField]
    public bool Graphs = false;
    /// <summary>
    /// Last Graphs value seen by Update; because it starts false, a Graphs left true in the
    /// inspector fires OnGraphsEnable on the first Update.
    /// </summary>
    private bool _oldGraphs = false;

    public System.Action OnGraphsEnable;
    public System.Action OnGraphsDisable;
    [SerializeField]
    public bool Inputs = true;

    [SerializeField]
    public bool Logs = true;

    /// <summary>
    /// Last value set through EnableAllGraphs; it is never read back from the behaviours, so one
    /// toggled by hand can differ from it.
    /// </summary>
    private static bool __toggledGraphs = false;
    private static bool __globalInputs = false;
    public static bool __GlobalInputs
    {
        get
        {
            return __globalInputs;
        }
    }
    private static bool __showFPS = false;
    private static bool __toggledLogs = false;
    public static bool __OnScreenDisplay = false;
    private static GameObject _onscreenDisplayGO;
    private static string _onscreenDisplayText = "@";
    public static BoolEvent _onDebugModeEnabled;

    /// <summary>
    /// Initializes a new instance of the <see cref="TPDebug"/> class.
    /// </summary>
    public TPDebug()
        : this(false, true, true)
    {
    }

    public TPDebug(bool graphs, bool inputs, bool logs)
    {
        this.Graphs = graphs;
        this.Inputs = inputs;
        this.Logs = logs;
    }

    public void Update()
    {
        // Only a change fires a callback, so a flag set and reset again before Update runs fires
        // nothing.
        if (Graphs != _oldGraphs)
        {
            _oldGraphs = Graphs;

            if (Graphs && OnGraphsEnable != null)
            {
                OnGraphsEnable();
            }
            else if (!Graphs && OnGraphsDisable != null)
            {
                OnGraphsDisable();
            }
        }
    }

    /// <summary>
    /// Enables all Behaviors' graphs (Debug functions are called).
    /// </summary>
    /// <param name="enable">If set to <c>true</c> enable.</param>
    public static void EnableAllGraphs(bool enable)
    {
        // FindObjectsOfType returns only active loaded objects, so behaviours on inactive objects
        // keep their previous flag.
        UnityEngine.Object[] components = GameObject.FindObjectsOfType(typeof(TPBehavior));

        foreach (var item in components)
        {
            (item as TPBehavior)._extendedDebug.Graphs = enable;
        }

        __toggledGraphs = enable;
    }

    public static void ToggleAllGraphs()
    {
        // The assignment flips the stored state first and passes the new value, so starting from
        // false the first call enables all graphs.
        EnableAllGraphs(__toggledGraphs = !__toggledGraphs);
    }

    public static void ToggleAllLogs()
    {
        EnableAllLogs(__toggledLogs = !__toggledLogs);
    }

    public static void EnableAllLogs(bool enable)
    {
        UnityEngine.Object[] components = GameObject.FindObjectsOfType(typeof(TPBehavior));

        foreach (var item in components)
        {
            (item as TPBehavior)._extendedDebug.Logs = enable;
        }

        __toggledLogs = enable;
    }

    public static void AreAllLogsEnabled()
    {
        // Reports the last global setting from EnableAllLogs, not the flags of individual
        // behaviours.
        UnityEngine.Debug.Log("TPDebug logs are globally " + (__toggledLogs ? "enabled" : "disabled"));
    }

    public static void EnableAllInputs(bool enable)
    {
        UnityEngine.Object[] components = GameObject.FindObjectsOfType(typeof(TPBehavior));

        foreach (var item in components)
        {
            (item as TPBehavior)._extendedDebug.Inputs = enable;
        }

        __globalInputs = enable;

		// The property creates the event on first use, so listeners receive the new global input
		// state without any earlier setup.
		_OnDebugModeEnabled.Invoke(__globalInputs);
    }

	public static BoolEvent _OnDebugModeEnabled 
	{ get {
			if (_onDebugModeEnabled == null) { _onDebugModeEnabled = new BoolEvent(); }
			return _onDebugModeEnabled;
		} 
	}
    public static void ToggleAllInputs()
    {
        EnableAllInputs(__globalInputs = !__globalInputs);
    }

    public static void EnableFPS(bool enable)
    {
        TPShowFPS fps = GameObject.FindObjectOfType<TPShowFPS>();

        // Without a TPShowFPS in the scene nothing changes, not even __showFPS, so the next
        // ToggleFPS retries the same value.
        if (fps == null)
        {
            TPDebug.LogError("TPDebug.EnableFPS() => need a TPShowFPS in the scene! Aborting...");
            return;
        }

        __showFPS = enable;
        // Switching the component runs TPShowFPS.OnEnable or OnDisable, which show or hide its
        // label.
        fps.enabled = enable;
    }

    public static void ToggleFPS()
    {
        EnableFPS(!__showFPS);
    }

    public static void EnableOnscreenDisplay(bool enable)
    {
        if (enable)
        {
            _onscreenDisplayGO = new GameObject("Debug Onscreen Display", new Type[] { typeof(GUIText) });
            // HideAndDontSave keeps the object out of the hierarchy and scene saves and stops
            // scene loads from unloading it, so it lives until destroyed below.
            _onscreenDisplayGO.hideFlags = HideFlags.HideAndDontSave;
            _onscreenDisplayGO.transform.position = new Vector3(0, 0, 0);
            _onscreenDisplayGO.GetComponent<GUIText>().text = _onscreenDisplayText;
            // Places the text near the top-left corner: 5 pixels in from the left and
            // Screen.height - 5 up from the bottom.
            _onscreenDisplayGO.GetComponent<GUIText>().pixelOffset = new Vector2(5f, Screen.height - 5);
        }
        else
        {
            if (_onscreenDisplayGO != null)
            {
                // TPBehavior.OnApplicationQuit takes this path to remove the display when the
                // application quits.
                GameObject.DestroyImmediate(_onscreenDisplayGO);
            }
        }

        __OnScreenDisplay = enable;
    }

    public static void ToggleOnscreenDisplay()
    {
        EnableOnscreenDisplay(__OnScreenDisplay = !__OnScreenDisplay);
    }

    static void AddContextInfoToMessage(ref string message, UnityEngine.Object context)
    {
        // A context named Player of type UnityEngine.Camera turns "msg" into "[Player
        // (UnityEngine.Camera)] > msg".
        message = "[" + context.name + " (" + context.GetType().ToString() + ")] > " + message;
    }

    static string EscapeForJavaScript(object message)
    {
        // Backslashes are doubled first so the escapes added afterwards for quotes and line breaks
        // are not doubled again; the result fits inside the single-quoted JavaScript string the
        // log methods build.
        return message.ToString().Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public static void Log(object message, UnityEngine.Object context = null)
    {
        string formattedMessage = message.ToString();

        if (context != null)
        {
            AddContextInfoToMessage(ref formattedMessage, context);
        }

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // The typeof guard skips the call when the page has no console object.
            Application.ExternalEval(
                    "if(typeof console === 'undefined'){" +
                    "}else{" +
                    "console.log('" + EscapeForJavaScript(message) + "');" +
                    "}"
                );
        }
        else
        {
            if (context != null)
            {
                UnityEngine.Debug.Log(formattedMessage, context);
            }
            else
            {
                UnityEngine.Debug.Log(formattedMessage);
            }
        }
    }

    public static void LogWarning(object message, UnityEngine.Object context = null)
    {
        string formattedMessage = message.ToString();

        if (context != null)
        {
            AddContextInfoToMessage(ref formattedMessage, context);
        }

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Application.ExternalEval(
                    "if(typeof console === 'undefined'){" +
                    "}else{" +
                    "console.warn('" + EscapeForJavaScript(message) + "');" +
                    "}"
                );
        }
        else
        {
            if (context != null)
            {
                UnityEngine.Debug.LogWarning(formattedMessage, context);
            }
            else
            {
                UnityEngine.Debug.LogWarning(formattedMessage);
            }
        }
    }

    public static void LogError(object message, UnityEngine.Object context = null)
    {
        string formattedMessage = message.ToString();

        if (context != null)
        {
            AddContextInfoToMessage(ref formattedMessage, context);
        }

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Application.ExternalEval(
                    "if(typeof console === 'undefined'){" +
                    "}else{" +
                    "console.error('" + EscapeForJavaScript(message) + "');" +
                    "}"
                );
        }
        else
        {
            if (context != null)
            {
                UnityEngine.Debug.LogError(formattedMessage, context);
            }
            else
            {
                UnityEngine.Debug.LogError(formattedMessage);
            }
        }
    }
}
