using UnityEngine;

/// <summary>
/// Delayed panel switch. GoToPanel arms a timer and Update swaps the panels once Delay seconds have
/// passed. _activationTime is -1 while idle, the arm time while pending, and -2 after the switch.
/// </summary>
public class ActionGoToPanel : TPBehavior
{
    // Refs
    public UIPanel TargetPanel;
    public float Delay;
    public UIPanel OptionnalPanelToClose;
    UIPanel _panelToClose;

    // Init
    public float _activationTime { get; set; }

    // Debug
    public ActionGoToPanelDebug CustomDebug;
    [System.Serializable]
    public class ActionGoToPanelDebug
    {
    }



    // INIT
    // --------------------------------------------------
    protected override void Awake()
    {
        // Init
        base.Awake();

        // setup new properties
        _activationTime = -1f;

        // set references
        _panelToClose = OptionnalPanelToClose != null ? OptionnalPanelToClose : GetComponent<UIPanel>();
    }



    // LOOP
    // --------------------------------------------------
    protected override void Update()
    {
        base.Update();

        // go to panel when delay is elapsed
        if (_activationTime >= 0 && Time.time >= _activationTime + Delay)
        {
            GoToPanelNow();
        }
    }


    // EVENTS
    // --------------------------------------------------

    // on enabled
    protected override void OnEnable()
    {
        base.OnEnable();

        // reset the script
        _activationTime = -1f;
    }



    // METHODS
    // --------------------------------------------------
    #region Methods

    // call to alert component to go to the panel
    public void GoToPanel()
    {
        // if already going to a panel, priority goes to the first executed go to panel call
        if (_activationTime != -1)
            return;

        // After a switch _activationTime is -2, not -1, so later calls are ignored until OnEnable
        // or a parent switch resets it to -1.
        _activationTime = Time.time;
    }

    // get to panel now
    void GoToPanelNow()
    {
        // get references
        TweenAlpha panelToCloseTweenAlpha = _panelToClose != null ? _panelToClose.GetComponent<TweenAlpha>() : null;
        TweenAlpha targetPanelTweenAlpha = TargetPanel != null ? TargetPanel.GetComponent<TweenAlpha>() : null;

        //close first panel
        if (panelToCloseTweenAlpha != null)
        {
            panelToCloseTweenAlpha.PlayReverse();
            panelToCloseTweenAlpha.ResetToBeginning();
            // The closing panel is deactivated only when its fade finishes, so it stays visible
            // while fading out.
            panelToCloseTweenAlpha.SetOnFinished(() => { _panelToClose.gameObject.SetActive(false); }) ;
            panelToCloseTweenAlpha.PlayReverse();
        }
        else if (_panelToClose != null)
        {
            _panelToClose.gameObject.SetActive(false);
        }

        // open second panel
        if (targetPanelTweenAlpha != null)
        {
            // reset sub workflow if exists
            ActionGoToPanel[] subActions = targetPanelTweenAlpha.GetComponentsInChildren<ActionGoToPanel>();
            // Sets nested actions back to idle, including those at -2, so the panel's inner flow
            // can be armed again and no pending switch fires early.
            if (subActions != null)
                for (int i = 0; i < subActions.Length; i++)
                    subActions[i]._activationTime = -1f;

            // play the anim
            TargetPanel.alpha = targetPanelTweenAlpha.from;
            // Drops finish callbacks left by an earlier close of this panel, such as the
            // deactivation set above, so fading in does not hide it.
            targetPanelTweenAlpha.onFinished.Clear();
            targetPanelTweenAlpha.PlayForward();
        }
        // TargetPanel must be assigned; it is dereferenced here without a check.
        TargetPanel.gameObject.SetActive(true);

        // reset script
        _activationTime = -2f;
    }
    #endregion



    // DEBUG
    // --------------------------------------------------
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
