/*
 * Fills a label with the estimated outcome of one effect of a camp entity action, or hides itself
 * when there is nothing to show. Init must be called with the action before anything appears; it
 * also hooks RefreshEfficiency to the refresh tick of the auto-refreshing HUD on the same object.
 * Subclasses override RefreshEfficiency and reuse the stored action and effect index.
 */
using UnityEngine;

public class EffectEstimatedResultDisplay : TPBehavior
{
    /// <summary>
    /// Passed to the action to find which item in its effect list this display describes.
    /// </summary>
    [SerializeField]
    protected int _targetEffectIndex;

    /* When set to true, this display 'displays' the name of the object to display, plus a (min,max) range of those entries
      *to be gained. Otherwise, it just displays the power of the effect on the custom string of the action (if any);
      */
    [SerializeField]
    protected bool _estimatedResultInsteadOfEfficiency;

    [SerializeField]
    protected UILabel _estimatedResultLbl;

    protected CampEntityAction _action;


    [System.Serializable]
    public class EffectEstimatedResultDisplayDebug
    { }
    public EffectEstimatedResultDisplayDebug DbgDataEffectEstimatedResultDisplay;


    public virtual void Init(CampEntityAction action)
    {
        _action = action;
        RefreshEfficiency();
        AutoRefreshingHud_CampEntity arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null)
        {
            TPDebug.LogError("Event subscribed for " + name);
            arh._OnRefresh.AddListener(RefreshEfficiency);
        }
    }

    public virtual void RefreshEfficiency()
    {
        // Before Init there is no action, so the object stays hidden.
        if (_action == null)
        {
            gameObject.SetActive(false);
            return;
        }


        int expectedItemIndexInEffectList = _action.GetExpectedItemIndexInEffectList(_targetEffectIndex);

        // -1 means the action has no item for the target effect, so the display hides.
        if (expectedItemIndexInEffectList == -1)
        {
            gameObject.SetActive(false);
            return;
        }

        if (_estimatedResultInsteadOfEfficiency)
        {
            string expectedItemName = _action.GetEffectContentName(expectedItemIndexInEffectList);
            if (!string.IsNullOrEmpty(expectedItemName))
            {
                if (_estimatedResultLbl != null)
                {
                    Vector2 results = _action.GetEstimatedResults(expectedItemIndexInEffectList);

                    // Range form: estimated results of (2, 5) for an item named X read "+ 2-5 X".
                    _estimatedResultLbl.text = string.Format("+ {0}-{1} {2}", results.x, results.y, expectedItemName);
                }
            }
            else
            {
                // With an empty item name the label keeps its previous text, yet the object is
                // still shown below.
                TPDebug.LogError("RefreshEfficiency() => _estimatedResultInsteadOfEfficiency is true but the expectedItemName is null! Aborting...", this);
            }
        }
        else
        {
            if (_estimatedResultLbl != null)
            {
                _estimatedResultLbl.text = _action.GetActionPowerFormattedText(expectedItemIndexInEffectList);
            }
        }
        // Any path that reaches here shows the object again if an earlier refresh hid it.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
