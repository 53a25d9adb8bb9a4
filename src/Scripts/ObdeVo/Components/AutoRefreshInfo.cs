/*
 * Inspector switches for whether a component refreshes itself when its data changes and whether it
 * tweens; the CharState variant adds a switch to unattenuate on refresh.
 */
using UnityEngine;

[System.Serializable]
public class AutoRefreshInfo
{
    [Tooltip("If true, this component will auto update its content whenever its target data changes")]
    public bool AutoRefresh = false;

    [Tooltip("If true, will use a smooth tween when refreshing its data (cf TweenParams for more tweaking)")]
    public bool TweenOnRefresh = false;
}


[System.Serializable]
public class AutoRefreshInfo_CharState : AutoRefreshInfo
{
    [Tooltip("If true, will set its 'Attenuated' var to false when it is refreshed")]
    public bool UnAttenuateOnRefresh = false;
}
