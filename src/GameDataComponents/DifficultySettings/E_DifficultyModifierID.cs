/// <summary>
/// Difficulty modifier ids; None is zero, so an unset id defaults to it.
/// </summary>
public enum E_DifficultyModifierID
{
    None,
    DehydrationChance,
    DiseaseChanceMultiplier,
    ItemGainMultiplier,
    EntityConditionLossMultiplier,
    AnimosityGainMultiplier
}
