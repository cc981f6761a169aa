/*
 * Applies one stored SerialComPortSettings to a device's port. The cast in SetInternal relies on
 * the port being a SerialComPort, which IsValidType checks.
 */
namespace IXNODEX
{
	public class SerialComPortSettingsSetter<OutputType> :  ComSettingsSetter<OutputType>
	{
		SerialComPortSettings _settings;
		public SerialComPortSettingsSetter(SerialComPortSettings settings)
		{
			_settings = settings;
		}
		protected override void SetInternal(ComDevice<OutputType> device)
		{
			(device.ComPort as SerialComPort).SetComSettings(_settings);
		}

		protected override bool IsValidType(ComDevice<OutputType> device)
		{
			return (device.ComPort is SerialComPort);
		}
	}
}
