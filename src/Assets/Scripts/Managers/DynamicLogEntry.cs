using UnityEngine;
using System.Collections;
using CydaRex;

/// <summary>
/// Base for animated log entries. Subclasses build their element in Display and store its tweener
/// so FinishCurrentTweenInstantly can cut it short.
/// </summary>
public abstract class DynamicLogEntry
{
	
	#region COMMON_VAR
		public Entity _targetEntity { get; protected set; }
		public Transform TargetPosOverride;
		#region CONSTANT
			public const float __DLE_TWEEN_DURATION = 1.2f;
			public const float __DLE_TWEEN_SKIP_DURATION = 0.1f;
			public const float __DLE_WAIT_DURATION = 0.8f;
			protected virtual float _verticalOffset { get { return 20; } }
		#endregion
		
		protected TPBehavior _currentTweener;
		
		protected FloatEvent _tweenedValueChanged;
		public FloatEvent _TweenedValueChanged { get{ return _tweenedValueChanged; } }
	#endregion
	
	public DynamicLogEntry(Entity targetEntity)
	{
		_targetEntity = targetEntity;
	}
	
	public abstract IEnumerator Display(int offset = 0);
	

	#region COMMON_METHODS
		/// <summary>
		/// Loads from Resources under Prefabs/Interface/DynamicLogs and returns null when the
		/// prefab is missing.
		/// </summary>
		public static T InstantiateDL<T>(string prefabName) where T : TPBehavior
		{
			GameObject prefab = Resources.Load(string.Format("Prefabs/Interface/DynamicLogs/{0}", prefabName)) as GameObject;
			if(prefab == null)	 { TPDebug.LogError(string.Format("InstantiateDLE() => prefab {0} not found. Aborting...", "Prefabs/Interface/DynamicLogs/" + prefabName, TPSingleton<EffectsLog>.Get(false))); return null; }
			return Object.Instantiate(prefab).GetComponent<T>();
		}
		
		/// <summary>
		/// Each offset step moves the element by _verticalOffset, e.g. offset 2 with the default of
		/// 20 gives 40 units up.
		/// </summary>
		protected void InitDisplayElement(Transform tr, int offset)
		{
			if(TPSingleton<EffectsLog>.Get(false)._DynamicLogInPopupContainer != null)
			{
				tr.parent = TPSingleton<EffectsLog>.Get(false)._DynamicLogInPopupContainer;
				tr.localScale = new Vector3(1f, 1f, 1f);
				tr.localPosition = new Vector2(0, _verticalOffset * offset);
			}
			
			else
			{
				// Anchor priority is TargetPosOverride, then the target entity, then the currently
				// acting camp entity. With none of them, the element sits at the panel origin.
				Transform targetTransform = null;
				
				tr.parent = TPSingleton<Logic>.Get(false).DLEPanelTR;
				if(TargetPosOverride != null)
				{
					targetTransform = TargetPosOverride;
				}
				
				else if(_targetEntity != null)
				{
					targetTransform = _targetEntity._DleTarget;
				}
				
				else if(TPSingleton<DayManager>.Get(false)._CurrentlyActingCampEntity != null)
				{
					targetTransform = TPSingleton<DayManager>.Get(false)._CurrentlyActingCampEntity._DleTarget;
				}
				
				else
				{
					tr.localPosition = Vector2.zero;
					tr.localScale = Vector3.one;
				}
				
				tr.localPosition += new Vector3(0, _verticalOffset * offset, 0);
				
				if(targetTransform != null)
				{
					// Absolute values stop a mirrored target with negative scale from flipping the
					// log element.
					Vector3 parentScale = new Vector3(Mathf.Abs(targetTransform.localScale.x), Mathf.Abs(targetTransform.localScale.y), Mathf.Abs(targetTransform.localScale.z));
					tr.localScale = parentScale;
					FollowElement followElmt = NGUITools.AddMissingComponent<FollowElement>(tr.gameObject);
					followElmt.PreferHudOffsetOverNameIfAvailable = false;
					followElmt.Target = targetTransform;
					followElmt.AdditionalOffset = new Vector2(0, _verticalOffset * offset);
				}
			}
		}
		
		public virtual bool _WillDisplay { get { return true; } }

		public virtual void FinishCurrentTweenInstantly()
		{
			if(_currentTweener == null) return;
			// DontRequireReceiver means tweeners without a FinishInstantly method are ignored.
			_currentTweener.SendMessage("FinishInstantly", SendMessageOptions.DontRequireReceiver);
		}
	#endregion
}
