/*
 * Builds a channel value request whose payload is the channel number as two bytes, low byte first.
 * It pairs the request with a ChannelValueAnswer for the same channel, so the reply's channel gets
 * checked.
 */
using System;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	public class ChannelValueRequest : Request
	{
		public UInt16 ChannelNr {get;set;}

		private ChannelValueRequest(UInt16 channelNr)
		{
			ChannelNr = channelNr;
			ExpectedAnswer = new ChannelValueAnswer(ChannelNr);
		}

		public static ChannelValueRequest ForChannel(UInt16 channelNr)
		{
			return new ChannelValueRequest(channelNr);
		}


		protected override byte CommandByte
		{
			get 
			{
				return 0x23;
			}
		}

        protected override void GetPayloadBytesInternal(ByteBuilder bytes)
        {
            bytes.AddShort(ChannelNr);
        }   
    }
}
