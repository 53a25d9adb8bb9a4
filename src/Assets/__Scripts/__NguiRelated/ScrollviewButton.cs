using UnityEngine;

/// <summary>
/// Scrolls a scrollview. A click nudges it once. Holding past clickDurationThreshold scrolls
/// continuously until release or until the bar reaches its end.
/// </summary>
public class ScrollviewButton : TPBehavior
{
	public enum E_Direction
	{
		Positive,
		Negative,
	}

	/// <summary>
	/// Strength of a click. Used if sticky press strength is 0.
	/// </summary>
	public float clickStrength = 0.1f;

	/// <summary>
	/// If the press is held this long (or more), then it will used "sticky press" code instead. Else will be a "click".
	/// </summary>
	public float clickDurationThreshold = 0.2f;

	/// <summary>
	/// Strength of a sticky press.
	/// </summary>
	public float stickyPressStrength = 0.5f;

	/// <summary>
	/// If false, the scrolling will stop on press (or at each click if stickyPressStrength = 0), else will stop at the scrollviewitems instead.
	/// </summary>
	public bool clickSnapToObjects;

	/// <summary>
	/// Direction of the button on the scrollbar.
	/// </summary>
	public E_Direction direction;

	[SerializeField]
	private UIScrollView _scrollview;

	[SerializeField]
	private bool _useVerticalScrollBar = true;

	// runtime vars
	private bool _beingPressed;
	private float _pressStartTime = -1;

	// refs
	protected UIProgressBar _targetScrollBar;

	protected void Start()
	{
		_beingPressed = false;
		_pressStartTime = -1;
	}

	protected override void Update()
	{
		base.Update();

		// With a sticky strength of 0, only the click nudge from OnPress happens.
		if (stickyPressStrength == 0)
		{
			return;
		}

		// For example, with a threshold of 0.2 and a press at t = 3.0, continuous scrolling starts
		// at 3.2.
		if (_beingPressed && Time.time >= _pressStartTime + clickDurationThreshold)
		{
			// Scaled by deltaTime so the speed doesn't depend on frame rate. The sign comes from
			// direction.
			_scrollview.Scroll(stickyPressStrength * Time.deltaTime * (direction == E_Direction.Positive ? 1 : -1));
			float endval;
			// Bar value at the end this direction heads toward. Positive goes to 0 for TopToBottom
			// and LeftToRight, and to 1 for the reversed fills.
			switch(_targetScrollBar.fillDirection)
			{
				case UIProgressBar.FillDirection.TopToBottom:
					endval = direction == E_Direction.Positive ? 0 : 1;
					break;
				case UIProgressBar.FillDirection.BottomToTop:
					endval = direction == E_Direction.Positive ? 1 : 0;
					break;
				case UIProgressBar.FillDirection.LeftToRight:
					endval = direction == E_Direction.Positive ? 0 : 1;
					break;
				case UIProgressBar.FillDirection.RightToLeft:
					endval = direction == E_Direction.Positive ? 1 : 0;
					break;
				default:
					endval = 1;
					break;
			}
			// Within 0.001 counts as the end. The button then acts as released and continuous
			// scrolling stops.
			if (TPHelpers.IsApproxEqual(_targetScrollBar.value, endval, 0.001f))
			{
				OnPress(false);
			}
		}
	}
	protected override void OnEnable()
	{
		base.OnEnable();

		if (_scrollview == null)
		{
			TPDebug.LogError("Can't work without a scrollview! Disabling self...", this);
			enabled = false;
			return;
		}

		if(_useVerticalScrollBar)
		{
			// The bar is looked up on every enable, so a bar changed on the scrollview is picked
			// up on re-enable.
			_targetScrollBar = _scrollview.verticalScrollBar;
		}
		else
		{
			_targetScrollBar = _scrollview.horizontalScrollBar;
		}

		if(_targetScrollBar == null)
		{
			TPDebug.LogError("Can't work without a scrollbar! Disabling self...", this);
			enabled = false;
			return;
		}
	}

	/// <summary>
	/// Called when this object is pressed.
	/// </summary>
	/// <param name="ispressed"></param>
	public void OnPress(bool ispressed)
	{
		// Presses are ignored once this has disabled itself for a missing scrollview or bar.
		if (!enabled)
		{
			return;
		}

		_beingPressed = ispressed;
		if (!ispressed)
		{
			_pressStartTime = -1;
		}
		else
		{
			_pressStartTime = Time.time;
			// For example, a clickStrength of 0.1 with Negative adds -0.1 on each axis the view
			// can move along.
			float val = clickStrength * (direction == E_Direction.Positive ? 1 : -1);
			Vector3 targetpos = _scrollview.panel.cachedTransform.localPosition + new Vector3(_scrollview.canMoveHorizontally ? val : 0, _scrollview.canMoveVertically ? val : 0, 0);
			// Springs the panel to the nudged position. The bounds call then pulls it back without
			// snapping if it overshot.
			SpringPanel.Begin(_scrollview.panel.cachedGameObject, targetpos, 6);
			_scrollview.RestrictWithinBounds(false);
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	// Custom Debug
	public ScrollviewButtonDebug CustomDebug;
	[System.Serializable]
	public class ScrollviewButtonDebug
	{

	}
}
