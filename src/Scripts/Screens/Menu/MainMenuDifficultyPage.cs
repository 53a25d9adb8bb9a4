/*
 * Runs the menu page for choosing difficulty and game options before a new game starts, keeping
 * its toggles in step with MenuLogic's shared settings. Show refreshes every button and toggle
 * from MenuLogic, then plays the swipe sound and animates in; each toggle callback writes its
 * value straight back. Validating, by button or any Enter key, hands off to MenuLogic.StartGame.
 * Going back, by button or Escape, restores the default settings, hides this page and has
 * MenuLogic show the profiles page, while keys are ignored whenever MenuLogic disallows keyboard
 * input.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using CydaRex;
using UnityEngine;

/// <summary>
/// Page that will show up between the profile selection and the game to select the difficulty and game options
/// </summary>
[RequireComponent(typeof(TPAnimatedDisplay))]
public class MainMenuDifficultyPage : TPBehavior
{
    //============================================================================================================================
    [SerializeField]
    protected List<DifficultyBtn> _difficultyBtns;

    [SerializeField]
    protected UIToggle _ironManToggle;

    [SerializeField]
    protected UIToggle _tutoToggle;

    [SerializeField]
    protected UIToggle _skipIntroToggle;

    [SerializeField]
    protected UIPlaySound _playSoundSwipe = null;

    /// <summary>
    /// Cached in Awake; RequireComponent guarantees the component exists, and Show, Hide and
    /// _IsVisible all rely on it.
    /// </summary>
    TPAnimatedDisplay _animatedDisplay = null;

    //============================================================================================================================
    protected override void Awake()
    {
        base.Awake();

        _animatedDisplay = GetComponent<TPAnimatedDisplay>();
    }

    //============================================================================================================================
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // ignore inputs while keyboard inputs are not allowed
        if (!TPSingleton<MenuLogic>.Get().KeyboardInputsAllowed) 
        {
            // KeyboardInputsAllowed is false during screen fades and while any popup is visible,
            // so keys cannot act on this page behind them.
            return;
        }
        
        // Pressed escape while visible
        if (Input.GetKeyDown(KeyCode.Escape) && _IsVisible)  
        {
            // The visibility test means Escape and Enter act only while the page is displayed.
            OnBackButtonClicked();
        }

        // Pressed return while visible
        if (TPHelpers.AnyEnterKeyPressed() && _IsVisible)
        {
            OnValidateButtonClicked();
        }
    }

    //============================================================================================================================
    /// <summary> Makes all the content inside this subpage visible </summary>
    public IEnumerator Show()
    {
        // Content is set before the animation starts, so the page never appears with stale toggle
        // states.
        SetContent();

        if (_playSoundSwipe != null)
        {
            _playSoundSwipe.Play();
        }

        yield return _animatedDisplay.Display(true);
    }

    //============================================================================================================================
    /// <summary> Makes all the content inside this subpage hidden </summary>
    public IEnumerator Hide()
    {
        if (_playSoundSwipe != null)
        {
            _playSoundSwipe.Play();
        }

        yield return _animatedDisplay.Display(false);
    }

    //============================================================================================================================
    /// <summary> Whether this subpage is visible or hidden </summary>
    public bool _IsVisible { get { return _animatedDisplay._IsDisplayed; } }

    //============================================================================================================================
    /// <summary> Refreshes the display with currently selected settings. </summary>
    public void SetContent()
    {
        // set difficulty btns' labels
        if (_difficultyBtns != null)
        {
            foreach (DifficultyBtn difficultyBtn in _difficultyBtns)
            {
                difficultyBtn.SetContent();
            }
        }
        
        if (_ironManToggle != null)
        {
            _ironManToggle.Set(TPSingleton<MenuLogic>.Get().IronMan, false);
        }

        if (_tutoToggle != null)
        {
            // The tutorial toggle shows the opposite of SkipTuto, so on means the tutorial plays.
            // With SkipTuto false, the toggle is shown on.
            _tutoToggle.Set(!TPSingleton<MenuLogic>.Get().SkipTuto, false);
        }

        if (_skipIntroToggle != null)
        {
            _skipIntroToggle.Set(TPSingleton<MenuLogic>.Get().SkipIntro, false);
        }
    }

    //============================================================================================================================
    public void OnValidateButtonClicked()
    {
        // StartGame writes the chosen settings to PlayerPrefs and fades out toward the loading
        // screen.
        TPSingleton<MenuLogic>.Get().StartGame();
    }

    //============================================================================================================================
    /// <summary> UI button to go to profiles page. </summary>
    public void OnBackButtonClicked()
    {
        // The settings are reset to their defaults so the next visit starts from them; SetContent
        // shows those defaults when the page is shown again.
        TPSingleton<MenuLogic>.Get().SelectedDifficulty = MenuLogic.__DIFFICULTY_DEFAULT;
        TPSingleton<MenuLogic>.Get().IronMan = MenuLogic.__IRONMAN_DEFAULT;
        TPSingleton<MenuLogic>.Get().SkipTuto = MenuLogic.__SKIPTUTO_DEFAULT;
        TPSingleton<MenuLogic>.Get().SkipIntro = MenuLogic.__SKIPINTRO_DEFAULT;

        StartCoroutine(Hide());
        // Hide runs on this page while the profiles page starts as a coroutine owned by MenuLogic,
        // so the two transitions overlap.
        TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToProfilesPage());
    }

    //============================================================================================================================
    public void OnIronManValueChanged()
    {
        if (_ironManToggle != null)
        {
            TPSingleton<MenuLogic>.Get().IronMan = _ironManToggle.value;
        }
    }

    //============================================================================================================================
    public void OnSkipTutoValueChanged()
    {
        if (_tutoToggle != null)
        {
            // This is inverted, as in SetContent: switching the tutorial toggle off sets SkipTuto
            // to true.
            TPSingleton<MenuLogic>.Get().SkipTuto = !_tutoToggle.value;
        }
    }

    //============================================================================================================================
    public void OnSkipIntroValueChanged()
    {
        if (_skipIntroToggle != null)
        {
            TPSingleton<MenuLogic>.Get().SkipIntro = _skipIntroToggle.value;
        }
    }

}   // Class MainMenuDifficultyPage
