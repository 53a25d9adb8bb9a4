using UnityEngine;

/// <summary>
/// State with a value kept between 0 and 100.
/// </summary>
[System.Serializable]
public class State
{
  /// <summary>Value of the state, actually used in code.</summary>
  protected float _value;

  public State(float startValue)
  {
    _value = Mathf.Clamp(startValue, 0.0f, 100.0f);
  }

  public float Value
  {
    get { return _value; }
    set
    {
      // OnValueChange runs on every assignment, even an unchanged value, and always after
      // clamping. Setting 150 stores 100.
      _value = Mathf.Clamp(value, 0.0f, 100.0f);
      OnValueChange();
    }
  }

  protected virtual void OnValueChange()
  {

  }
}
