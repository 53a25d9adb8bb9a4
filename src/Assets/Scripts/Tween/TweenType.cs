/// <summary>
/// Names the kinds of tween, with None first so it is the default value.
/// </summary>
public enum TweenType
{
	None,
	Fade,
	Scale,
	Error
}
