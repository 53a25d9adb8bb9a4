/*
 * Moves a display object to a target local position with an eased tween, waits, then destroys it.
 * TweenTo keeps the current z, completes any tween left running by an earlier call before starting
 * a new one, and records completion in a flag through OnTweenFinished. FinishInstantly jumps the
 * running tween to its end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ContaminationDisplay : TPBehavior{

	#region Variables
	
	
	
	#region For Debug only : data that will be shown in an editor window
	[Serializable]
	public class CharacterLevelUpDisplayDebug{} //fake class just for design purpose
	public CharacterLevelUpDisplayDebug CustomDebug;
	#endregion For Debug only : data that will be shown in an editor window

	
	
	//data
	protected CharacterEntity _contaminatorCharacter;
	protected CharacterEntity _targetCharacter;

	//state
	protected bool _tweenFinished;

	//cache
	protected Tweener _tweener;
	#endregion Variables


	#region init
	public void Init(CharacterEntity contaminatorCharacter){
		_contaminatorCharacter = contaminatorCharacter;
	}
	#endregion init


	#region Sequence manually triggered
	public IEnumerator TweenTo(Vector2 targetPos, float duration, float waitDuration = 0f){

		// Completing the earlier tween snaps the object to its old target, so the new tween starts
		// from there.
		if(_tweener != null)
			_tweener.Complete();

		//state
		_tweenFinished = false;
		
		_tweener = DOTween.To(()=>{return _transform.localPosition;}, (v)=>{_transform.localPosition = v;}, new Vector3(targetPos.x, targetPos.y, transform.localPosition.z), duration)
							.SetId(name+" Offset Value Tween")
							.SetEase(Ease.InOutSine)
							.OnComplete(OnTweenFinished);

		//wait for completion
		yield return _tweener.WaitForCompletion();
		
		//post tween wait duration
		yield return new WaitForSeconds(waitDuration);
		
		
		// Runs even when FinishInstantly cut the tween short, since completion also ends the wait
		// above.
		Destroy(gameObject);
		
	}	
	#endregion Sequence manually triggered

	#region Sequence Callbacks
	public virtual void OnTweenFinished(){
		_tweenFinished = true;
	}
	#endregion Sequence Callbacks
	
	#region External Refresh
	public void FinishInstantly(){
		_tweener.Complete();
	}
	#endregion External Refresh
	

	#region Debug
	protected override void DebugInputs (){
		base.DebugInputs ();

	}
	#endregion Debug
}
