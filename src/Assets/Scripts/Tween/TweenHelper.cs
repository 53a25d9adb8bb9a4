/*
 * Builds DOTween tweens for two TweenTypes: a fade that drives a UIWidget's alpha and a scale that
 * drives a Transform's localScale. Each builder snaps the target to its start value before the
 * tween begins. A duration of -1 falls back to EffectsLog's appear duration.
 */
using UnityEngine;
using DG.Tweening;
using CydaRex;

public static class TweenHelper
{
	/// <summary>
	/// Any type other than Fade or Scale logs a message and yields a null tween.
	/// </summary>
	public static Tween GetTweenForType(GameObject target, TweenType type, float startValue, float endValue, Ease easeParam, float duration = -1)
	{
		if(type == TweenType.Fade)
		{
			// A target without a widget gets one added at runtime, so the fade has an alpha to
			// drive.
			UIWidget widget = target.GetComponent<UIWidget>();
			if(widget == null)
			{
				widget = target.AddComponent<UIWidget>();
				TPDebug.LogWarning("Get Tween For type Fade, target doesn't have any widget, one was added at runtime! ");
			}
			
			return GetFadeTween(widget, startValue, endValue, easeParam, duration);
		}

		else if(type == TweenType.Scale)
		{
			return GetScaleTween(target.transform, startValue, endValue, easeParam, duration);
		}
		
		TPDebug.Log("Getting tween type returning null");
		return null;
	}
	
	public static Tween GetFadeTween(UIWidget widget, float startValue, float endAlpha, Ease easeParam, float duration = -1)
	{
		if(duration == -1) duration = TPSingleton<EffectsLog>.Get(false)._DLE_AppearDuration;
		
		widget.alpha = startValue;
		
		return DOTween.To(()=> widget.alpha, a=> widget.alpha = a, endAlpha, duration).SetEase(easeParam);
	}
	
	public static Tween GetScaleTween(Transform tr, Vector3 startScale, Vector3 endScale, Ease easeParam, float duration = -1)
	{
		if(duration == -1) duration = TPSingleton<EffectsLog>.Get(false)._DLE_AppearDuration;
		// The end scale is relative to the current scale, while the start is absolute. With
		// localScale (2,2,2), start 0 and end 1, the transform snaps to 0 and grows to (2,2,2).
		endScale = Vector3.Scale(tr.localScale, endScale);
		tr.localScale = startScale;
		
		return DOTween.To(()=> tr.localScale, p=> tr.localScale = p, endScale, duration).SetEase(easeParam);
	}
	
	public static Tween GetScaleTween(Transform tr, float startScale, float endScale, Ease easeParam, float duration = -1)
	{
		return GetScaleTween(tr, new Vector3(startScale, startScale, startScale), new Vector3(endScale, endScale, endScale), easeParam, duration);
	}
}
