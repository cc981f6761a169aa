/*
 * Builds a device information request for one of three sub-commands, 0x60, 0x10 or 0x13, and is
 * created only through the factory methods. Its payload is the sub-command byte followed by
 * whatever was added to Parameters. The paired DeviceInfoAnswer carries the same sub-command, so
 * the reply's echo can be checked.
 */
using System;
using System.Text;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	public class DeviceInfoRequest : Request
	{		
		public byte SubCommand { get; set; }
        public ByteBuilder Parameters { get; private set; }

		private DeviceInfoRequest(byte subCommand)
		{
			SubCommand = subCommand;
            Parameters = new ByteBuilder();
			ExpectedAnswer = new DeviceInfoAnswer(SubCommand);
		}

		public static DeviceInfoRequest ForMAC()
		{		
			return new DeviceInfoRequest(0x60);
		}

		public static DeviceInfoRequest ForDeviceName()
		{	
			return new DeviceInfoRequest(0x10);
		}

		public static DeviceInfoRequest ForDeviceVersionInfo()
		{	
			return new DeviceInfoRequest(0x13);
		}

		protected override byte CommandByte
		{
			get 
			{
				return 0x31;
			}
		}

        protected override void GetPayloadBytesInternal(ByteBuilder bytes)
        {
            bytes.AddByte(SubCommand);
            var paramBytes = Parameters.GetBytes();
            if (paramBytes.Length > 0)
                bytes.AddBytes(paramBytes);
        }
    }
}
