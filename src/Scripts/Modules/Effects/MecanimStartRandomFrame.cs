/*
 * Restarts the Animator's current layer-0 state at a random normalized time between 0 and 1, so
 * instances do not play in sync. This runs on every enable unless _executeOnEnable is off.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MecanimStartRandomFrame : MonoBehaviour
{
    private Animator _animator;

    [SerializeField]
    private bool _executeOnEnable = true;

	void OnEnable()
	{
        if (_executeOnEnable)
        {
            Execute();
        }
	}

	public void Execute()
	{
		if (_animator == null)
		{
			_animator = GetComponent<Animator>();
		}
		_animator.Play(_animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, Random.value);
	}
}
