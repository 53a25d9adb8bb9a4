/*
 * Runs the credits scene. Awake reads two PlayerPrefs flags, and Start uses them to hide the skip
 * label and some objects, then fades the screen in from black. Escape, when the ComingFromMenu
 * flag is set, or an outside call to Finish starts a one-second fade to black. When that fade
 * completes, the next scene id is stored under SceneToLoad and the LoadingScreen scene is loaded.
 * The _isFinished flag lets the fade-out start at most once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsLogic : TPSingleton<CreditsLogic>
{
    // Refs
    [SerializeField]
    protected UILabel _escapeToSkipLbl;

    [SerializeField]
    protected GameObject[] _toDisableIfNotFinished;

    // vars
    [SerializeField]
    protected string _nextLevelId = "MainMenu";

    bool _comesFromMainMenu = true;
    bool _creditsUpgraded;
    bool _isFinished;

    #region init
    // Awake
    protected override void Awake()
    {
        // init
        base.Awake();

        // load saved data
        _comesFromMainMenu = PlayerPrefs.GetInt("ComingFromMenu", 1) == 1;
        // Missing keys fall back to defaults: ComingFromMenu becomes true and CreditsUpg becomes
        // false.
        _creditsUpgraded = PlayerPrefs.GetInt("CreditsUpg", 0) == 1;
    }
    #endregion

    protected void Start()
    {
        // show escape to skip to label only if coming from main menu
        if (!_comesFromMainMenu)
        {
            _escapeToSkipLbl.gameObject.SetActive(false);
        }

        // sord of upg specific
        if (!_creditsUpgraded)
        {
            // The array may be unassigned, and null entries are skipped rather than throwing.
            if (_toDisableIfNotFinished != null)
            {
                for (int i = 0; i < _toDisableIfNotFinished.Length; i++)
                {
                    if (_toDisableIfNotFinished [i] != null)
                    {
                        _toDisableIfNotFinished [i].SetActive(false);
                    }
                }
            }
        }

        // screen fade in
        CameraFade.StartAlphaFade(Color.black, true, 1f, 0f, OnScreenFadeInFinish, false);

        // reset vars
        _isFinished = false;
    }

    protected override void Update()
    {
        base.Update();

        // quit cinematic
        if (_comesFromMainMenu && !_isFinished && Input.GetKeyDown(KeyCode.Escape))
        {
            Finish();
        }
    }

    public void Finish()
    {
        // Stops a second fade-out, for example when Escape is pressed after Finish was already
        // called.
        if (_isFinished)
            return;

        // start fade
        CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, OnScreenFadeOutFinish, true);

        _isFinished = true;
    }

    public void OnScreenFadeInFinish()
    {
    }

    public void OnScreenFadeOutFinish()
    {
        // load next level
        PlayerPrefs.SetString("SceneToLoad", _nextLevelId);
        // The loading scene reads SceneToLoad to decide which scene comes next.
        SceneManager.LoadScene("LoadingScreen");
    }
}
