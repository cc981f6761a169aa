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
			var result = new DeviceInfoRequest(0x60);
			return result;
		}

		public static DeviceInfoRequest ForDeviceName()
		{	
			var result = new DeviceInfoRequest(0x10);
			return result;
		}

		public static DeviceInfoRequest ForDeviceVersionInfo()
		{	
			var result = new DeviceInfoRequest(0x13);
			return result;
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
