/*
 * State machine behaviour whose OnStateEnter is empty, so entering the state does nothing.
 */
using UnityEngine;

public class ChangingHudPartsCamp : StateMachineBehaviour
{
	// ==========================================================================	
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
