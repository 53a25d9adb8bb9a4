/*
 * Applies the popup-flag logic to popups animated with TweenScale.
 */
using UnityEngine;

public class SetFlagsOnScalingPopupEvent : SetFlagsOnTweeningPopupEvent<TweenScale>
{

}
