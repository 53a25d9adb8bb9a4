/*
 * Drives one minimap cell. Init sizes the widget and stores the grid position. It then randomises
 * the idle tweens on the unexplorable overlay so tiles do not animate in step, and calls
 * DisplayCorrectInfo. DisplayCorrectInfo reads the Room at that position and picks the content
 * sprite, the exploration percentage, which overlays are visible and whether the button is
 * enabled. Awake must run before Init because it caches the widget and button. Clicks are
 * forwarded to the Map through Logic's popup references.
 */
using UnityEngine;

public class MapTile : TPBehavior
{
    #region Callbacks

    protected override void Awake()
	{
        base.Awake();

        _tile = GetComponent<UIWidget>();
        _btn = GetComponent<UIButton>();
	}

    #endregion
    #region Init

    public Vector2 _Pos
    {
        get;
        private set;
    }

    public void Init(Vector2 pos, Vector2 tileSize, Color tint)
    {
        _tile.width = (int)tileSize.x;
        _tile.height = (int)tileSize.y;
        _Pos = pos;

        // Depth grows with the row, so lower rows draw over the rows above them; row 3 gets depth
        // 4.
        _unexplorableTileSprt.depth = 1 + (int)pos.y;
        var tweenScale = _unexplorableTileSprt.GetComponent<TweenScale>();
        if(tweenScale != null)
        {
            tweenScale.duration = Random.Range(3f, 6f);
            // Shrinks the target scale by up to 5 percent, so tiles reach slightly different
            // sizes.
            tweenScale.to *= Random.Range(0.95f, 1f);
        }
        var tweenColor = _unexplorableTileSprt.GetComponent<TweenColor>();
        if (tweenColor != null)
        {
            tweenColor.duration = Random.Range(4f, 8f);

            float hue, sat, vol;
            Color.RGBToHSV(tweenColor.from, out hue, out sat, out vol);
            // Hue, saturation and value each vary by ±15 percent; for example, a hue of 0.5
            // becomes a value between 0.425 and 0.575.
            tweenColor.from = Random.ColorHSV(hue * 0.85f, hue * 1.15f, sat * 0.85f, sat * 1.15f, vol * 0.85f, vol * 1.15f);
            Color.RGBToHSV(tweenColor.to, out hue, out sat, out vol);
            tweenColor.to = Random.ColorHSV(hue * 0.85f, hue * 1.15f, sat * 0.85f, sat * 1.15f, vol * 0.85f, vol * 1.15f);
        }
        var tweenPos = _unexplorableTileSprt.GetComponent<TweenPosition>();
        if (tweenPos != null)
        {
            tweenPos.duration = Random.Range(3f, 6f);
        }

        DisplayCorrectInfo();
    }


    public void DisplayCorrectInfo()
    {
        var currentRoom = Room.GetRoomAtPos(_Pos);
        if (currentRoom == null || currentRoom.RoomType == E_RoomType.Error)
        {
            _tileContentSprt.spriteName = __SPRITENAME_ERROR;
            return;
        }

        // When this flag ends up true, the content sprite is hidden; only the false paths assign a
        // sprite name and show it.
        var contentHasBeenDisplayed = false;

        if (currentRoom._IsExplored)
        {
            if(currentRoom.RoomType == E_RoomType.Camp)
            {
                _tileContentSprt.spriteName = __SPRITENAME_CONTENT_CAMP;
            }
            else if (currentRoom._HasEntities || !currentRoom._HasBeenVisitedOnce)
            {
                if (!currentRoom._HasBeenVisitedOnce)
                {
                    _tileContentSprt.spriteName = __SPRITENAME_CONTENT_ENTITY_NEW;
                }
                else if (!string.IsNullOrEmpty(currentRoom._CustomMapIconId))
                {
                    _tileContentSprt.spriteName = currentRoom._CustomMapIconId;
                }
                else
                {
                    _tileContentSprt.spriteName = __SPRITENAME_CONTENT_ENTITY;
                }
            }
            else
            {
                contentHasBeenDisplayed = true;
            }
        }
        else if(currentRoom._IsExplorable)
        {
            // A partly explored room shows a floored percentage label instead of a sprite: 42.7
            // becomes "42%". An untouched explorable room shows the question mark.
            if (currentRoom.ExploredValue > 0)
            {
                _explorationAmountLbl.text = string.Format("{0}%", Mathf.FloorToInt(Room.GetRoomAtPos(_Pos)._ExploredValuePercentage));
                contentHasBeenDisplayed = true;
            }
            else
            {
                _tileContentSprt.spriteName = __SPRITENAME_CONTENT_UNEXPLORED;
            }
        }
        else
        {
            contentHasBeenDisplayed = true;
        }

        _unexplorableTileSprt.gameObject.SetActive(!currentRoom._IsExplorable && !currentRoom._IsExplored);
        _isExplorableBgSprt.gameObject.SetActive(currentRoom._IsExplorable);
        _explorationAmountLbl.gameObject.SetActive(currentRoom._IsExplorable && currentRoom.ExploredValue > 0);
        // Clicks are possible only on explorable rooms or rooms with entities.
        _btn.isEnabled = currentRoom._IsExplorable || currentRoom._HasEntities;

        if (!contentHasBeenDisplayed)
        {
            // Resizes the sprite to the native size of the sprite that was just assigned.
            _tileContentSprt.MakePixelPerfect();
            _tileContentSprt.gameObject.SetActive(true);
        }
        else
        {
            _tileContentSprt.gameObject.SetActive(false);
        }
    }
    #endregion
    #region Data
    #endregion
    #region Getter / Setter

    public Transform _CurrentlyExploredTileOverlayParent
    {
        get
        {
            return _currentlyExploredTileOverlayParent;
        }
    }

    public void OnClick()
    {
        // Reaches the Map through Logic's popup references rather than through the scene
        // hierarchy.
        TPSingleton<Logic>.Get().PopupsRef.Map.OnTileClicked(this);
    }
    #endregion
    #region Life cycle
    #endregion
    #region Utils
    #endregion
    #region CallBacks
    #endregion
    #region Debug

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
    #region Vars
    #region Inspector vars

    [SerializeField]
    [Header("Refs")]
    protected UISprite _tileContentSprt;

    [SerializeField]
    protected UILabel _explorationAmountLbl;
    [SerializeField]
    protected UISprite _isExplorableBgSprt;
    [SerializeField]
    protected UISprite _unexplorableTileSprt;
    [SerializeField]
    protected Transform _currentlyExploredTileOverlayParent;
    #endregion
    #region Hidden vars

    const string __SPRITENAME_ERROR = "MapTileError";
    const string __SPRITENAME_CONTENT_CAMP = "UI_Map_Slot_Shelter";
    const string __SPRITENAME_CONTENT_UNEXPLORED = "UI_Map_Slot_QuestionMark";
    const string __SPRITENAME_CONTENT_ENTITY = "UI_Map_Slot_Entity_Default";
    const string __SPRITENAME_CONTENT_ENTITY_NEW = "UI_Map_Slot_Entity_Default_Red";

    protected UIButton _btn;
    protected UIWidget _tile;

    #endregion
    #endregion

    [System.Serializable]
    public class MapTileDebug
    {
    }
    public MapTileDebug CustomDebug;
}
