/// <summary>
/// Variant of the effect estimate for the medical tent's state healing. It finds the target item
/// the same way as its base, but takes the range from the owning entity and passes it through
/// TPHelpers.EnsureVectorIsPositiveAndMinMax. It then formats the result through the action's
/// custom estimated-result text, with x as {0}, y as {1} and the state name as {2}. It reactivates
/// only when a label is assigned; an empty state name logs an error and leaves the display as it
/// was.
/// </summary>
public class MedicalTentHealEstimatedResultDisplay : EffectEstimatedResultDisplay
{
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
        string expectedStateName = _action.GetEffectContentName(expectedItemIndexInEffectList);
        if (!string.IsNullOrEmpty(expectedStateName))
        {
            if (_estimatedResultLbl != null)
            {
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
                UnityEngine.Vector2 results = _action._OwnerEntity.GetActionEstimatedResults(expectedItemIndexInEffectList, null);
                results = TPHelpers.EnsureVectorIsPositiveAndMinMax(results);
                _estimatedResultLbl.text = string.Format(_action._EstimatedResultCustomText, results.x, results.y, expectedStateName);
            }
        }
        else
        {
            TPDebug.LogError("RefreshEfficiency() => expectedStateName is null! Aborting...", this);
        }
    }
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
