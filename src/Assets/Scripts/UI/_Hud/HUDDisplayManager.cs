/*
 * Singleton that controls how visible the HUD is and which HUD layout is shown. Start subscribes
 * EnableCorrectHUD to DayManager's day-started, night-started and finished-auto-exploring events,
 * and it picks an animator state from the room and time of day. EnablePanelCompletely sets a
 * panel's alpha at once or fades it with a tween, and records which behavior enabled it. EnableHUD
 * switches the main HUD buttons and widgets between interactable and not.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class HudDisplayManager : TPSingleton<HudDisplayManager>
{
	#region Fields
	/// <summary>
	/// The behavior that last enabled a panel through EnablePanelCompletely, for any panel and not
	/// only the HUD panel; cleared to null by any disable.
	/// </summary>
	public TPBehavior _LastEnablingAlphaBehavior
	{
		get;
		private set;
	}

	public bool _IsHUDenabled
	{
		get
		{
			// During a fade this is already true once alpha rises above 0, and stays true while
			// fading out until it reaches 0.
			return _hudPanel.alpha > 0;
		}
	}


	[SerializeField] private Animator _changingHudPartsAnimator;
	[SerializeField] private UIPanel _dayContainer;
	[SerializeField] private UIWidget _topRightButtons;

	[SerializeField] protected UIPanel _hudPanel;

	#region Debug
	[Space(10)]
	public HudDisplayManagerDebug DbgDataHudDisplayManager;
	[System.Serializable]
	public class HudDisplayManagerDebug
	{
	}
	#endregion
	#endregion

	#region Unity API
	#region Start

	protected void Start()
	{
		// A missing panel is only logged; the event subscriptions below still happen.
		if(_hudPanel == null)
		{
			TPDebug.LogError("Hud Display Manager doesn't have field HUDpanel set", null);
		}

		TPSingleton<DayManager>.Get(false)._OnFinishedAutoExploringRooms.AddListener(EnableCorrectHUD);
		TPSingleton<DayManager>.Get(false)._OnNightStarted.AddListener(EnableCorrectHUD);
		TPSingleton<DayManager>.Get(false)._OnDayStarted.AddListener(EnableCorrectHUD);
	}
	#endregion

	#region Class methods
	public void SetupNightHUD(bool enable)
	{
		// Inverted on purpose: enabling the night HUD sets alpha to 0 and hides the day container
		// and the top-right buttons.
		float alpha = (enable == true) ? 0 : 1;
		_dayContainer.alpha = alpha;
		_topRightButtons.alpha = alpha;
	}

	public void EnableHUDCompletely(bool enable, TPBehavior firer = null, float duration = -1)
	{
		EnablePanelCompletely(enable, _hudPanel, firer, duration);

	}

	public void EnablePanelCompletely(bool enable, UIPanel panel, TPBehavior firer, float duration = -1)
	{
		// The firer is recorded only when enabling; disabling clears it whatever firer is passed.
		_LastEnablingAlphaBehavior = (enable == true) ? firer : null;
		// Zero, a negative value or the default of -1 sets the alpha at once with no fade.
		if(duration <= 0)
		{
			panel.alpha = enable ? 1 : 0;
			return;
		}
		else
		{
			// The fade runs as a coroutine, so this method returns before the alpha reaches its
			// target.
			StartCoroutine(EnablePanelAnimated(enable, duration, panel));
		}
	}

	private IEnumerator EnablePanelAnimated(bool enable, float duration, UIPanel panel)
	{
		DG.Tweening.Sequence sequence = DOTween.Sequence();
		int endVal = enable ? 1 : 0;

		// The tween starts from the panel's current alpha, so a fade interrupted halfway carries
		// on from there.
		sequence.Insert(0, DOTween.To(() => panel.alpha, v => panel.alpha = v, endVal, duration).SetEase(Ease.InOutSine));

		yield return sequence.WaitForCompletion();
		yield return null;
	}

	// Context is either CampRoom, AfterDay (Auto Exploring rooms), or InTheDungeon
	public void EnableCorrectHUD()
	{
		// In the camp room, night beats before-night, which beats day; outside the camp,
		// auto-visit is chosen only when rooms were explored in this sequence. A CrossFade time of
		// 0 switches the state at once.
		if(TPSingleton<Logic>.Get(false)._CurrentRoomIsCampRoom)
		{
			if(TPSingleton<DayManager>.Get(false)._IsNight)
			{
				_changingHudPartsAnimator.CrossFade("CampAtNight", 0.0f);
			}
			else if(TPSingleton<DayManager>.Get(false)._IsBeforeNight)
			{
				_changingHudPartsAnimator.CrossFade("EndDay", 0.0f);
			}
			else
			{
				_changingHudPartsAnimator.CrossFade("Camp", 0.0f);
			}
		}
		else if(TPSingleton<DayManager>.Get(false).RoomsExploredDuringThisSequence.Count > 0)
		{
			_changingHudPartsAnimator.CrossFade("AutoVisitRooms", 0.0f);
		}
		else
		{
			_changingHudPartsAnimator.CrossFade("BackToCamp", 0.0f);
		}
	}

	public void EnableHUD(bool doEnable, bool ignoreCampScreenScrollBtns = false)
	{
		Logic l = TPSingleton<Logic>.Get(false);

		l.ButtonsRef.MapBtn.isEnabled = doEnable;
		l.MapButtonNotif.IsEnabled = doEnable;
		l.CampConditionBtnNotif.IsEnabled = doEnable;

		// Advance Time and End Day also stay disabled while the tutorial blocks the next step,
		// even when doEnable is true.
		l.ButtonsRef.AdvanceTimeBtn.isEnabled = doEnable && !l._Tutorial._DisableNext;
		l.ButtonsRef.BackToCampBtn.isEnabled = doEnable;
		l.ButtonsRef.EndDayBtn.isEnabled = doEnable && !l._Tutorial._DisableNext;
		l.ButtonsRef.OptionsBtn.isEnabled = doEnable;
		l.ButtonsRef.InventoryBtn.isEnabled = doEnable;
		l.ButtonsRef.WaterFireBtn.isEnabled = doEnable;

		l.ButtonsRef.QuestsLogBtn.isEnabled = doEnable;

		TPSingleton<DayManager>.Get(false)._WeatherManager._WeatherBtn.isEnabled = doEnable;
		l.ButtonsRef.RepairsBtn.isEnabled = doEnable;
		l.ButtonsRef.AttritionPopupBtn.isEnabled = doEnable;

		l.CampHudMiscRef.CharactersSideBar.IsEnabled = doEnable;

		// When asked to ignore them, the camp screen scroll buttons keep their current state.
		if(!ignoreCampScreenScrollBtns)
		{
			foreach(CampScreenScrollBtn btn in l.ButtonsRef.CampScreenBtns)
			{
				btn.IsEnabled = doEnable;
			}
		}
	}

	#endregion
	#endregion

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}


	#endregion
}
