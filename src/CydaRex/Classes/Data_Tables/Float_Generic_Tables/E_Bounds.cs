/*
 * Three bound modes; Error comes first, so an unset E_Bounds defaults to it.
 */
namespace CydaRex
{
	public enum E_Bounds
	{
		Error,
		Clamped,
		Strict
	}
}
