/*
 * Declares RS485 versions of the serial port and its configuration that add nothing of their own,
 * so all behaviour and settings come from the RS232 base types.
 */
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Com
{
	public class RS485PortConfiguration : RS232PortConfiguration
	{
		public RS485PortConfiguration()
		{
		}
	}

	/// <summary>Implements all needed RS485 communication.</summary>
	public class RS485Port : RS232Port, IRS485Port
	{
		public RS485Port()
		{
		}

		public RS485Port( RS232Settings rs232Settings ) : base( rs232Settings )
		{
		}
	}
}
