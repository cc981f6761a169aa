/*
 * Carries the RS-232 settings object that RS232Port reads in InitInternal and reports back.
 */
namespace IXNODEX.BalanceConnection.Com
{
	public class RS232PortConfiguration : ComPortConfiguration
	{
		public RS232Settings RS232Settings { get; set; }
	}
}
