/*
 * Drives a dialogue face's expression: speaker animation on the eyebrows and mouth, a frozen mouth
 * pose, pausing of every animated part, and one tint applied across all of its 2D sprites.
 */
using System;
using UnityEngine;

public class DialogExpressionAnim : TPBehavior
{
	[Serializable]
	public class DialogExpressionAnimDebug
	{
	}

	[SerializeField]
	protected Animator _eyebrowsAnimator;

	[SerializeField]
	protected UI2DSpriteAnimation _mouthAnimation;

	[SerializeField]
	protected UI2DSprite _mouth2dSprt;

	protected Sprite _mouthExpressionFrame;

	protected UI2DSprite[] _sprtRenderers;

	public DialogExpressionAnimDebug CustomDebug;

	protected override void Awake()
	{
		base.Awake();
		// The mouth's first sprite is cached as the resting pose that SetMouthFrameToExpression
		// puts back after the speech animation.
		_mouthExpressionFrame = _mouth2dSprt.sprite2D;
		_sprtRenderers = new UI2DSprite[0];
		TPHelpers.RecursiveGetComponents(_transform, ref _sprtRenderers);
	}

	public void PlaySpeakerAnims()
	{
		if (_eyebrowsAnimator != null)
		{
			_eyebrowsAnimator.enabled = true;
		}
		if (_mouthAnimation != null)
		{
			_mouthAnimation.enabled = true;
		}
	}

	public void SetToStaticExpression()
	{
		if (_mouthAnimation != null)
		{
			_mouthAnimation.enabled = false;
		}
		// Disabling the animation alone would leave the mouth on whatever frame it last showed, so
		// the cached frame is restored.
		SetMouthFrameToExpression();
	}

	public void SetMouthFrameToExpression()
	{
		_mouth2dSprt.sprite2D = _mouthExpressionFrame;
	}

	public void SetPlaying(bool playing)
	{
		// Speed 0 freezes the eyebrow and root Animators on their current pose, and blinking is
		// switched off at the same time.
		_eyebrowsAnimator.speed = ((!playing) ? 0 : 1);
		if (playing)
		{
			_mouthAnimation.Play();
		}
		else
		{
			_mouthAnimation.Pause();
		}
		GetComponent<Animator>().speed = ((!playing) ? 0 : 1);
		GetComponentInChildren<EyesBlink>().enabled = playing;
	}

	public void SetColor(Color col)
	{
		for (int i = 0; i < _sprtRenderers.Length; i++)
		{
			_sprtRenderers[i].color = col;
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
