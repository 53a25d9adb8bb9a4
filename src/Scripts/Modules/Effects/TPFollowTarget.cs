/*
 * Copies the target's world position onto this transform on the axes enabled in FollowOnAxes and
 * leaves the other axes unchanged. It follows in whichever of Update, FixedUpdate or LateUpdate
 * _updateType selects. The component also runs in edit mode and disables itself at Start when no
 * target is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TPFollowTarget : TPBehavior
{
	public Transform Target;
	public AllowedAxes FollowOnAxes;

	[System.Serializable]
	public class AllowedAxes
	{
	    public bool X;
	    public bool Y;
	    public bool Z;
	}

	public enum E_UpdateType
	{
		Update,
		FixedUpdate,
		LateUpdate
	}

	[SerializeField]
	private E_UpdateType _updateType;

	protected override void Awake()
	{
		TPFlagsHelper.SetToZero(ref _cacheMask);
		TPFlagsHelper.Set(ref _cacheMask, CachedComponents.CTransform);

		base.Awake();
	}

	protected void Start()
	{
		if (Target == null)
		{
			if (_extendedDebug.Logs)
			{
				TPDebug.LogError("No target to follow => disabling self.", this);
			}

			enabled = false;
		}
	}

	/// <summary>
	/// Example: with only Y enabled, a target at (3,5,7) and this object at (0,0,0) give (0,5,0).
	/// </summary>
	public void Follow()
	{
		if (Target != null)
		{
			_transform.position = new Vector3(FollowOnAxes.X ? Target.position.x : _transform.position.x,
											  FollowOnAxes.Y ? Target.position.y : _transform.position.y,
											  FollowOnAxes.Z ? Target.position.z : _transform.position.z);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (_updateType != E_UpdateType.Update)
		{
			return;
		}

		Follow();
	}

	protected void FixedUpdate()
	{
		if (_updateType != E_UpdateType.FixedUpdate)
		{
			return;
		}

		Follow();
	}

	protected void LateUpdate()
	{
		if (_updateType != E_UpdateType.LateUpdate)
		{
			return;
		}

		Follow();
	}
}
