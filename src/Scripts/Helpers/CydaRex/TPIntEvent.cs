/*
 * Serializable int UnityEvent, so inspector listeners receive an int argument.
 */
using UnityEngine.Events;

namespace CydaRex
{
	[System.Serializable]
	public class IntEvent : UnityEvent<int> {}
}
