/*
 * Applies the popup-flag logic to popups animated with TweenAlpha.
 */
using UnityEngine;

public class SetFlagsOnFadingPopupEvent : SetFlagsOnTweeningPopupEvent<TweenAlpha>
{

}
