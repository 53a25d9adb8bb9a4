/// <summary>
/// Empty component that adds no behaviour beyond its TPBehavior base.
/// </summary>
public class ReconnectPrefab : TPBehavior
{
}
