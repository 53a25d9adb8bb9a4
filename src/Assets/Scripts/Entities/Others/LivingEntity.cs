using UnityEngine;

/// <summary>
/// An Entity that can die, keeping track of the cause of its death.
/// </summary>
public class LivingEntity : Entity
{
  /// <summary>
  /// Serializable struct that contains every field we need to debug this class.
  /// All the debug fields of the class are under it in the inspector.
  /// </summary>
  [System.Serializable]
  public class LivingEntityDebug
  {

  }

  public bool _IsDead { get; protected set; }
  public bool _IsDeathFinalized { get; protected set; }
  public string _DeathCause { get; protected set; }

  public override void Init()
  {
    base.Init();

    _IsDeathFinalized = false;
  }

  /// <summary>
  /// Only the first call has an effect. Later causes never overwrite _DeathCause.
  /// </summary>
  public void Kill(string deathCause = "Unknown")
  {
    if (_IsDead)
      return;

    if (_extendedDebug.Logs)
      TPDebug.Log(string.Format("!!! OBDEVO VINLAND !!! Cause: {0}", deathCause), this);

    _IsDead = true;
    _DeathCause = deathCause;
    OnDeath();
  }

  /// <summary>
  /// The base version finalizes death at once. An override decides when _IsDeathFinalized becomes
  /// true.
  /// </summary>
  protected virtual void OnDeath()
  {
    _IsDeathFinalized = true;
  }

  #region Debug

  protected override void DebugInputs()
  {
    base.DebugInputs();
  }

  #endregion
}
