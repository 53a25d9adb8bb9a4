/*
 * Sets game flags when a chosen event fires on the TweeningPopup on the same object, provided a
 * list of flag conditions holds. Awake subscribes OnPopupEvent to the single popup event selected
 * by _popupEvent. When that event fires, CheckFlags tests the conditions as an AND or an OR list.
 * If they pass, each listed flag that GameFlags can find is set to its _NeedsToBeTrue value.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetFlagsOnTweeningPopupEvent<T> : TPBehavior where T : UITweener {

    [SerializeField]
    protected PopupEvent _popupEvent;
    [SerializeField]
    protected List<DataFlag> _flagConditions = new List<DataFlag>();
    [SerializeField]
    [Tooltip("If true, the list is an \"OR\" list.\nIf false, the list is an \"AND\" list.\n")]
    protected bool _onlyOneNeeded;
    [SerializeField]
    protected List<DataFlag> _flagsToSetOnClick = new List<DataFlag>();

    // refs
    protected TweeningPopup<T> _popup;

    // debug
    [Space(10)]
    public SetFlagsOnPopupEventDebug DbgDataSetFlagsOnPopupEvent;

    protected override void Awake()
    {
        base.Awake();
        _popup = GetComponent<TweeningPopup<T>>();
        // Without a popup on this object, no listener is added and the component never acts.
        if(_popup != null)
        {
            switch(_popupEvent)
            {
                case PopupEvent.Display:
                    _popup.Events.OnDisplay.AddListener(OnPopupEvent);
                    break;
                case PopupEvent.Displayed:
                    _popup.Events.OnDisplayed.AddListener(OnPopupEvent);
                    break;
                case PopupEvent.Hide:
                    _popup.Events.OnHide.AddListener(OnPopupEvent);
                    break;
                case PopupEvent.Hidden:
                    _popup.Events.OnHidden.AddListener(OnPopupEvent);
                    break;
            }
        }
    }

    protected void OnPopupEvent()
    {
        if(CheckFlags())
        {
            for (int i = 0; i < _flagsToSetOnClick.Count; ++i)
            {
                var flag = TPSingleton<GameFlags>.Get().GetFlag(_flagsToSetOnClick[i]._FlagId);
                // Flag ids that GameFlags cannot find are skipped.
                if (flag != null)
                {
                    flag.value = _flagsToSetOnClick[i]._NeedsToBeTrue;
                }
            }
        }
    }

    /// <summary>
    /// In AND mode the check returns false at the first condition that does not match. In OR mode
    /// it returns true at the first one that does match.
    /// </summary>
    public bool CheckFlags()
    {
        for (int i = 0; i < _flagConditions.Count; ++i)
        {
            var flag = TPSingleton<GameFlags>.Get().GetFlag(_flagConditions[i]._FlagId);
            if (flag.value == _flagConditions[i]._NeedsToBeTrue)
            {
                if (_onlyOneNeeded)
                {
                    return true;
                }
            }
            else if (_onlyOneNeeded == false)
            {
                return false;
            }
        }
        // If no condition decided the result early, AND mode passes and OR mode fails, so an empty
        // list passes only in AND mode.
        return !_onlyOneNeeded;
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Debug
    [System.Serializable]
    public class SetFlagsOnPopupEventDebug
    {

    }
}
