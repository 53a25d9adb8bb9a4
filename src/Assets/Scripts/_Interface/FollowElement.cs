/*
 * Moves this UI element every LateUpdate so it sits over one world target, converted to NGUI local
 * coordinates, plus a fixed offset. Only one of three target kinds is held at a time, because each
 * setter clears the others before storing its value.
 */
using UnityEngine;

/// <summary>
/// Keeps this UI element over a world target (a Transform, an Entity or a CampEntitySlot), in NGUI space, plus AdditionalOffset.
/// </summary>
public class FollowElement : TPBehavior
{
    #region Fields
    public Vector2 AdditionalOffset = Vector2.zero;
    [Tooltip("For a camp entity with a HUD, follow its HUD position rather than its name position")]
    public bool PreferHudOffsetOverNameIfAvailable = true;

    /// <summary>
    /// At most one of these is non-null when they are set through the properties; Follow checks the
    /// slot first, then the entity, then the transform.
    /// </summary>
    protected Transform _target;
    protected Entity _targetAsEntity;
    protected CampEntitySlot _targetAsSlot;
    #endregion

    #region Targets
    /// <summary>
    /// Assigning null here clears all three targets, which stops the following.
    /// </summary>
    public Transform Target
    {
        get { return _target; }
        set { ClearTargets(); _target = value; }
    }

    public Entity TargetAsEntity
    {
        get { return _targetAsEntity; }
        set { ClearTargets(); _targetAsEntity = value; }
    }

    public CampEntitySlot TargetAsSlot
    {
        get { return _targetAsSlot; }
        set { ClearTargets(); _targetAsSlot = value; }
    }

    protected void ClearTargets()
    {
        _target = null;
        _targetAsEntity = null;
        _targetAsSlot = null;
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// LateUpdate runs after every Update in the frame, so a target moved this frame is followed
    /// without a frame of lag.
    /// </summary>
    protected virtual void LateUpdate()
    {
        Follow();
    }
    #endregion

    #region Follow
    public void Follow()
    {
        if (_transform == null)
            _transform = transform;

        // Without a main camera nothing moves, even for slot and entity targets that don't use the
        // camera directly here.
        if (Camera.main == null)
            return;

        Vector2 pos;
        if (_targetAsSlot != null)
        {
            pos = _targetAsSlot.GetTop(true, true);
        }
        else if (_targetAsEntity != null)
        {
            CampEntity campEntity = _targetAsEntity as CampEntity;
            // A zero vector stands for "no HUD position". A non-camp entity,
            // PreferHudOffsetOverNameIfAvailable set to false, or a HUD sitting exactly at (0,0)
            // all fall back to GetTop.
            Vector2 hudPos = campEntity != null && PreferHudOffsetOverNameIfAvailable ? campEntity.GetHudInfoPosition() : Vector2.zero;
            pos = hudPos != Vector2.zero ? hudPos : _targetAsEntity.GetTop(true, true);
        }
        else if (_target != null)
        {
            // The world position goes to viewport space first, then WorldToUiSpaceConverter maps
            // it to NGUI space.
            pos = TPSingleton<WorldToUiSpaceConverter>.Get().ViewportToNGUISpace(Camera.main.WorldToViewportPoint(_target.position));
        }
        else
        {
            return;
        }

        pos += AdditionalOffset;
        // Only x and y follow the target; z keeps its current value.
        _transform.localPosition = new Vector3(pos.x, pos.y, _transform.localPosition.z);
    }
    #endregion
}
