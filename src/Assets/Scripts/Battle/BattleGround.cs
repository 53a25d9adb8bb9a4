using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Assertions;

using DG.Tweening;

namespace ObdeVo.Battle {
	//================================================================================

	/// <summary>
	/// Handles/holds all battle lanes. Initializes/update battle data to new characters.
	/// </summary>
	public class BattleGround : TPBehavior {
		/// <summary>
		/// Inspector-only debug container; it has no fields yet.
		/// </summary>
		[System.Serializable]
		public class BattleGroundDebug
		{
		}

		//================================================================================
		// Serialized vars
		//--------------------------------------------------

		[SerializeField] protected bool								_isHumanControlled;
		/// <summary>
		/// Entries may be null; InitLanes, _EmptyLanes, GetCharactersInRow and the debug toggle
		/// skip null entries.
		/// </summary>
		[SerializeField] protected List<BattleLane>					_lanes;
		[SerializeField] protected Transform						_animRefsTR; // TEMP until we have a dynamic way to know how many targets can receive anim

		[Header("Skill use actor positioning")]
		[SerializeField] protected CharacterActionSlot				_actorActionSlot;
		[SerializeField] protected Transform						_actorEndPosTR;
		[SerializeField] protected AnimationCurve					_actorPosAnimCurve;

		/// <summary>
		/// GetTargetActionSlot clamps its index into this array, so the array length bounds how
		/// many distinct target slots a skill gets.
		/// </summary>
		[Header("Skill use target positioning")]
		[SerializeField] protected CharacterActionSlot[]			_targetsActionSlots = new CharacterActionSlot[3];

		/// <summary>
		/// Index 0 is the front row and index 1 the back row, as ChangeBackRowVisual uses them.
		/// </summary>
		[Header("Rows visuals")]
		[SerializeField] protected SpriteRenderer[]					_rowsVisuals = new SpriteRenderer[2];
		[SerializeField] protected Animator[]						_rowsAnimators = new Animator[2];
		[SerializeField] protected Sprite[]							_rowsSprites = new Sprite[2];

		[Header("Row change anim")]
		[SerializeField] protected AnimationCurve					_rowChangeAnimCurve;

		[Header("Sound")]
		[SerializeField] protected AudioSource					_backRowChangeVisualSource;

		//================================================================================
		// Runtime vars
		//--------------------------------------------------

		// General
		protected bool _isBackRowTmpFrontRow = false;

		private Tween								_backRowChangingTween;

		//================================================================================
		// Debug vars
		//--------------------------------------------------

		[Space(10)]
		public BattleGroundDebug					DbgDataBattleGround;

		//================================================================================
		// Accessors
		//--------------------------------------------------

		public List<BattleLane> _EmptyLanes {
			// Returns null when _lanes is null, otherwise a new list on every call, possibly
			// empty.
			get {
				if( _lanes == null ) {
					return null;
				}

				List<BattleLane> emptyLanesTmp = new List<BattleLane>();
				foreach( BattleLane lane in _lanes ) {
					if( lane == null ) {
						continue;
					}
					if( lane._IsEmpty ) {
						emptyLanesTmp.Add( lane );
					}
				}
				return emptyLanesTmp;
			}
		}

		/// <summary>
		/// Each lane contributes at most one character, and the front one when both slots are
		/// filled, because All goes through BattleLane._AssignedCharacter.
		/// </summary>
		public List<BattleCharacter>					_Characters => GetCharactersInRow( E_BattleRow.All );
		/// <summary>
		/// Rebuilds the whole character list on every read.
		/// </summary>
		public bool										_IsEmpty => _Characters.Count == 0;

		public bool										_IsBackRowTmpFrontRow {
			get {
				return _isBackRowTmpFrontRow;
			}
			// The visual swap only starts on an actual change, so the row check that every slot
			// assignment triggers does not replay the animation.
			protected set {
				if( value == _isBackRowTmpFrontRow ) {
					return;
				}
				_isBackRowTmpFrontRow = value;
				StartCoroutine( ChangeBackRowVisual() );
			} 
		}

		//================================================================================
		// Unity methods

		protected override void Awake() {
			base.Awake();

			// Lanes must know their ground before any character is placed, because slot assignment
			// calls back into CheckIfBackRowIsFrontRow through the lane.
			InitLanes();
		}

		//================================================================================
		
		/// <summary>
		/// Adds the character to the battle ground and assign it a lane.
		/// </summary>
		/// <param name="character">New character added to the battle.</param>
		/// <param name="row">Force which row the character should be in (default: None -> random).</param>
		public void AddCharacter( BattleCharacter character, E_BattleRow targetRow = E_BattleRow.None ) {
			if( character == null ) {
				TPDebug.LogError( "Character is null. Can't work that way...", this );
				return;
			}

			// Lanes are chosen at random among empty ones. With no empty lane the character is not
			// placed and IsHumanControlled is left untouched.
			List<BattleLane> lanes = _EmptyLanes;
			if( lanes == null || lanes.Count == 0 ) {
				TPDebug.LogError( "There is no empty lane! Can't work that way...", this );
				return;
			}

			BattleLane randomLane = lanes.RandomElement();
			// Set before the lane places the character, so the character already has its control
			// mode while it is being placed.
			character.IsHumanControlled = _isHumanControlled;
			randomLane.InitWithCharacter( character, targetRow );
		}

		private void InitLanes() {
			if( _lanes == null ) {
				return;
			}

			foreach( BattleLane lane in _lanes ) {
				if( lane == null ) {
					continue;
				}

				lane.Init( this );
			}
		}

		/// <summary>
		/// Gets all characters in the ground
		/// </summary>
		/// <param name="row">All/Front/Back</param>
		/// <returns>Returns the list of matching characters.</returns>
		public List<BattleCharacter> GetCharactersInRow( E_BattleRow row, bool ignoreIsBackRowTmpFrontRow = false ) {
			// Handle special cases
			List<BattleCharacter> characters = new List<BattleCharacter>();
			// While the back row stands in for the front row, Front queries return every character
			// and Back queries return nothing. Pass ignoreIsBackRowTmpFrontRow to query the
			// physical slots.
			if( !ignoreIsBackRowTmpFrontRow && _IsBackRowTmpFrontRow ) {
				if( row == E_BattleRow.Front ) {
					row = E_BattleRow.All;
				} else if( row == E_BattleRow.Back ) {
					return characters;
				}
			}

			foreach( BattleLane lane in _lanes ) {
				if( lane == null ) {
					continue;
				}
				
				BattleCharacter characterInRow = lane.GetCharacterInSlot( row );
				if( characterInRow != null ) {
					characters.Add( characterInRow );
				}
			}

			return characters;
		}

		//================================================================================

		public void CheckIfBackRowIsFrontRow() {
			// Back row only acts as front row when no lane has its front slot occupied
			foreach( BattleLane lane in _lanes ) {
				if( lane._OccupiedRow == E_BattleRow.Front ) {
					_IsBackRowTmpFrontRow = false;
					return;
				}
			}
			_IsBackRowTmpFrontRow = true;
		}

		/// <summary>
		/// Makes the back row visially the front row.
		/// </summary>
		/// <returns>The back row change visual.</returns>
		public IEnumerator ChangeBackRowVisual() {
			// Same row indexing as _rowsVisuals, _rowsAnimators and _rowsSprites.
			int backIndex = 1;
			int frontIndex = 0;

			Animator animator = _rowsAnimators[backIndex];

			// Play sound
			if( _backRowChangeVisualSource != null ) {
				_backRowChangeVisualSource.Play();
			}

			// Let's do an anim for this! 
			int hash = Animator.StringToHash( "ChangeVisuals" );
			// The same trigger is fired twice: once to enter the ChangeVisuals state and once to
			// return to Normal. Each wait ends only when layer 0 has reached that state and left
			// its transition.
			animator.SetTrigger( "ChangeVisualsAnim" );
			yield return new WaitUntil( () => {
				return animator.GetCurrentAnimatorStateInfo( 0 ).shortNameHash == hash
					&& !animator.IsInTransition( 0 );
			} );

			// Change back sprite to front
			_rowsVisuals[backIndex].sprite = _IsBackRowTmpFrontRow ? _rowsSprites[frontIndex] : _rowsSprites[backIndex];

			// Let's go back to default
			hash = Animator.StringToHash( "Normal" ); 
			// The sprite was chosen from the flag's value at swap time, not from its value when
			// the coroutine started.
			animator.SetTrigger( "ChangeVisualsAnim" );
			yield return new WaitUntil( () => {
				return animator.GetCurrentAnimatorStateInfo( 0 ).shortNameHash == hash
					&& !animator.IsInTransition( 0 );
			} );
		}

		/// <summary>
		/// TEMP - Needs to be replaced by a real/official way to know how many targets skill will use, and setting the global anim ref in center pos
		/// </summary>
		public void SetupGlobalAnimRefsOffset( int nbTargets ) {
			if( _animRefsTR != null ) {
				// One target or fewer centres the anim refs. More targets shift them left by 0.4
				// per target, e.g. 3 targets gives x = -1.2; y and z are kept.
				if( nbTargets <= 1 ) {
					_animRefsTR.localPosition = new Vector3( 0f, _animRefsTR.localPosition.y, _animRefsTR.localPosition.z );
				} else {
					_animRefsTR.localPosition = new Vector3( nbTargets * -.4f, _animRefsTR.localPosition.y, _animRefsTR.localPosition.z );
				}
			}
		}

		/// <summary>
		/// Gets the character action slot in the center of the battle ground.
		/// </summary>
		/// <returns>The actor action slot.</returns>
		public CharacterActionSlot _ActorActionSlot {
			get {
				return _actorActionSlot;
			}
		}

		public Transform _ActorEndPosTR {
			get {
				return _actorEndPosTR;
			}
		}

		public AnimationCurve _ActorPosAnimCurve {
			get {
				return _actorPosAnimCurve;
			}
		}

		/// <summary>
		/// Gets the different targets' actions slots.
		/// </summary>
		/// <returns>The target action slot.</returns>
		public CharacterActionSlot GetTargetActionSlot( int index ) {
			// Out-of-range indexes reuse an edge slot: with 3 slots, -1 gives slot 0 and 5 gives
			// slot 2.
			index = Mathf.Clamp( index, 0, _targetsActionSlots.Length - 1 );
			return _targetsActionSlots[index];
		}

		/// <summary>
		/// Gets the curve/duration used by targets that had their rows changed.
		/// </summary>
		/// <returns>The anim curve.</returns>
		public AnimationCurve _RowChangeAnimCurve {
			get {
				return _rowChangeAnimCurve;
			}
		}

		//================================================================================

		#region Inputs

		protected override void DebugInputs() {
			base.DebugInputs();
		}

		[ContextMenu("Toggle Is Human Controlled")]
		public void DbgToggleIsControlledByHuman() {
			// Pushes the new mode to characters already on the ground. Characters added later take
			// it from AddCharacter.
			_isHumanControlled = !_isHumanControlled;
			foreach( BattleCharacter character in _Characters ) {
				if( character == null ) {
					continue;
				}
				character.IsHumanControlled = _isHumanControlled;
			}
		}

		#endregion
		//-- Inputs
		//================================================================================
		#region Debug

		#endregion
		//-- Debug
		//================================================================================
	}

	//================================================================================

	/// <summary>
	/// Single lane in which character can fight. One front and one back character.
	/// For each possible character skill, each lane stores a list of Two booleans needed for charac skill requirements.
	/// </summary>
	[System.Serializable]
	public class BattleLane {
		//================================================================================
		// Serialized vars
		//--------------------------------------------------

		[Header("Refs")]
		[SerializeField] protected BattleSlot						_frontSlot;
		[SerializeField] protected BattleSlot						_backSlot;

		[Header("UI")]
		[SerializeField] protected float							_characterHudOffset = 480f;

		//================================================================================
		// Runtime vars
		//--------------------------------------------------

		//================================================================================
		// Accessors
		//--------------------------------------------------

		/// <summary>
		/// Gets the battle ground this lane is in.
		/// </summary>
		/// <value>The battle ground.</value>
		public BattleGround							_BattleGround { get; protected set; }

		//================================================================================

		public void Init( BattleGround battleGround ) {
			_BattleGround = battleGround;
			// The ground is set before the slots, since assigning a character to a slot reaches
			// the ground through the lane.
			_frontSlot.Init( this );
			_backSlot.Init( this );
		}

		public void InitWithCharacter( BattleCharacter character, E_BattleRow targetRow = E_BattleRow.None ) {
			BattleSlot slot;

			// No forced target position, so we randomly select a position to be filled
			if( targetRow == E_BattleRow.None || targetRow == E_BattleRow.All ) {    // Cancel specific target request if "All" is forced
				// 50% chance
				if( UnityEngine.Random.value >= .5f ) {
					// Random.value lies in [0,1], so the front slot is chosen for values of 0.5
					// and up.
					slot = _frontSlot;
				} else {
					slot = _backSlot;
				}
			}
			// Target postion was forced
			else {
				// Any forced row other than Front goes to the back slot.
				slot = ( targetRow == E_BattleRow.Front ) ? _frontSlot : _backSlot;
			}

			// The chosen slot is not checked for occupancy. AddCharacter only hands over empty
			// lanes.
			slot.InitWithCharacter( character );
			character._OnDeath.AddListener( OnCharacterDeath ); // Add listener after so slot is init properly (order they're called is inverse to the order they're added)
		}

		/// <summary>
		/// Gets the occupied row of the lane.
		/// </summary>
		/// <value>The occupied row.</value>
		public E_BattleRow							_OccupiedRow {
			get {
				// Fail safe
				if( _IsEmpty ) {
					return E_BattleRow.None;
				}
				// When both slots are filled this reports Front, following _OccupiedSlot.
				return ( _OccupiedSlot == _frontSlot ) ? E_BattleRow.Front : E_BattleRow.Back;
			}
		}

		/// <summary>
		/// Gets the occupied slot of the lane. If both rows are occupied, front row will be returned.
		/// </summary>
		/// <value>The occupied slot.</value>
		public BattleSlot							_OccupiedSlot {
			get {
				// Fail safe
				if( _IsEmpty ) {
					return null;
				}

				// Return occupied slot
				if( !_frontSlot._IsEmpty ) {
					return _frontSlot;
				}
				if( !_backSlot._IsEmpty ) {
					return _backSlot;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the specified slot (or front slot if bool is true).
		/// Prefered over GetSlotRow as it's simplier and quicker.
		/// </summary>
		/// <returns>The slot.</returns>
		/// <param name="frontSlot">If set to <c>true</c> overriden to be front slot, back slot otherwise.</param>
		public BattleSlot GetSlot( bool frontSlot ) {
			return frontSlot ? _frontSlot : _backSlot;
		}

		/// <summary>
		/// Gets the other slot of the lane.
		/// </summary>
		/// <returns>The other slot.</returns>
		/// <param name="slot">Slot we want the opposite of.</param>
		public BattleSlot GetOtherSlot( BattleSlot slot ) {
			return ( slot == _frontSlot ) ? _backSlot : _frontSlot;
		}

		/// <summary>
		/// Gets the assigned character of the lane. If both rows are occupied, front row will be returned.
		/// </summary>
		/// <value>The assigned character.</value>
		public BattleCharacter						_AssignedCharacter {
			get {
				// Return occupied Character
				if( !_frontSlot._IsEmpty ) {
					return _frontSlot._AssignedCharacter;
				}
				if( !_backSlot._IsEmpty ) {
					return _backSlot._AssignedCharacter;
				}
				return null;
			}
		}

		//--------------------------------------------------

		public BattleCharacter GetCharacterInSlot( E_BattleRow row ) {
			// All yields the front character when both slots are filled. Front and Back return
			// that slot's character, or null.
			if( _IsEmpty ) {
				return null;
			}

			if( row == E_BattleRow.All ) {
				return _AssignedCharacter;
			}

			return ( row == E_BattleRow.Front ) ? _frontSlot._AssignedCharacter : _backSlot._AssignedCharacter;
		}

		public bool									_IsEmpty => _frontSlot._IsEmpty && _backSlot._IsEmpty;

		public float								_CharacterHudOffset => _characterHudOffset;

		//================================================================================

		protected void OnCharacterDeath() {
			BattleCharacter character = _OccupiedSlot._AssignedCharacter;
			if( _OccupiedSlot != null ) {
				// Clearing the slot runs the row check through the _AssignedCharacter setter, so
				// the back-row state is already updated when BattleManager is notified.
				_OccupiedSlot._AssignedCharacter = null;
			}

			// Now that we removed the dead character from the battleground, we can notify BattleManager
			BattleManager.Get().OnCharacterDied( character );
		}
	}

	//================================================================================

	/// <summary>
	/// Slot in which characters can be assigned.
	/// </summary>
	public class BattleSlot : TPBehavior {
		//================================================================================
		// Serialized vars
		//--------------------------------------------------

		[SerializeField] protected int									_sortingOrder = 50;
		[SerializeField] protected float								_characterScale = 1f;

		//================================================================================
		// Runtime vars
		//--------------------------------------------------

		// Refs/Components
		private BattleCharacter 			_assignedCharacter;

		//================================================================================
		// Debug vars
		//--------------------------------------------------

		[Space( 10 )]
		public BattleSlotDebug							DbgDataBattleSlot;

		[System.Serializable]
		public class BattleSlotDebug {
		}

		//================================================================================
		// Accessors
		//--------------------------------------------------

		/// <summary>
		/// Gets the battle lane this slot is in.
		/// </summary>
		/// <value>The battle lane.</value>
		public BattleLane							_Lane { get; protected set; }

		//--------------------------------------------------

		public BattleGround							_BattleGround => _Lane._BattleGround;
		
		public BattleCharacter						_AssignedCharacter {
			get {
				return _assignedCharacter;
			}
			set {
				_assignedCharacter = value;
				// Every assignment, null included, reruns the ground-wide row check. _Lane and its
				// ground must be set through Init before the first assignment.
				_BattleGround.CheckIfBackRowIsFrontRow();
			}
		}
		public bool									_IsEmpty => _AssignedCharacter == null;
		public int									_SortingOrder => _sortingOrder;
		/// <summary>
		/// Uniform scale, e.g. 1.5 gives (1.5, 1.5, 1.5).
		/// </summary>
		public Vector3								_CharacterScale => new Vector3( _characterScale, _characterScale, _characterScale );

		//================================================================================

		public void Init( BattleLane battleLane ) {
			_Lane = battleLane;
		}

		//================================================================================

		public void InitWithCharacter( BattleCharacter character ) {
			character.InitInSlot( this );
		}

		//================================================================================
		// Inputs
		//--------------------------------------------------

		protected override void DebugInputs() {
			base.DebugInputs();
		}
	}
}
