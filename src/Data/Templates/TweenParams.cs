/*
 * Serializable settings for one tween: easing, duration, speed-based mode, a wait afterwards and
 * optional destroy.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class TweenParams
{
	public bool SpeedBased = false;
	public Ease Easing = Ease.OutQuad;
	public float PostTweenWaitDuration;
	public bool DestroyOnTweenEnd = false;


    public float Duration = 0.2f;
}
