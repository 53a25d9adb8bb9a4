/// <summary>
/// Statistic categories, numbered in order from State 0 to Camp 6.
/// </summary>
public enum E_StatisticCategory
{
    State,
    Skill,
    Xp,
    Relation,
    Trait,
    Fight,
    Camp
}
