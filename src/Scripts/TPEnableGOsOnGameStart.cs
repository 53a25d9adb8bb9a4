/*
 * Activates the ToEnable objects in Awake and deactivates the ToDisable objects either in Awake
 * or, by default, in Start, which gives them a chance to run their own initialisation first. With
 * _dontDoItIfDisabled set, both steps are skipped while this component is disabled.
 */
using UnityEngine;  // GameObject, SerializableAttribute

//! \brief  Enable and disable an array of GameObjects during game start
public class TPEnableGOsOnGameStart : TPBehavior
{ 
    #region STRUCTS
    [System.Serializable]
    public class TPEnableGOsOnGameStartDebug {}
    #endregion

    #region VARIABLES (PUBLIC)
    [Tooltip("These will be enabled during Awake()")]
    public GameObject[] ToEnable;
    [Tooltip("These will be disabled during Start(), or Awake() if _disableInAwake is set to true")]
    public GameObject[] ToDisable;
    [SerializeField]
    [Tooltip("Usually we let this to false, to let the ToDisable targets be initialized (Start) before disabling them.\nOnly set to true if you specifically want them not to be initialized.")]
    private bool _disableInAwake = false;
    [SerializeField]
    [Tooltip("little hack, maybe make it by default if it doesn't break the game")]
    private bool _dontDoItIfDisabled = false;

    public TPEnableGOsOnGameStartDebug CustomDebug;
    #endregion
	
    #region METHODS
    #region METHODS (BUILTIN)
    protected override void Awake() {
        base.Awake();

        // Reads as: act unless the flag is set and this component is disabled. Awake still runs on
        // a disabled component of an active object, which is why the check is made here.
        if(!_dontDoItIfDisabled || enabled) {
            // ToEnable and ToDisable must be non-null arrays; null elements are skipped.
            for (int i = 0; i < ToEnable.Length; i++)
            {
                if(ToEnable[i] != null) {
                    ToEnable[i].SetActive(true);
                }
            }

            if(_disableInAwake) {
                for (int i = 0; i < ToDisable.Length; i++)
                {
                    if(ToDisable[i] != null) {
                        ToDisable[i].SetActive(false);
                    }
                }
            }
        }
    }

    protected void Start() {
        if(!_dontDoItIfDisabled || enabled) {
            if(!_disableInAwake) {
                for (int i = 0; i < ToDisable.Length; i++)
                {
                    if(ToDisable[i] != null) {
                        ToDisable[i].SetActive(false);
                    }
                }
            }
        }
    }
    #endregion

    #region METHODS (OVERRIDE)
    protected override void DebugInputs() {
        base.DebugInputs();
    }
    #endregion
    #endregion
}
