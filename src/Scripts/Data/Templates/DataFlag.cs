/*
 * Serializable pair of a flag id and the value it is expected to hold, fixed at construction and
 * exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class DataFlag {

    [SerializeField]
    protected string _flagId;

    [SerializeField]
    protected bool _needsToBeTrue = true;

    public DataFlag(string flagID, bool needToBeTrue)
    {
        _flagId = flagID;
        _needsToBeTrue = needToBeTrue;
    }

    public string _FlagId { get { return _flagId; } }
    public bool _NeedsToBeTrue { get { return _needsToBeTrue; } }
}
