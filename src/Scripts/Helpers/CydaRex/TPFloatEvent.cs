/*
 * Serializable float UnityEvent, so inspector listeners receive a float argument.
 */
using UnityEngine.Events;

namespace CydaRex
{
	[System.Serializable]
	public class FloatEvent : UnityEvent<float> {}
}
