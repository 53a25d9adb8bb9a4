/*
 * Manages sheep pens found among this popup's children and one shared food stock. It also keeps a
 * save object whose pen slots are filled from each pen's own save data, matched by index. Awake
 * gathers the pens and forwards their sheep events through SheepNumberChanged. Load then replaces
 * the save object and passes each entry to the pen at the same index. Each night,
 * ApplyNightEffects feeds occupied pens from the stock and may put one newborn sheep into an empty
 * pen. ExecuteAction runs each active pen's action while the effects log points at that pen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PensPopup : CampEntityBasicPopup
{
    [SerializeField] protected UILabel _foodQuantityDisplay;
    [SerializeField] protected UILabel _recipyFoodCreatedQuantity;

    /// <summary>
    /// The order returned by GetComponentsInChildren is the index used for save slots, mating
    /// candidates and the per-pen effect target, so reordering child pens changes which data each
    /// pen is paired with.
    /// </summary>
    protected Pen[] _pens;
    public SavedData_Pens _SavedData = new SavedData_Pens();

    protected int _foodQuantity;
    /// <summary>
    /// Clamps below zero and copies the value into the save object, so every change made through
    /// this property is saved. Load assigns the field directly because its value already comes from
    /// save data.
    /// </summary>
    protected int _FoodQuantity
    {
        get { return _foodQuantity; }
        set
        {
            _foodQuantity = Mathf.Max(value, 0);
            _SavedData.FoodQuantity = _foodQuantity;
        }
    }

    public event UnityEngine.Events.UnityAction SheepNumberChanged;
    /// <summary>
    /// True as soon as one active pen is occupied. Inactive pens are skipped even if they hold a
    /// sheep.
    /// </summary>
    public bool _IsAnySheepAlive
    {
        get
        {
            foreach(Pen p in _pens)
            {
                if (p.gameObject.activeSelf && !p._Empty)
                    return true;
            }
            return false;
        }
    }

    #region Lifecycle

    protected override void Awake()
    {
        base.Awake();

        _pens = GetComponentsInChildren<Pen>();
        // Slot i receives pen i's save data, so the array is sized and ordered exactly like _pens.
        _SavedData.Pens = new SavedData_Pen[_pens.Length];
        for (int i = 0; i < _pens.Length; i++)
        {
            // Relays each pen's change to SheepNumberChanged; the null check skips the call when
            // nobody has subscribed.
            _pens[i].SheepPresenceChanged += () =>
            {
                if (SheepNumberChanged != null)
                    SheepNumberChanged.Invoke();
            };
            _SavedData.Pens[i] = _pens[i]._SavedData;
        }

        _recipyFoodCreatedQuantity.text = "1";
    }
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < _pens.Length; i++)
        {
            _pens[i].ModifySheepVisual();
        }
    }

    #endregion

    #region Save

    public void Load(SavedData_Pens savedData)
    {
        _SavedData = savedData;
        _foodQuantity = _SavedData.FoodQuantity;
        // Saved entries beyond the number of pens present are ignored, and pens without a saved
        // entry are left as they are.
        for (int i = 0; i < _SavedData.Pens.Length; i++)
        {
            if (i < _pens.Length)
            {
                _pens[i].Load(_SavedData.Pens[i]);
            }
        }
    }

    #endregion

    #region Display

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();
        foreach(Pen p in _pens)
        {
            if (p.gameObject.activeSelf)
            {
                p.Refresh();
            }
        }

        // Besides AddSheepFood, this is the only place that writes the food count to the label.
        _foodQuantityDisplay.text = _FoodQuantity.ToString();
    }
    public override void OnPopupHidden()
    {
        base.OnPopupHidden();
        foreach (Pen p in _pens)
        {
            if (p.gameObject.activeSelf)
            {
                p.DisplayNotification(false);
            }
        }
    }

    #endregion

    #region Night

    public void ApplyNightEffects()
    {
        List<int> haveMatingPen = new List<int>();
        for (int i = 0; i < _pens.Length; i++)
        {
            if (!_pens[i].gameObject.activeSelf)
                continue;

            _pens[i].DisplayNotification(false);
            if (!_pens[i]._Empty)
            {
                // Occupied pens are fed in order while stock lasts. With 2 food and 3 occupied
                // pens, the first two get true, the third gets false, and the stock ends at 0.
                _pens[i].ApplyNightEffects(_FoodQuantity > 0);
                if (_FoodQuantity > 0) _FoodQuantity--;

                // A sheep can mate only if its age, cast to int, is non-zero and its health
                // reaches the night mating minimum.
                if ((int)_pens[i].GetAge() != 0 && _pens[i].SheepHealth >= DataLookup.__PENS_SHEEP_NIGHT_MATING_MIN_HEALTH)
                {
                    haveMatingPen.Add(i);
                }
            }
        }

        // Requires at least two candidates, and at most one birth happens per night. The first
        // active empty pen gets the new sheep, and one randomly picked candidate pays the health
        // cost.
        if (haveMatingPen.Count >= 2 && UnityEngine.Random.value <= Pen.GetMatingProbability())
        {
            foreach(Pen p in _pens)
            {
                if (p.gameObject.activeSelf && p._Empty)
                {
                    Pen pen = _pens[haveMatingPen[UnityEngine.Random.Range(0, haveMatingPen.Count)]];
                    pen.SheepHealth -= UnityEngine.Random.Range(DataLookup.__PENS_SHEEP_NIGHT_MATING_HEALTH_LOSS.x, DataLookup.__PENS_SHEEP_NIGHT_MATING_HEALTH_LOSS.y);
                    p.AddSheep(false, true);
                    break;
                }
            }
        }
    }

    #endregion

    #region Action

    public bool NeedToExecuteAction()
    {
        foreach(Pen p in _pens)
        {
            if (p.gameObject.activeSelf && p._NeedToExecuteAction)
                return true;
        }
        return false;
    }

    public void ExecuteAction(float effectBonus)
    {
        for(int i = 0; i < _pens.Length; i++)
        {
            if (_pens[i] == null || !_pens[i].gameObject.activeSelf)
                continue;

            // Points the effects log at pen i before its action runs. The lookup expects the
            // "Pens" camp entity to be a PensCampEntity.
            TPSingleton<EffectsLog>.Get().TargetPosOverrideForDLE = (TPSingleton<Logic>.Get().GetCampEntity("Pens") as PensCampEntity).GetPensDleTargetOverride(i);
            _pens[i].ExecuteAction(effectBonus);
        }
        // Reset after the loop so later effects are not redirected to the last pen.
        TPSingleton<EffectsLog>.Get().TargetPosOverrideForDLE = null;
    }

    #endregion

    #region Sheep Food Recipy

    public void AddSheepFood()
    {
        _FoodQuantity++;
        _foodQuantityDisplay.text = _FoodQuantity.ToString();
    }

    #endregion

    #region Tooltips

    public void OnFoodStockTooltip(bool show)
    {
        if (show)
        {
            UITooltip.Show(Localization.Get("PensPopup_Tooltip_FoodStock"));
        }
        else
        {
            UITooltip.Hide();
        }
    }

    #endregion

    #region Debug

    [Serializable]
    public class PensPopupDebug
    {

    }
    public PensPopupDebug DbgDataPensPopup;

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [ContextMenu("Display")]
    protected void DisplayDbg()
    {
        this.Display();
    }

    [ContextMenu("Simulate Night")]
    protected void SimulateNightDbg()
    {
        // Unity stops coroutines when their owner's GameObject is deactivated. Running this on the
        // Logic singleton keeps it independent of this popup's active state.
        TPSingleton<Logic>.Get().StartCoroutine(SimulateNightDbg_Coroutine());
    }

    protected IEnumerator SimulateNightDbg_Coroutine()
    {
        bool wasVisible = _Visible;
        if (wasVisible)
        {
            Hide();
            // Hiding and waiting for closure first means the later Display call runs
            // OnPopupDisplay again, which refreshes pens and the food label with the night's
            // results.
            yield return WaitForClosure();
        }

        ApplyNightEffects();

        if (wasVisible)
        {
            Display();
        }
    }

    #endregion
}
