/*
 * Shows a character's level, XP gauge and a pending level-up notice, kept in sync through the
 * character's XP-gained and level-up-count events once SetContent binds a character. Clicking
 * hides all popups and opens the character sheet on its level-up view. The button is disabled
 * while the day manager is advancing time.
 */
using UnityEngine;
using System;
using Debug = UnityEngine.Debug;

public class LvlUpNotifButton : TPBehavior
{
	[SerializeField] protected UIButton _levelUpButton = null;
	[SerializeField] protected UILabel _currentLvlLabel = null;
	[SerializeField] protected UISprite _lvlGauge = null;
	[SerializeField] protected UISprite _fxLvlUp = null;

	// debug data for the inspector
	[Space(10)]	public LvlUpNotifButtonDebug DbgDataLvlUpNotifButton;
	[Serializable] public class LvlUpNotifButtonDebug
	{
	}
	// end of debug data for the inspector

	public CharacterEntity _Character { get; protected set; }
	/// <summary>
	/// Subscribes at wake-up, before any character is bound, so the button's enabled state follows
	/// time advancement whatever content it later shows.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		TPSingleton<DayManager>.Get()._OnAdvanceTime.AddListener(OnDayManagerAdvanceTime);
	}

	public void SetContent(CharacterEntity character)
	{
		if (character == null)
		{
			TPDebug.LogError("set character to null in LvlUpNotifButton, something is wrong !", this);
			return;
		}

		// Listeners are added on every call, so binding another character later adds listeners on
		// that character as well.
		_Character = character;

		_Character._OnXpGained.AddListener(RefreshXpGauge);
		_Character._OnLevelUpCountChange.AddListener(RefreshLvlUpNotif);

		// Refreshes at once so the widgets match the character without waiting for its first
		// event.
		RefreshXpGauge();
		RefreshLvlUpNotif();
	}

	public void RefreshXpGauge()
	{
		if (_Character != null)
		{
			if (_lvlGauge != null)
			{
				_lvlGauge.fillAmount = _Character.GetXpAsPercentage01();
			}
			if (_currentLvlLabel != null)
			{
				_currentLvlLabel.text = _Character._Level.ToString();
			}

		}
	}

	public void RefreshLvlUpNotif()
	{
		if (_Character == null)
		{
			return;
		}

		if (_currentLvlLabel != null)
		{
			_currentLvlLabel.text = _Character._Level.ToString();
		}
		if (_levelUpButton != null)
		{
			// The button and effect show only while at least one level-up is pending: a count of 2
			// shows them, a count of 0 hides them.
			_levelUpButton.gameObject.SetActive(_Character._LevelUpCount > 0);
		}
		if (_fxLvlUp != null)
		{
			_fxLvlUp.gameObject.SetActive(_Character._LevelUpCount > 0);
		}
	}

	public void OnLevelUpBtnClicked()
	{
		if (_Character == null)
		{
			return;
		}
		TPSingleton<Logic>.Get().HideAllPopups();
		TPSingleton<Logic>.Get().PopupsRef.CharacterSheetPopup.DisplayAndOpenLvlUp(_Character);
	}

	public void OnDayManagerAdvanceTime(bool advancing)

	{
		// Advancing true greys the button out, and false enables it again.
		_levelUpButton.isEnabled = !advancing;
	}

	private void OnTooltip(bool show)
	{
		// The level tooltip needs both a show request and a bound character; any other case hides
		// the tooltip.
		if (show && _Character != null)
		{
			UITooltip.Show(_Character.GetLevelTooltip());
		}
		else
		{
			UITooltip.Hide();
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
