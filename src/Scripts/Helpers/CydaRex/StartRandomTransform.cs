/*
 * At Start, randomizes the local position, rotation and scale of this object or of the listed
 * _targets. Each of the three is enabled separately and drawn per axis between a min and a max
 * vector. RandomTransform does the work for one transform, RandomTransforms skips null entries,
 * and RandomIfNotEqual picks each axis value.
 */
using UnityEngine;

public class StartRandomTransform : TPBehavior
{
    #region STRUCTS
	[System.Serializable]
	public class StartRandomTransformDebug {};
    #endregion

    #region VARIABLES (PRIVATE)
	[SerializeField]
	protected bool _randomPos;
	[SerializeField]
	protected Vector3 _minPos;
	[SerializeField]
	protected Vector3 _maxPos;

	[SerializeField]
	protected bool _randomRotation;
	[SerializeField]
	protected Vector3 _minRotation;
	[SerializeField]
	protected Vector3 _maxRotation;

	[SerializeField]
	protected bool _randomScale;
	[SerializeField]
	protected Vector3 _minScale;
	[SerializeField]
	protected Vector3 _maxScale;

	/// <summary>
	/// If null or none are specified, random will be applied to this object
	/// Otherwise, random will be applied to them
	/// </summary>
	public Transform[] _targets;

	public StartRandomTransformDebug CustomDebug;
    #endregion

    #region METHODS
    #region METHODS (Builtin)
	protected void Start()
	{
		// Only target us if none is specified
		if (_targets == null || _targets.Length == 0)
		{
			RandomTransform(_transform);
		}
		// Target the specified
		else
		{
			RandomTransforms(_targets);
		}
	}
    #endregion

	public void RandomTransforms(Transform[] tr)
	{
		for (int i = 0; i < tr.Length; ++i)
		{
			if (tr[i] != null)
			{
				RandomTransform(tr[i]);
			}
		}
	}

	public void RandomTransform(Transform tr)
	{
		if (_randomPos)
		{
			tr.localPosition = new Vector3(
				RandomIfNotEqual(_minPos.x, _maxPos.x),
				RandomIfNotEqual(_minPos.y, _maxPos.y),
				RandomIfNotEqual(_minPos.z, _maxPos.z)
			);
		}

		if (_randomRotation)
		{
			// Rotation bounds are Euler angles in degrees, converted with Quaternion.Euler.
			tr.localRotation = Quaternion.Euler(
				RandomIfNotEqual(_minRotation.x, _maxRotation.x),
				RandomIfNotEqual(_minRotation.y, _maxRotation.y),
				RandomIfNotEqual(_minRotation.z, _maxRotation.z)
			);
		}

		if (_randomScale)
		{
			tr.localScale = new Vector3(
			RandomIfNotEqual(_minScale.x, _maxScale.x),
			RandomIfNotEqual(_minScale.y, _maxScale.y),
			RandomIfNotEqual(_minScale.z, _maxScale.z)
			);
		}
	}

	/// <summary>
	/// Equal bounds return that value directly, fixing the axis; otherwise Random.Range on floats
	/// returns a value between them inclusive. Example: min 1 and max 3 on x give a value from 1 to
	/// 3, while min 2 and max 2 always give 2.
	/// </summary>
	private float RandomIfNotEqual(float a, float b) {
		return a == b ? a : Random.Range(a, b);
	}

    #region METHODS (OVERRIDE)
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
    #endregion
    #endregion
}
