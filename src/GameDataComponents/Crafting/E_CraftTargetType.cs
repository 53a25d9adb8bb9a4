/// <summary>
/// Three crafting target kinds; Item is zero, so it is the default of an unset field.
/// </summary>
public enum E_CraftTargetType
{
    Item,
    Building,
    Camp
}
