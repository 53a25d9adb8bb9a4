/// <summary>
/// Four popup stages, Display, Displayed, Hide and Hidden, numbered 0 to 3.
/// </summary>
public enum PopupEvent
{
    Display,
    Displayed,
    Hide,
    Hidden
}
