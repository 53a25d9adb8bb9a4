using UnityEngine;

/// <summary>
/// Attach on object, will hide/show the object attached or, if a particle system, activates or stops it.
/// </summary>
public class DayTimeAffectedContent : TPBehavior
{
	protected ParticleSystem _ps;

	[System.Serializable]
	public class DayTimeAffectedContentDebug {
	}
	public DayTimeAffectedContentDebug CustomDebug;

	[SerializeField] protected bool[] _isActiveForDaytime = new bool[4];

	protected override void Awake()
	{
		base.Awake();

		_ps = GetComponent<ParticleSystem>();

		// Without a DayManager no listener is added and no initial state is applied, so the object
		// keeps whatever state it has in the scene.
		if (TPSingleton<DayManager>.Get(true) == null) { // editing scene outside editor!!
			return;
		}

		TPSingleton<DayManager>.Get()._OnDayTimeChanged.AddListener(UpdateDayTimeAffectedContent);
		UpdateDayTimeAffectedContent(TPSingleton<DayManager>.Get()._TimeOfDay);
	}

	protected void OnDestroy()
	{
		if (TPSingleton<DayManager>.Get(true) != null) {	// needed to avoid stopping game for a null object, because there's no instance, because there's an editor thing in editor...
			TPSingleton<DayManager>.Get()._OnDayTimeChanged.RemoveListener(UpdateDayTimeAffectedContent);
		}
	}

	public void UpdateDayTimeAffectedContent(int timeOfDay)
	{
		// An out-of-range time of day leaves the current state untouched. The array holds 4
		// entries unless resized in the inspector.
		if (timeOfDay < 0 || timeOfDay >= _isActiveForDaytime.Length) {
			return;
		}

		bool isActive = _isActiveForDaytime[timeOfDay];

		if (_ps != null) {
			if (isActive) {
				_ps.Play(true);
			}
			else {
				_ps.Stop(true);
			}
		}
		else {
			// Without a ParticleSystem the whole GameObject is toggled instead.
			gameObject.SetActive(isActive);
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
