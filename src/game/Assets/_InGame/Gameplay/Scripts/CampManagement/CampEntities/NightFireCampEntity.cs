/*
 * Camp entity for the night fire, which drives room lighting from the fire intensity.
 * StartLightEffect sets the camera LUT pair, applies the current intensity and starts an endless
 * Flicker coroutine. The coroutine alternates between a lowered level and the full light level. A
 * float event, registered through SetFireIntensityChangedEvent, keeps _maxLightIntensity current.
 * StopLightEffect ends the flicker and unhooks that event. Slots are offered in _placementOrder,
 * and the HUD is looked up by name in the night-time container.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class NightFireCampEntity : CampEntity
{
    [Serializable]
	public class NightFireCampEntityDebug
	{
		public float fireIntensity;
	}
    
    [SerializeField]
    [Header("Slots")]
    protected int[] _placementOrder;
    
    [SerializeField]
	[Tooltip("transform a given fire intensity to the light intensity produced by it in the room")]
	[Header("Parameters")]
	protected AnimationCurve _fireIntensityToLightIntensity;
	
	[SerializeField]
	[Tooltip("the LUT when the fire is totally off (only light from outside)")]
	protected Texture _lutFireOff;
	
	[SerializeField]
	[Tooltip("the LUT when the fire is at max intensity")]
	protected Texture _lutFireOn;
	
	[SerializeField]
	[Header("Flicker")]
	[Tooltip("normalized ratio of the high value, which is given by evaluating _fireIntensityToLightIntensity at the fire intensity")]
	protected Vector2 _flickerLowValueRange;
	
	[SerializeField]
	[Tooltip("min and max duration of a low value of the flicker")]
	protected Vector2 _flickerLowDurationRange;
	
	[SerializeField]
	[Tooltip("min and max duration of a high value of the flicker")]
	protected Vector2 _flickerHighDurationRange;
	
	[SerializeField]
	[Header("Refs")]
	protected SpriteRenderer _groundLighting;

	[SerializeField]
	protected SpriteRenderer _fireHalo;
	
	[SerializeField]
	protected GameObject _fireOnGO;

	[SerializeField]
	protected GameObject _fireOffGO;
	
	[SerializeField]
	[Header("Sfx")]
	protected AudioSource _fireAmbientSource;

	/// <summary>
	/// Non-null while the flicker runs. It keeps StartLightEffect from starting a second coroutine.
	/// </summary>
	private Coroutine _flicker;
	protected float _maxLightIntensity;
	/// <summary>
	/// Starts at -1, so the first positive intensity starts the ambient sound.
	/// </summary>
	protected float _oldFireIntensity = -1f;
	
	protected UnityEngine.Events.UnityEvent<float> _fireIntensityChangedEvent;

	public NightFireCampEntityDebug NightFireCampEntityDebugData;

	#region Getters
    	public int[] _PlacementOrder
		{ 
			get	
			{ 
				return _placementOrder; 
			} 
		}
        
        public override List<CampEntitySlot> _AvailableSlots
        {
            get
            {
                if(_Slots == null)
                    return null;
                
                List<CampEntitySlot> availableSlots = new List<CampEntitySlot>();
                
                CampEntitySlot currentSlot;
                
                // Free slots are listed in placement order, not slot order.
                for (int i = 0; i < _PlacementOrder.Length; i++)
                {
                    if(_PlacementOrder[i] < _Slots.Count)
                    {
                        currentSlot = _Slots[_placementOrder[i]];
                        if (currentSlot != null && currentSlot.AssignedCharacter == null)
                        {
                            // A slot under an inactive FlaggedElement parent is skipped. A parent
                            // with no FlaggedElement is allowed.
                            FlaggedElement parentFlaggedElement = currentSlot.transform.parent.GetComponent<FlaggedElement>();
                            if (parentFlaggedElement == null || parentFlaggedElement.gameObject.activeSelf)
                            {
                                availableSlots.Add(currentSlot);
                            }
                        }
                    }
                }
                
                return availableSlots;
            }
        }
	#endregion
	
	
	
	#region Light
	public void StartLightEffect()
	{
		if(_flicker == null)
		{
			UpdateLightIntensity(TPSingleton<FireIntensityManager>.Get(false).Value);

			AmplifyColorEffect filter = TPSingleton<DayManager>.Get(false).DayTimeCamFilter;
			filter.LutTexture = _lutFireOff;
			filter.LutBlendTexture = _lutFireOn;
			
			_flicker = StartCoroutine(Flicker());
		}
	}
	
	public void SetFireIntensityChangedEvent(CydaRex.FloatEvent fireIntensityChangedEvent)
	{
		// The listener is moved from the old event to the new one; passing null only unhooks.
		if(_fireIntensityChangedEvent != null)
		{
			_fireIntensityChangedEvent.RemoveListener(OnFireIntensityChanged);
		}
		
		_fireIntensityChangedEvent = fireIntensityChangedEvent;

		if(_fireIntensityChangedEvent != null)
		{
			_fireIntensityChangedEvent.AddListener(OnFireIntensityChanged);
		}
	}
	
	[ContextMenu("Update Light Intensity")]
	protected void UpdateLightIntensityDbg()
	{
		UpdateLightIntensity(NightFireCampEntityDebugData.fireIntensity);
	}
	
	public void UpdateLightIntensity(float fireIntensity)
	{
		// Intensity is on a 0-100 scale and is normalized before the curve is evaluated. For
		// example, 50 evaluates the curve at 0.5, and the result is clamped to 0..1.
		_maxLightIntensity = Mathf.Clamp01(_fireIntensityToLightIntensity.Evaluate(fireIntensity / 100f));

		_fireOnGO.SetActive(fireIntensity > 0f);
		_fireOffGO.SetActive(!(fireIntensity > 0f));

		if(_fireAmbientSource != null)
		{
			// The sound starts on a rise from zero or below to above zero. It stops only when
			// intensity becomes exactly zero.
			if(fireIntensity > 0f && _oldFireIntensity <= 0f)
			{
				_fireAmbientSource.Play();	
			}
			else if(fireIntensity == 0f && _oldFireIntensity != 0f)
			{
				_fireAmbientSource.Stop();
			}
		}

		// Remembered so the next call can detect on/off edges.
		_oldFireIntensity = fireIntensity;
	}
	
	public void StopLightEffect()
	{
		if(_flicker != null)
		{
			StopCoroutine(_flicker);
			_flicker = null;
			// The event is unhooked only when a flicker was running.
			SetFireIntensityChangedEvent(null);
		}
	}
	
	protected IEnumerator Flicker()
	{
		while(true)
		{
			// The low phase uses the full level times a random ratio. For example, 0.8 with a
			// range of (0.6, 0.9) gives 0.48 to 0.72. _maxLightIntensity is reread every phase, so
			// intensity updates apply on the next phase.
			SetCurrentLightIntensity(_maxLightIntensity * UnityEngine.Random.Range(_flickerLowValueRange.x, _flickerLowValueRange.y));
			yield return new WaitForSeconds(UnityEngine.Random.Range(_flickerLowDurationRange.x, _flickerLowDurationRange.y));
			SetCurrentLightIntensity(_maxLightIntensity);
			yield return new WaitForSeconds(UnityEngine.Random.Range(_flickerHighDurationRange.x, _flickerHighDurationRange.y));
		}
	}
	
	protected void SetCurrentLightIntensity(float lightIntensity)
	{
		lightIntensity = Mathf.Clamp01(lightIntensity);
		// Blends the camera from _lutFireOff (at 0) toward _lutFireOn (at 1).
		TPSingleton<DayManager>.Get(false).DayTimeCamFilter.BlendAmount = lightIntensity;
		_groundLighting.color = new Color(_groundLighting.color.r, _groundLighting.color.g, _groundLighting.color.b, lightIntensity);
		// The halo takes the ground lighting's RGB with the same alpha.
		_fireHalo.color = new Color(_groundLighting.color.r, _groundLighting.color.g, _groundLighting.color.b, lightIntensity);
	}
	#endregion

	public override void InitHud()
	{
		// Finds a child named like this GameObject. The container is hidden afterward whether or
		// not the child was found.
		Transform target = TPSingleton<Logic>.Get(false).CampHudMiscRef.NightTimeArhContainer.transform.FindChild(name);
		if(target != null)
		{
			_hudInfo = target.gameObject.GetComponent<AutoRefreshingHud_CampEntity>();
			_hudInfo.Target = this;
		}
		else if(_extendedDebug.Logs)
		{
			TPDebug.LogWarning(string.Format("CampEntity {0} couldn't find its hud_info", name));
		}
		TPSingleton<Logic>.Get(false).CampHudMiscRef.NightTimeArhContainer.SetActive(false);
	}

	private void OnFireIntensityChanged(float fireIntensity)
	{ 
		UpdateLightIntensity(fireIntensity);
	}

	#region Utility
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
