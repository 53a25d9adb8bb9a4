using UnityEngine;
using System.Collections;

/// <summary>
/// Send the sendMessageTo's hover and press messages using the _localCollider as a mouse hit detector.
/// </summary>
[RequireComponent(typeof(Collider))]
public class MultiColliderButton : TPBehavior
{
	[Tooltip("the old mode forward OnClick event from children colliders, but wont do a click if you go from one collider to another while pressing")]
	[SerializeField] protected bool _useOldClickMode = false;

	/// <summary>
	/// Filled in Awake from this object and its children; each listener forwards hover, press and
	/// click here.
	/// </summary>
	protected UIEventListener[] _eventListeners = null;
	protected Coroutine _hoverOutCoroutine = null;
	protected Coroutine _releaseCoroutine = null;

	// debug data for the inspector
	[Space(10)]	public MultiColliderButtonDebug DbgDataMultiColliderButton;
	[System.Serializable] public class MultiColliderButtonDebug
	{
	}
	// end of debug data for the inspector
	
	protected override void Awake()
	{
		base.Awake();

		_eventListeners = GetComponentsInChildren<UIEventListener>();
		if(_eventListeners!=null)
		{
			for (int i = 0; i < _eventListeners.Length; i++)
			{
				_eventListeners[i].onHover += OnHovered;
				_eventListeners[i].onPress += OnPressed;
				_eventListeners[i].onClick += OnClicked;
			}
		}

		// Used by the enabled checks that gate the forwarded hover, press and click messages.
		_collider = GetComponent<Collider>();
	}

	protected void OnHovered(GameObject go, bool isOver)
	{
		// A hover-out is deferred to the end of the frame. A hover-in arriving first cancels it
		// and sends nothing, so moving between child colliders does not flicker OnHover false then
		// true.
		if(isOver == false)
		{
			_hoverOutCoroutine = StartCoroutine(OnHoverOutCoroutine());
		}
		else if (_hoverOutCoroutine != null)
		{
			StopCoroutine(_hoverOutCoroutine);
			_hoverOutCoroutine = null;
		}
		else if(_collider.enabled)
		{
			SendMessage("OnHover", isOver);
		}
	}
	protected IEnumerator OnHoverOutCoroutine()
	{
		// Sends OnHover(false) even if the collider has been disabled meanwhile.
		yield return new WaitForEndOfFrame();
		SendMessage("OnHover", false);
		_hoverOutCoroutine = null;
	}

	protected void OnPressed(GameObject go, bool isPressed)
	{
		// Same deferral as hover: a press arriving before the end of the frame cancels the pending
		// release, so sliding between child colliders keeps the press.
		if (isPressed == false)
		{
			_releaseCoroutine = StartCoroutine(OnReleaseCoroutine());
		}
		else if(_releaseCoroutine != null)
		{
			StopCoroutine(_releaseCoroutine);
			_releaseCoroutine = null;
		}
		else if(_collider.enabled)
		{
			SendMessage("OnPress", isPressed);
		}
	}
	protected IEnumerator OnReleaseCoroutine()
	{
		yield return new WaitForEndOfFrame();
		SendMessage("OnPress", false);
		// In the new mode the click is sent on release, and only if the hovered object is one of
		// the listener objects. This lets a press that moves between child colliders still count
		// as a click.
		if(_useOldClickMode == false && UICamera.hoveredObject != null)
		{
			//check to see if we are releasing on the same collider or while going from one collider to another
			if(_eventListeners!=null)
			{
				for (int i = 0; i < _eventListeners.Length; i++)
				{
					if(UICamera.hoveredObject == _eventListeners[i].gameObject)
					{
						//were on the same one we weere clicking on
						if(_collider.enabled)
						{
							SendMessage("OnClick");							
						}
						break;//end the loop
					}
				}
			}
		}
		_releaseCoroutine = null;
	}

	protected void OnClicked(GameObject go)
	{
		// In the new mode clicks come from OnReleaseCoroutine, so listener clicks are ignored
		// here.
		if(_useOldClickMode == false)
		{
			return;
		}
		if(_collider.enabled)
		{
			SendMessage("OnClick");
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
