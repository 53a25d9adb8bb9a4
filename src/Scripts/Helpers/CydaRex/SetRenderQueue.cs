/*
 * Places this object's renderer material just in front of or behind an NGUI widget by setting its
 * render queue one above or below the widget draw call's finalRenderQueue. Update retries each
 * frame until the widget has a draw call, then stops. The first success copies the renderer's
 * shared material into a private instance, which OnDestroy destroys.
 */
using UnityEngine;

public class SetRenderQueue : TPBehavior
{
    #region STRUCTS
	[System.Serializable]
	public class SetRenderQueueDebug {}
    #endregion

    #region PROPERTIES
    #endregion

	public enum renderType
	{
		front,
		back
	}

    #region VARIABLES (PRIVATE)
	private bool _needToBeDone = true;
	[SerializeField]
	protected UIWidget _target;
	[SerializeField]
	protected renderType type;

	private Material mMat;
    #endregion

	protected int _renderQueue;

    #region VARIABLES (PUBLIC)
	public SetRenderQueueDebug CustomDebug;
    #endregion

    #region METHODS
    #region METHODS (BUILTIN)
	protected override void Update()
	{
		base.Update();

		if (_needToBeDone)
		{
			DoSetRenderQueue();
		}
	}

	void OnDestroy()
	{
		if (mMat != null)
		{
			Destroy(mMat);
		}
	}
    #endregion

    #region METHODS (PUBLIC)
	public void DoSetRenderQueue()
	{
		if (_target == null)
		{
			return;
		}

		if (_target.drawCall == null)
		{
			if (_extendedDebug.Logs)
			{
				TPDebug.Log("_target.drawCall is null! We'll try again later", this);
			}

			_needToBeDone = true;

			return;
		}

		// Example: a draw call queue of 3000 gives 3001 for front and 2999 for back.
		_renderQueue = _target.drawCall.finalRenderQueue + (type == renderType.front ? 1 : -1);

		if (mMat != null)
		{
			mMat.renderQueue = _renderQueue;
		}
		// Find a material and assign it
		else
		{
			Renderer r = GetComponent<Renderer>();
			if (r == null)
			{
				ParticleSystem ps = GetComponent<ParticleSystem>();
				if (ps != null)
				{
					r = ps.GetComponent<Renderer>();
				}
			}

			if (r != null)
			{
				// Copying keeps the shared material asset, and other renderers using it,
				// unchanged.
				mMat = new Material(r.sharedMaterial);
				mMat.renderQueue = _renderQueue;
				r.material = mMat;
			}
		}

		_needToBeDone = false;
	}
    #endregion

    #region METHODS (OVERRIDE)
    protected override void DebugInputs() {
        base.DebugInputs();
    }
    #endregion
    #endregion
}
