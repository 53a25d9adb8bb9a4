/*
 * Swaps a UI2DSprite between an open-eyes sprite and a closed-eyes sprite on a timer. Each Update
 * compares the time with the last swap plus the current delay. When it expires, Blink toggles the
 * sprite and RandomDelay draws the next delay: from the duration range when the eyes have just
 * closed, and from the delay range when they have just opened.
 */
using UnityEngine;

[RequireComponent(typeof(UI2DSprite))]
public class EyesBlink : TPBehavior
{
	//--------------------
	// Data
	//--------------------
	[System.Serializable] public class EyesBlinkDebug
	{}
	
	//--------------------
	// Members
	//--------------------
	#region Members
	[SerializeField] protected	Sprite[]	_sprites	= new Sprite[2];
	/// <summary>
	/// Seconds the eyes stay open; x is the minimum and y the maximum, swapped in Awake if
	/// reversed.
	/// </summary>
	[SerializeField] protected	Vector2		_blinksDelayRange;
	[SerializeField] protected	Vector2		_blinksDurationRange;
	#endregion // Members
	
	float		_delay;
	float		_lastBlinkTime;

	UI2DSprite	_2Dsprt;
	
	//--------------------
	// Debug
	//--------------------
	#region Debug
		public	EyesBlinkDebug	CustomDebug;
	#endregion // Debug
	
	// ==========================================================================
	
	protected override void Awake()
	{
		base.Awake();
		
		_2Dsprt	= GetComponent<UI2DSprite>();
		
		// Security: ensure positive ranges to avoid "from bigger to smaller" issues
		if (_blinksDelayRange.x > _blinksDelayRange.y)
			_blinksDelayRange	= new Vector2(_blinksDelayRange.y, _blinksDelayRange.x);
		if (_blinksDurationRange.x > _blinksDurationRange.y)
			_blinksDurationRange	= new Vector2(_blinksDurationRange.y, _blinksDurationRange.x);
		
		// Init for default states
		RandomDelay();
		_lastBlinkTime	= Time.time;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (Time.time >= _lastBlinkTime + _delay)
			Blink();
	}
	
	// ===============================
	
	bool	_areEyesClosed
	{
		// Closed means the current sprite is the second entry; any other sprite, including one not
		// in _sprites, counts as open.
		get{ return _2Dsprt.sprite2D == _sprites[1]; }
	}
	
	void	RandomDelay()
	{
		_delay	=
			_areEyesClosed
			? Random.Range(_blinksDurationRange.x, _blinksDurationRange.y)
			: Random.Range(_blinksDelayRange.x, _blinksDelayRange.y);
	}
	
	void	Blink()
	{
		_lastBlinkTime	= Time.time;
		// The sprite is swapped before RandomDelay runs, so the delay drawn matches the new eye
		// state.
		_2Dsprt.sprite2D	= ( _areEyesClosed ? _sprites[0] : _sprites[1] );
		RandomDelay();
	}
	
	// Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
