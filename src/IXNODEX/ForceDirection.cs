/*
 * Direction of a force, pressure or tension; Unspecified is the zero default.
 */
namespace IXNODEX
{
	public enum ForceDirection
	{
		Unspecified = 0, 
		Pressure,
		Tension
	}
}
