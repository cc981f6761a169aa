/*
 * Checks a received short frame field by field and hands its payload to a command-specific
 * subclass. Parse compares the start byte, the frame type, the zeroed reserved bytes, the payload
 * start marker, the subclass's command byte and version, the CRC and the end marker. At the first
 * mismatch it logs a warning and returns CouldNotParse. With HasStatusByte, payload[0] becomes
 * Status, and any value other than OK returns DeviceStatedError. Only after all of this does
 * ParseInternal fill the subclass fields, and Parse returns its status.
 */
using log4net;
using System;
using System.Text;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	public abstract class Answer
	{
		public enum ParserStatus
		{
			OK,
			CouldNotParse,
			DeviceStatedError,
			UnexpectedContent,
		}
		private static readonly ILog _logger = LogManager.GetLogger(typeof(Answer));

		public bool IsError { get; internal set; }
		public string Message { get; internal set; }

		private static Crc16 _crcCalculator = new Crc16();
		/// <summary>
		/// Framing bytes counted before the payload. Together with MinimumPayloadLength this sets
		/// the first length check, so a minimum of 5 rejects data shorter than 13 bytes.
		/// </summary>
		const int FrameOverheadLength = 8;

		protected abstract int MinimumPayloadLength { get;}
		protected abstract byte CommandByte { get;}
		protected virtual byte CommandVersion
		{
			get
			{
				return 0x10;
			}
		}
		protected abstract ParserStatus ParseInternal(byte[] payload);


		public OpusStatus Status { get; set; }
		protected virtual bool HasStatusByte
		{
			get
			{
				return true;
			}
		}

		public ParserStatus Parse(byte[] data)
		{
			var length = data.Length;
			if (length == 0)
				return ParserStatus.CouldNotParse;

			if(length < FrameOverheadLength+MinimumPayloadLength)
			{
				_logger.Warn("Too short packet.");
				return ParserStatus.CouldNotParse;
			}

			var startByte = data[0];
			if(startByte!=0x01)
			{
				_logger.Warn("Unexpected start of header.");
				return ParserStatus.CouldNotParse;
			}

			var frameType = data[1];
			bool longFrame;
			if (frameType == 0x10)
				longFrame = false;
			else if (frameType == 0x20)
				longFrame = true;
			else
			{
				_logger.Warn("Unexpected frame type.");
				return ParserStatus.CouldNotParse;
			}

			if(longFrame)
				throw new NotImplementedException("Long Frame Parsing");
				
			if(data[2]!=0x00 || data[3] != 0x00 || data[4] != 0x00 || data[5] !=0x00)
			{
				_logger.Warn("Unexpected reserved.");
				return ParserStatus.CouldNotParse;
			}

		    // From this length byte, the payload starts at index 10, the CRC sits at 9+len and
		    // 10+len, and the end marker sits at 11+len, so the frame needs 12+len bytes.
		    var payLoadLength = (int)data[6];
			if (payLoadLength > 212)
				throw new ArgumentOutOfRangeException("Too long payload for frame.");

			var startOfPayload = data[7];
            if (startOfPayload != 0x02)
			{
				_logger.Warn("Unexpected payload start.");				
				return ParserStatus.CouldNotParse;
			}

			var commandByte = data[8];
			if(commandByte != CommandByte)
			{
                _logger.Warn("Unexpected command byte.");
                return ParserStatus.CouldNotParse;
            }

            var commandVersion = data[9];
            if (commandVersion != CommandVersion)
            {
                _logger.Warn("Unexpected command version.");
                return ParserStatus.CouldNotParse;
            }

            var payload = new byte[payLoadLength];
			if(data.Length < 12 + payLoadLength)
			{
				_logger.Warn("Data not long enough for specified frame length.");
				return ParserStatus.CouldNotParse;
			}

			Array.Copy(data, 10, payload, 0, payLoadLength);

			var crcData = new byte[9+payLoadLength];
			Array.Copy(data, 0, crcData, 0, 9+payLoadLength);

			// The CRC is stored low byte first and covers every byte before it. With len 5 it
			// covers indices 0 to 13, the CRC is at 14 and 15, and the end marker is at 16.
			var crc = (ushort)(data[9+payLoadLength] + (data[10+payLoadLength] << 8));
			var desiredCrc = _crcCalculator.ComputeChecksum(crcData);

			if(crc!=desiredCrc)
			{
				_logger.Warn("CRC wrong");
				return ParserStatus.CouldNotParse;
			}
				

			var endOfFrameMarker = data[11+payLoadLength];
			if(endOfFrameMarker!=0x04)
			{
				_logger.Warn("Unexpected end of frame");
				return ParserStatus.CouldNotParse;
			}

			if(HasStatusByte)
			{
				// Status stays set after a non-OK code, so callers can read it after
				// DeviceStatedError.
				Status = (OpusStatus)payload[0];

				if(Status != OpusStatus.OK)
				{
					_logger.Warn("Status not OK: " + Status);
					return ParserStatus.DeviceStatedError;
				}
			}

			var returnStatus = ParseInternal(payload);
            if (returnStatus != ParserStatus.OK)
            {
                _logger.Warn("Internal parser failed: " + returnStatus);
                return returnStatus;
            }

            return ParserStatus.OK;
		}

		/// <summary>
		/// Reads ASCII from p up to the first zero byte at or after p, or to the end of the array
		/// if there is none.
		/// </summary>
		protected string GetCString(byte[] data, int p)
		{
			var enc = Encoding.ASCII;
			var endPos = Array.FindIndex(data, p, (x) => x==0);
			if(endPos >= 0)
				return enc.GetString(data, p, endPos-p);
			else
				return enc.GetString(data, p, data.Length-p);
		}
	}
}
