/*
 * Moves the transform between its starting position and that position plus posBOffset, using the
 * progress and direction kept by the base class. IsSmooth switches the interpolation from linear
 * to SmoothStep easing on each axis.
 */
using UnityEngine;

public class TPPositionAnim : TPTimedRangedAnim
{
	private Vector3 posA;
	private Vector3 posB;
	public Vector3 posBOffset;

	protected override void OnUpdate()
	{
		if (_isGoingToB)
		{
			if (IsSmooth)
			{
				float x = Mathf.SmoothStep(posA.x, posB.x, _elapsedTime01);
				float y = Mathf.SmoothStep(posA.y, posB.y, _elapsedTime01);
				float z = Mathf.SmoothStep(posA.z, posB.z, _elapsedTime01);

				_transform.position = new Vector3(x, y, z);
			}
			else
			{
				_transform.position = Vector3.Lerp(posA, posB, _elapsedTime01);
			}
		}
		else
		{
			if (IsSmooth)
			{
				float x = Mathf.SmoothStep(posB.x, posA.x, _elapsedTime01);
				float y = Mathf.SmoothStep(posB.y, posA.y, _elapsedTime01);
				float z = Mathf.SmoothStep(posB.z, posA.z, _elapsedTime01);

				_transform.position = new Vector3(x, y, z);
			}
			else
			{
				_transform.position = Vector3.Lerp(posB, posA, _elapsedTime01);
			}
		}
	}

	/// <summary>
	/// Both endpoints are captured only on the first start, so later direction flips reuse them.
	/// </summary>
	protected override void OnStart(bool init)
	{
		if (init)
		{
			posA = _transform.position;
			posB = posA + posBOffset;
		}
	}
}
