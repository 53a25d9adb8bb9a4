using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This class provides a bunch of default behaviour for any entity HUD,
/// and link it to its entity. (also a usefull shortcut)
/// </summary>
public abstract class AutoRefreshingHud : TPBehavior
{

    // ====================================== Built In


    protected virtual void Start() { }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (Target == null)
        {
            return;
        }
    }

    // ====================================== Target


    protected Entity _target;
    /// <summary> In the case of camp, it's <see cref="CampEntity"/> or <see cref="CampCharacter"/>.<br/> The very first time this is set is anterior than Awake(), it cannot be called inside Awake() in this situation.</summary>
    public virtual Entity Target { get => _target; set => _target = value; }

    // ====================================== Refresh


    public virtual void RefreshEverything() => RefreshContent();

    /// <summary>
    /// Reached by message name rather than a direct call, as NGUI's localization broadcasts
    /// OnLocalize when the language changes, so every derived HUD redraws its text in the new
    /// language.
    /// </summary>
    void OnLocalize() => RefreshEverything();

    /// <summary> Simulate a full refresh. </summary>
    public abstract void RefreshContent();
}
