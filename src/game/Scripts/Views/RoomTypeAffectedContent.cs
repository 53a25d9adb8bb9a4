/*
 * Shows or hides its GameObject according to a room's type, with one inspector flag per type.
 * UpdateRoomAffectedContent overrides the RoomAffectedContent hook: it maps the room's RoomType to
 * the matching flag and sets the active state from it, and a null room hides the content.
 */
using UnityEngine;

public class RoomTypeAffectedContent : RoomAffectedContent
{
    //Type

    [SerializeField]
    protected bool _camp;

    [SerializeField]
    protected bool _beach;

    [SerializeField]

    protected bool _forest;

    [SerializeField]

    protected bool _volcano;

    [SerializeField]

    protected bool _lake;

    [SerializeField]

    protected bool _meadow;

    [System.Serializable]
    public class RoomTypeAffectedContentDebug
    {

    }
    [Space(10)]
    public RoomTypeAffectedContentDebug DbgDataRoomTypeAffectedContent;

    //===============================================================

    public override void UpdateRoomAffectedContent(Room room)
    {
        if (room == null)
        {
            // With no room the content is hidden whatever the flags say.
            gameObject.SetActive(false);
            return;
        }

        bool display; // _camp
        switch (room.RoomType)
        {
        case E_RoomType.Beach:
            display = _beach;
            break;
        case E_RoomType.Forest:
            display = _forest;
            break;
        case E_RoomType.Volcano:
            display = _volcano;
            break;
        case E_RoomType.Lake:
            display = _lake;
            break;
        case E_RoomType.Meadow:
            display = _meadow;
            break;
        default:
            // Any room type without its own case, camp included, uses _camp.
            display = _camp;
            break;
        }
        gameObject.SetActive(display);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
