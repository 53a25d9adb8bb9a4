using UnityEngine;

/// <summary>
/// A State that kills the LivingEntity it is on, when it has reached the max number (100).
/// </summary>
[System.Serializable]
public class KillingState : State
{
  /// <summary>The LivingEntity it is on.</summary>
  protected LivingEntity _owner;
  /// <summary>Name (and thus id) of the state. Will be the one used by the entity to Kill().</summary>
  public readonly string _Id;

  /// <summary>Max value of the state.</summary>
  public const float __MAX_VALUE = 100.0f;

  public KillingState(float startValue, LivingEntity owner, string id) : base(startValue)
  {
    _owner = owner;
    _Id = id;
  }

  public KillingState(LivingEntity owner, string id) : this(0.0f, owner, id) { }

  protected override void OnValueChange()
  {
    base.OnValueChange();
    // State clamps values to 0..100, so any assignment of 100 or more lands here.
    // LivingEntity.Kill ignores calls once the entity is dead.
    if (Value == __MAX_VALUE)
    {
      _owner.Kill(_Id);
    }
  }
}
