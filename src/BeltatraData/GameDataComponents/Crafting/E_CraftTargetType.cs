public enum E_CraftTargetType
{
    Flag,
    Item,
    Building,
    Camp
}
