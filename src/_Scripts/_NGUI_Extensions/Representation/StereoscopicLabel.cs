/*
 * Treats several UILabels as one text. Reading returns the first label's text. Writing goes to
 * every non-null label, through its UILocalize key when the label has one. Awake requires a valid
 * label in the first slot and otherwise deactivates the GameObject, because the getter and other
 * code read only that slot.
 */
using UnityEngine;

public class StereoscopicLabel : TPBehavior
{
    #region Inspector data
    public UILabel[] Lbls;
    public StereoscopicLabelDebug CustomDebug;
    [System.Serializable]
    public class StereoscopicLabelDebug
    {
        public string TextToSet = "Test";
    }
    #endregion

    #region Setup and update (Awake, Start, OnEnable, OnDisable, Update, OnDestroy)
    protected override void Awake()
    {
        base.Awake();
        // Safety
        if (Lbls.Length == 0 || Lbls[0] == null)
        {
            TPDebug.LogError("1st Label is invalid. This needs to have at least one valid label in the first slot of the array. Disabling self...", this);
            gameObject.SetActive(false);
        }
    }
    #endregion

    #region Public getters/setters
    public string text
    {
        // An empty array or a null first slot reads as an empty string.
        get { return (Lbls.Length == 0 || Lbls[0] == null ? string.Empty : Lbls[0].text); }
        set
        {
            for (int i = 0; i < Lbls.Length; i++)
            {
                if (Lbls[i] != null)
                {
                    // When a UILocalize is present, the value is stored as its localization key,
                    // not as literal text. OnLocalize is sent right away only if that object is
                    // active in the hierarchy.
                    var localization = Lbls[i].GetComponent<UILocalize>();
                    if (localization != null)
                    {
                        localization.key = value;
                        if (localization.gameObject.activeInHierarchy)
                        { localization.SendMessage("OnLocalize"); }
                    }
                    else Lbls[i].text = value;
                }
            }
        }
    }
    #endregion

    #region Others
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

    #region Misc
    #endregion
}
