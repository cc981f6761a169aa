/*
 * Parses the reply to a channel value request and accepts it only when the reply names the channel
 * this answer was created for.
 */
using log4net;
using System;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	public class ChannelValueAnswer : Answer
	{
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ChannelValueAnswer));

		public UInt16 ChannelNo {get; private set;}
		public double? Value { get; private set; }

		public ChannelValueAnswer(UInt16 channelNo)
		{
			ChannelNo = channelNo;
		}

		protected override ParserStatus ParseInternal(byte[] payload)
		{
			// Reads four bytes from index 1 and keeps only the low 16 bits, so on a little-endian
			// host the channel comes from payload bytes 1 and 2.
			var channel = (ushort)BitConverter.ToUInt32(payload, 1);
			if(ChannelNo != channel)
			{
				_logger.WarnFormat("Received channel no {0} != {1}", channel, ChannelNo);
				return ParserStatus.UnexpectedContent;
			}

            var dataType = (OpusDataTypes)payload[3];

            // Only a 10-byte payload typed Float is accepted; its value is the single-precision
            // float at bytes 4 to 7.
            if(payload.Length == 10 && dataType == OpusDataTypes.Float)
			{
				Value = BitConverter.ToSingle(payload, 4);
				return ParserStatus.OK;
			}
			else
			{
				return ParserStatus.CouldNotParse;
			}
		}

		protected override int MinimumPayloadLength
		{
			get
			{
				return 1+4; // Status+ChannelNo
			}
		}

		protected override byte CommandByte
		{
			get
			{
				return 0x23;
			}
		}
	}
}
