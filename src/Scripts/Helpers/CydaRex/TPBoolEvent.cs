/*
 * Serializable bool UnityEvent, so inspector listeners receive a bool argument.
 */
using UnityEngine.Events;
 
namespace CydaRex
{
	[System.Serializable]
	public class BoolEvent : UnityEvent<bool> {}

}
