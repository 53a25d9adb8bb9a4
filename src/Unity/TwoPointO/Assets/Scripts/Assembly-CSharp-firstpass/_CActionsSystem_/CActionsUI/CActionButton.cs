/*
 * Shows one CAction in a button. Assigning the CAction property fills the label, use count, icon,
 * optional overlay and condition icon, and disables the button when conditions fail. Clicking
 * hides the actions popup and moves the action to its next step. Tooltips show the action text or
 * its condition text. ResizeCollider fits a box collider's horizontal extent to the label
 * background widget.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CActionButton : TPBehavior
{
	[Tooltip("Label color to be used when the action is a destructive one (i.e. will destroy its entity on use)")]
	[SerializeField] protected DataColor _destructiveActionColor;

	[Header("Refs")]
	public UILabel Lbl;
	[SerializeField] protected UILabel _nbUsesLbl; 
	public UISprite Icon;
	public UIButton Button;
	[Tooltip("Sprite holder over the Icon.\nCan be optionally used to alter the visual look of this specific instance (sprite set dynamically)")]
	[SerializeField] protected UISprite _overlaySprt;
	[SerializeField] protected GameObject _conditionNotMetIcon;
	[SerializeField] [FormerlySerializedAs("_clickableBg")] protected GameObject _labelBg;

	protected CAction _cAction;

	// debug data for the inspector
	public CActionButtonDebug CustomDebug;
	[System.Serializable] public class CActionButtonDebug
	{
	}
	// end of debug data for the inspector

	public CAction CAction {
		get {
			return _cAction; 
		}
		set {
			_cAction = value;
			Lbl.text = _cAction._Name;
			// A colour override is applied only when present; otherwise the label keeps its
			// current colour.
			if(_cAction._LabelColorOverride != null)
			{
				Lbl.color = _cAction._LabelColorOverride._Color;
			}
			// Destructive actions always read "(x1)" in the destructive colour. Other actions read
			// "(xN)" for N above zero, so NbUses 3 gives "(x3)", and 0 or less gives an empty
			// label.
			if(_cAction.RemoveAllCActionsOnUse)
			{
				_nbUsesLbl.text = "(x1)";
				_nbUsesLbl.color = _destructiveActionColor._Color;
			}
			else
			{
				_nbUsesLbl.text = _cAction.NbUses > 0 ? string.Format("(x{0})", _cAction.NbUses): string.Empty;
			}
			// Falls back to a default sprite name when the action supplies none.
			Icon.spriteName = string.IsNullOrEmpty(_cAction.IconSpriteName) ? "ActionWheel_General_Action" : _cAction.IconSpriteName;
			Icon.MakePixelPerfect();
			if(_overlaySprt != null)
			{
				if(string.IsNullOrEmpty(_cAction._OverlaySpriteName) == false)
				{
					_overlaySprt.spriteName = _cAction._OverlaySpriteName;
					_overlaySprt.MakePixelPerfect();
				}
				else
				{
					// The setter only deactivates the overlay and never reactivates it.
					_overlaySprt.gameObject.SetActive(false);
				}
			}
			// This only disables the button; assigning an action whose conditions are met does not
			// re-enable it here.
			if(_cAction == null || _cAction.AreConditionsMet() == false)
			{
				Button.isEnabled = false;
			}
			if(_cAction == null || _cAction._HasConditions == false)
			{
				_conditionNotMetIcon.SetActive(false);
			}
		}
	}

	public void ResizeCollider()
	{
		// Adds a BoxCollider if the label background lacks one, even when the method then returns
		// for lack of a widget.
		BoxCollider collider = TPHelpers.AddComponentIfMissing<BoxCollider>(_labelBg);

		UIWidget widget = _labelBg.GetComponent<UIWidget>();
		if (widget == null)
		{
			return;
		}

		Vector4 drawRegion = widget.drawRegion;
		float centerX = 0f;
		float width = 0f;
		// A draw region other than (0,0,1,1) means the widget draws only part of its rect, so the
		// drawn dimensions are used; otherwise the full local corners are used. For example,
		// corner x values of -50 and 150 give a centre of 50 and a width of 200.
		if (drawRegion.x != 0f || drawRegion.y != 0f || drawRegion.z != 1f || drawRegion.w != 1f)
		{
			Vector4 drawingDimensions = widget.drawingDimensions;
			centerX = (drawingDimensions.x + drawingDimensions.z) * 0.5f;
			width = drawingDimensions.z - drawingDimensions.x;
		}
		else
		{
			Vector3[] localCorners = widget.localCorners;
			centerX = (localCorners[0].x + localCorners[2].x) * 0.5f;
			width = localCorners[2].x - localCorners[0].x;
		}

		// Only x of the centre and size change; y and z keep their previous values.
		collider.center = new Vector3(centerX, collider.center.y, collider.center.z);
		collider.size = new Vector3(width, collider.size.y, collider.size.z);
	}

	public void OnClick()
	{
		if(CAction != null)
		{
			TPSingleton<Logic>.Get().PopupsRef.CActionsPopup.Hide();
			CAction.GoToNextStep();
		}
	}

	private void OnTooltip(bool show)
	{
		if (show && CAction != null)
		{
			string tooltipText = CAction._Tooltip;
			// With empty tooltip text nothing is shown, and any tooltip already open stays open.
			if(tooltipText != string.Empty)
			{
				UITooltip.Show(tooltipText);
			}
		}
		else
		{
			UITooltip.Hide();
		}
	}

	protected void OnConditionTooltip(bool show)
	{
		if (show && CAction != null && CAction._HasConditions)
		{
			UITooltip.Show(CAction.GetConditionTooltipText());
		}
		else
		{
			UITooltip.Hide();
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
