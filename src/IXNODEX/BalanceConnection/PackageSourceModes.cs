/*
 * Modes for how packages arrive; Normal (0) is the default value.
 */
namespace IXNODEX.BalanceConnection
{
	public enum PackageSourceModes
	{
		Normal = 0,
		Stream = 1,
        ManualTrigger = 2,
    }
}
