/*
 * Tells the player what the medical tent still lacks: a medic, a patient, or nothing. It also
 * colours the state and trait requirement labels by whether healing would change anything. Awake
 * looks up the MedicalTent entity as an InfirmaryCampEntity, sets the displays once, and
 * subscribes RefreshCorrectDisplay to both events of the auto-refreshing HUD and to the tent's
 * trait change event. Each call reads the tent's medic slot and patient lists afresh.
 */
using UnityEngine;

public class MedicalTentMedicPatientDisplay : TPBehavior
{
    [SerializeField]
    protected GameObject[] _needMedicDisplays;

    [SerializeField]
    protected GameObject[] _needPatientDisplays;
    [SerializeField]
    protected UILabel[] _needStatesLbls;
    [SerializeField]
    protected UILabel[] _needTraitsLbls;
    [SerializeField]
    protected GameObject[] _allGoodDisplays;

    private InfirmaryCampEntity _medicalTentEntity;

    [System.Serializable]
    public class MedicalTentMedicPatientDisplayDebug
    { }
    public MedicalTentMedicPatientDisplayDebug DbgDataMedicalTentMedicPatientDisplay;


    protected override void Awake()
    {
        base.Awake();
        CampEntity entity = TPSingleton<Logic>.Get().GetCampEntity("MedicalTent");
        if (entity != null)
        {
            _medicalTentEntity = entity as InfirmaryCampEntity;
        }
        // If the entity is missing or isn't an InfirmaryCampEntity, Awake returns early: nothing
        // is subscribed and the displays keep their inspector state.
        if (_medicalTentEntity == null)
        {
            TPDebug.LogError("_medicalTentEntity not found! Disabling self...", this);
            return;
        }
        RefreshCorrectDisplay();
        AutoRefreshingHud_CampEntity arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null)
        {
            arh._OnRefresh.AddListener(RefreshCorrectDisplay);
            arh._OnRefreshEverything.AddListener(RefreshCorrectDisplay);
            // The trait event is hooked only when the HUD component exists.
            _medicalTentEntity._OnTraitsChange.AddListener(RefreshCorrectDisplay);
        }
        else
        {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY", this);
        }

    }

    protected void RefreshCorrectDisplay()
    {
        // Ready state: only the all-good group is shown and every requirement label is coloured
        // OK. The label arrays are looped without null checks, so they must be assigned.
        bool needsToExecuteActions = _medicalTentEntity._NeedsToExecuteAction;
        if (needsToExecuteActions)
        {
            EnableDisplays(_allGoodDisplays, true);
            EnableDisplays(_needMedicDisplays, false);
            EnableDisplays(_needPatientDisplays, false);
            foreach (UILabel label in _needStatesLbls)
            {
                label.color = Constants.__REQUIRMENT_OK;
            }

            foreach (UILabel label in _needTraitsLbls)
            {
                label.color = Constants.__REQUIRMENT_OK;
            }
        }
        else
        {
            if (_needMedicDisplays != null)
            {
                // && binds tighter than ||, so a medic is needed when the medic slot is empty, or
                // when the medic is among the assigned patients and there are no real patients.
                if (_medicalTentEntity._MedicSlot.AssignedCharacter == null
                || (_medicalTentEntity._AssignedPatients.Contains(_medicalTentEntity._MedicSlot._RealAssignedCharacter))
                && _medicalTentEntity._RealAssignedPatients.Count < 1)
                {
                    EnableDisplays(_needMedicDisplays, true);
                    EnableDisplays(_needPatientDisplays, false);
                    EnableDisplays(_allGoodDisplays, false);
                    // These early returns leave the requirement label colours as they were.
                    return;
                }
            }
            if (_needPatientDisplays != null)
            {
                // Grouped by precedence, a patient is needed in three cases: the real medic is an
                // assigned patient and the assigned list is empty; the medic slot's character is a
                // real patient while there is no real medic and at most one assigned patient; or
                // no patient is assigned at all.
                if ((_medicalTentEntity._AssignedPatients.Contains(_medicalTentEntity._MedicSlot._RealAssignedCharacter) && _medicalTentEntity._AssignedPatients.Count < 1)
                    || (_medicalTentEntity._RealAssignedPatients.Contains(_medicalTentEntity._MedicSlot.AssignedCharacter)
                    && _medicalTentEntity._MedicSlot._RealAssignedCharacter == null
                    && _medicalTentEntity._AssignedPatients.Count <= 1
                    || _medicalTentEntity._AssignedPatients.Count == 0))
                {
                    EnableDisplays(_needMedicDisplays, false);
                    EnableDisplays(_needPatientDisplays, true);
                    EnableDisplays(_allGoodDisplays, false);
                    return;
                }
            }
            // Nothing is missing, but the tent doesn't need to act; all-good is shown and the
            // labels then show whether healing would have any effect.
            EnableDisplays(_needMedicDisplays, false);
            EnableDisplays(_needPatientDisplays, false);
            EnableDisplays(_allGoodDisplays, true);

            // Only the state labels are recoloured in this branch; the trait labels keep their
            // last colour.
            if (_medicalTentEntity.CurrentlyHealedTraitType() == E_TraitType.None) // so, biointernal state heal only
            {
                if (_medicalTentEntity._ActionPositivelyImpactedStatesWontChange)
                {
                    foreach (UILabel label in _needStatesLbls)
                    {
                        label.color = Constants.__REQUIRMENT_NOTOK;
                    }
                }
                else
                {
                    foreach (UILabel label in _needStatesLbls)
                    {
                        label.color = Constants.__REQUIRMENT_OK;
                    }
                }
            }
            else
            {
                // Trait and state labels turn NOTOK together only when neither the trait nor the
                // states would change; if either would change, both go OK.
                if (_medicalTentEntity.ImpactOnTraitWontChange(_medicalTentEntity.CurrentlyHealedTraitType()) && _medicalTentEntity._ActionPositivelyImpactedStatesWontChange)
                {
                    foreach (UILabel label in _needTraitsLbls)
                    {
                        label.color = Constants.__REQUIRMENT_NOTOK;
                    }
                    foreach (UILabel label in _needStatesLbls)
                    {
                        label.color = Constants.__REQUIRMENT_NOTOK;
                    }
                }
                else
                {
                    foreach (UILabel label in _needTraitsLbls)
                    {
                        label.color = Constants.__REQUIRMENT_OK;
                    }
                    foreach (UILabel label in _needStatesLbls)
                    {
                        label.color = Constants.__REQUIRMENT_OK;
                    }
                }
            }
        }
    }

    private void EnableDisplays(GameObject[] displays, bool enable)
    {
        // A null array, or a null entry in it, is ignored.
        if (displays != null)
        {
            foreach (GameObject display in displays)
            {
                if (display == null)
                {
                    continue;
                }
                display.SetActive(enable);
            }
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
