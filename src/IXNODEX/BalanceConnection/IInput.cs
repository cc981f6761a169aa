using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Parser;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// One input of the program: a port, the parser that reads what the port receives and the
	/// device instance it stands for. The parsed packages go on to the outputs linked to it.
	/// </summary>
	public interface IInput : IComPortHaver, IPipelinePackageSource
	{
		bool Enabled { get; set; }
		string UserDescription { get; set; }
		IComParser Parser { get; set; }
		IDeviceInstance DeviceInstance { get; set; }
		InputStatistics Statistics { get; }
		InputConfiguration GetConfiguration();
	}
}
