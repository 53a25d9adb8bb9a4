/*
 * A temporary start menu drawn with immediate-mode GUI over a full-screen background image that
 * changes every five seconds. The user enters a profile ID and a day (checkpoint) number. Each
 * frame the text is parsed and clamped into _profileID and _checkpointID. Pressing the button
 * stores both values in PlayerPrefs under the keys read back by Awake, records "Game" under
 * SceneToLoad, and switches to the "LoadingScreen" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//========================================================================

public class TempLoadingMenu : TPBehavior
{
    //--------------------------------------------------------------------------

    [SerializeField]
    protected Texture[] _rotatingTextures;
    protected int _currentTextureIndex = 0;
    protected float _timer = 0;

    /// <summary>
    /// The field labels define the meaning: profile -1 is no profile; checkpoint -2 is a new game,
    /// -1 is the last save, and other values are a day.
    /// </summary>
    protected int _profileID = -1;
    protected int _checkpointID = -2;
    protected string _profileIDFieldValue = "-1";
    protected string _checkpointIDFieldValue = "-2";

    //--------------------------------------------------------------------------

    protected override void Awake()
    {
        base.Awake();

        // The fields are prefilled with the values stored the last time the button was pressed;
        // the defaults match the field initializers.
        _profileIDFieldValue = PlayerPrefs.GetInt("LoadProfileIndex", -1).ToString();
        _checkpointIDFieldValue = PlayerPrefs.GetInt("LoadCheckpointIndex", -2).ToString();
    }

	protected override void Update()
    {
        base.Update();

        _timer += Time.deltaTime;
        if (_timer >= 5.0f)
        {
            _timer = 0;
            // Modulo wraps back to the first texture after the last one.
            _currentTextureIndex = (_currentTextureIndex + 1) % _rotatingTextures.Length;
        }
    }

    public void OnGUI()
    {
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _rotatingTextures[_currentTextureIndex], ScaleMode.ScaleAndCrop);

        // GUI.skin is shared by all GUI drawing, so these sizes and the clipping are saved here
        // and restored at the end of OnGUI.
        int prevLabelFontSize = GUI.skin.label.fontSize;
        GUI.skin.label.fontSize = 20;
        TextClipping prevLabelClipping = GUI.skin.label.clipping;
        GUI.skin.label.clipping = TextClipping.Overflow;
        int prevTextFieldFontSize = GUI.skin.textField.fontSize;
        GUI.skin.textField.fontSize = 20;
        int prevButtonFontSize = GUI.skin.button.fontSize;
        GUI.skin.button.fontSize = 20;
        GUILayout.BeginArea(new Rect(Screen.width / 4, Screen.height / 4, (Screen.width / 2), (Screen.height / 4)));
        GUILayout.BeginVertical("box");
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUILayout.Label("Obdevo Vinland");
        GUILayout.Space(20);

        GUI.skin.label.alignment = TextAnchor.UpperLeft;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Profile ID (-1 for no profile)");
        GUI.SetNextControlName("ProfileID");
        _profileIDFieldValue = GUILayout.TextField(_profileIDFieldValue);
        // Text that does not parse, or a value below -1, becomes -1; "abc" or "-5" both give
        // _profileID = -1.
        if (!int.TryParse(_profileIDFieldValue, out _profileID) || _profileID < -1) { _profileID = -1; }
        // The text is normalised only when the field lacks focus, so partial input such as "-" can
        // still be typed; after focus leaves, "abc" is shown as "-1".
        if (GUI.GetNameOfFocusedControl() != "ProfileID") { _profileIDFieldValue = _profileID.ToString(); }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Day to load (-1 to load last save, -2 for new game)");
        GUI.SetNextControlName("CheckpointID");
        _checkpointIDFieldValue = GUILayout.TextField(_checkpointIDFieldValue);
        // The same rule applies with a floor of -2 for the day field.
        if (!int.TryParse(_checkpointIDFieldValue, out _checkpointID) || _checkpointID < -2) { _checkpointID = -2; }
        if (GUI.GetNameOfFocusedControl() != "CheckpointID") { _checkpointIDFieldValue = _checkpointID.ToString(); }
        GUILayout.EndHorizontal();

        bool press = false;
        // The caption follows the parsed values. With no profile the day is ignored; otherwise -2
        // starts a new game, -1 loads the last save, and 0 or more loads that day.
        if(_profileID <= -1)
        { press = GUILayout.Button("New Game (no profile)"); }
        else if(_checkpointID <= -2)
        { press = GUILayout.Button("New Game"); }
        else if(_checkpointID == -1)
        { press = GUILayout.Button("Load last save"); }
        else
        { press = GUILayout.Button("Load"); }
        if (press)
        {
            // The parsed values, not the raw text, are saved, so the next run's Awake prefills the
            // normalised numbers.
            PlayerPrefs.SetInt("LoadProfileIndex", _profileID);
            PlayerPrefs.SetInt("LoadCheckpointIndex", _checkpointID);
            PlayerPrefs.SetString("SceneToLoad", "Game");
            SceneManager.LoadScene("LoadingScreen");
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();

        GUI.skin.label.fontSize = prevLabelFontSize;
        GUI.skin.textField.fontSize = prevTextFieldFontSize;
        GUI.skin.label.clipping = prevLabelClipping;
        GUI.skin.button.fontSize = prevButtonFontSize;
    }

    //--------------------------------------------------------------------------
}
