/*
 * Drives the battle camera's effects: blurring the scene and a mask layer together, moving a
 * transform between a normal and a zoomed-in point, shaking through ProCamera2D presets, and
 * briefly blending a colour effect on critical hits. The blur, zoom and post-process methods are
 * coroutines that callers yield on until the effect ends. Blur keeps its running tween in a field,
 * so a new call first completes the old one. The handheld constant shake follows a SettingsManager
 * setting, subscribed in Start and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;
using Com.LuisPedroFonseca.ProCamera2D;

public class BattleCam : TPSingleton<BattleCam> { 
	[System.Serializable]
	public class BattleCamDebug
	{
	}

	//================================================================================
	// Serialized vars
	//--------------------------------------------------

	[SerializeField] protected float					_blurTransitionDuration = .5f;
	[SerializeField] protected float					_blurEndSize = 3f;
	[Header("Blur anim")]
	[SerializeField] protected BlurOptimized			_blur;
	[SerializeField] protected BlurOptimized			_maskBlur;

	[Header("Zoom-in anim")]
	[SerializeField] protected Transform				_normalPosTR;
	[SerializeField] protected Transform				_zoomedInPosTR;
	[SerializeField] protected AnimationCurve			_zoomInTimeCurve;
	[SerializeField] protected float					_zoomInDuration = .2f;
	[SerializeField] protected Transform				_movingTR;

	[Header("Shake anim")]
	[SerializeField] protected ShakePreset				_hitShakePreset;
	[SerializeField] protected ShakePreset				_critShakePreset;
	[SerializeField] protected ConstantShakePreset		_handheldShakePreset;
	[SerializeField] protected ProCamera2DShake			_camShake;

	[Header("Post process (NOT weather!)")]
	[SerializeField] protected float					_critPostProcessDuration = .3f;
	[SerializeField] protected AnimationCurve			_critPostProcessAnimCurve;
	[SerializeField] protected AmplifyColorEffect		_amplifyColor;

	//================================================================================
	// Runtime vars
	//--------------------------------------------------

	private Tween										_blurTween;

	//================================================================================
	// Accessors
	//--------------------------------------------------



	//================================================================================
	// Debug vars
	//--------------------------------------------------

	[Space( 10 )]
	public BattleCamDebug								DbgDataBattleCam;

	//================================================================================
	// Unity methods
	//--------------------------------------------------

	protected override void Awake() {
		base.Awake();

		// Both blurs start disabled with size zero, so the first Blur(true) grows them from
		// nothing.
		if( _blur != null ) {
			_blur.enabled = false;
			_blur.blurSize = 0f;
		}
		if( _maskBlur != null ) {
			_maskBlur.enabled = false;
			_maskBlur.blurSize = 0f;
		}

		// Without an assigned moving transform, Translate moves this object's own transform.
		if( _movingTR == null ) {
			_movingTR = transform;
		}
	}

	protected void Start() {
		SettingsManager.Get()._OnBattleCamHandheldSettingnChanged.AddListener( EnableHandheldConstantShake );
		// Applies the current setting once, because the listener only reacts to later changes.
		EnableHandheldConstantShake( SettingsManager.Get()._BattleCamHandheld ); // To cover the case where setting was changed in the loading menu/debug FPS
	}

	protected void OnDestroy() {
		// Unsubscribes only when SettingsManager.Get(true) returns a live object.
		if( (bool)SettingsManager.Get( true ) ) {
			SettingsManager.Get()._OnBattleCamHandheldSettingnChanged.RemoveListener( EnableHandheldConstantShake );
		}
	}

	//================================================================================

	#region Blur

	//--------------------------------------------------
	// Public methods

	public IEnumerator Blur( bool doBlur, float duration = -1f ) {
		// A running blur tween is completed first, jumping it to its end value, so the new tween
		// starts from that size.
		if( _blurTween != null && !_blurTween.IsComplete() ) {
			_blurTween.Complete();
		}

		// -1 means the default duration, used as is in both directions; an explicit duration is
		// doubled when unblurring, e.g. Blur(false, 0.5f) takes 1 s.
		if( duration == -1 ) {
			duration = _blurTransitionDuration;
		} else {
			if( !doBlur ) {
				duration *= 2;
			}
		}

		// Blurring restarts from size 0 even if the scene is already blurred.
		if( doBlur ) {
			_blur.blurSize = 0;
			_blur.enabled = true;

			_maskBlur.blurSize = 0;
			_maskBlur.enabled = true;
		}

		// One tween reads the main blur's size and writes each value to both blurs, keeping them
		// in step, heading to _blurEndSize (default 3) or back to 0.
		_blurTween = DOTween.To( 
			() => { return _blur.blurSize; } , 
			v => {
				_blur.blurSize = v;
				_maskBlur.blurSize = v;
			}, 
			doBlur ? _blurEndSize : 0, duration
		).SetId( "Blur" ).SetEase( Ease.InOutSine );

		// A local copy lets the code tell, after waiting, whether another Blur call has replaced
		// the tween in the field.
		Tween tween = _blurTween;
		yield return tween.WaitForCompletion();

		// The blurs are switched off only if this unblur is still the current tween, so an unblur
		// overtaken by a new blur leaves the new blur enabled.
		if( !doBlur && _blurTween == tween ) {
			_blur.enabled = false;
			_maskBlur.enabled = false;
		}
	}

	#endregion Blur
	//================================================================================

	#region Zoom

	//--------------------------------------------------
	// Public methods

	public IEnumerator Zoom( bool zoomIn ) {
		// Both directions use the same two points; zooming out takes twice the zoom-in duration
		// (0.4 s with the default 0.2) and plays the curve backwards from 1 to 0.
		yield return Translate( _normalPosTR, _zoomedInPosTR, _zoomInTimeCurve, zoomIn ? _zoomInDuration : _zoomInDuration * 2f, !zoomIn );
	}

	public IEnumerator Translate( Transform startTr, Transform endTr, AnimationCurve timeCurve, float duration = .2f, bool reverseCurve = false ) {

		if( duration > 0 ) {
			float time = 0f;
			// time rises from 0 to 1 by deltaTime/duration per frame, e.g. 0.2 s at 60 fps adds
			// about 0.083, roughly 13 frames; SlerpUnclamped lets curve values outside 0..1
			// overshoot the points.
			while( time <= 1f ) {
				_movingTR.position = Vector3.SlerpUnclamped( startTr.position, endTr.position, timeCurve.Evaluate( reverseCurve ? ( 1f - time ) : time ) );

				time += Time.deltaTime / duration;
				yield return null;
			}
		}

		// Snaps to the exact end point after the loop, since the last step may stop short of it;
		// with a duration of 0 or less this is the only step.
		_movingTR.position = reverseCurve ? startTr.position : endTr.position;
	}

	#endregion Zoom
	//================================================================================

	#region Shake

	//--------------------------------------------------
	// Public methods

	public void EnableHandheldConstantShake( bool enable ) {
		if( _camShake == null || _handheldShakePreset == null ) {
			return;
		}

		if( enable ) {
			_camShake.ConstantShake( _handheldShakePreset );
		} else {
			// Stops the constant shake over 0.3 s.
			_camShake.StopConstantShaking( .3f );
		}
	}

	public void CritShake() {
		if( _camShake == null || _critShakePreset == null ) {
			return;
		}

		_camShake.Shake( _critShakePreset );
	}

	public void HitShake() {
		if( _camShake == null || _hitShakePreset == null ) {
			return;
		}

		_camShake.Shake( _hitShakePreset );
	}

	#endregion Shake
	//================================================================================

	#region Post process

	//--------------------------------------------------
	// Public methods

	/// <summary>
	/// Does a post process during a small duration, based on the animCurve. WARNING: NOT Weather post process (guard weather) -> no interferences hopefully.
	/// </summary>
	public IEnumerator CritPostProcess() {
		if( _amplifyColor == null || _critPostProcessAnimCurve == null ) {
			yield break;
		}

		// The blend is reset to zero each time, so every crit effect starts from no colour change.
		_amplifyColor.BlendAmount = 0f;
		_amplifyColor.enabled = true;

		// The tween runs a value from 0 to 1 over _critPostProcessDuration (0.3 s by default), and
		// the setter stores the curve's value at that point, so the blend follows the curve's
		// shape rather than a straight ramp.
		Tweener tween = DOTween.To( 
			() => { return _amplifyColor.BlendAmount; } , 
			v => { _amplifyColor.BlendAmount = _critPostProcessAnimCurve.Evaluate( v ); }, 
			1f, _critPostProcessDuration
		).SetId( "CritPostProcess" );

		yield return tween.WaitForCompletion();

		// The effect is switched off at the end, whatever blend the curve finished on.
		_amplifyColor.enabled = false;
	}

	#endregion Post process
	//================================================================================
	#region Inputs

	protected override void DebugInputs() {
		base.DebugInputs();
	}

	#endregion
	//-- Inputs
	//================================================================================
	#region Debug
	#endregion
	//-- Debug
	//================================================================================
}
