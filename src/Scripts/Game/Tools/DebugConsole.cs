/*
 * A developer console drawn with Unity's immediate-mode GUI whenever Display is true: a one-line
 * command field at the bottom of the screen and a scrolling log above it. A command is submitted
 * by ending the text with ';' or by pressing "ok". EmitCommand echoes the command into the shared
 * StringBuilder log and then raises CommandEmitted. Awake subscribes the console's own handler,
 * which handles "clear" and "hide". VerifyKeyword is a coroutine that turns Display on when the
 * keyword is typed key by key within a time limit.
 */
using System.Collections;
using System.Text;

using UnityEngine;
using UnityEngine.Events;

//========================================================================

public class DebugConsole : TPSingleton<DebugConsole>
{
    //--------------------------------------------------------------------------

    public string OpenConsoleKeyWord = "console";
    /// <summary>
    /// Seconds allowed for typing the whole keyword in VerifyKeyword; one countdown covers all the
    /// letters together, not each letter.
    /// </summary>
    public float OpenConsoleTimer = 1f;

    /// <summary>
    /// Gates all drawing in OnGUI; the X button and the "hide" command set it back to false.
    /// </summary>
    public bool Display { get; set; }

    private StringBuilder _log = new StringBuilder();
    private string _currentCommand = string.Empty;
    private Vector2 _scrollbarPosition;

    /// <summary>
    /// VerifyKeyword sets this back to null when it finishes, whatever the outcome.
    /// </summary>
    private Coroutine _verifyConsoleKeywordCoroutine;

    //--------------------------------------------------------------------------

    protected override void Awake()
    {
        base.Awake();

        // Built-in commands go through the same event as any external listener, so they run in
        // subscription order with the others.
        CommandEmitted += OnCommandEmitted;
    }

    protected override void Update()
    {
    }

    //--------------------------------------------------------------------------

    private void OnGUI()
    {
        if (Display)
        {
            GUIContent content = new GUIContent();
            content.text = "I";
            // The height of one line of label text, measured with a single character, sizes the
            // input bar, which adds 10 px of padding.
            float size = GUI.skin.label.CalcSize(content).y;

            GUILayout.BeginArea(new Rect(0, Screen.height - size - 10, 3 * Screen.width / 4, size + 10));
            GUILayout.BeginHorizontal("textfield");
            GUILayout.Label("> ", GUILayout.ExpandWidth(false));
            _currentCommand = GUILayout.TextField(_currentCommand);
            // Submitting by typing ';' strips the trailing semicolon, so typing "hide;" emits
            // "hide".
            if (_currentCommand.EndsWith(";"))
            {
                EmitCommand(_currentCommand.Remove(_currentCommand.Length - 1));
                _currentCommand = string.Empty;
            }

            if (GUILayout.Button("ok", GUILayout.ExpandWidth(false)))
            {
                EmitCommand(_currentCommand);
                _currentCommand = string.Empty;
            }

            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            // The log fills from half the screen height down to the top of the input bar; for
            // example, with a height of 1080 and size 20 it starts at y 540 and is 1080 - 20 - 10
            // - 540 = 510 px tall.
            GUILayout.BeginArea(new Rect(0, Screen.height / 2, 3 * Screen.width / 4, Screen.height - size - 10 - Screen.height / 2));
            _scrollbarPosition = GUILayout.BeginScrollView(_scrollbarPosition, "textfield");
            GUILayout.Label(_log.ToString());
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            // The 20 px close button is centred on the top-right corner of the log area.
            if (GUI.Button(new Rect(3 * Screen.width / 4 - 10, Screen.height / 2 - 10, 20, 20), "X"))
            { Display = false; }
        }
    }

    //--------------------------------------------------------------------------

    public event UnityAction<string> CommandEmitted;

    public void EmitCommand(string command)
    {
        // The echo is appended before the handlers run, so "clear" also wipes its own "> clear"
        // line.
        AppendText("> " + command + "\n");

        if (CommandEmitted != null)
        {
            CommandEmitted(command);
        }
    }

    public void AppendText(string text)
    {
        _log.Append(text);
    }

    public void Clear()
    {
        _log = new StringBuilder();
    }

    /// <summary>
    /// Walks through keyword one key press per matching letter. For "console" with a timer of 1,
    /// all seven keys must be pressed in order within one second of real frame time. Frames with no
    /// key press only spend time.
    /// </summary>
    private IEnumerator VerifyKeyword(char[] keyword, float timer)
    {
        if (keyword != null && keyword.Length > 0)
        {
            int index = 0;
            while (timer > 0)
            {
                if (Input.anyKeyDown)
                {
                    // The character is passed as a key name, so a letter matches its key. Any
                    // other key pressed while waiting ends the check without opening the console.
                    if (Input.GetKeyDown(keyword[index].ToString()))
                    {
                        index++;
                        if (index == keyword.Length)
                        {
                            // Keyword typed, we can open console
                            Display = true;
                            break;
                        }
                    }
                    else
                    {
                        // Wrong input, we break typing check
                        break;
                    }
                }

                // The time is counted down per frame, and the coroutine yields to the next frame.
                timer -= Time.deltaTime;
                yield return null;
            }
        }
        // This is reached on success, on a wrong key, on timeout, or on a null or empty keyword.
        _verifyConsoleKeywordCoroutine = null;
    }

    private void OnCommandEmitted(string command)
    {
        // The match is exact and case-sensitive; any other text is left to other CommandEmitted
        // listeners.
        if (command == "clear")
        { Clear(); }
        else if (command == "hide")
        { Display = false; }
    }

    //--------------------------------------------------------------------------
}
