/*
 * Shows the progress of the room being explored, or a placeholder when no room is being explored.
 * It refreshes on the game logic's explored-room change event, subscribed in Awake, and on the
 * full refresh of the auto-refreshing HUD, hooked in Start.
 */
using UnityEngine;
public class ExplorationProgressDisplay : TPBehavior
{
    [SerializeField]
    protected GenericTweeningGauge _explorationGauge;
    [SerializeField]
    protected GameObject _noRoomSelectedDisplay;

    [System.Serializable]
    public class ExplorationProgressDisplayDebug
    { }
    public ExplorationProgressDisplayDebug DbgDataExplorationProgressDisplay;


    protected override void Awake()
    {
        base.Awake();
        TPSingleton<Logic>.Get()._OnCurrentlyExploredRoomChanged.AddListener(RefreshExploration);
        RefreshExploration();
    }

    protected void Start()
    {
        AutoRefreshingHud_CampEntity arh = GetComponent<AutoRefreshingHud_CampEntity>();
        if (arh != null)
        {
            arh._OnRefreshEverything.AddListener(RefreshEverything);
        }
        else
        {
            TPDebug.LogWarning("ARH NOT FIND FOR THIS DISPLAY", this);
        }
    }
    
    public void RefreshEverything()
    {
        RefreshExploration();
    }

    public void RefreshExploration()
    {
        if (_explorationGauge != null)
        {
            // The gauge's own active flag acts as the switch: it is on only while a room is being
            // explored, and Init runs only then.
            _explorationGauge.gameObject.SetActive(TPSingleton<Logic>.Get().CurrentlyExploredRoom != null);
            if (_explorationGauge.gameObject.activeSelf)
            {
                // The title is the localized room type followed by the room's map coordinates,
                // e.g. "<room name> [3,5]"; the gauge shows the explored value against the value
                // needed.
                _explorationGauge.Init(string.Format("{0} [{1},{2}]", Localization.Get(TPSingleton<Logic>.Get().CurrentlyExploredRoom.RoomType.ToString()),
                    TPSingleton<Logic>.Get().CurrentlyExploredRoom.MapPosition.x,
                    TPSingleton<Logic>.Get().CurrentlyExploredRoom.MapPosition.y),
                TPSingleton<Logic>.Get().CurrentlyExploredRoom.ExploredValue,
                TPSingleton<Logic>.Get().CurrentlyExploredRoom._ExplorationNeededValue,
                0f);
            }
        }
        if (_noRoomSelectedDisplay != null)
        {
            // The placeholder is shown exactly when there is no explored room.
            _noRoomSelectedDisplay.SetActive(TPSingleton<Logic>.Get().CurrentlyExploredRoom == null);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
