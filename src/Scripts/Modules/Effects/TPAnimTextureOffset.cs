/*
 * Scrolls the renderer's main texture offset by DeltaOffset times SpeedMultiplier. The step is
 * applied once per frame, not per second, so the scroll speed follows the frame rate. The
 * component disables itself when no material was found.
 */
using UnityEngine;

public class TPAnimTextureOffset : TPBehavior
{
	[System.Serializable]
	public class TPAnimTextureOffsetDebug
	{
	}

	public TPAnimTextureOffsetDebug CustomDebug;

	public Vector2 DeltaOffset = new Vector2(0.1f, 0.1f);
	public float SpeedMultiplier = 1f;

	private Material _mat;

	protected override void Awake()
	{
		base.Awake();

		_mat = GetComponent<Renderer>().material;
	}

	protected override void Update()
	{
		base.Update();

		if (_mat == null)
		{
			enabled = false;
			return;
		}

		_mat.mainTextureOffset = _mat.mainTextureOffset + DeltaOffset * SpeedMultiplier;
	}


	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
