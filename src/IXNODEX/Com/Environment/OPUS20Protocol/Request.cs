using log4net;
using System;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	/// <summary>
	/// MUST be implemented by each request class.
	/// </summary>
	public abstract class Request
	{
		private static Crc16 _crcCalculator = new Crc16();

		/// <summary>
		/// Gets the command byte.
		/// </summary>
		/// <value>The command byte.</value>
		protected abstract byte CommandByte { get; }

		/// <summary>
		/// Prepares PayLoad, i.e. command specific parameters and data. Overriden by command derived classes.
		/// </summary>
        protected abstract void GetPayloadBytesInternal(ByteBuilder bytes);

		/// <summary>
		/// Gets or sets the expected answer.
		/// </summary>
		/// <value>The expected answer.</value>
		public Answer ExpectedAnswer { get; set; }

		protected byte[] GetPayloadBytes()
		{
			var builder = new ByteBuilder();
			GetPayloadBytesInternal(builder);
			return builder.GetBytes();
		}

		protected virtual byte CommandVersion
		{
			get
			{
				return 0x10;
			}
		}

		protected virtual bool IsLongFrame
		{
			get
			{
				return false;
			}
		}

		public byte[] GetBytes()
		{
			var completBytes = new ByteBuilder();
			completBytes.AddByte(0x01);

			if(IsLongFrame)
				throw new NotImplementedException();
				
			completBytes.AddByte(0x10);
			completBytes.AddByte(0x00);
			completBytes.AddByte(0x00);
			completBytes.AddByte(0x00);
			completBytes.AddByte(0x00);

			var completPayloadBytes = GetPayloadBytes();
			var frameLength = completPayloadBytes.Length + 2;
			if(frameLength > 212)
				throw new ArgumentOutOfRangeException("Too long payload for frame.");
			
			completBytes.AddByte((byte)frameLength);
			completBytes.AddByte(0x02);
			completBytes.AddByte(CommandByte);
			completBytes.AddByte(CommandVersion);

			completBytes.AddBytes(completPayloadBytes);
			completBytes.AddByte(0x03);
			
			var completBytesAr = completBytes.GetBytes();

			var checkSum = _crcCalculator.ComputeChecksum(completBytesAr);
            completBytes.AddShort(checkSum);

            completBytes.AddByte(0x04);
			return completBytes.GetBytes();
		}
	}
}
