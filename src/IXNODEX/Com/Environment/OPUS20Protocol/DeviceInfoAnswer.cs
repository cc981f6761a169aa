/*
 * Parses the reply to a device information request. payload[1] must echo the sub-command this
 * answer was made for, and that sub-command then decides which string property gets filled.
 */
using log4net;
using System;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	public class DeviceInfoAnswer : Answer
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(DeviceInfoAnswer));

		public byte SubCommand { get; set; }
		public string MAC { get; set; }
		public string DeviceName { get; set; }
		public string DeviceSerial { get; set; }

		public DeviceInfoAnswer(byte subCommand)
		{
			SubCommand = subCommand;
		}

		protected override ParserStatus ParseInternal(byte[] payload)
		{

			var answerSubCommand = payload[1];
			if (SubCommand != answerSubCommand)
			{
				_logger.ErrorFormat("Not matching SubCommand {0} != {1}", answerSubCommand, SubCommand);
				return ParserStatus.UnexpectedContent;
			}

			switch (SubCommand)
			{
				case 0x10:
					DeviceName = GetCString(payload, 2);
					break;

				case 0x13:
                    // Each field is four bytes read at the given offset and cut to the low 16
                    // bits. For example, unit 8120, model 1234, serial 56 and SKU 7 format as
                    // 8120.1234.0056.007, with the model split into 12 and 34.
                    var unitId = (ushort)BitConverter.ToUInt32(payload, 2);
                    var model = (ushort)BitConverter.ToUInt32(payload, 4);
                    var serial = (ushort)BitConverter.ToUInt32(payload, 6);
                    var skuCode = (ushort)BitConverter.ToUInt32(payload, 19);
					var intPart = model / 100;
					var decimalPart = model - (intPart * 100);
                    DeviceSerial = string.Format("{2}.{0:00}{1:00}.{3:0000}.{4:000}", intPart, decimalPart, unitId, serial, skuCode);
                    break;

				case 0x60:
					// Takes six bytes from index 2 and writes them as two-digit upper-case hex
					// pairs joined by hyphens.
					MAC = BitConverter.ToString(payload, 2, 6);					
					break;

				default:
					_logger.Error("Unknown SubCommand " + SubCommand);
					return ParserStatus.UnexpectedContent;
			}

			return ParserStatus.OK;
		}

		protected override int MinimumPayloadLength
		{
			get
			{
				return 1;
			}
		}

		protected override byte CommandByte
		{
			get
			{
				return 0x31;
			}
		}
	}
}
