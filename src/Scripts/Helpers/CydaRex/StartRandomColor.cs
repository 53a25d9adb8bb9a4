/*
 * Gives sprites a random color between two bounds once at Start: the listed _targets, or, if none
 * are listed, the first SpriteRenderer found on this object or its children.
 */
using UnityEngine;

public class StartRandomColor : TPBehavior
{
    #region STRUCTS
	[System.Serializable]
	public class StartRandomTransformDebug {};
    #endregion

    #region VARIABLES (PRIVATE)
	[SerializeField]
	protected bool _uniform;
	[SerializeField]
	protected Color _minColor;
	[SerializeField]
	protected Color _maxColor;
	[SerializeField]
	private SpriteRenderer[] _targets;

	public StartRandomTransformDebug CustomDebug;
    #endregion

    #region METHODS
    #region METHODS (BUILTIN)
	protected void Start()
	{
		// Only target us if none is specified
		if (_targets == null || _targets.Length == 0)
		{
			SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
			if (sr != null)
			{
				RandomColor(sr);
			}
		}
		// Target the specified
		else
		{
			RandomColors(_targets);
		}
	}
    #endregion

    #region METHODS (PUBLIC)
	public void RandomColors(SpriteRenderer[] renderers)
	{
		for (int i = 0; i < renderers.Length; ++i)
		{
			if (renderers[i] != null)
			{
				RandomColor(renderers[i]);
			}
		}
	}

	public void RandomColor(SpriteRenderer sr)
	{
		Color newColor;
		
		if(_uniform) {
			float random = UnityEngine.Random.value;
			// Example: with a random value of 0.5, red 0 and red 1 at the bounds give red 0.5.
			newColor = Color.Lerp(_minColor, _maxColor, random);
		}
		// Random for each
		else {
			// TPHelpers.RandomIfNotEqual is called per channel, including alpha.
			newColor = new Color(
				TPHelpers.RandomIfNotEqual(_minColor.r, _maxColor.r),
				TPHelpers.RandomIfNotEqual(_minColor.g, _maxColor.g),
				TPHelpers.RandomIfNotEqual(_minColor.b, _maxColor.b),
				TPHelpers.RandomIfNotEqual(_minColor.a, _maxColor.a)
			);
		}
		
		sr.color = newColor;
	}
    #endregion

    #region METHODS (OVERRIDE)
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
    #endregion
    #endregion
}
