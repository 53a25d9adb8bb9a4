/*
 * Holds the game's fixed tuning numbers and lookup tables, and answers queries against them by key
 * or by index. The static tables are built when the class is first initialized: a room severity
 * table, an entity placement dictionary, an item dictionary, daily item transformations and the
 * dehydration trait IDs. Small getters read these tables and return null when a key or index is
 * missing. Effect lists and condition lists are not stored here; the string prefix of the
 * requested ID decides which other data class answers. GetItemEffectsListId builds the "ITEM_"
 * form of an ID, and GetEffectsList routes that form back to the item effects. Skill categories
 * are read from the Logic singleton, so that lookup needs the instance to exist.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Every member is static, and the field initializers run once before first use. If any table
/// initializer throws, for example on a duplicate dictionary key, the error surfaces as a
/// TypeInitializationException, and every later access to the class fails the same way.
/// </summary>
public static class DataLookup
{
    #region Constant fields

    /// <summary>
    /// Also sets the size of the _roomSeverityInfluence array creation. The initializer list there
    /// must then have exactly this many entries, or the code does not compile. The int arrays in
    /// _entitiesDistribution are also written with nine slots, but nothing here ties their length
    /// to this constant.
    /// </summary>
    public const int __MAX_SEVERITY = 9;

    /// <summary>
    /// These Vector2 fields only store two numbers in x and y. Nothing in this class reads, orders
    /// or clamps them, so the meaning of the pair is decided wherever it is used; here x is 0 and y
    /// is 100.
    /// </summary>
    public static readonly Vector2 __ANIMOSITY_RANGE                  = new Vector2(0f, 100f);
    public static readonly Vector2 __ANIMOSITY_DIALOGUE_DELAY         = new Vector2(1f, 2f);

    /// <summary>
    /// Const values like this one are copied into the calling code at compile time, unlike the
    /// static readonly Vector2 fields, so a changed value reaches callers only once they are
    /// rebuilt.
    /// </summary>
    public const    float   __ACTIONBONUS_SKILLS_FACTOR                  = 1.33f;
    public const    float   __ACTIONBONUS_OPINIONS_FACTOR                = 0.5f;
    public const    float   __ACTIONBONUS_NB_ACTORS_FACTOR                = 0.3f;
    /// <summary>
    /// The pair is 0 and 10; the field by itself bounds nothing, and any clamping happens in the
    /// code that reads it.
    /// </summary>
    public static readonly Vector2 __ACTIONBONUS_CLAMP                           = new Vector2(0f, 10f);
    /// <summary>
    /// Both remap pairs keep x below y: 0.33 to 1 here, and 1 to 2.8 on the next line, even though
    /// that one is named inverted.
    /// </summary>
    public static readonly Vector2 __ACTIONBONUS_ATTRITION_REMAP_RANGE           = new Vector2(0.33f, 1f);
    public static readonly Vector2 __ACTIONBONUS_ATTRITION_INVERTED_REMAP_RANGE  = new Vector2(1f, 2.8f);

    /// <summary>
    /// A factor of 0.01 paired with a base of 1.00 on the next line; how the two combine is decided
    /// by their callers.
    /// </summary>
    public const    float   __ACTIONBONUS_CAMPENTITY_ATTRITION_FACTOR      = 0.01f;
    public const    float   __ACTIONBONUS_CAMPENTITY_ATTRITION_FACTOR_BASE = 1.00f;

    /// <summary>
    /// Symmetric pair around zero, -30 and 30.
    /// </summary>
    public static readonly Vector2 __CAMPACTIONBONUS_RELATIONSHIP_THRESHOLD_CHANGE_TABLE = new Vector2(-30f, 30f);

    /// <summary>
    /// Integer cap, unlike the float tuning values around it.
    /// </summary>
    public const int __MAX_SKILL_RANDOM_VARIATION = 10;
    public const float __STATE_INJURY_INCREASE_DUE_TO_PHYSICAL_SKILL_USE = 1f;

    public const   float __SKILL_XP_STANDARD           = 8.0f;
    public const   float __SKILL_STATE_MALUS_MODIFIER  = 0.33f;
    public const   float __SKILL_FATIGUE_MALUS_MODIFIER = 0.2f;

    /// <summary>
    /// Equal to the length of _DehydrationTraits (four entries). GetTraitIDForThirst bounds its
    /// input by that array's length, not by this constant, so keep the two in step when either
    /// changes.
    /// </summary>
    public const int __CHARACTER_MAX_THIRST = 4;
    public const int __CHARACTER_MAX_LEVEL  = 30;
    /// <summary>
    /// The two character XP values, 0.75 and 2, sit next to the level cap of 30; none of them is
    /// used inside this class.
    /// </summary>
    public const float   __CHARACTER_XP_STANDARD           = 0.75f;
    public const float  __CHARACTER_XP_BASE_THRESHOLD = 2f;
    public const   int __CHARACTER_LEVELUP_TRAITS_SELECTION_NUMBER    = 5;
    public const   float __FIRE_INTENSITY_CRITICAL_THRESHOLD = 35f;
    public const   float __SHELTER_RAINPROTECTION_MULTIPLIER = 0.5f;
    public const   float __SHELTER_STORMPROTECTION_MULTIPLIER = 0.5f;

    /// <summary>
    /// The humidify pair is 10 to 20 and the plow pair 40 to 60, both with x below y.
    /// </summary>
    public static readonly Vector2 __GARDEN_HUMIDIFY_RANGE                          = new Vector2(10f, 20f);
    public static readonly Vector2 __GARDEN_PLOW_RATE                               = new Vector2(40f, 60f);
    public const    float   __GARDEN_GROW_MAX_HUMIDITY_MALUS                 = 0.45f;
    public const    float   __GARDEN_GROW_MAX_HUMIDITY_MALUS_DIFF            = 50f;
    public const    float   __GARDEN_GROW_UPGRADE_FERTILIZER_1_MULT         = 1.25f;
    /// <summary>
    /// The three growth marks rise in order, 80, then 100, then 180. Keep that order if any of them
    /// changes.
    /// </summary>
    public const    float   __GARDEN_HARVESTING_HARVESTABLE_GROWTH          = 80f;
    public const    float   __GARDEN_HARVESTING_BEST_GROWTH                 = 100f;
    public const    float   __GARDEN_HARVESTING_MAX_GROWTH                  = 180f;
    /// <summary>
    /// Before the best-growth mark the pair runs from 0.5 to 1; after it (next line) it runs from 0
    /// to 1.
    /// </summary>
    public static readonly Vector2 __GARDEN_HARVESTING_BEFORE_BEST_MULT_RANGE       = new Vector2(0.5f, 1f);
    public static readonly Vector2 __GARDEN_HARVESTING_AFTER_BEST_MULT_RANGE        = new Vector2(0f, 1f);
    public static readonly Vector2 __GARDEN_HARVESTING_PLOWING_LOSS                 = new Vector2(10f, 50f);

    /// <summary>
    /// Wool and milk share the same threshold value of 80.
    /// </summary>
    public const  float                  __PENS_WOOL_SHEAR_THRESHOLD               = 80f;
    public const  float                  __PENS_MILK_RECUPERATION_THRESHOLD        = 80f;
    public static readonly Vector2 __PENS_SHEEP_START_HEALTH                 = new Vector2(30f, 50f);
    public const  float                  __PENS_SHEEP_START_WOOL                   = 50f;
    /// <summary>
    /// Two threshold values (6 and 13) sit beside three multipliers on the next line. Nothing here
    /// checks that the two array lengths stay in that relation.
    /// </summary>
    public static readonly float[] __PENS_SHEEP_AGE_THRESHOLD                = new float[] { 6f , 13f};
    public static readonly float[] __PENS_SHEEP_ACTIONS_AGE_MULTIPLIERS      = new float[] { 0.75f, 1f, 0.5f };
    /// <summary>
    /// Pair of 0.67 and 1.33, placed evenly around 1.
    /// </summary>
    public static readonly Vector2 __PENS_SHEEP_ACTIONS_HEALTH_MULTIPLIER_RANGE = new Vector2(0.67f, 1.33f);
    public static readonly Vector2 __PENS_SHEEP_MILK_DEFAULT_GAIN            = new Vector2(8f, 12f);
    public static readonly Vector2 __PENS_SHEEP_SHEAR_DEFAULT_GAIN           = new Vector2(8f, 12f);
    public static readonly Vector2 __PENS_SHEEP_SLAY_DEFAULT_GAIN            = new Vector2(8f, 12f);
    public static readonly Vector2 __PENS_SHEEP_HEAL_HEALTH_GAIN             = new Vector2(5f, 10f);
    public static readonly Vector2 __PENS_SHEEP_NIGHT_WOOL_GAIN              = new Vector2(20f, 30f);
    public static readonly Vector2 __PENS_SHEEP_NIGHT_MILK_GAIN              = new Vector2(25f, 50f);
    public static readonly Vector2 __PENS_SHEEP_NIGHT_MILK_MAX_HEALTH_LOSS   = new Vector2(10f, 20f);
    public static readonly Vector2 __PENS_SHEEP_NIGHT_FASTING_HEALTH_LOSS    = new Vector2(5f, 15f);
    public static readonly Vector2 __PENS_SHEEP_NIGHT_NOURRISHED_HEALTH_GAIN = new Vector2(5f, 10f);
    public static readonly Vector2 __PENS_SHEEP_NIGHT_OLD_HEALTH_LOSS        = new Vector2(10f, 30f);
    /// <summary>
    /// The minimum health of 50 and the probability of 0.25 are single floats; the matching health
    /// loss on the following lines is a pair of 20 and 30.
    /// </summary>
    public const    float          __PENS_SHEEP_NIGHT_MATING_MIN_HEALTH       = 50f;
    public const    float          __PENS_SHEEP_NIGHT_MATING_PROBABILITY      = 0.25f;
    public static readonly Vector2 __PENS_SHEEP_NIGHT_MATING_HEALTH_LOSS     = new Vector2(20f, 30f);

    /// <summary>
    /// Most of the upgrade values below are multipliers of 1.25. The old-age one is 0.75, and the
    /// mating one is an offset of 0.25 rather than a multiplier.
    /// </summary>
    public const    float   __PENS_SHEEP_SLAY_UPGRADE_MULT           = 1.25f;
    public const    float   __PENS_SHEEP_MILK_UPGRADE_MULT           = 1.25f;
    public const    float   __PENS_SHEEP_SHEAR_UPGRADE_MULT          = 1.25f;
    public const    float   __PENS_SHEEP_HEAL_UPGRADE_MULT           = 1.25f;
    public const    float   __PENS_SHEEP_NIGHT_OLD_HEALTH_LOSS_UPGRADE_MULT = 0.75f;
    public const    float   __PENS_SHEEP_NIGHT_MATING_PROBABILITY_UPGRADE_OFFSET = 0.25f;

    /// <summary>
    /// Readonly only stops the field from being pointed at another array. The names inside can
    /// still be changed by any caller, because the array is public.
    /// </summary>
    public static readonly string[] __PENS_SHEEP_NAME_LIST = new string[] {"Abel","Adolphus","Agata","Agdis","Karl","Tanngrisnir","Tanngnjostr","Aldi","Alff","Andreas","Anki","Arnborg","Aski","Atla","Hermundr","Tomas","Hepti","Ingolfr","Beggi","Lofn","Unna","Hekkr","Sigbrandr","Inga","Brana","Hildeborg","Gunnborga","Sofie","Dana","Marta","Magna","Gefjon","Nanna","Runa","Kalda","Eyja","Laufey","Ragna","Simeon","Ebbe","Hakon","Paulus","Ivan","Orri","Konrad"};

    public const   float   __CAMPENTITY_CONDITION_DECREASE_OVERNIGHT               = 1f;
    /// <summary>
    /// Pair of 0.5 and 3.
    /// </summary>
    public static readonly Vector2 __CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES = new Vector2(0.5f, 3f);
    public const   float   __CAMPENTITY_CONDITION_DECREASE_PER_USE_PER_DAY          = 0.02f;
    /// <summary>
    /// Both condition upgrade values are negative, at -0.15 each, as is the attrition change per
    /// use of -1.3 below.
    /// </summary>
    public const   float   __CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE1            = -0.15f;
    public const   float   __CAMPENTITY_CONDITION_DECREASE_MULT_UPGRADE2            = -0.15f;
    public const   float   __CAMPENTITY_ATTRITION_CHANGE_PER_USE                     = -1.3f;

    /// <summary>
    /// The pair runs from 1 to 95, so its y stays below 100.
    /// </summary>
    public static readonly Vector2 __HEALTRAIT_REMOVE_CHANCES_BOUNDARIES = new Vector2(1f, 95f);
    /// <summary>
    /// The offset pair spans from -20 to 30, so it is not centred on zero.
    /// </summary>
    public static readonly Vector2 __HEALTRAIT_SKILLBONUS_OFFSET_RANGE   = new Vector2(-20f, 30f);

    /// <summary>
    /// Read only through GetRoomSeverityEffect, which turns a 1-based severity into an index. The
    /// first row serves severity 1 and the ninth serves severity 9. In each row the second float is
    /// larger than the first.
    /// </summary>
    private static readonly DataRoomSeverityEffect[] _roomSeverityInfluence = new DataRoomSeverityEffect[__MAX_SEVERITY]
    {
        new DataRoomSeverityEffect(10f, 14f),
        new DataRoomSeverityEffect(12f, 16f),
        new DataRoomSeverityEffect(14f, 18f),
        new DataRoomSeverityEffect(16f, 20f),
        new DataRoomSeverityEffect(25f, 30f),
        new DataRoomSeverityEffect(30f, 35f),
        new DataRoomSeverityEffect(35f, 40f),
        new DataRoomSeverityEffect(40f, 45f),
        new DataRoomSeverityEffect(45f, 50f)
    };

    /// <summary>
    /// Keyed by entity name; each value pairs a list of room types with an int array. The
    /// collection initializer calls Add, so a repeated key throws during class initialization. Each
    /// list here holds a single room type. The field is public, so callers can read or change it
    /// directly, and readonly only prevents replacing the dictionary itself. The default string
    /// comparer is case-sensitive.
    /// </summary>
    public static readonly Dictionary<string, DataEntityDistribution> _entitiesDistribution = new Dictionary<string, DataEntityDistribution>
    {
        { "Entity_Rune05", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Rune07", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Rune14", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_Rune24", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_StrandedBarrels", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{1, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_StrandedBarrelsV2", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{0, 0, 0, 0, 1, 0, 1, 0, 0}) },
        { "Entity_SunkenShipWreck", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{0, 0, 1, 0, 0, 0, 1, 0, 0}) },
        { "Entity_Algae", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{ 0, 0, 0, 1, 1, 1, 0, 0, 0}) },
        { "Entity_Shell", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{ 0, 0, 0, 0, 1, 0, 1, 0, 0}) },
        { "Entity_Chest", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{ 1, 0, 0, 0, 1, 0, 0, 1, 0}) },
        { "Entity_Clothes", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{ 1, 0, 0, 0, 1, 1, 0, 0, 0}) },
        { "Entity_WhaleBones", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{ 0, 0, 0, 1, 1, 0, 0, 0, 0}) },
        { "Entity_SalinaSwamp", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{ 0, 0, 0, 0, 1, 1, 0, 1, 0}) },
        { "Entity_Seabirds", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Beach}, new int[]{ 0, 0, 0, 1, 0, 1, 0, 0, 0}) },

        { "Entity_Rune16", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Lake}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Rune19", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Lake}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Rune21", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Lake}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_FishBank", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Lake}, new int[]{ 0, 0, 0, 1, 1, 2, 1, 0, 0}) },
        { "Entity_GlowUnderWater", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Lake}, new int[]{ 0, 0, 0, 1, 0, 1, 0, 0, 0}) },
        { "Entity_FloatingChest", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Lake}, new int[]{ 0, 1, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_MonsterBack", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Lake}, new int[]{ 0, 0, 0, 0, 0, 1, 0, 0, 0}) },

        { "Entity_Freyja", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 1, 0, 0, 0, 0, 0, 0}) },
        { "Entity_WildSheep", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 2, 2, 2, 0, 0, 0}) },
        { "Entity_BjornCamp", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 0, 0, 0, 0, 1}) },
        { "Entity_Loki", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Rune01", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 1, 0, 0, 0, 0, 0}) },
        { "Entity_Rune10", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_Rune12", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_Rune06", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_Svadilfari", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Hemp", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 1, 1, 0, 0, 0}) },
        { "Entity_Wheat", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{1, 0, 0, 0, 1, 1, 0, 0, 0}) },
        { "Entity_MedicinalHerbs", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{ 0, 0, 0, 0, 1, 1, 0, 0, 0}) },
        { "Entity_Grave", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 1, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_AbandonedCart", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 1, 0, 0, 0, 0, 0}) },
        { "Entity_HeadDevoured", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 1, 0, 0, 0, 1, 0}) },
        { "Entity_BodyPiercedByArrows", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_AbandonedTent", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Meadow}, new int[]{0, 0, 0, 1, 0, 0, 0, 0, 0}) },

        { "Entity_Tomoe", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_Angelico", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_YaghoubParvaneh", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_KnutSolveig", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_Eustache", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_Cisse", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_Gudrun", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_Shanaw", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 1, 0, 0, 0, 0, 0, 0, 0}) },
        { "Entity_Gwendolen", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Njall", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Elof", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Grim", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Egill", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Tinder", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{1, 0, 0, 0, 1, 0, 1, 0, 0}) },
        { "Entity_Megingjord", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_GrimCave", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_ElofCave", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_HorseHead", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_SwearWordMachine", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Rune20", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_Rune17", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_Rune18", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_Rune15", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Rune13", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 1, 0, 0, 0, 0, 0}) },
        { "Entity_Rune22", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Rune08", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_Rune02", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_Rune03", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Rune04", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_GroveFruits", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{1, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_AbandonedCamp", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 1, 0, 0, 1, 0, 0}) },
        { "Entity_Bones", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 1, 0, 0}) },
        { "Entity_Trap", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 1, 0, 0}) },
        { "Entity_HollowTree", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 1, 0, 0, 0, 1, 0, 0}) },
        { "Entity_LittleAnimals", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 1, 0, 0, 0, 1, 0, 0}) },
        { "Entity_HangedMan", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_BeastSkins", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 1, 0}) },
        { "Entity_Mushrooms", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 1, 0, 1, 0, 0, 1, 0}) },
        { "Entity_Hole", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 0, 1, 0}) },
        { "Entity_AbandonedPurse", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 1, 0, 0, 1, 0, 0}) },
        { "Entity_TiedMan", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_AbandonedBag", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 1, 0, 0}) },
        { "Entity_Scrolls", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 1, 0}) },
        { "Entity_WebbedDarkHole", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 1, 0, 1, 0, 0, 0}) },
        { "Entity_AwakeSnake", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_SleepingSnake", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 1, 0, 0, 0, 0, 0}) },
        { "Entity_Boar", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 1, 0, 0}) },
        { "Entity_WebbedBodies", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 1, 0, 0, 0, 0}) },
        { "Entity_Cauldron", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_CursedTablet", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Forest}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },

        { "Entity_VolcanoEntrance", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_Thor", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Mjollnir", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Rune09", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 0, 1, 0, 0}) },
        { "Entity_Rune11", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Rune23", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_RockPickaxe", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 1, 1, 0, 0}) },
        { "Entity_IronVein", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 1, 1, 0, 0}) },
        { "Entity_VolcanoCave", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 1, 0, 0, 0}) },
        { "Entity_Ashes", new DataEntityDistribution(new List<E_RoomType>(){E_RoomType.Volcano}, new int[]{0, 0, 0, 0, 0, 3, 0, 0, 0}) }
    };

    /// <summary>
    /// Keys are the spaced names such as "Rotten Food", not the upper-case first constructor
    /// argument such as "ROTTEN_FOOD". GetItem, GetItemEffectsListId and _DailyTransformedItems all
    /// use the key form. A duplicate key throws during class initialization, just like in
    /// _entitiesDistribution.
    /// </summary>
    private static readonly Dictionary<string, DataItem> _items = new Dictionary<string, DataItem>()
    {
        //MATERIALS
        { "Wood", new DataItem("WOOD", E_ItemType.Material, "Items_Resources_Wood") },
        { "Hemp", new DataItem("HEMP", E_ItemType.Material, "Items_Resources_Hemp") },
        { "Wool", new DataItem("WOOL", E_ItemType.Material, "Items_Resources_Wool") },
        { "Iron", new DataItem("IRON", E_ItemType.Material, "Items_Resources_Iron") },
        { "Stone", new DataItem("STONE", E_ItemType.Material, "Items_Resources_Stone") },
        { "Rotten Food", new DataItem("ROTTEN_FOOD", E_ItemType.Material, "Items_Resources_Rotten Food") },
        { "Healing Plants", new DataItem("HEALING_PLANTS", E_ItemType.Material, "Items_Resources_Healing Plants") },
        { "Seeds", new DataItem("SEEDS", E_ItemType.Material, "Items_Resources_Seeds") },
        { "Wheat", new DataItem("WHEAT", E_ItemType.Material, "Items_Resources_Wheat") },
        { "Rope", new DataItem("ROPE", E_ItemType.Material, "Items_Resources_Rope") },
        { "Salt", new DataItem("SALT", E_ItemType.Material, "Items_Resources_Salt") },
        { "Fish Bait", new DataItem("FISH_BAIT", E_ItemType.Material, "Items_Resources_Fish Bait") },
        { "Arrows", new DataItem("ARROWS", E_ItemType.Material, "Items_Resources_Arrows") },
        { "Traps", new DataItem("TRAPS", E_ItemType.Material, "Items_Resources_Traps") },
        { "Fabric", new DataItem("FABRIC", E_ItemType.Material, "Items_Resources_Fabric") },
        { "Tinder", new DataItem("TINDER", E_ItemType.Material, "Items_Resources_Tinder") },
        { "Fire Crystal", new DataItem("FIRE_CRYSTAL", E_ItemType.Material, "Items_Resources_Fire Crystal") },
        { "Pelts", new DataItem("PELTS", E_ItemType.Material, "Items_Resources_Pelts") },
        { "Wild Sheep", new DataItem("WILD_SHEEP", E_ItemType.Material, "Items_Resources_Wild Sheep") },
        { "Bones", new DataItem("BONES", E_ItemType.Material, "Items_Resources_Bones") },
        { "Leather Bottle", new DataItem("LEATHER_BOTTLE", E_ItemType.Material, "Items_Resources_Leather Bottle") },
        { "Ancient Knowledge", new DataItem("ANCIENT_KNOWLEDGE", E_ItemType.Material, "Items_Usable_Ancient Knowledge") },

        //USABLE
        { "Beer", new DataItem("BEER", E_ItemType.Usable, "Items_Usable_Beer") },
        { "Mead", new DataItem("MEAD", E_ItemType.Usable, "Items_Usable_Mead") },
        { "Bandage", new DataItem("BANDAGE", E_ItemType.Usable, "Items_Usable_Bandage") },
        { "Cure Potion", new DataItem("CURE_POTION", E_ItemType.Usable, "Items_Usable_Cure Potion") },
        { "Celandine Powder", new DataItem("CELANDINE_POWDER", E_ItemType.Usable, "Items_Usable_Celandine Powder") },
        { "Yarrow Powder", new DataItem("YARROW_POWDER", E_ItemType.Usable, "Items_Usable_Yarrow Powder") },
        { "Angelica Powder", new DataItem("ANGELICA_POWDER", E_ItemType.Usable, "Items_Usable_Angelica Powder") },
        { "Wormwood Powder", new DataItem("WORMWOOD_POWDER", E_ItemType.Usable, "Items_Usable_Wormwood Powder") },
        { "Verbena Powder", new DataItem("VERBENA_POWDER", E_ItemType.Usable, "Items_Usable_Verbena Powder") },
        { "Celandine Ointment", new DataItem("CELANDINE_OINTMENT", E_ItemType.Usable, "Items_Usable_Celandine Ointment") },
        { "Yarrow Ointment", new DataItem("YARROW_OINTMENT", E_ItemType.Usable, "Items_Usable_Yarrow Ointment") },
        { "Angelica Ointment", new DataItem("ANGELICA_OINTMENT", E_ItemType.Usable, "Items_Usable_Angelica Ointment") },
        { "Wormwood Ointment", new DataItem("WORMWOOD_OINTMENT", E_ItemType.Usable, "Items_Usable_Wormwood Ointment") },
        { "Verbena Ointment", new DataItem("VERBENA_OINTMENT", E_ItemType.Usable, "Items_Usable_Verbena Ointment") },
        { "Celandine Potion", new DataItem("CELANDINE_POTION", E_ItemType.Usable, "Items_Usable_Celandine Potion") },
        { "Yarrow Potion", new DataItem("YARROW_POTION", E_ItemType.Usable, "Items_Usable_Yarrow Potion") },
        { "Angelica Potion", new DataItem("ANGELICA_POTION", E_ItemType.Usable, "Items_Usable_Angelica Potion") },
        { "Wormwood Potion", new DataItem("WORMWOOD_POTION", E_ItemType.Usable, "Items_Usable_Wormwood Potion") },
        { "Verbena Potion", new DataItem("VERBENA_POTION", E_ItemType.Usable, "Items_Usable_Verbena Potion") },
        { "Kola Nuts", new DataItem("KOLA_NUTS", E_ItemType.Usable, "Items_Usable_Kola Nuts") },
        { "Kola Potion", new DataItem("KOLA_POTION", E_ItemType.Usable, "Items_Usable_Kola Potion") },
        { "Sage Powder", new DataItem("SAGE_POWDER", E_ItemType.Usable, "Items_Usable_Sage Powder") },
        { "Sage Ointment", new DataItem("SAGE_OINTMENT", E_ItemType.Usable, "Items_Usable_Sage Ointment") },
        { "Sage Potion", new DataItem("SAGE_POTION", E_ItemType.Usable, "Items_Usable_Sage Potion") },
        { "Strange Mushrooms", new DataItem("STRANGE_MUSHROOMS", E_ItemType.Usable, "Items_Usable_Strange Mushrooms") },
        { "Sea Weeds", new DataItem("SEA_WEEDS", E_ItemType.Usable, "Items_Usable_Sea Weeds") },
        { "Foul Smelling Potion", new DataItem("FOUL_SMELLING_POTION", E_ItemType.Usable, "Items_Usable_Foul Smelling Potion") },
        { "Worms Poultice", new DataItem("WORMS_POULTICE", E_ItemType.Usable, "Items_Usable_Worms Poultice") },
        { "Wooden Weapon", new DataItem("WOODEN_WEAPON", E_ItemType.Usable, "Items_Usable_Wooden Whetstone") },
        { "Stone Weapon", new DataItem("STONE_WEAPON", E_ItemType.Usable, "Items_Usable_Stone Whetstone") },
        { "Iron Weapon", new DataItem("IRON_WEAPON", E_ItemType.Usable, "Items_Usable_Iron Whetstone") },
        { "Steel Weapon", new DataItem("STEEL_WEAPON", E_ItemType.Usable, "Items_Usable_Steel Whetstone") },
        { "Woolen Armor", new DataItem("WOOLEN_ARMOR", E_ItemType.Usable, "Items_Usable_Woolen Armor") },
        { "Fur Armor", new DataItem("FUR_ARMOR", E_ItemType.Usable, "Items_Usable_Fur Armor") },
        { "Iron Armor", new DataItem("IRON_ARMOR", E_ItemType.Usable, "Items_Usable_Iron Armor") },
        { "Steel Armor", new DataItem("STEEL_ARMOR", E_ItemType.Usable, "Items_Usable_Steel Armor") },
        { "Tyr Gauntlets", new DataItem("TYR_GAUNTLETS", E_ItemType.Usable, "Items_Usable_Tyr Gauntlets") },
        { "Vidar Shoes", new DataItem("VIDAR_SHOES", E_ItemType.Usable, "Items_Usable_Vidar Shoes") },
        { "Hoder Armor", new DataItem("HODER_ARMOR", E_ItemType.Usable, "Items_Usable_Hoder Armor") },
        { "Loki Cape", new DataItem("LOKI_CAPE", E_ItemType.Usable, "Items_Usable_Loki Cape") },
        { "Runic Tablets", new DataItem("RUNIC_TABLETS", E_ItemType.Usable, "Items_Usable_Odin Crow") },
        { "Heimdall Necklace", new DataItem("HEIMDALL_NECKLACE", E_ItemType.Usable, "Items_Usable_Heimdall Horn") },
        { "Baldr Crown", new DataItem("BALDR_CROWN", E_ItemType.Usable, "Items_Usable_Baldr Crown") },
        { "Mimir Bracelet", new DataItem("MIMIR_BRACELET", E_ItemType.Usable, "Items_Usable_Mimir Pendant") },
        { "Sif Golden Arrow", new DataItem("SIF_GOLDEN_ARROW", E_ItemType.Usable, "Items_Usable_Ullr Golden Arrow") },
        { "Njord Nest", new DataItem("NJORD_NEST", E_ItemType.Usable, "Items_Usable_Njord Fishnet") },
        { "Aromatic Salts", new DataItem("AROMATIC_SALTS", E_ItemType.Usable, "Items_Usable_Aromatic Herbs") },
        { "Shepherd Crook", new DataItem("SHEPHERD_CROOK", E_ItemType.Usable, "Items_Usable_Shepherd Crook") },
        { "Smelly Fertilizer", new DataItem("SMELLY_FERTILIZER", E_ItemType.Usable, "Items_Usable_Smelly Fertilizer") },
        { "Healing Dust", new DataItem("HEALING_DUST", E_ItemType.Usable, "Items_Usable_Healing Dust") },
        { "Weird Zooming Device", new DataItem("WEIRD_ZOOMING_DEVICE", E_ItemType.Usable, "Items_Usable_Weird Zooming Device") },
        { "Saga Axe", new DataItem("SAGA_AXE", E_ItemType.Usable, "Items_Usable_Saga Axe") },
        { "Dwarven Pickaxe", new DataItem("DWARVEN_PICKAXE", E_ItemType.Usable, "Items_Usable_Dwarven Pickaxe") },
        { "Luck Stone", new DataItem("LUCK_STONE", E_ItemType.Usable, "Items_Usable_Luck Stone") },
        { "Magic Pouch", new DataItem("MAGIC_POUCH", E_ItemType.Usable, "Items_Usable_Magic Pouch") },
        { "Elven Hammer", new DataItem("ELVEN_HAMMER", E_ItemType.Usable, "Items_Usable_Elven Hammer") },

        //FOOD
        { "Crap Meal", new DataItem("CRAP_MEAL", E_ItemType.Food, "Items_Food_Crap Meal") },
        { "Fresh Fruits", new DataItem("FRESH_FRUITS", E_ItemType.Food, "Items_Food_Fresh Fruits") },
        { "Milk", new DataItem("MILK", E_ItemType.Food, "Items_Food_Milk") },
        { "Raw Vegetables", new DataItem("RAW_VEGETABLES", E_ItemType.Food, "Items_Food_Raw Vegetables") },
        { "Raw Fish", new DataItem("RAW_FISH", E_ItemType.Food, "Items_Food_Raw Fish") },
        { "Raw Meat", new DataItem("RAW_MEAT", E_ItemType.Food, "Items_Food_Raw Meat") },
        { "Vegetable Soup", new DataItem("VEGETABLE_SOUP", E_ItemType.Food, "Items_Food_Vegetable Soup") },
        { "Fried Fish", new DataItem("FRIED_FISH", E_ItemType.Food, "Items_Food_Fried Fish") },
        { "Roasted Meat", new DataItem("ROASTED_MEAT", E_ItemType.Food, "Items_Food_Roasted Meat") },
        { "Cooked Meal", new DataItem("COOKED_MEAL", E_ItemType.Food, "Items_Food_Cooked Meal") },
        { "Tasty Vegetable Soup", new DataItem("TASTY_VEGETABLE_SOUP", E_ItemType.Food, "Items_Food_Tasty Vegetable Soup") },
        { "Tasty Fried Fish", new DataItem("TASTY_FRIED_FISH", E_ItemType.Food, "Items_Food_Tasty Fried Fish") },
        { "Tasty Roasted Meat", new DataItem("TASTY_ROASTED_MEAT", E_ItemType.Food, "Items_Food_Tasty Roasted Meat") },
        { "Tasty Cooked Meal", new DataItem("TASTY_COOKED_MEAL", E_ItemType.Food, "Items_Food_Tasty Cooked Meal") },
        { "Dry Fruits", new DataItem("DRY_FRUITS", E_ItemType.Food, "Items_Food_Dry Fruits") },
        { "Cheese", new DataItem("CHEESE", E_ItemType.Food, "Items_Food_Cheese") },
        { "Dried Meal", new DataItem("DRIED_MEAL", E_ItemType.Food, "Items_Food_Dried Meal") },

        //QUEST
        { "Svadilfari Hair", new DataItem("SVADILFARI_HAIR", E_ItemType.Quest, "Items_Quest_Svadilfari's Hair") },
        { "Strange Wheel", new DataItem("STRANGE_WHEEL", E_ItemType.Quest, "Items_Quest_Strange Wheel") },
        { "Skull Key", new DataItem("SKULL_KEY", E_ItemType.Quest, "Items_Quest_Skull Key") },
        { "Skull Ball", new DataItem("SKULL_BALL", E_ItemType.Quest, "Items_Quest_Skull Ball") },
        { "Red Key", new DataItem("RED_KEY", E_ItemType.Quest, "Items_Quest_Red Key") },
        { "Orichalcum Helmet", new DataItem("ORICHALCUM_HELMET", E_ItemType.Quest, "Items_Quest_Orichalcum Helmet") },
        { "Orichalcum Greaves", new DataItem("ORICHALCUM_GREAVES", E_ItemType.Quest, "Items_Quest_Orichalcum Greaves") },
        { "Orichalcum Gauntlets", new DataItem("ORICHALCUM_GAUNTLETS", E_ItemType.Quest, "Items_Quest_Orichalcum Gauntlets") },
        { "Orichalcum Breast Plate", new DataItem("ORICHALCUM_BREASTPLATE", E_ItemType.Quest, "Items_Quest_Orichalcum Breast Plate") },
        { "Orichalcum Bead", new DataItem("ORICHALCUM_BEAD", E_ItemType.Quest, "Items_Quest_Orichalcum Bead") },
        { "Ominous Book", new DataItem("OMINOUS_BOOK", E_ItemType.Quest, "Items_Quest_Ominous Book") },
        { "Mysterious Package", new DataItem("MYSTERIOUS_PACKAGE", E_ItemType.Quest, "Items_Quest_Mysterious Package") },
        { "Mjollnir", new DataItem("MJOLLNIR", E_ItemType.Quest, "Items_Quest_Mjollnir") },
        { "Megingjord", new DataItem("MEGINGJORD", E_ItemType.Quest, "Items_Quest_Megingjord") },
        { "Horse Head", new DataItem("HORSE_HEAD", E_ItemType.Quest, "Items_Quest_Horse Head") },
        { "Green Key", new DataItem("GREEN_KEY", E_ItemType.Quest, "Items_Quest_Green Key") },
        { "Blue Key", new DataItem("BLUE_KEY", E_ItemType.Quest, "Items_Quest_Blue Key") },

    };

    /// <summary>
    /// Each entry names a source item, a target item and a Vector2 pair. Every source and target
    /// name used here is a key in _items. Tracing the entries shows a chain: "Tasty Fried Fish"
    /// becomes "Fried Fish", which becomes "Crap Meal", which becomes "Rotten Food". "Rotten Food"
    /// has no entry of its own, so the chain ends there.
    /// </summary>
    public static readonly DataDailyItemTransformation[] _DailyTransformedItems = new DataDailyItemTransformation[]
    {
        new DataDailyItemTransformation("Crap Meal", "Rotten Food", new Vector2(0f, 0.5f)),
        new DataDailyItemTransformation("Fresh Fruits", "Rotten Food", new Vector2(0.1f, 0.4f)),
        new DataDailyItemTransformation("Milk", "Rotten Food", new Vector2(0, 0.3f)),
        new DataDailyItemTransformation("Raw Vegetables", "Rotten Food", new Vector2(0, 0.3f)),
        new DataDailyItemTransformation("Raw Fish", "Rotten Food", new Vector2(0.2f, 0.5f)),
        new DataDailyItemTransformation("Raw Meat", "Rotten Food", new Vector2(0.2f, 0.5f)),
        new DataDailyItemTransformation("Vegetable Soup", "Crap Meal", new Vector2(0f, 0.3f)),
        new DataDailyItemTransformation("Fried Fish", "Crap Meal", new Vector2(0.1f, 0.4f)),
        new DataDailyItemTransformation("Roasted Meat", "Crap Meal", new Vector2(0.1f, 0.4f)),
        new DataDailyItemTransformation("Cooked Meal", "Crap Meal", new Vector2(0.1f, 0.4f)),
        new DataDailyItemTransformation("Tasty Vegetable Soup", "Vegetable Soup", new Vector2(0.2f, 0.4f)),
        new DataDailyItemTransformation("Tasty Fried Fish", "Fried Fish", new Vector2(0.2f, 0.4f)),
        new DataDailyItemTransformation("Tasty Roasted Meat", "Roasted Meat", new Vector2(0.2f, 0.4f)),
        new DataDailyItemTransformation("Tasty Cooked Meal", "Cooked Meal", new Vector2(0.2f, 0.4f)),
    };

    /// <summary>
    /// The position in this array is the thirst level minus one, so "Dehydration 1" at index 0 is
    /// thirst 1. Both thirst methods rely on this order, and inserting an entry shifts the level of
    /// every entry after it.
    /// </summary>
    public static readonly string[] _DehydrationTraits = new string[]
    {
        "Dehydration 1",
        "Dehydration 2",
        "Dehydration 3",
        "Dehydration 4",
    };

    #endregion

    #region Public Methods

    /// <summary>
    /// Takes a 1-based severity and returns the shared row instance, so a caller that changes the
    /// result changes it for later calls too.
    /// </summary>
    public static DataRoomSeverityEffect GetRoomSeverityEffect(int severity)
    {
        // Shifts the 1-based severity to a 0-based index: severity 1 becomes index 0, and severity
        // 9 becomes index 8.
        severity--;
        // Severity 0, a negative value, or anything above the table length (9) returns null
        // instead of throwing, so callers must check for null.
        if (severity < 0 || severity >= _roomSeverityInfluence.Length)
            return null;
        return _roomSeverityInfluence[severity];
    }

    /// <summary>
    /// Returns null for an unknown entity name. A null name still throws, because
    /// Dictionary.TryGetValue rejects null keys.
    /// </summary>
    public static DataEntityDistribution GetEntityDistribution(string entityName)
    {
        DataEntityDistribution data;
        if (!_entitiesDistribution.TryGetValue(entityName, out data))
            return null;
        return data;
    }

    /// <summary>
    /// Expects the dictionary key form, such as "Raw Fish". The upper-case form "RAW_FISH" is not a
    /// key and returns null, and a null name throws ArgumentNullException.
    /// </summary>
    public static DataItem GetItem(string itemName)
	{
        DataItem data;
        if (!_items.TryGetValue(itemName, out data))
            return null;
        return data;
	}

    /// <summary>
    /// Looks up the DataItem only to confirm the key exists, then builds the ID from the key passed
    /// in: "Beer" gives "ITEM_Beer". GetEffectsList routes that prefix to GetItemEffectsList. An
    /// unknown key returns null, which GetEffectsList logs as an error before returning null.
    /// </summary>
    public static string GetItemEffectsListId(string itemId)
    {
        DataItem data;
        if (!_items.TryGetValue(itemId, out data))
            return null;
        return "ITEM_" + itemId;
    }

    /// <summary>
    /// Searches the battle trait list first and the general trait list second, so when an ID exists
    /// in both, the battle version is returned.
    /// </summary>
    public static DataTrait GetTrait(string traitID)
    {
        DataTrait trait = DataBattleTraitsList.GetTrait(traitID, false);
        if (trait == null)
        {
            trait = DataTraitsList.GetTrait(traitID, false);
        }

        // The warning is logged only after both lists miss, and the null result is still returned
        // to the caller.
        if (trait == null)
        {
            Debug.LogWarning("traitID \"" + traitID + "\" doesn't exist");
        }

        return trait;
    }

    /// <summary>
    /// Chooses the source by ID prefix, checking CAMP_, ITEM_, ENTITY_ and DIALOGUE_ in that order.
    /// The full ID, prefix included, is passed on unchanged. For example, "ENTITY_X" goes to
    /// GetEntityEffectsList as "ENTITY_X".
    /// </summary>
    public static DataUsableItemEffectList GetEffectsList(string listId)
    {
        // This guard must run before any StartsWith call, because calling StartsWith on a null
        // string would throw.
        if (string.IsNullOrEmpty(listId))
        {
            TPDebug.LogError("DataLookup.GetEffectsList() => listId is null or empty! Aborting...", null);
            return null;
        }

        if (listId.StartsWith("CAMP_"))
        {
            return DataLookup.GetCampActionEffectsList(listId);
        }
        else if (listId.StartsWith("ITEM_"))
        {
            return DataLookup.GetItemEffectsList(listId);
        }
        else if (listId.StartsWith("ENTITY_"))
        {
            return DataLookup.GetEntityEffectsList(listId);
        }
        else if (listId.StartsWith("DIALOGUE_"))
        {
            return DataLookup.GetDialogueEffectsList(listId);
        }
        else
        {
            // Any ID without one of the four prefixes lands here, including lower-case forms such
            // as "item_X", because StartsWith compares case.
            return DataLookup.GetDataMiscEffectsList(listId);
        }
    }

    /// <summary>
    /// Each of these wrappers forwards the ID untouched, so the target class sees the prefixed form
    /// and returns whatever it finds.
    /// </summary>
    public static DataUsableItemEffectList GetCampActionEffectsList(string listId)
    {
        return DataCampActionsEffects.GetEffectsList(listId);
    }

    public static DataUsableItemEffectList GetItemEffectsList(string listId)
    {
        return DataItemsEffects.GetEffectsList(listId);
    }

    public static DataUsableItemEffectList GetEntityEffectsList(string listId)
    {
        return DataEntitiesEffects.GetEffectsList(listId);
    }

    public static DataUsableItemEffectList GetDialogueEffectsList(string listId)
    {
        return DataDialoguesEffects.GetEffectsList(listId);
    }

    public static DataUsableItemEffectList GetDataMiscEffectsList(string listId)
    {
        return DataMiscEffects.GetEffectsList(listId);
    }

    /// <summary>
    /// Routes only IDs starting with "CACTION_" or "DIALOGUE_". Camp effect IDs use "CAMP_"
    /// instead, so a "CAMP_" ID passed here returns null. Unlike GetEffectsList, a null, empty or
    /// unmatched ID returns null without any log and without a fallback source.
    /// </summary>
    public static DataConditionList GetConditionList(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            if (id.StartsWith("CACTION_"))
            {
                return DataCActionsConditions.GetConditionList(id);
            }
            else if (id.StartsWith("DIALOGUE_"))
            {
                return DataDialogueConditions.GetConditionList(id);
            }
        }

        // Reached for null or empty IDs and for any prefix other than the two above.
        return null;
    }

    /// <summary>
    /// The tutorial methods below forward the ID to DataTutos as is; this class adds no checks or
    /// defaults.
    /// </summary>
    public static bool TutoExist(string tutoId)
    {
        return DataTutos.TutoExist(tutoId);
    }

    public static string GetTutoTitle(string id)
    {
        return DataTutos.GetTutoTitle(id);
    }

    public static string GetTutoDesc(string id)
    {
        return DataTutos.GetTutoDesc(id);
    }

    public static string GetTutoImportant(string id)
    {
        return DataTutos.GetTutoImportant(id);
    }

    /// <summary>
    /// Builds the localization key by prefixing the ID; for example, id "X" looks up
    /// "State_Name_X".
    /// </summary>
    public static string GetStateName(string id)
    {
        return Localization.Get("State_Name_" + id);
    }

    /// <summary>
    /// Same pattern as GetStateName, with the prefix "Skill_Name_"; id "X" looks up "Skill_Name_X".
    /// </summary>
    public static string GetSkillName(string id)
    {
        return Localization.Get("Skill_Name_" + id);
    }

    /// <summary>
    /// Scans the singleton's category array from the start on each call and compares the name field
    /// to the ID. The first match is returned if two categories share a name, and null is returned
    /// when none match.
    /// </summary>
    public static DataSkillCategory GetSkillCategory(string id)
    {
        // The result depends on the Logic singleton being available when this runs.
        Logic logic = TPSingleton<Logic>.Get(false);

        for (int i = 0; i < logic._SkillCategories.Length; i++)
        {
            if (logic._SkillCategories[i].name == id)
                return logic._SkillCategories[i];
        }

        return null;
    }

    /// <summary>
    /// Maps a trait ID to a 1-based thirst level by its position: "Dehydration 3" is found at index
    /// 2 and returns 3. Any other string, including null, returns -1. The == comparison is exact
    /// and case-sensitive.
    /// </summary>
    public static int GetThirstForTraitID(string traitID)
    {
        for (int i = 0; i < _DehydrationTraits.Length; i++)
            if (_DehydrationTraits[i] == traitID)
                return i + 1;

        return -1;
    }

    /// <summary>
    /// The inverse of GetThirstForTraitID: thirst 1 gives "Dehydration 1". Zero, negative values
    /// and values above the array length (4) return null.
    /// </summary>
    public static string GetTraitIDForThirst(int thirst)
    {
        if (thirst > 0 && thirst <= _DehydrationTraits.Length)
            return _DehydrationTraits[thirst - 1];

        return null;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the same private dictionary object, not a copy, so entries added or removed through
    /// this property change what GetItem and GetItemEffectsListId find afterwards.
    /// </summary>
    public static Dictionary<string, DataItem> _ItemsDic { get { return DataLookup._items;  } }

    #endregion
}
