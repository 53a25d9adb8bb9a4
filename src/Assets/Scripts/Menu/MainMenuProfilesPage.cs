/*
 * Profile selection page that sits between the main page and the save-files or difficulty pages.
 * It listens to MenuLogic's selected-profile change and enables validation only when a profile is
 * chosen, with -1 meaning none. Validation branches on IsInLoadGameMode: load mode goes to the
 * save files. Otherwise an existing profile asks for overwrite confirmation, and an empty slot
 * asks for a name, which is stored in MenuLogic before moving to difficulty. The slide direction
 * of each hide is set by swapping the animator's override controller just before the hide
 * animation plays.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TPAnimatedDisplay))]
public class MainMenuProfilesPage : TPBehavior
{
	#region Attributes

	#region Accessors
	public bool IsInLoadGameMode { get; set; }
	#endregion

	#region Editor
	[SerializeField] protected UIButton _validateBtn = null;
	[SerializeField]
	protected ProfileSlotBtn[] _profileSlotBtns = null;
    [SerializeField] protected UIPlaySound _playSoundSwipe = null;

    /// <summary>
    /// The animator and both override controllers must all be assigned, otherwise
    /// SetTransitionAnimFromLeft silently leaves the controller unchanged.
    /// </summary>
    [SerializeField]
    protected Animator _animator = null;

    [SerializeField]
    protected AnimatorOverrideController _fromLeftAnimatorOverride = null;

    [SerializeField]
    protected AnimatorOverrideController _fromRightAnimatorOverride = null;
    #endregion


	private TPAnimatedDisplay _animatedDisplay = null;
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Awake()
	{
		base.Awake();

		_animatedDisplay = GetComponent<TPAnimatedDisplay>();

		// This subscription keeps the validate button in step with MenuLogic's selection.
		TPSingleton<MenuLogic>.Get()._OnSelectedProfileChanged.AddListener(OnSelectedProfileChanged);

        // Starts with the from-right controller until a hide requests another direction.
        SetTransitionAnimFromLeft(false);
	}

	protected override void Update()
	{
		base.Update();

		if (!TPSingleton<MenuLogic>.Get().KeyboardInputsAllowed)
			return;

		if (Input.GetKeyDown(KeyCode.Escape)
		    && _IsVisible)
			OnBackButtonClicked();

		if (TPHelpers.AnyEnterKeyPressed()
		    && _IsVisible)
		{
			OnValidateButtonClicked();
		}
	}
	#endregion

	#region Coroutines
	public IEnumerator Show()
	{
		SetContent();
		if (_playSoundSwipe != null)
			_playSoundSwipe.Play();
		yield return _animatedDisplay.Display(true);
	}

	/// <summary>
	/// fromLeft picks the override controller. waitOneFrame puts one frame between the controller
	/// swap and sound and the start of the hide animation.
	/// </summary>
	public IEnumerator Hide(bool fromLeft, bool waitOneFrame = false)
    {
        SetTransitionAnimFromLeft(fromLeft);

        if (_playSoundSwipe != null)
			_playSoundSwipe.Play();

        if (waitOneFrame)
            yield return null;

		yield return _animatedDisplay.Display(false);
	}
	#endregion

	#region Accessors
	public bool _IsVisible
	{
		get { return _animatedDisplay._IsDisplayed; }
	}
	#endregion

	#region Methods
	public void SetContent()
	{
		for (int i = 0; i < _profileSlotBtns.Length; i++)
			_profileSlotBtns[i].SetContent();
	}

	public void RefreshCurrentlySelectedProfile()
	{
		// Only the slot whose _ProfileIndex equals the selected profile is refreshed, as after
		// deleting that profile.
		for (int i = 0; i < _profileSlotBtns.Length; i++)
			if (_profileSlotBtns[i]._ProfileIndex == TPSingleton<MenuLogic>.Get().SelectedProfile)
				_profileSlotBtns[i].SetContent();
	}

	public void RefreshValidateBtn()
	{
		if (_validateBtn != null)
			_validateBtn.isEnabled = TPSingleton<MenuLogic>.Get().SelectedProfile != -1;
	}

    private void SetTransitionAnimFromLeft(bool fromLeft)
    {
        if (_animator == null
            || _fromLeftAnimatorOverride == null
            || _fromRightAnimatorOverride == null)
            return;

        _animator.runtimeAnimatorController = fromLeft ? _fromLeftAnimatorOverride : _fromRightAnimatorOverride;
    }

	public void GoToDifficultyPage()
    {
        // Hides sliding from the left while MenuLogic moves to the difficulty page.
        StartCoroutine(Hide(true));
		TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToDifficultyPage());
	}
	#endregion

	#region Callbacks
	public void OnSelectedProfileChanged(int selectedProfile)
	{
		RefreshValidateBtn();
	}

	public void OnValidateButtonClicked()
	{
		// Enter also reaches this method, so the -1 guard blocks validation without a selection
		// even though the button state is not checked.
		if (TPSingleton<MenuLogic>.Get().SelectedProfile == -1)
			return;

		if (IsInLoadGameMode)
        {
            // In load mode the hide waits one frame after switching the controller.
            StartCoroutine(Hide(true, true));
			TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToSaveFilesPage());
        }
		else if (TPSingleton<MenuSaveManager>.Get().ProfileExist(TPSingleton<MenuLogic>.Get().SelectedProfile))
			TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToOverwriteProfilePopup(OnDeleteProfileConfirmation));
		else
			TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToNameYourProfilePopup(OnNameYourProfileConfirmation));
	}

	public void OnBackButtonClicked()
	{
		// Clearing the selection to -1 keeps the old choice from carrying over the next time this
		// page opens.
		TPSingleton<MenuLogic>.Get().SelectedProfile = -1;
		StartCoroutine(Hide(false));
		TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToMainPage());
	}

	private void OnDeleteProfileConfirmation()
	{
		// After confirmation the profile is only deleted and its slot refreshed. The page stays
		// open, and the user must validate again to continue.
		TPSingleton<MenuSaveManager>.Get().DeleteProfile(TPSingleton<MenuLogic>.Get().SelectedProfile);
		RefreshCurrentlySelectedProfile();
	}

	private void OnNameYourProfileConfirmation(string profileName)
	{
		TPSingleton<MenuLogic>.Get().ProfileDesiredName = profileName;
		GoToDifficultyPage();
	}
	#endregion
}
