/*
 * Save-file page for the selected profile. It rebuilds a grid of checkpoint save buttons each time
 * it is shown and decides on validation whether to start the game directly or first confirm
 * deleting later saves. The selection lives in MenuLogic.SelectedSaveFile: -1 is the save shown by
 * the current-save button, and -2 means nothing is selected. The validate button follows that
 * value through the change event. Show preselects the profile's latest save while building
 * content, waits a frame and then plays the display animation.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(TPAnimatedDisplay))]
public class MainMenuSaveFilesPage : TPBehavior
{
	#region Attributes

	#region Editor
	[SerializeField] protected UIButton _validateBtn = null;
	[SerializeField] protected ProfileSlotBtn _profileBtn = null;
	[SerializeField] protected GameObject _saveFileBtnPrefab = null;
	[SerializeField] protected SaveSlotBtn _currentSaveBtnb = null;
	[SerializeField] protected UIScrollView _checkpointsBtnsScrollView = null;
	[SerializeField] protected UIGrid _checkpointsBtnsGrid = null;
    [SerializeField] protected UIPlaySound _playSoundSwipe = null;
    #endregion


	private TPAnimatedDisplay _animatedDisplay = null;
	#endregion

	#region MonoBehaviour Callbacks
	protected override void Awake()
	{
		base.Awake();

		_animatedDisplay = GetComponent<TPAnimatedDisplay>();

		TPSingleton<MenuLogic>.Get()._OnSelectedSaveFileChanged.AddListener(OnSelectedSaveFileChanged);
	}

	protected override void Update()
	{
		base.Update();

		if (!TPSingleton<MenuLogic>.Get().KeyboardInputsAllowed)
			return;

		if (Input.GetKeyDown(KeyCode.Escape)
		    && _IsVisible)
			OnBackButtonClicked();
	}
	#endregion

	#region Coroutines
	public IEnumerator Show()
	{
		SetContent();
		if (_playSoundSwipe != null)
			_playSoundSwipe.Play();
		// The display animation starts one frame after SetContent rebuilt the grid.
		yield return null;
		yield return _animatedDisplay.Display(true);
	}

	public IEnumerator Hide()
	{
		if (_playSoundSwipe != null)
			_playSoundSwipe.Play();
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
		int latestSave;
		// When the profile reports a latest save, it becomes the selection. Otherwise the previous
		// SelectedSaveFile is kept.
		if (TPSingleton<MenuSaveManager>.Get().LatestSaveIndex(TPSingleton<MenuLogic>.Get().SelectedProfile, out latestSave))
			TPSingleton<MenuLogic>.Get().SelectedSaveFile = latestSave;

		if (_profileBtn != null)
			_profileBtn.SetContent(TPSingleton<MenuLogic>.Get().SelectedProfile);

		if (_currentSaveBtnb != null)
			_currentSaveBtnb.SetContent(-1, TPSingleton<MenuLogic>.Get().SelectedProfile);

		// Destroys child 0 until none are left. The loop ends only because the child count drops
		// after each call.
		while (_checkpointsBtnsGrid.transform.childCount > 0)
			NGUITools.Destroy(_checkpointsBtnsGrid.transform.GetChild(0).gameObject);

		string[] profileSaveFilesIds = MenuSaveManager.GetProfileSaveFilesIds(TPSingleton<MenuLogic>.Get().SelectedProfile);
		// The ids are ordered with MenuSaveManager's comparer before buttons are added, so grid
		// order follows that comparer.
		Array.Sort(profileSaveFilesIds, MenuSaveManager.InvertedAlphaNumericalSort);

		for (int i = 0; i < profileSaveFilesIds.Length; i++)
		{
			// Empty ids are skipped, as is the id of save -1, which _currentSaveBtnb already
			// shows.
			if (String.IsNullOrEmpty(profileSaveFilesIds[i])
			    || TPSingleton<MenuSaveManager>.Get().IsIdForSaveFile(profileSaveFilesIds[i], -1))
				continue;

			// Checkpoint saves
			int saveFileNumber;
			// Only ids that yield a checkpoint index get a button; all others are ignored.
			if (TPSingleton<MenuSaveManager>.Get().GetCheckpointIndexFromSaveName(profileSaveFilesIds[i], out saveFileNumber))
			{
				SaveSlotBtn saveSlotBtn =
					NGUITools.AddChild(_checkpointsBtnsGrid.gameObject, _saveFileBtnPrefab).GetComponentInChildren<SaveSlotBtn>();

				saveSlotBtn.SetContent(saveFileNumber, TPSingleton<MenuLogic>.Get().SelectedProfile);
			}
		}

		// Reposition and scroll reset run after all buttons are added, so the layout includes
		// them.
		_checkpointsBtnsGrid.Reposition();
		_checkpointsBtnsScrollView.ResetPosition();
	}

	public void RefreshValidateBtn()
	{
		if (_validateBtn != null)
			_validateBtn.isEnabled = TPSingleton<MenuLogic>.Get().SelectedSaveFile != -2;
	}
	#endregion

	#region Callbacks
	public void OnSelectedSaveFileChanged(int selectedSaveFile)
	{
		RefreshValidateBtn();
	}

	public void OnValidateButtonClicked()
	{
		// The current save (-1) or the profile's latest save starts the game at once. An older
		// checkpoint first asks for confirmation through the delete-subsequent-saves popup.
		if (TPSingleton<MenuLogic>.Get().SelectedSaveFile == -1
		    || TPSingleton<MenuSaveManager>.Get().IsLatestSave(TPSingleton<MenuLogic>.Get().SelectedSaveFile,
		                                                       TPSingleton<MenuLogic>.Get().SelectedProfile))
			TPSingleton<MenuLogic>.Get().StartGame();
		else
			TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToDeleteSubsequentSavesPopup(OnDeleteSubsequentSavesConfirmation));
	}

	public void OnBackButtonClicked()
	{
		TPSingleton<MenuLogic>.Get().SelectedSaveFile = -2;
		StartCoroutine(Hide());
		TPSingleton<MenuLogic>.Get().StartCoroutine(TPSingleton<MenuLogic>.Get().GoToProfilesPage());
	}

	private void OnDeleteSubsequentSavesConfirmation()
	{
		// Confirmation only starts the game; no save is deleted in this method.
		TPSingleton<MenuLogic>.Get().StartGame();
	}
	#endregion
}
