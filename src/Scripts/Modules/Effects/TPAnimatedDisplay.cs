/*
 * Drives a show/hide Animator through the Show and Hide triggers and reports its layer-0 state by
 * comparing short name hashes. Display is a coroutine that fires a trigger and waits until the
 * Displayed or Hidden state is reached. SetState jumps straight to that state instead. Every
 * method except _IsInitialized returns false or does nothing while the Animator is missing or not
 * initialized.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class TPAnimatedDisplay : TPBehavior
{
	[System.Serializable]
	public class TPAnimatedDisplayDebug
	{
	}

	public TPAnimatedDisplayDebug CustomDebug;

	protected Animator _animator;

	private const string __TRIGGERNAME_DISPLAY = "Show";
	private const string __TRIGGERNAME_HIDE = "Hide";

	/// <summary>
	/// State hashes shared by all instances and computed by the first Awake. A value of -1 means
	/// not yet computed.
	/// </summary>
	private static int __ANIMATOR_HASH_DISPLAYED = -1;
	private static int __ANIMATOR_HASH_HIDDEN = -1;
	private static int __ANIMATOR_HASH_DISPLAYING = -1;
    private static int __ANIMATOR_HASH_HIDING = -1;

    private Coroutine _displayCoroutine;

	protected override void Awake()
	{
		base.Awake();

		if (__ANIMATOR_HASH_DISPLAYED == -1)
		{
			__ANIMATOR_HASH_DISPLAYED = Animator.StringToHash("Displayed");
		}
		if (__ANIMATOR_HASH_HIDDEN == -1)
		{
			__ANIMATOR_HASH_HIDDEN = Animator.StringToHash("Hidden");
		}
		if (__ANIMATOR_HASH_DISPLAYING == -1)
		{
			__ANIMATOR_HASH_DISPLAYING = Animator.StringToHash("Appear");
		}
		if (__ANIMATOR_HASH_HIDING == -1)
		{
			// The hiding state is hashed from the trigger constant, so that state must be named
			// Hide.
			__ANIMATOR_HASH_HIDING =  Animator.StringToHash(__TRIGGERNAME_HIDE);
		}
		
		_animator = GetComponent<Animator>();

		if (_animator == null)
		{
			enabled = false;
			return;
		}
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// When the target state is already current, a running transition coroutine is stopped and
    /// restarted toward the target; with none running, the call ends at once. Otherwise
    /// DisplayInternal is started and awaited, so callers can yield on Display.
    /// </summary>
    public IEnumerator Display(bool display)
    {
        if (_animator == null || !_animator.isInitialized)
		{
			yield break;
		}
		
		if ((display && _IsDisplayed) || (!display && _IsHidden))
		{
			if (_displayCoroutine != null)
			{
				StopCoroutine(_displayCoroutine);
			}
			else
			{
				yield break;
			}
		}

		_displayCoroutine = StartCoroutine(DisplayInternal(display));
        yield return _displayCoroutine;
    }

    /// <summary>
    /// Resets the opposite trigger first so that a stale pending trigger cannot fire after this
    /// one. When the target state is reached, _displayCoroutine is cleared.
    /// </summary>
    private IEnumerator DisplayInternal(bool display)
    {
        _animator.ResetTrigger(display?__TRIGGERNAME_HIDE:__TRIGGERNAME_DISPLAY);
        _animator.SetTrigger(display ? __TRIGGERNAME_DISPLAY : __TRIGGERNAME_HIDE);
        yield return display? WaitUntilDisplayed() : WaitUntilHidden();
        _displayCoroutine = null;
    }

    /// <summary>
    /// Checks only the current state, so this stays false during the transition into Displayed.
    /// </summary>
    public bool _IsDisplayed
    {
        get
		{
			if (_animator == null || !_animator.isInitialized)
			{
				return false;
			}
			
			return (_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_DISPLAYED);
		}
    }

    public bool _IsHidden
    {
        get
		{
			if (_animator == null || !_animator.isInitialized)
			{
				return false;
			}
			
			return (_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_HIDDEN);
		}
    }
	
	public bool _IsTransitionning
	{
		get
        {
			if (_animator == null || !_animator.isInitialized)
			{
				return false;
			}
			
			return _animator.IsInTransition(0);
		}
	}

	public bool _IsDisplaying
	{
		get
        {
			if (_animator == null || !_animator.isInitialized)
			{
				return false;
			}
			
			return (_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_DISPLAYING);
		}
	}
	
	public bool _IsHiding
	{
		get
        {
			if (_animator == null || !_animator.isInitialized)
			{
				return false;
			}
			
			return (_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == __ANIMATOR_HASH_HIDING);
		}
	}
	
	public bool _IsInitialized
	{
		get { return _animator.isInitialized; }
	}

    public IEnumerator WaitUntilDisplayed()
    {
        yield return new WaitUntil(() => _IsDisplayed);
    }

    public IEnumerator WaitUntilHidden()
    {
        yield return new WaitUntil(() => _IsHidden);
    }

    /// <summary>
    /// Skips the transition animation by playing the end state directly. Triggers are cleared first
    /// so that a pending one cannot move the Animator away again.
    /// </summary>
    public void SetState(bool display)
    {
    	if (_animator == null || !_animator.isInitialized)
		{
			return;
		}

    	if ((display && _IsDisplayed) || (!display && _IsHidden))
		{
			return;
		}
			
		ResetTriggers();
    	_animator.Play(display ? __ANIMATOR_HASH_DISPLAYED : __ANIMATOR_HASH_HIDDEN);
    }

	public void ResetTriggers()
	{
        if (_animator == null || !_animator.isInitialized)
        {
            return;
        }

        _animator.ResetTrigger(__TRIGGERNAME_HIDE);
		_animator.ResetTrigger(__TRIGGERNAME_DISPLAY);
	}

	/// <summary>
	/// Changes the playback speed of the whole Animator, not of a single state.
	/// </summary>
	public void SetSpeed(float speed)
	{
		if (_animator == null || !_animator.isInitialized)
		{
			return;
		}

		_animator.speed = speed;
	}


	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
