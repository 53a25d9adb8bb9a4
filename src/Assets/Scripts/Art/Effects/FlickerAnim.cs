/*
 * Makes a set of Spriter renderers flicker by switching their colors between a stored original and
 * a darker unlit version on a random timer. OnEnable takes a snapshot of each renderer's color and
 * computes its unlit color through HSV, keeping both lists aligned by index with _targetRenderers.
 * Update calls Flicker when the current delay runs out; Flicker flips the state, draws the next
 * delay and applies the colors. OnDisable puts the original colors back.
 */
using System.Collections.Generic;
using SpriterDotNetUnity;
using UnityEngine;

public class FlickerAnim : TPBehavior
{
	//--------------------
	// Data
	//--------------------
	[System.Serializable] public class FlickerLayerDebug
	{}
	
	//--------------------
	// Members
	//--------------------
	#region Members
	public List<SpriterDotNetBehaviour>	_targetRenderers	= new List<SpriterDotNetBehaviour>();
	
	/// <summary>
	/// Added to the HSV value when percentage mode is off, so a value of 0.8 becomes 0.75.
	/// </summary>
	[SerializeField] protected float _unlitColorValueOffset	= -0.05f;
	/// <summary>
	/// Multiplies the HSV value when _UseOffsetPercentage is set, so a value of 0.8 becomes 0.76.
	/// </summary>
	[SerializeField] protected float _unlitColorValueOffsetAsPercentage	= 0.95f;
	[SerializeField] protected	bool	_UseOffsetPercentage	= false;
	[SerializeField] protected	Vector2	_flickerDelayRange;
	[SerializeField] protected	Vector2	_flickerDurationRange;
	#endregion // Members
	
	/// <summary>
	/// Both lists hold one entry per renderer index, including null slots, so entry i always
	/// matches _targetRenderers[i].
	/// </summary>
	protected List<Color>	_colorsBackup	= new List<Color>();
	protected List<Color>	_colorsUnlit	= new List<Color>();
	
	bool	_isUnlit;
	float	_delay;
	float	_lastFlickerTime;

	//--------------------
	// Debug
	//--------------------
	#region Debug
		public	FlickerLayerDebug	CustomDebug;
	#endregion // Debug
	
	// ==========================================================================
	
	protected override void Awake()
	{
		base.Awake();
		
		// Security: ensure positive ranges to avoid "from bigger to smaller" issues
		if (_flickerDelayRange.x > _flickerDelayRange.y)
			_flickerDelayRange	= new Vector2(_flickerDelayRange.y, _flickerDelayRange.x);
		if (_flickerDurationRange.x > _flickerDurationRange.y)
			_flickerDurationRange	= new Vector2(_flickerDurationRange.y, _flickerDurationRange.x);
		
		// Init for default states
		RandomDelay();
		_lastFlickerTime	= Time.time;
		_isUnlit			= false;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (Time.time >= _lastFlickerTime + _delay)
			Flicker();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		if (_targetRenderers == null)
			enabled	= false;
		else
			InitColors();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		RestoreTargetRenderersColor();
	}
	
	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		
		// avoid spamming
		enabled					= false;
		// With the list emptied, the restore loop in OnDisable has nothing to visit during
		// shutdown.
		_targetRenderers.Clear();
	}

	void	RandomDelay()
	{
		_delay	=
			_isUnlit
			? Random.Range(_flickerDurationRange.x, _flickerDurationRange.y)
			: Random.Range(_flickerDelayRange.x, _flickerDelayRange.y);
	}
	
	void	Flicker()
	{
		_isUnlit			= !_isUnlit;
		_lastFlickerTime	= Time.time;
		// The delay is drawn after the flip, so an unlit phase lasts a duration-range value and a
		// lit phase lasts a delay-range value.
		RandomDelay();
		
		SetTargetRenderersColor();
	}
	
	void	SetTargetRenderersColor()
	{
		for (int i = 0 ; i < _targetRenderers.Count ; i++)
		{
			if (_targetRenderers[i] == null)
				continue;
			
			_targetRenderers[i].Color	= ( _isUnlit ? _colorsUnlit[i] : _colorsBackup[i] );
		}
	}
	
	void	InitColors()
	{
		_colorsBackup.Clear();
		_colorsUnlit.Clear();
		
		// compute unlit target color
		for (int i = 0 ; i < _targetRenderers.Count ; i++)
		{
			if (_targetRenderers[i] == null)
			{
				// Placeholders keep the color lists aligned with the renderer list when a slot is
				// empty.
				_colorsBackup.Add(Color.white);
				_colorsUnlit.Add(Color.white);
				continue;
			}
			
			Color	color	= _targetRenderers[i].Color;
			_colorsBackup.Add(color);	// store after skip
			
			float	h, s, v;
			TPHelpers.RGBToHSV(color, out h, out s, out v);
			// Alpha is saved and put back after conversion, so the darker color keeps the
			// renderer's original transparency.
			float	oldAlpha	= color.a;
			
			if (_UseOffsetPercentage)
				color	= TPHelpers.HSVToRGB(h, s, v * _unlitColorValueOffsetAsPercentage);
			else
				color	= TPHelpers.HSVToRGB(h, s, v + _unlitColorValueOffset);
			color.a	= oldAlpha;
			_colorsUnlit.Add(color);
		}
	}
	
	void	RestoreTargetRenderersColor()
	{
		for (int i = 0 ; i < _targetRenderers.Count ; i++)
		{
			if (_targetRenderers[i] == null)
				continue;
			
			_targetRenderers[i].Color	= _colorsBackup[i];
		}
	}
	
	// Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
