/*
 * A scene component marking a spot where a character stands during a skill, and playing the
 * effects tied to that spot: a blood animation, a death effect with a delayed sound, and an attack
 * result display. Each effect method is a coroutine that ends at once when its reference is unset,
 * so callers can yield on it whatever the setup. On wake, the attack result display's
 * FollowElement target is set to this slot's transform and the display is switched on. The display
 * method sets that target again before each use.
 */
using System.Collections;

using UnityEngine;


namespace ObdeVo.Battle {
	public class CharacterActionSlot : TPBehavior {
		[System.Serializable]
		public class CharacterActionSlotDebug
		{
		}

		//================================================================================
		// Serialized vars
		//--------------------------------------------------

		[Header( "Sound" )]
		[SerializeField] protected AudioSource						_deathAudioSource;

		/// <summary>
		/// Exposed through _CharacterSortingOrder, with a default of 500, well above the default 50
		/// of a BattleSlot.
		/// </summary>
		[Header( "Visuals settings" )]
		[SerializeField] protected int								_characterSortingOrder = 500;
		[Header( "Refs" )]
		[SerializeField] protected TPAnimatedDisplay				_bloodAnim;
		[SerializeField] protected TPAnimatedDisplay				_deathVfxAnim;

		[SerializeField] protected AttackResultDisplay				_attackResultDisplay;

		//================================================================================
		// Runtime vars
		//--------------------------------------------------

		//================================================================================
		// Accessors
		//--------------------------------------------------

		//================================================================================
		// Debug vars
		//--------------------------------------------------

		[Space( 10 )]
		public CharacterActionSlotDebug								DbgDataCharacterActionSlot;

		//================================================================================
		// Unity methods

		protected override void Awake() {
			base.Awake();

			// Make the attack result display follow this slot
			if( _attackResultDisplay != null ) {
				// Result
				FollowElement convertsTRFollow = _attackResultDisplay.GetComponent<FollowElement>();
				if( convertsTRFollow != null ) {
					convertsTRFollow.Target = _transform;
				}
				_attackResultDisplay.gameObject.SetActive( true );
			}
		}

		//================================================================================

		public int _CharacterSortingOrder => _characterSortingOrder;

		//--------------------------------------------------

		public IEnumerator PlayBloodAnim() {
			if( _bloodAnim == null ) {
				yield break;
			}

			// The display is awaited before SetState(false) is called on it, so the state change
			// waits until the animation has run.
			yield return _bloodAnim.Display( true );
			_bloodAnim.SetState( false );
		}

		public IEnumerator PlayDeathVfxAnim() {
			if( _deathVfxAnim == null ) {
				yield break;
			}

			if( _deathAudioSource != null ) {
				// The sound starts 0.2 s after this call while the effect animation is already
				// running; without an audio source the effect still plays, silently.
				_deathAudioSource.PlayDelayed( .2f );
			}

			yield return _deathVfxAnim.Display( true );
			_deathVfxAnim.SetState( false );
		}

		public IEnumerator DisplayAttackResult( DataBattleSkillAttackResult attackResult ) {
			if( _attackResultDisplay == null ) {
				yield break;
			}
			
			// Follow
			FollowElement follow = _attackResultDisplay.GetComponent<FollowElement>();
			if( follow != null ) {
				follow.Target = _transform;
			}

			// StartCoroutine runs the display's coroutine on this component, and yielding it makes
			// the caller wait until the result display has finished.
			yield return StartCoroutine( _attackResultDisplay.DisplayAttackResult( attackResult ) );
		}

		//================================================================================
		#region Inputs

		protected override void DebugInputs() {
			base.DebugInputs();
		}

		#endregion
		//-- Inputs
		//================================================================================
	}
}
