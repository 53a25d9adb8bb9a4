/*
 * Serializable string UnityEvent, so inspector listeners receive a string argument.
 */
using UnityEngine.Events;
 
namespace CydaRex
{
	[System.Serializable]
	public class StringEvent : UnityEvent<string> {}
}
