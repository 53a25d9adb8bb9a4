/*
 * Fills an estimated-result label for one effect of the inherited action, showing a lower and an
 * upper value plus the name of the state that effect targets. It hides itself when there is no
 * action or no matching effect, and shows itself again after a successful pass.
 */
using UnityEngine;

public class StateRangeEstimatedResultDisplay : EffectEstimatedResultDisplay {
    // Parameters

    // Refs

    // Data

    public RestAreaEstimatedResultDisplayDebug DbgDataRestAreaEstimatedResultDisplay;
    [System.Serializable]
    public class RestAreaEstimatedResultDisplayDebug {}


    public override void RefreshEfficiency() {
        if (_action == null) {
            gameObject.SetActive(false);
            return;
        }
        // A result of -1 means the target effect index has no entry in the action's effect list,
        // so the display hides.
        int associatedStateRangeIndex = _action.GetExpectedItemIndexInEffectList(_targetEffectIndex);
        if (associatedStateRangeIndex == -1) {
            gameObject.SetActive(false);
            return;
        }
        string expectedStateName = _action.GetEffectContentName(associatedStateRangeIndex);
        if (!string.IsNullOrEmpty(expectedStateName)) {
            if (_estimatedResultLbl != null) {
                Vector2 estimatedResultFor1Sheep = _action.GetEstimatedResults(null,associatedStateRangeIndex);
                //make sure the values are not inverted
                estimatedResultFor1Sheep         = TPHelpers.EnsureVectorIsPositiveAndMinMax(estimatedResultFor1Sheep);
                // The custom text receives the lower bound as {0}, the upper bound as {1} and the
                // state name as {2}.
                _estimatedResultLbl.text = string.Format(_action._EstimatedResultCustomText,estimatedResultFor1Sheep.x,estimatedResultFor1Sheep.y,expectedStateName);
            } 
        }else {
            TPDebug.LogError("RefreshEfficiency() => expectedStateName is null! Aborting...",this);
        }
        //ensure not hidden because the result where 0
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
    }

	protected override void DebugInputs()
	{	
		base.DebugInputs();
	}
}
