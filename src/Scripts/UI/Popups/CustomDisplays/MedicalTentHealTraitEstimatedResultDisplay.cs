/// <summary>
/// Variant of the effect estimate for a trait the medical tent heals. After the shared null-action
/// and -1 checks, the trait name picks a localization key from __ADDITIONAL_ACTION_HEAL_TRAIT; for
/// example, a trait named Fever gives CampEntity_Action_AdditionalResult_MedicalTent_Fever. That
/// key is filled with the signed text of the estimate's x as {0} and the raw x as {1}. The label is
/// used without a null check, so it must be assigned.
/// </summary>
public class MedicalTentHealTraitEstimatedResultDisplay : EffectEstimatedResultDisplay
{
    public const string __ADDITIONAL_ACTION_HEAL_TRAIT = "CampEntity_Action_AdditionalResult_MedicalTent_{0}";

    [System.Serializable]
    public class MedicalTentHealEstimatedResultDisplayDebug
    { }
    public MedicalTentHealEstimatedResultDisplayDebug DbgDataMedicalTentHealEstimatedResultDisplay;


    public override void RefreshEfficiency()
    {
        if (_action == null)
        {
            gameObject.SetActive(false);
            return;
        }
        int expectedItemIndexInEffectList = _action.GetExpectedItemIndexInEffectList(_targetEffectIndex);
        if (expectedItemIndexInEffectList == -1)
        {
            gameObject.SetActive(false);
            return;
        }
        string expectedTraitName = _action.GetEffectContentName(expectedItemIndexInEffectList);
        if (!string.IsNullOrEmpty(expectedTraitName))
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            _estimatedResultLbl.text = Localization.Format(string.Format(__ADDITIONAL_ACTION_HEAL_TRAIT, expectedTraitName),
               TPHelpers.GetFloatSignString(_action.GetEstimatedResults(expectedItemIndexInEffectList).x, false),
               _action.GetEstimatedResults(expectedItemIndexInEffectList).x);
        }
        else
        {
            TPDebug.LogError("RefreshEfficiency() => expectedTraitName is null! Aborting...", this);
        }
    }
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
