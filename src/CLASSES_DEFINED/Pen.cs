/*
 * Models one sheep pen in the enclosure popup and keeps its UI in step with it. It stores the
 * sheep's health, age, wool, milk, name and color, and its setters copy values into a
 * SavedData_Pen. Awake reads the pen index from the parent's name. Load restores a saved state,
 * AddSheep and KillSheep change occupancy and raise SheepPresenceChanged, ApplyNightEffects
 * advances one night, ExecuteAction harvests and heals, and Refresh redraws the panel. A negative
 * age means an empty pen, so health reaching 0 kills the sheep by setting its age to -1. Actual
 * yields and tooltip estimates use the same chain of multipliers: age bracket, health, upgrade
 * flag and, optionally, the camp action effect.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary> Wrapper for UI prefab located at /GameStage/Camp/EnclosurePopup/PenX/SheepAreaX </summary>
public class Pen : TPBehavior
{
	#region Data Members

	// ---------------------------------------------------------------------
	#region Setup

	// SERIALIZED MEMBERS //

	[SerializeField] protected UISprite _portrait;
	/// <summary>
	/// Optional; Refresh copies the portrait sprite name onto it only when it is assigned.
	/// </summary>
	[SerializeField] protected UISprite _portraitDesaturated;
	[SerializeField] protected UILabel _penTitle;
	[SerializeField] protected UILabel _nameDisplay;

	/// <summary>
	/// Labelled and given their starting values by OnLocalize, then updated by Refresh.
	/// </summary>
	[SerializeField] protected GenericTweeningGauge _healthGauge;
	[SerializeField] protected GenericTweeningGauge _milkGauge;
	[SerializeField] protected GenericTweeningGauge _woolGauge;

	/// <summary>
	/// Optional; PlayAddSheepTransition plays it only when it is set.
	/// </summary>
	[SerializeField] protected UIPlaySound _addSheepSfxPlaySound;

	/// <summary>
	/// Disabled at the start of the butcher transition and enabled again by the add-sheep
	/// transition.
	/// </summary>
	[SerializeField] protected UIButton _butcherButton;
	[SerializeField] protected UIPlaySound _butcherSfxPlaySound;
	/// <summary>
	/// Shows the estimated meat range, rounded at both ends, computed in Refresh.
	/// </summary>
	[SerializeField] protected ItemQuantityDisplay _butcherResult;

	/// <summary>
	/// Refresh shows exactly one of these two holders, depending on whether the pen is empty.
	/// </summary>
	[SerializeField] protected GameObject _withSheepHolder;
	[SerializeField] protected GameObject _withoutSheepHolder;

	/// <summary>
	/// DisplayNotification toggles this sprite's parent object; the sprite itself switches between
	/// the death icon and the birth icon.
	/// </summary>
	[SerializeField] protected UISprite _notification;

	/// <summary>
	/// Optional; without it the butcher transition just waits half a second.
	/// </summary>
	[SerializeField] protected TPAnimatedDisplay _portraitDeathAnim;

	/// <summary>
	/// Indexed by (int)SheepColor; ModifySheepVisual takes the sprite for the current age bracket
	/// from the table of the sheep's color.
	/// </summary>
	[SerializeField, Tooltip("Tables for sheep sprites, index 0 stand for white sheep and index 1 for black sheep : " +
		"these values depends on SheepColor enum")]
	protected DataFloatToSpriteTable[] _sheepSpriteTable;

	// INTERNAL //

	protected float _sheepHealth;
	protected float _sheepWool;
	protected float _sheepMilk;
	/// <summary>
	/// -1 marks an empty pen; every emptiness check goes through _Empty, which tests for a negative
	/// age.
	/// </summary>
	private float _sheepAge = -1;

	/// <summary>
	/// Name and color are not cleared when the sheep dies, so the death notification tooltip can
	/// still show the dead sheep's name.
	/// </summary>
	protected string _sheepName;
	protected SheepColor _sheepColor;

    /// <summary>
    /// Zero-based after Awake; it is shown as index + 1 in the title and selects this pen's sprite
    /// positions in ModifySheepVisual.
    /// </summary>
    protected int _penIndex;
    
    protected const string DeathIconSpriteName = "UI_Notification_DangerIcon";
    protected const string BirthIconSpriteName = "UI_Notification_NewIcon";

    /// <summary>
    /// Each flag, when set, switches on one multiplier through GetFlaggedMultiplier, or the mating
    /// bonus in GetMatingProbability.
    /// </summary>
    protected const string BreedingWisdom_FlagID = "CAMP_ENTITY_Pens_BreedingWisdom";
    protected const string Remedies1_FlagID = "CAMP_ENTITY_Pens_Remedies1";
    protected const string Remedies2_FlagID = "CAMP_ENTITY_Pens_Remedies2";
    protected const string ButcheringTools_FlagID = "CAMP_ENTITY_Pens_ButcheringTools";
    protected const string MilkingTools_FlagID = "CAMP_ENTITY_Pens_MilkingTools";
    protected const string ShearingTools_FlagID = "CAMP_ENTITY_Pens_ShearingTools";

    /// <summary>
    /// {0} receives the SheepAge name and {1} the SheepColor name, through GetPortraitSpritename.
    /// </summary>
    protected readonly string SheepPortraitSkeleton = "UI_EnclosurePopUp_Portrait_{0}_{1}_Sheep";

    /// <summary> Colors a sheep can have, matches the indexes of the sprite tables </summary>
    protected enum SheepColor
    {
        /// <summary>
        /// Values are cast to int to index _sheepSpriteTable and to be stored in SavedData;
        /// AddSheep draws from 0 up to the highest value, so each color needs a matching table
        /// entry.
        /// </summary>
        White = 0,
        Black = 1,
    }

    // AUXILIARY ATTRIBUTES //

    /// <summary> Indicates if the pen is occupied by a sheep </summary>
    public bool _Empty => _SheepAge < 0;

	/// <summary> Current health of the sheep in the pen (0 to 100) </summary>
	public float SheepHealth
	{
		get { return _sheepHealth; }
		set
		{
			// Writes to an empty pen are ignored, so the age must become non-negative before
			// health can be set.
			if ( !_Empty )
			{
				// Clamping makes any overdraw land on exactly 0, so the equality test below
				// catches every fatal change; for example 10 + (-25) gives 0 and kills the sheep.
				_sheepHealth = Mathf.Clamp( value, 0, 100 );		// clamped 0-100
				_SavedData.SheepHealth = _sheepHealth;

				if ( _sheepHealth == 0 )
				{
					KillSheep();
				}
			}
		}
	}
	/// <summary> Current age of the sheep in the pen """normal""" </summary>
	protected float _SheepAge
	{
		get { return _sheepAge; }
		set
		{
			// The bracket before the change, compared afterwards to decide whether the sprite has
			// to change.
			SheepAge age = GetAge();

			// Moving into or out of the empty state always redraws the sprite, which places it or
			// clears it.
			if ( _sheepAge < 0 || value < 0 )
			{
				_sheepAge = value;	// the tables aren't initialized yet, set them here
				ModifySheepVisual();
			}
			else
			{
				// Within the occupied state the sprite is redrawn only when the age bracket
				// changes, for example when a night's increment crosses a threshold.
				_sheepAge = value;	// the tables are now initialized, just set age

				// if a sheep moves from a threshold to another, modify the age tables
				if ( age != GetAge() ) { ModifySheepVisual(); }
			}

			// Saved even when it is -1, so the save records that the pen is empty.
			_SavedData.SheepAge = _sheepAge;
		}
	}
	/// <summary> Current amount of wool on the sheep ( 0 to 100 ) </summary>
	protected float _SheepWool
	{
		get { return _sheepWool; }
		set
		{
			// Unlike health, wool and milk are written even for an empty pen.
			_sheepWool = Mathf.Clamp( value, 0, 100 );			// clamped 0-100
			_SavedData.SheepWool = _sheepWool;
		}
	}
	/// <summary> Current amount of milk on the sheep ( 0 to 100 ) </summary>
	protected float _SheepMilk
	{
		get { return _sheepMilk; }
		set
		{
			_sheepMilk = Mathf.Clamp( value, 0, 100 );			// clamped 0-100
			_SavedData.SheepMilk = _sheepMilk;
		}
	}

	/// <summary> Returns the appropriate value of sheep age for the currently installed sheep </summary>
	public SheepAge GetAge()
	{
		// Returns the index of the first threshold above the age. With thresholds {5, 15}, age 7
		// gives 1, and age 20 is above them all and gives 2, which is the threshold count.
		for ( var i = 0; i < DataLookup.__PENS_SHEEP_AGE_THRESHOLD.Length; i++ )
		{
			if ( _SheepAge < DataLookup.__PENS_SHEEP_AGE_THRESHOLD[i] ) { return (SheepAge)i; }
		}

		return (SheepAge)DataLookup.__PENS_SHEEP_AGE_THRESHOLD.Length;
	}

	/// <summary> Returns the mating probability </summary>
	public static float GetMatingProbability()
    {
        // Adds the upgrade offset to the base probability only when the BreedingWisdom flag exists
        // and is set.
        GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag( BreedingWisdom_FlagID );
        if ( flag != null && flag.value ) { return DataLookup.__PENS_SHEEP_NIGHT_MATING_PROBABILITY + DataLookup.__PENS_SHEEP_NIGHT_MATING_PROBABILITY_UPGRADE_OFFSET; }
        return DataLookup.__PENS_SHEEP_NIGHT_MATING_PROBABILITY;
    }

    #endregion
    #endregion
    // ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    #region TP Behavior

    protected override void Awake()
	{
		// The parent is expected to be named like "Pen 01"; its number 1 becomes index 0 after the
		// decrement below.
		base.Awake();

        // the name of the parent must contain the index of the pen (ex: "Pen 01")
        if ( ! int.TryParse( transform.parent.name.Split( ' ' )[1], out _penIndex ) )
        {
            // Reached when the second space-separated word of the parent name is not an integer;
            // the -1 set next becomes -2 after the decrement.
            TPDebug.LogError( "Name of the parent Game object must be of type : <string><space><number>", this );
            _penIndex = -1;
		}
        // decrement the index of the pen so that pens are numbered from 0 to 7 and not 1 to 8
        _penIndex--;

        // Called once now so the labels exist before any language change, then subscribed for
        // later changes.
        OnLocalize();
		Localization.onLocalize += OnLocalize;
	}
    protected void OnDestroy()
    {
        // Unsubscribing stops the localization event from calling into this destroyed component.
        Localization.onLocalize -= OnLocalize;
    }
    #endregion
   
	// ---------------------------------------------------------------------
	#region Operations

	/// <summary> Saved data tied to this object </summary>
	public SavedData_Pen _SavedData
	{
		get { return _savedData; }
		protected set { _savedData = value; }
	}
	/// <summary>
	/// A default instance lets the setters write before any Load has happened.
	/// </summary>
	protected SavedData_Pen _savedData = new SavedData_Pen();

	/// <summary> Sets this pen to the given wanted previously saved state </summary>
	public void Load( SavedData_Pen savedData )
	{
		// The loaded object itself becomes the target of every later setter write.
		_SavedData = savedData;

		// The backing field is set directly, so no sprite is placed here and nothing is written
		// back; this also has to come before health, because the health setter reads _Empty.
		_sheepAge = _SavedData.SheepAge;
		// Ignored for an empty pen; for an occupied pen a saved health of 0 runs KillSheep at
		// once.
		SheepHealth = _SavedData.SheepHealth;
		_SheepWool = _SavedData.SheepWool;
		_SheepMilk = _SavedData.SheepMilk;
		// Name and color come straight from the save and need no write-back.
		_sheepName = _SavedData.SheepName;
		_sheepColor = (SheepColor)_SavedData.SheepColor;

        // update achievements
        if ( TPSingleton<SteamStatsAndAchievements>.Get( true ) != null && ! _Empty )
        {
            // Each occupied pen that is loaded counts one sheep toward the stats, but only when
            // the stats singleton is found.
            TPSingleton<SteamStatsAndAchievements>.Get().SheepsCount++;
        }
    }

	/// <summary> Updates the ui based on internal state </summary>
	public void Refresh()
	{
        // show/hide containers, not components in case we have > 1 on a single container
        _withoutSheepHolder.gameObject.SetActive( _Empty );
		_withSheepHolder.gameObject.SetActive( ! _Empty );
        _portrait.gameObject.SetActive( ! _Empty );

        if ( ! _Empty )
		{
			// The sprite name is built from the age bracket and the color, so it changes as the
			// sheep grows.
			_portrait.spriteName = GetPortraitSpritename();
            if ( _portraitDesaturated != null ) { _portraitDesaturated.spriteName = _portrait.spriteName; }
            _nameDisplay.text = _sheepName;

            _healthGauge.Value = SheepHealth;
			_milkGauge.Value = _SheepMilk;
			_woolGauge.Value = _SheepWool;

			// uses very ugly searching in not so efficient functions in table, can be optimized if necessary
			Vector2 quantityRange = GetItemGainEstimation( DataLookup.__PENS_SHEEP_SLAY_DEFAULT_GAIN, ButcheringTools_FlagID, DataLookup.__PENS_SHEEP_SLAY_UPGRADE_MULT, false );
			// Passing false leaves out the camp effect multiplier, because butchering applies an
			// effect of exactly 1.
			_butcherResult.ItemQuantityRange = new Vector2( Mathf.Round( quantityRange.x ), Mathf.Round( quantityRange.y ) );
		}
		else
		{
			// For an empty pen the gauges are left unchanged and only the placeholder name is
			// shown.
			_nameDisplay.text = Localization.Get( "PensPopup_Pen_Empty" );
		}
	}
	public void DisplayNotification( bool display ) { _notification.transform.parent.gameObject.SetActive( display ); }

    /// <summary>
    /// Raised when a sheep is added and when one dies, including by butchering.
    /// </summary>
    public event UnityAction SheepPresenceChanged;

    #endregion
    // ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    #region Ngui Events

    public void Butcher()
	{
        // The meat has to be taken before ButcherSheep runs, because the yield uses the age and
        // health multipliers, which the kill sets to -1 age and 0 health.
        if ( !_Empty )
        {
            // butchering is the only way to get raw meat
            TakeItemFromSheep( "Raw Meat", DataLookup.__PENS_SHEEP_SLAY_DEFAULT_GAIN, ButcheringTools_FlagID, DataLookup.__PENS_SHEEP_SLAY_UPGRADE_MULT, 1 );
            ButcherSheep();
            //refresh ui
            TPSingleton<Logic>.Get().StartCoroutine( PlayButcherTransition() );
        }
	}
    /// <summary>
    /// Started on the Logic singleton by Butcher, so the UI refresh at the end comes only after the
    /// animation delay.
    /// </summary>
    protected IEnumerator PlayButcherTransition()
    {
        // disable the button immediately for gameplay pace, the sheep transition is only vfx
        _butcherButton.isEnabled = false;

        if ( _butcherSfxPlaySound != null ) { _butcherSfxPlaySound.Play(); }
		if ( _portraitDeathAnim != null )
		{
			// Waits for the death animation to show; the hide is started without waiting, so
			// Refresh is not held up by it.
			yield return _portraitDeathAnim.Display( true );
			yield return new WaitForSeconds( .2f );
			// no need to wait for death
			StartCoroutine( _portraitDeathAnim.Display( false ) );
		}
		else { yield return new WaitForSeconds( .5f ); }

        // Shows the now-empty pen only after the transition.
        Refresh();
    }

    public void AddSheep( bool refresh, bool displayNotification )
    {
		if ( _Empty )
		{
			// The int overload of Random.Range excludes its upper bound, hence the +1; with
			// White=0 and Black=1 this draws 0 or 1.
			_sheepColor = (SheepColor)Random.Range( 0, (int)TPHelpers.HighestValueInEnum<SheepColor>() + 1 );
			_SavedData.SheepColor = (int)_sheepColor;
			// Moving from -1 to 0 makes the age setter place the sprite, and it must come before
			// health, which an empty pen ignores.
			_SheepAge = 0;
			// The float overload of Random.Range includes both ends of the start-health range.
			SheepHealth = Random.Range( DataLookup.__PENS_SHEEP_START_HEALTH.x, DataLookup.__PENS_SHEEP_START_HEALTH.y );
			_SheepMilk = 0;
			_SheepWool = DataLookup.__PENS_SHEEP_START_WOOL;
			_sheepName = TPHelpers.RandomElement( DataLookup.__PENS_SHEEP_NAME_LIST );
			_SavedData.SheepName = _sheepName;

			// The birth icon is shown only when asked for; otherwise any leftover notification,
			// such as a death icon, is hidden.
			if ( displayNotification )
            {
                _notification.spriteName = BirthIconSpriteName;
                DisplayNotification( true );
            }
			else { DisplayNotification( false ); }
			

			// Without refresh the UI keeps its old state until the next Refresh.
			if ( refresh ) { TPSingleton<Logic>.Get().StartCoroutine( PlayAddSheepTransition() ); }
            if ( SheepPresenceChanged != null ) { SheepPresenceChanged(); }
            
            // update achievements
            if ( TPSingleton<SteamStatsAndAchievements>.Get( true ) != null )
            {
                // Each added sheep counts one sheep; KillSheep takes one away.
                TPSingleton<SteamStatsAndAchievements>.Get().SheepsCount++;
            }
		}
	}

	// THIS METHOD IS DIRTY
	public void ModifySheepVisual()
	{
		// Every call picks a new random position and flip, so a sheep can move whenever its
		// bracket changes.
		PensCampEntity penCampEntity = ( TPSingleton<Logic>.Get().GetCampEntity( "Pens" ) as PensCampEntity );

		Transform[] placement = penCampEntity.GetSheepPossiblePositions( _penIndex );

		if ( placement == null )
		{
			TPDebug.LogError( "No transforms found for this pen" );
			return;
		}

		// Deactivate all the placement
		for ( int i = 0;i < placement.Length;i++ )
		{
			if ( placement[i].gameObject != null )
			{
				// deactivate
				placement[i].gameObject.SetActive( false );
			}
		}

		// Only the chosen position is given a sprite and shown again.
		Transform randomPositionToUse = TPHelpers.RandomElement( placement );
		if ( randomPositionToUse == null )
		{
			TPDebug.LogError( "Transform selected is null for this pen" );
			return;
		}

		SpriteRenderer usedSpriteRenderer = randomPositionToUse.GetComponent<SpriteRenderer>();
		if ( usedSpriteRenderer == null )
		{
			TPDebug.LogError( "No sprite on the transform for this pen ! " );
			return;
		}

		// Modify
		if ( _SheepAge < 0 ) { usedSpriteRenderer.sprite = null; }
		else
		{
            // The color selects the table and the age bracket selects the sprite within it.
            usedSpriteRenderer.sprite = _sheepSpriteTable[(int)_sheepColor].GetSpriteForStrictValue( (int)GetAge() );
            usedSpriteRenderer.flipX = TPHelpers.RandomBool();
			usedSpriteRenderer.gameObject.SetActive( true );
		}
	}

	protected IEnumerator PlayAddSheepTransition()
    {
        // Nothing is awaited; the yield break only makes this an iterator that StartCoroutine can
        // run.
        if ( _addSheepSfxPlaySound != null ) { _addSheepSfxPlaySound.Play(); }

		// re-enable button after transition
		_butcherButton.isEnabled = true;
        
        Refresh();

		yield break;
	}

    #endregion
    // ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    #region Behavior

    /// <summary> Modify data based on internal state with pen night wise results </summary>
    public void ApplyNightEffects( bool fed )
	{
		// Empty pens are skipped, so they never age.
		if ( _Empty ) { return; }

		// Health changes are gathered into one sum. Full milk costs health instead of adding milk,
		// otherwise milk grows up to the clamp. Feeding adds health and fasting removes it.
		float healthGain = 0;

		// milk
		if ( _SheepMilk == 100 ) { healthGain -= Random.Range( DataLookup.__PENS_SHEEP_NIGHT_MILK_MAX_HEALTH_LOSS.x, DataLookup.__PENS_SHEEP_NIGHT_MILK_MAX_HEALTH_LOSS.y ); }
		else { _SheepMilk += Random.Range( DataLookup.__PENS_SHEEP_NIGHT_MILK_GAIN.x, DataLookup.__PENS_SHEEP_NIGHT_MILK_GAIN.y ); }
		// wool
		_SheepWool += Random.Range( DataLookup.__PENS_SHEEP_NIGHT_WOOL_GAIN.x, DataLookup.__PENS_SHEEP_NIGHT_WOOL_GAIN.y );
		// food
		if ( fed ) { healthGain += Random.Range( DataLookup.__PENS_SHEEP_NIGHT_NOURRISHED_HEALTH_GAIN.x, DataLookup.__PENS_SHEEP_NIGHT_NOURRISHED_HEALTH_GAIN.y ); }
		else { healthGain -= Random.Range( DataLookup.__PENS_SHEEP_NIGHT_FASTING_HEALTH_LOSS.x, DataLookup.__PENS_SHEEP_NIGHT_FASTING_HEALTH_LOSS.y ); }
		// health (age)
		if ( _SheepAge >= DataLookup.__PENS_SHEEP_AGE_THRESHOLD[(int)SheepAge.FULL_GROWN] )
		{
			// Only sheep at or past the FULL_GROWN threshold lose health to age, scaled by the
			// Remedies2 multiplier when that flag is set.
			float healthAgeLoss = Random.Range( DataLookup.__PENS_SHEEP_NIGHT_OLD_HEALTH_LOSS.x, DataLookup.__PENS_SHEEP_NIGHT_OLD_HEALTH_LOSS.y );
			healthAgeLoss *= GetFlaggedMultiplier( Remedies2_FlagID, DataLookup.__PENS_SHEEP_NIGHT_OLD_HEALTH_LOSS_UPGRADE_MULT );
			// Health is applied only after the age increment below. The kill path sets the age to
			// -1, so incrementing it afterwards would turn the dead pen back into an occupied one
			// at age 0.
			healthGain -= healthAgeLoss;
		}

		// update age
		_SheepAge++;
		// NEED TO BE AFTER AGE UPDATE !!
		SheepHealth += healthGain;
	}

    /// <summary> Indicates if this pen has any action available </summary>
    public bool _NeedToExecuteAction => !_Empty && (_SheepWool >= DataLookup.__PENS_WOOL_SHEAR_THRESHOLD || _SheepMilk >= DataLookup.__PENS_MILK_RECUPERATION_THRESHOLD || SheepHealth < 100);

	/// <summary> Applies actions to this pen </summary>
	public void ExecuteAction( float effectBonus )
	{
        // effectBonus scales both the harvested quantities and the heal.
        if ( ! _Empty )
		{
			// Shearing takes wool only at or above the threshold and then empties it to 0.
			if ( _SheepWool >= DataLookup.__PENS_WOOL_SHEAR_THRESHOLD )
			{
				TakeItemFromSheep( "Wool", DataLookup.__PENS_SHEEP_SHEAR_DEFAULT_GAIN, ShearingTools_FlagID, DataLookup.__PENS_SHEEP_SHEAR_UPGRADE_MULT, effectBonus );
				_SheepWool = 0;
			}
			// Milk works the same way with its own threshold.
			if ( _SheepMilk >= DataLookup.__PENS_MILK_RECUPERATION_THRESHOLD )
			{
				TakeItemFromSheep( "Milk", DataLookup.__PENS_SHEEP_MILK_DEFAULT_GAIN, MilkingTools_FlagID, DataLookup.__PENS_SHEEP_MILK_UPGRADE_MULT, effectBonus );
				_SheepMilk = 0;
			}
			// heal only after, add wool and milk before, so that it is shown correctly on ui, not instantaneously after clicking

			#region Heal sheep + RETROACTION
			float originalSheepHealth = SheepHealth;			// save the starting value

			// The heal is effectBonus times the Remedies1 multiplier (when that flag is set) times
			// a random roll from the heal range.
			float healGain = effectBonus * GetFlaggedMultiplier( Remedies1_FlagID, DataLookup.__PENS_SHEEP_HEAL_UPGRADE_MULT ) * Random.Range( DataLookup.__PENS_SHEEP_HEAL_HEALTH_GAIN.x, DataLookup.__PENS_SHEEP_HEAL_HEALTH_GAIN.y );
			SheepHealth += healGain;			// update health of selected sheep

			// The log records health before and after clamping, so a heal from 90 by 20 is logged
			// as 90 to 100.
			TPSingleton<EffectsLog>.Get().AddDynamicLogEntry( new DLE_HealSheep( TPSingleton<DayManager>.Get()._CurrentlyActingCampEntity, originalSheepHealth, SheepHealth ) );
			#endregion
		}
	}
	/// <summary>
	/// Shows every health factor as a rounded range. The old-age loss is scaled by Remedies2, and
	/// the heal is scaled by Remedies1 and by the current camp effect estimate.
	/// </summary>
	protected void OnHealthTooltip( bool show )
	{
		if ( show && ! _Empty )
		{
			Vector2 hungerHealthLoss = DataLookup.__PENS_SHEEP_NIGHT_OLD_HEALTH_LOSS * GetFlaggedMultiplier( Remedies2_FlagID, DataLookup.__PENS_SHEEP_NIGHT_OLD_HEALTH_LOSS_UPGRADE_MULT );
			Vector2 healGain = DataLookup.__PENS_SHEEP_HEAL_HEALTH_GAIN * GetFlaggedMultiplier( Remedies1_FlagID, DataLookup.__PENS_SHEEP_HEAL_UPGRADE_MULT ) * GetEffectMultiplier();

			string msg = Localization.Format("PensPopup_Pen_Tooltip_Health",
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_NOURRISHED_HEALTH_GAIN.x ), false, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_NOURRISHED_HEALTH_GAIN.y ), false, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_FASTING_HEALTH_LOSS.x ), true, false ),
                TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_FASTING_HEALTH_LOSS.y ), true, false ),
                TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_MILK_MAX_HEALTH_LOSS.x ), true, false ),
                TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_MILK_MAX_HEALTH_LOSS.y ), true, false ),

				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( hungerHealthLoss.x ), true, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( hungerHealthLoss.y ), true, false ),

				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( healGain.x ), false, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( healGain.y ), false, false ) );

			UITooltip.Show( msg );
		}
		else { UITooltip.Hide(); }
	}
	/// <summary>
	/// Combines the nightly wool gain with the shear threshold and the estimated shear yield,
	/// including the camp effect.
	/// </summary>
	protected void OnWoolTooltip( bool show )
	{
		if ( show && ! _Empty )
		{
			string msg;

			msg = Localization.Format("PensPopup_Pen_Tooltip_NightEvolution",
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_WOOL_GAIN.x ), false, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_WOOL_GAIN.y ), false, false )
				);

			msg = string.Format( "{0}\n\n{1}", msg, Localization.Format("PensPopup_Pen_Tooltip_ShearThreshold",
				Mathf.Round( DataLookup.__PENS_WOOL_SHEAR_THRESHOLD ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( GetItemGainEstimation( DataLookup.__PENS_SHEEP_SHEAR_DEFAULT_GAIN, ShearingTools_FlagID, DataLookup.__PENS_SHEEP_SHEAR_UPGRADE_MULT, true ).x ), false, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( GetItemGainEstimation( DataLookup.__PENS_SHEEP_SHEAR_DEFAULT_GAIN, ShearingTools_FlagID, DataLookup.__PENS_SHEEP_SHEAR_UPGRADE_MULT, true ).y ), false, false ) ) );

			UITooltip.Show( msg );
		}
		else { UITooltip.Hide(); }
	}
	/// <summary>
	/// Same layout as the wool tooltip, except that the nightly milk gain is shown without
	/// rounding.
	/// </summary>
	protected void OnMilkTooltip( bool show )
	{
		if ( show && ! _Empty )
		{
			string msg;

			msg = Localization.Format("PensPopup_Pen_Tooltip_NightEvolution",
				TPHelpers.NguiFormattedColoredFloatDisplay( DataLookup.__PENS_SHEEP_NIGHT_MILK_GAIN.x, false, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( DataLookup.__PENS_SHEEP_NIGHT_MILK_GAIN.y, false, false ) );

			msg = string.Format( "{0}\n\n{1}", msg, Localization.Format("PensPopup_Pen_Tooltip_MilkThreshold",
				Mathf.Round( DataLookup.__PENS_MILK_RECUPERATION_THRESHOLD ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( GetItemGainEstimation( DataLookup.__PENS_SHEEP_MILK_DEFAULT_GAIN, MilkingTools_FlagID, DataLookup.__PENS_SHEEP_MILK_UPGRADE_MULT, true ).x ), false, false ),
				TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( GetItemGainEstimation( DataLookup.__PENS_SHEEP_MILK_DEFAULT_GAIN, MilkingTools_FlagID, DataLookup.__PENS_SHEEP_MILK_UPGRADE_MULT, true ).y ), false, false ) ) );

			UITooltip.Show( msg );
			return;
		}
		UITooltip.Hide();
	}
	protected void OnAgeTooltip( bool show )
	{
		if ( show && !_Empty )
		{
			// The localization key ends with the SheepAge name of the current bracket.
			UITooltip.Show( Localization.Get( "PensPopup_Pen_Sheep_" + GetAge().ToString() ) );
			return;
		}
		UITooltip.Hide();
	}
    /// <summary>
    /// An empty pen shows the death text with the retained name; an occupied pen shows the birth
    /// text with the mating rules, where a probability of 0.25 becomes "25%".
    /// </summary>
    protected void OnNotificationTooltip( bool show )
    {
        if ( show )
        {
            if ( _Empty )
            {
                UITooltip.Show( Localization.Format( "PensPopup_Pen_Tooltip_Notification_SheepDied", _sheepName ) );
            }
            else
            {
                string msg;
                msg = Localization.Format( "PensPopup_Pen_Tooltip_Notification_SheepBorn",
                    _sheepName,
                    Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_MATING_MIN_HEALTH ),
                    ( Mathf.Round( GetMatingProbability() * 100 ) ).ToString() + "%",
                    TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_MATING_HEALTH_LOSS.x ), true, false ),
                    TPHelpers.NguiFormattedColoredFloatDisplay( Mathf.Round( DataLookup.__PENS_SHEEP_NIGHT_MATING_HEALTH_LOSS.y ), true, false ) );

                UITooltip.Show( msg );
            }
            return;
        }
        UITooltip.Hide();
    }

    #endregion
	// ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    #region Utility

    protected string GetPortraitSpritename() { if ( !_Empty ) { return string.Format( SheepPortraitSkeleton, GetAge(), _sheepColor ); } return null; }

    // can be cancelled by previous if's if it returns max value of multiplier
    protected float GetAgeMultiplier()
    {
        // Uses the same bracket search as GetAge, so the multiplier table needs one more entry
        // than the threshold table.
        for ( int i = 0; i < DataLookup.__PENS_SHEEP_AGE_THRESHOLD.Length; i++ )
		{
			if ( _SheepAge < DataLookup.__PENS_SHEEP_AGE_THRESHOLD[i] ) { return DataLookup.__PENS_SHEEP_ACTIONS_AGE_MULTIPLIERS[i]; }
		}

		return DataLookup.__PENS_SHEEP_ACTIONS_AGE_MULTIPLIERS[DataLookup.__PENS_SHEEP_AGE_THRESHOLD.Length];
	}
	// linear interpolation basically, always same weird trick
	protected float GetHealthMultiplier()
    {
        Vector2 healthMultiplierRange = DataLookup.__PENS_SHEEP_ACTIONS_HEALTH_MULTIPLIER_RANGE;
        // Linear from x at 0 health to y at 100; with a range of (0.5, 1.5), health 40 gives 0.5 +
        // 1.0 * 0.4 = 0.9.
        return healthMultiplierRange.x + ( healthMultiplierRange.y - healthMultiplierRange.x ) * SheepHealth / 100;
    }

    // used for tooltips and to know the real effect of the action in this pen
    protected float GetFlaggedMultiplier( string flagID, float multiplier ) { GameFlag flag = string.IsNullOrEmpty( flagID ) ? null : TPSingleton<GameFlags>.Get().GetFlag( flagID ); if ( flag != null && flag.value ) { return multiplier; } return 1; }

    /// <summary>
    /// Takes the x component of the Pens entity's estimated result for action 0 with its assigned
    /// characters.
    /// </summary>
    protected float GetEffectMultiplier() { CampEntity entity = TPSingleton<Logic>.Get().GetCampEntity( "Pens" ); return entity.GetActionEstimatedResults( 0, entity._AssignedCharacters ).x; }

    // gets quantity of item extracted when clicking on the pen minus the retroaction, used to show meion tooltips and results in this pen
    protected Vector2 GetItemGainEstimation( Vector2 quantityRange, string upgradeFlagID, float upgradeMultiplier, bool campEntityAction )
    {
        // Applies the same multipliers as TakeItemFromSheep to both ends of the range, without the
        // random roll or the rounding.
        if ( campEntityAction ) { quantityRange *= GetEffectMultiplier(); }
        return quantityRange *= GetAgeMultiplier() * GetHealthMultiplier() * GetFlaggedMultiplier( upgradeFlagID, upgradeMultiplier );
    }

    /// <summary> Applies action with upgrades on the pen flag to extract material from pen </summary>
    protected void TakeItemFromSheep( string itemID, Vector2 quantityRange, string upgradeFlagID, float upgradeMultiplier, float effectMultiplier )
	{
		// Range (10, 20) rolling 15, with multipliers 1.0 for age, 0.9 for health, 1.5 for the
		// flag and 1 for the effect, gives 20.25, which is given as 20.
		float quantity = Random.Range( quantityRange.x, quantityRange.y );
		quantity *= GetAgeMultiplier() * GetHealthMultiplier() * GetFlaggedMultiplier( upgradeFlagID, upgradeMultiplier ) * effectMultiplier;
        CActionEffect.GiveItem( itemID, Mathf.RoundToInt( quantity ) );

        // Logs the quantity before rounding.
        if ( _extendedDebug.Logs ) { Debug.LogFormat( this, "PENS - Extract {0} {1} from {2}", quantity, itemID, _sheepName ); }
	}

	/// <summary> Turns this pen into an empty pen </summary>
	protected void ButcherSheep()
    {
        // kill in one hit by giving 0 instead of negative
        SheepHealth = 0;
        // The health change above already ran KillSheep, which showed the death icon; hiding it
        // here means a butchered sheep leaves no death notice.
        DisplayNotification( false );
	}
    protected void KillSheep()
    {
        // Going through the setter clears the sprite and saves -1; name and color are kept.
        _SheepAge = -1;
        _notification.spriteName = DeathIconSpriteName;
        DisplayNotification( true );

        if ( SheepPresenceChanged != null ) { SheepPresenceChanged(); }

        // update achievements
        if ( TPSingleton<SteamStatsAndAchievements>.Get( true ) != null )
        {
            // Takes away the sheep counted when it was added or loaded.
            TPSingleton<SteamStatsAndAchievements>.Get().SheepsCount--;
        }
    }
    #endregion
    // ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    #region NGUI Events

    public void OnAddSheepButtonClicked() { AddSheep( refresh: true, displayNotification: false ); }

	public void OnLocalize()
	{
		// The title shows the pen number counted from 1.
		_penTitle.text = Localization.Format( "PensPopup_Pen_Title", ( _penIndex + 1 ).ToString() );
		// The gauges are set up again with the current values each time the language changes.
		_healthGauge.Init( Localization.Get( "PensPopup_Pen_Health" ), SheepHealth, 100, 0 );
		_milkGauge.Init( Localization.Get( "PensPopup_Pen_Milk" ), _SheepMilk, 100, 0 );
		_woolGauge.Init( Localization.Get( "PensPopup_Pen_Wool" ), _SheepWool, 100, 0 );
	}

	#endregion
	// ---------------------------------------------------------------------

	// ---------------------------------------------------------------------
	#region Debug

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[ContextMenu( "Set Age" )]
	protected void SetSheepAgeDbg()
	{
		// Uses the setter, so the sprite is updated if the bracket changes.
		_SheepAge = DbgPenParcel.sheepAge;
		Refresh();
	}

	[ContextMenu( "Set Health" )]
	protected void SetSheepHealthDbg()
	{
		// Ignored while the pen is empty.
		SheepHealth = DbgPenParcel.sheepHealth;
		Refresh();
	}

	[ContextMenu( "Set Milk" )]
	protected void SetSheepMilkDbg()
	{
		_SheepMilk = DbgPenParcel.sheepMilk;
		Refresh();
	}

	[ContextMenu( "Set Wool" )]
	protected void SetSheepWoolDbg()
	{
		_SheepWool = DbgPenParcel.sheepWool;
		Refresh();
	}

	[ContextMenu( "RandomizeSheep" )]
	protected void RandomizeSheepDbg()
	{
		// The int draw gives 0..99, so only 51..99 (49 of 100 values) select black.
		_sheepColor =  (Pen.SheepColor)( Random.Range( 0, 100 ) > 50 ? 1 : 0);

		_SavedData.SheepColor = (int)_sheepColor;
		// Runs before the age is set, so an empty pen keeps its health, and a draw of 0 kills an
		// occupied sheep; no Refresh follows here.
		SheepHealth = Random.Range( 0, 100 );
		_SheepAge = Random.Range( 0, 25 );
	}

	/// <summary>
	/// Values entered in the inspector and applied by the context menu commands above.
	/// </summary>
	[SpaceAttribute( 10 )]
	public PenDebug DbgPenParcel;

	[System.Serializable]
	public class PenDebug
	{
		public float sheepAge, sheepHealth, sheepMilk, sheepWool;
	}
	#endregion
}
