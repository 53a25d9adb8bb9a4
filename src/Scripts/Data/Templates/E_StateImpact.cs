/// <summary>
/// Three impact values; None is 0 and so the default of an unset field.
/// </summary>
public enum E_StateImpact
{
    None,
    Positive,
    Negative
}
