/*
 * Shows one dialogue actor in a slot, either as a face prefab loaded from Resources or as a plain
 * sprite. It slides the actor in and out, and scales it between a foreground layer and a dimmed
 * background layer. Callers drive the ShowActor coroutine, which compares the requested actor with
 * the current one and then hides it, swaps its expression, changes its layer or shows it. The
 * position and scale tweens report completion through callbacks registered in Awake. The position
 * callback is where hidden content is released and the current actor is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogueActorContainer : TPBehavior
{
	[Serializable]
	public class DialogueActorContainerDebug
	{
	}

	/// <summary>
	/// Display slides between this position and zero, and _IsDisplayed treats every position except
	/// exactly this one as shown.
	/// </summary>
	private static readonly Vector3 __HIDDEN_LOCALPOS = new Vector3(-960f, 0f, 0f);

	private static readonly Vector3 __DISPLAYED_LOCALPOS = Vector3.zero;

	private static readonly Vector3 __BG_LOCALSCALE = new Vector3(0.8f, 0.8f, 0.8f);

	private static readonly Vector3 __FG_LOCALSCALE = new Vector3(0.95f, 0.95f, 0.95f);

	private static readonly Color __BG_TINT = new Color(0.4f, 0.4f, 0.4f);

	[SerializeField]
	protected Transform _contentContainer;

	[SerializeField]
	protected UI2DSprite _spriteContentHolder;

	[SerializeField]
	protected TweenPosition _tweenPosition;

	[SerializeField]
	protected TweenScale _tweenScale;

	[Header("Sound")]
	[SerializeField]
	protected AudioSource _displaySfxSource;

	[SerializeField]
	protected AudioSource _changeLayerSfxSource;

	private DataDialogueActorInfo _currentActor;

	private GameObject _currentActorContent_internal;

	private DialogExpressionAnim _currentActorContentAsFace;

	private UI2DSprite _currentActorContentAsSprite;

	public DialogueActorContainerDebug CustomDebug;

	/// <summary>
	/// Setting the content caches its DialogExpressionAnim and UI2DSprite, so later calls branch on
	/// which one exists. Setting null clears only the face reference.
	/// </summary>
	private GameObject _currentActorContent
	{
		get
		{
			return _currentActorContent_internal;
		}
		set
		{
			_currentActorContent_internal = value;
			if (value == null)
			{
				_currentActorContentAsFace = null;
				return;
			}
			_currentActorContentAsFace = value.GetComponent<DialogExpressionAnim>();
			_currentActorContentAsSprite = value.GetComponent<UI2DSprite>();
		}
	}

	public bool _IsTransitionning => _tweenPosition.enabled || _tweenScale.enabled;

	/// <summary>
	/// The comparison is exact, so a slot midway through sliding counts as displayed. For example,
	/// at x = -480 this is true.
	/// </summary>
	public bool _IsDisplayed => _tweenPosition.transform.localPosition != __HIDDEN_LOCALPOS;

	/// <summary>
	/// This is also exact: at scale 0.9 mid-tween it reports foreground, and only the exact 0.8
	/// background scale reports false.
	/// </summary>
	public bool _IsInFG => _tweenScale.transform.localScale != __BG_LOCALSCALE;

	protected override void Awake()
	{
		base.Awake();
		_tweenPosition.SetOnFinished(onTweenPositionFinished);
		_tweenScale.SetOnFinished(onTweenScaleFinished);
		_spriteContentHolder.sprite2D = null;
		_spriteContentHolder.enabled = false;
		// With instant set the coroutine never yields, so StartCoroutine applies the hidden
		// position before Awake returns.
		StartCoroutine(Display(display: false, instant: true));
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (_tweenPosition.enabled)
		{
			_tweenPosition.enabled = false;
		}
		if (_tweenScale.enabled)
		{
			_tweenScale.enabled = false;
		}
		// The tweens are disabled first so their finish callbacks cannot run after teardown. Only
		// then is the content released.
		StopAllCoroutines();
		ReturnActor();
		_currentActor = null;
	}

	public IEnumerator ShowActor(DataDialogueActorInfo actorInfo)
	{
		// A different actor id or sprite, or a null request, hides the current actor first. The
		// hide waits for the tween, whose finish callback releases the content and clears
		// _currentActor, so the next branch finds no current actor and displays the new one.
		if (_currentActor != null && (actorInfo == null || _currentActor.ActorId != actorInfo.ActorId || _currentActor.Sprite != actorInfo.Sprite))
		{
			if (_extendedDebug.Logs)
			{
				TPDebug.Log("New actor! Hiding current one first", this);
			}
			yield return Display(display: false);
		}
		if (actorInfo != null)
		{
			if (_currentActor != null)
			{
				// For the same actor, only a face whose expression changed is swapped, by
				// destroying the old prefab and loading the new one.
				if (_currentActorContentAsFace != null && _currentActor.ExpressionId != actorInfo.ExpressionId)
				{
					ReturnFace();
					DisplayFace(actorInfo);
				}
				if (_currentActor.IsFg != actorInfo.IsFg)
				{
					yield return GoToLayer(actorInfo.IsFg);
				}
				else
				{
					// The layer is unchanged, but the tint is reapplied because the content may be
					// a freshly loaded face.
					SetActorColor(actorInfo.IsFg);
				}
			}
			else
			{
				DisplayActor(actorInfo);
				// This is started rather than yielded, and runs instantly, so the scale and tint
				// are set before the slide-in begins.
				StartCoroutine(GoToLayer(actorInfo.IsFg, instant: true));
				yield return Display(display: true);
			}
		}
		// The actor is recorded last. A null request leaves it null, which matches the cleared
		// state after a hide.
		_currentActor = actorInfo;
	}

	public void SetToStaticExpression()
	{
		if (_currentActorContentAsFace != null)
		{
			_currentActorContentAsFace.SetToStaticExpression();
		}
	}

	private IEnumerator Display(bool display, bool instant = false)
	{
		if (instant)
		{
			_tweenPosition.transform.localPosition = (display ? __DISPLAYED_LOCALPOS : __HIDDEN_LOCALPOS);
		}
		else
		{
			if (display)
			{
				// Snapping to the hidden position first makes every slide-in start offscreen, even
				// if an earlier hide was interrupted.
				_tweenPosition.transform.localPosition = __HIDDEN_LOCALPOS;
				_tweenPosition.SetStartToCurrentValue();
				_tweenPosition.to = __DISPLAYED_LOCALPOS;
				_tweenPosition.ResetToBeginning();
				_tweenPosition.PlayForward();
			}
			else
			{
				_tweenPosition.SetStartToCurrentValue();
				_tweenPosition.to = __HIDDEN_LOCALPOS;
				_tweenPosition.ResetToBeginning();
				_tweenPosition.PlayForward();
			}
			if (_displaySfxSource != null)
			{
				_displaySfxSource.Play();
			}
			yield return new WaitUntil(() => !_IsTransitionning);
		}
	}

	private IEnumerator GoToLayer(bool fg, bool instant = false)
	{
		if (_extendedDebug.Logs)
		{
			TPDebug.Log($"GoToLayer() => {(fg ? "FG" : "BG")} {(instant ? "(instant)" : string.Empty)}", this);
		}
		SetActorColor(fg);
		if (instant)
		{
			_tweenScale.transform.localScale = (fg ? __FG_LOCALSCALE : __BG_LOCALSCALE);
		}
		else
		{
			if (fg)
			{
				_tweenScale.SetStartToCurrentValue();
				_tweenScale.to = __FG_LOCALSCALE;
				_tweenScale.ResetToBeginning();
				_tweenScale.PlayForward();
			}
			else
			{
				// Going to the background always starts from the foreground scale, so the shrink
				// plays in full.
				_tweenScale.transform.localScale = __FG_LOCALSCALE;
				_tweenScale.SetStartToCurrentValue();
				_tweenScale.to = __BG_LOCALSCALE;
				_tweenScale.ResetToBeginning();
				_tweenScale.PlayForward();
			}
			if (_changeLayerSfxSource != null)
			{
				_changeLayerSfxSource.Play();
			}
			yield return new WaitUntil(() => !_IsTransitionning);
		}
	}

	private void DisplayActor(DataDialogueActorInfo actorInfo)
	{
		// The actor id "_Image" selects the sprite holder, and any other id is treated as the name
		// of a face prefab.
		if (actorInfo.ActorId == "_Image")
		{
			DisplayTexture(actorInfo);
		}
		else
		{
			DisplayFace(actorInfo);
		}
	}

	private void ReturnActor()
	{
		if (_currentActorContentAsSprite != null)
		{
			ReturnTexture();
		}
		else if (_currentActorContentAsFace != null)
		{
			ReturnFace();
		}
	}

	private void SetActorColor(bool isFg)
	{
		if (_currentActorContentAsSprite != null)
		{
			SetTextureColor(isFg);
		}
		else if (_currentActorContentAsFace != null)
		{
			SetFaceColor(isFg);
		}
	}

	private void DisplayTexture(DataDialogueActorInfo actorInfo)
	{
		_currentActorContent = _spriteContentHolder.gameObject;
		// The setter on the line above has just cached the holder's UI2DSprite, which is why this
		// line can use it.
		_currentActorContentAsSprite.sprite2D = actorInfo.Sprite;
		_currentActorContentAsSprite.MakePixelPerfect();
		_currentActorContentAsSprite.enabled = true;
	}

	private void ReturnTexture()
	{
		if (_currentActorContentAsSprite != null)
		{
			if (_extendedDebug.Logs)
			{
				TPDebug.Log($"Returning texture {_currentActorContentAsSprite}", this);
			}
			_currentActorContentAsSprite.sprite2D = null;
			_currentActorContentAsSprite.enabled = false;
		}
		_currentActorContent = null;
	}

	private void SetTextureColor(bool isFg)
	{
		if (_currentActorContentAsSprite != null)
		{
			_currentActorContentAsSprite.color = (isFg ? Color.white : __BG_TINT);
		}
	}

	private void DisplayFace(DataDialogueActorInfo actorInfo)
	{
		// The prefab path nests the expression under an actor folder. For example, actor Guard
		// with expression Angry loads Prefabs/Interface/Dialogues/Faces/Guard/Guard_Angry.
		string text = $"{actorInfo.ActorId}/{actorInfo.ActorId}_{actorInfo.ExpressionId}";
		GameObject obj = Resources.Load($"{"Prefabs/Interface/Dialogues/Faces/"}{text}") as GameObject;
		if (obj == null)
		{
			TPDebug.LogError($"No face prefab found in Resources matching the id {text}. Aborting...", this);
		}
		else
		{
			DialogExpressionAnim component = NGUITools.AddChild(_contentContainer.gameObject, Resources.Load($"{"Prefabs/Interface/Dialogues/Faces/"}{text}") as GameObject).GetComponent<DialogExpressionAnim>();
			if (!(component == null))
			{
				// Offsetting by the negated container position cancels the container's own local
				// offset for the face.
				component.transform.localPosition = -_contentContainer.localPosition;
				component.transform.localScale = Vector3.one;
				_currentActorContent = component.gameObject;
			}
		}
	}

	public void HandleFaceAnims()
	{
		if (_currentActorContentAsFace != null)
		{
			// Only a foreground actor flagged as speaking animates; in every other case the face
			// falls back to its static mouth pose.
			if (_currentActor.IsFg && _currentActor.SpeakerAnim)
			{
				_currentActorContentAsFace.PlaySpeakerAnims();
			}
			else
			{
				_currentActorContentAsFace.SetToStaticExpression();
			}
		}
	}

	private void ReturnFace()
	{
		if (_currentActorContentAsFace != null)
		{
			if (_extendedDebug.Logs)
			{
				TPDebug.Log($"Returning face {_currentActorContentAsFace}", this);
			}
			UnityEngine.Object.Destroy(_currentActorContentAsFace.gameObject);
		}
		_currentActorContent = null;
	}

	private void SetFaceColor(bool isFg)
	{
		if (_currentActorContentAsFace != null)
		{
			_currentActorContentAsFace.SetColor(isFg ? Color.white : __BG_TINT);
		}
	}

	public void onTweenPositionFinished()
	{
		// Only a finished hide releases content; a finished slide-in leaves everything in place.
		if (!_IsDisplayed)
		{
			if (_extendedDebug.Logs)
			{
				TPDebug.Log("onTweenPositionFinished when hiding!", this);
			}
			if (_currentActorContent != null)
			{
				ReturnActor();
			}
			_currentActor = null;
		}
	}

	public void onTweenScaleFinished()
	{
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
