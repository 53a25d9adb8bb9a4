using UnityEngine;

public abstract class RoomAffectedContent : TPBehavior
{
	[Space(10)]
	public RoomAffectedContentDebug DbgDataRoomAffectedContent;

	public abstract void UpdateRoomAffectedContent(Room room);

	[System.Serializable]
	public class RoomAffectedContentDebug {
	}

	protected override void Awake()
	{
		base.Awake();

		// Applied once immediately so the content matches the current room without waiting for a
		// change.
		Logic.Get()._OnRoomChanged.AddListener(UpdateRoomAffectedContent);
		UpdateRoomAffectedContent(Logic.Get().CurrentRoom);
	}

	protected void OnDestroy()
	{
		// The lookup tolerates a missing Logic instance; in that case nothing is unsubscribed.
		if (Logic.Get(true) != null) {	// needed to avoid stopping game for a null object, because there's no instance, because there's an editor thing in editor...
			Logic.Get()._OnRoomChanged.RemoveListener(UpdateRoomAffectedContent);
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
