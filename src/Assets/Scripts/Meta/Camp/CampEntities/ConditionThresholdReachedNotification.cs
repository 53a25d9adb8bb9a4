using UnityEngine;

/// <summary>
/// Will increment the generic notif when any of the input campEntity's condition is reached
/// </summary>
public class ConditionThresholdReachedNotification : Notification
{
	#region Member Vars
	[SerializeField] protected string[] _campEntitiesID;
	#endregion

	#region Main Loop
	protected override void Awake()
	{
		base.Awake();

		// Init waits for the camp entities to exist. It unsubscribes on the first call so it runs
		// once.
		Logic.Get().CampEntitiesInited += OnCampEntitiesInited;
	}
	#endregion

	#region Public API
	public override void Init()
	{
		base.Init();

		for(int i = 0; i < _campEntitiesID.Length; i++)
		{
			// IDs with no matching entity are skipped.
			CampEntity campEntity = Logic.Get().GetCampEntity(_campEntitiesID[i]);

			if(campEntity != null)
			{
				// Subscribe to the threshold
				campEntity._OnConditionThresholdReached.AddListener(OnCampEntityConditionThresholdReached);
			}
		}
	}

	/// <summary>
	/// Sets the notif to 0
	/// </summary>
	public void ResetNotif()
	{
		Value = 0;
	}
	#endregion

	#region Events Management
	protected void OnCampEntityConditionThresholdReached()
	{
		// Set to 1 rather than added to, so several thresholds still read 1 until ResetNotif.
		Value = 1;
	}
	#endregion

	#region Events Management
	protected void OnCampEntitiesInited()
	{
		Logic.Get().CampEntitiesInited -= OnCampEntitiesInited;

		Init();
	}
	#endregion
}
