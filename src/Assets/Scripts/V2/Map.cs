/*
 * The minimap popup builds a MapTile grid, sized from LevelData's room array, through repeated
 * CreateTile calls. It places each tile from TileSize and TileSpacing. A tile click either sets
 * Logic's explored room, travels to an explored room or closes the map. A listener registered in
 * Awake moves the current-tile overlay whenever Logic's explored room changes. CreateTile must run
 * before the lookup and refresh methods, which read _MapTiles without a null check.
 */
using UnityEngine;
using System.Collections;

public class Map : FadingPopup
{
    #region Callbacks

    protected override void Awake()
    {
        base.Awake();
        // Whenever Logic changes the currently explored room, the overlay is moved to that room's
        // tile.
        TPSingleton<Logic>.Get()._OnCurrentlyExploredRoomChanged.AddListener(PlaceCurrentlyExploredTileIcon);
    }

    #endregion
    #region Init

    public MapTile[,] _MapTiles
    {
        get;
        protected set;
    }

    public override void Init()
    {
        base.Init();
    }

    public void CreateTile(Vector2 pos, E_RoomType roomType, int roomSeverity)
    {
        // The grid is allocated on the first call with the dimensions of LevelData._Rooms, so
        // LevelData must already be parsed; the call aborts with an error if it is not.
        if (_MapTiles == null)
        {
            if(TPSingleton<LevelData>.Get()._Rooms == null)
            {
                TPDebug.LogError(string.Format("Can't CreateTile if LevelData has not been parsed yet! Aborting.."), this);
                return;
            }
            _MapTiles = new MapTile[TPSingleton<LevelData>.Get()._Rooms.GetLength(0), TPSingleton<LevelData>.Get()._Rooms.GetLength(1)];
        }

        var coordX = (int)pos.x;
        var coordY = (int)pos.y;


        // Error-type tiles are skipped unless ShowUnreachableTiles is set; when they are shown
        // they are logged as errors and still created.
        if (roomType == E_RoomType.Error && !CustomDebug.ShowUnreachableTiles)
        {
            return;
        }

        var room = Room.GetRoomAtPos(pos);
        if (room == null || roomType == E_RoomType.Error)
        {
            TPDebug.LogError(string.Format("Tile_{0},{1} is of type ERROR!", coordX, coordY), this);
        }

        if (_tilePrefab == null)
        {
            // The prefab is loaded from Resources once and kept until ResourcesCleanup clears it.
            _tilePrefab = Resources.Load("Prefabs/Minimap/Tile") as GameObject;
        }

        var newMapTile = NGUITools.AddChild(TilesContainer, _tilePrefab).GetComponent<MapTile>();
        newMapTile.name = string.Format("Tile_{0},{1}", coordX, coordY);
        // With 10x10 tiles and a spacing of 1, the tile at (2,3) lands at (22, -33); y is negated
        // so that rows go down the screen.
        newMapTile.transform.localPosition = new Vector3(coordX * (TileSize.x + TileSpacing.x), -coordY * (TileSize.y + TileSpacing.y), 0);

        // A missing room is tinted red; otherwise the Graphs debug flag selects a colour from
        // TilesColors by room-type index, and white is used when it is off.
        newMapTile.Init(pos, TileSize, room != null ? _extendedDebug.Graphs ? CustomDebug.TilesColors[TPHelpers.EnumAsIndex(room.RoomType)] : Color.white : Color.red);

        _MapTiles[coordX, coordY] = newMapTile;
    }

    public void ResourcesCleanup()
    {
        _tilePrefab = null;
    }
    #endregion
    #region Data

    public MapTile GetMapTileAtPos(Vector2 pos)
    {
        // Bounds are tested on the float coordinates before truncation, so (-1,0) or an x equal to
        // the width returns null. _MapTiles must already be allocated.
        if (pos.x < 0 || pos.x >= _MapTiles.GetLength(0) || pos.y < 0 || pos.y >= _MapTiles.GetLength(1))
        {
            return null;
        }
        return _MapTiles[(int)pos.x, (int)pos.y];
    }

    #endregion
    #region Getter / Setter

    public void PlaceCurrentlyExploredTileIcon()
    {
        if (CurrentTileOverlay == null)
        {
            return;
        }
        // With no explored room the overlay is hidden. Otherwise it is reparented with
        // worldPositionStays false, keeping its local offsets under the tile's anchor. The tile
        // lookup is not null-checked, so the room's MapPosition must have a tile.
        if (TPSingleton<Logic>.Get().CurrentlyExploredRoom == null)
        {
            CurrentTileOverlay.gameObject.SetActive(false);
            return;
        }
        CurrentTileOverlay.transform.SetParent(GetMapTileAtPos(TPSingleton<Logic>.Get().CurrentlyExploredRoom.MapPosition)._CurrentlyExploredTileOverlayParent, false);

        if (CurrentTileOverlayDontDisplayWhenBeingExplored != null)
        {
            // This child shows only while the explored room's ExploredValue is exactly 0.
            CurrentTileOverlayDontDisplayWhenBeingExplored.SetActive(TPSingleton<Logic>.Get().CurrentlyExploredRoom.ExploredValue == 0);
        }

        CurrentTileOverlay.ParentHasChanged();
        CurrentTileOverlay.gameObject.SetActive(true);
    }

    public void UpdateTilesInfo(Vector2 pos)
    {
        // Refreshes the tile at pos and its four orthogonal neighbours, but not the diagonal ones;
        // neighbours outside the grid come back null and are skipped.
        var tile = GetMapTileAtPos(pos);
        if (tile != null)
        {
            tile.DisplayCorrectInfo();
        }
        tile = GetMapTileAtPos(pos + new Vector2(1, 0));
        if (tile != null)
        {
            tile.DisplayCorrectInfo();
        }
        tile = GetMapTileAtPos(pos + new Vector2(-1, 0));
        if (tile != null)
        {
            tile.DisplayCorrectInfo();
        }
        tile = GetMapTileAtPos(pos + new Vector2(0, 1));
        if (tile != null)
        {
            tile.DisplayCorrectInfo();
        }
        tile = GetMapTileAtPos(pos + new Vector2(0, -1));
        if (tile != null)
        {
            tile.DisplayCorrectInfo();
        }
    }

    public void UpdateAllTilesInfo()
    {
        for (int i = 0; i < _MapTiles.GetLength(0); i++)
        {
            for (int j = 0; j < _MapTiles.GetLength(1); j++)
            {
                var currentVector2 = new Vector2(i, j);
                var room = Room.GetRoomAtPos(currentVector2);
                // Missing and Error rooms are skipped, and so are rooms that are neither explored
                // nor explorable, so their tiles keep what they last showed.
                if(room == null || room.RoomType == E_RoomType.Error)
                {
                    continue;
                }

                if (room._IsExplored || room._IsExplorable)
                {
                    var tile = GetMapTileAtPos(currentVector2);
                    if (tile != null)
                    {
                        tile.DisplayCorrectInfo();
                    }
                }
            }
        }
    }

    #endregion
    #region Life cycle

    public void OnTileClicked(MapTile tile)
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log(string.Format("Tile at pos ({0:f0},{1:f0}) clicked", tile._Pos.x, tile._Pos.y), this);
        }
        var room = Room.GetRoomAtPos(tile._Pos);
        if(room == null)
        {
            TPDebug.LogError(string.Format("Tile at pos ({0:f0},{1:f0}) points to a null room!", tile._Pos.x, tile._Pos.y), this);
            return;
        }

        // An explorable room becomes Logic's currently explored room. Otherwise, clicking the
        // current room closes the map and clicking another explored room travels there; the click
        // sound plays for any non-explorable room.
        if (Room.IsExplorable(room))
        {
            TPSingleton<Logic>.Get().CurrentlyExploredRoom = room;
            if(_tileFlagSfx != null) {
                _tileFlagSfx.Play();
            }
        }
        else
        {
            if (room == TPSingleton<Logic>.Get().CurrentRoom)
            {
                Hide();
            }
            else if (room._IsExplored)
            {
                room.GoToThisRoom();
            }
            if (_tileClickSfx != null)
            {
                _tileClickSfx.Play();
            }
        }
    }


    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        StartCoroutine(FixBugDisplay());
    }

    /// <summary>
    /// Deactivates every child, waits two frames, then reactivates them
    /// 
    /// Works around a NGUI bug : tiles flicker and tweens on scale/alpha not working
    /// </summary>
    /// <returns></returns>
    IEnumerator FixBugDisplay()
    {
        NGUITools.SetActiveChildren(gameObject, false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        NGUITools.SetActiveChildren(gameObject, true);
    }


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
    protected UIPlaySound _tileClickSfx;
    [SerializeField]
    protected UIPlaySound _tileFlagSfx;

    public GameObject TilesContainer;
    public UIWidget CurrentTileOverlay;

    public GameObject CurrentTileOverlayDontDisplayWhenBeingExplored;
    #endregion
    #region Hidden vars

    /// <summary>
    /// Used both as the widget size, truncated to int by MapTile.Init, and in the placement formula
    /// in CreateTile.
    /// </summary>
    public Vector2 TileSize = new Vector2(10, 10);
    public Vector2 TileSpacing = new Vector2(1, 1);
    GameObject _tilePrefab;
    bool _isInExplorationMode;
    #endregion
    #endregion

    [System.Serializable]
    public class MapDebug
    {
        public bool ShowUnreachableTiles;
        /// <summary>
        /// Indexed by room type through TPHelpers.EnumAsIndex when the Graphs debug flag tints
        /// tiles.
        /// </summary>
        public Color[] TilesColors = new Color[7];
    }
    public MapDebug CustomDebug;
}
