/*
 * Builds YModem packets as byte arrays. GetFinalPacketBytes takes a subclass's data and zero-pads
 * it to a fixed window: 128 bytes with header 0x01 for short packets, 1024 with 0x02 for long
 * ones. It computes a CRC-16 CCITT over the padded window, then lays out the header byte, packet
 * number, its complement, the data and the CRC. The start packet carries the file name and length,
 * the end packet an all-zero window, and data packets raw bytes.
 */
using IXNODEX.Com.Environment.OPUS20Protocol;
using System;
using System.Text;

namespace IXNODEX.Com.YModem
{
	public abstract class YModemPacketBase
	{
		public int PacketTotalLength
		{
			get
			{
				// For example, 3 + 128 + 2 gives 133 bytes for a short packet, and a long one is
				// 1029.
				return this.PacketDataWindowLength + HeaderLength + CRCLength;
			}
		}

		public ushort PacketNumber { get; set; }

		public abstract int PacketDataWindowLength { get; }
		
		public abstract byte PacketTypeHeaderByte { get; }

		/// <summary>
		/// Does not contain packet-type nor packet-number.
		/// Just the data window itself.
		/// </summary>
		/// <returns></returns>
		protected abstract byte[] GetDataBytes();

		/// <summary>
		/// Contains packet-type, packet-number and data.
		/// </summary>
		/// <returns></returns>
		public byte[] GetFinalPacketBytes()
		{
			byte[] data = this.GetDataBytes();

			if(data.Length > PacketDataWindowLength)
				throw new IXNODEXException("Too many data bytes for packet: " + 
					data.Length + " > " + PacketDataWindowLength + ".");

			// Compute checksum.
			var finalDataWindow = new byte[PacketDataWindowLength];
			Buffer.BlockCopy(data, 0, finalDataWindow, 0, data.Length);
			
			var crcer = new Crc16Ccitt();
			byte[] crc = crcer.ComputeChecksumBytes(finalDataWindow);

			// Build packet.
			var resultPacket = new byte[PacketTotalLength];

			resultPacket[0] = PacketTypeHeaderByte;
			resultPacket[1] = (byte)PacketNumber;
			// The number and its complement add up to 255, e.g. 5 and 250. For numbers above 255
			// the casts keep only the low byte.
			resultPacket[2] = (byte)(255 - PacketNumber);

			// Only data.Length bytes are copied. The rest of the window stays zero from array
			// creation, matching the zero padding the CRC was computed over.
			Buffer.BlockCopy(data, 0, resultPacket, HeaderLength, data.Length);
			Buffer.BlockCopy(crc, 0, resultPacket, resultPacket.Length - CRCLength, CRCLength);

			return resultPacket;
		}

		public const int HeaderLength = 3;
		public const int CRCLength = 2;
	}


	public class YModemStartPacket : YModemPacketShort
	{
		public string FileName { get; set; }
		public int FileLength { get; set; }
		
		public YModemStartPacket(string fileName, int fileLength)
		{
			FileName = fileName;
			FileLength = fileLength;
			PacketNumber = 0;
		}

		protected override byte[] GetDataBytes()
		{
			byte[] fileName = Encoding.ASCII.GetBytes(FileName);
			byte[] fileLength = Encoding.ASCII.GetBytes(FileLength.ToString());
			// The extra slot at index fileName.Length is never written, so one zero byte separates
			// name and length. For example, "a.bin" and 300 give a 9-byte array.
			var result = new byte[fileName.Length + 1 + fileLength.Length];
			
			Buffer.BlockCopy(fileName, 0, result, 0, fileName.Length);
			Buffer.BlockCopy(fileLength, 0, result, fileName.Length + 1, fileLength.Length);
			return result;
		}
	}

	public class YModemEndPacket : YModemPacketShort
	{
		public YModemEndPacket()
		{
			PacketNumber = 0;
		}

		protected override byte[] GetDataBytes()
		{
			return new byte[PacketDataWindowLength];
		}
	}

	public class YModemDataPacket : YModemPacketLong
	{
		public static int MaxLength = 1024;


		public byte[] Data { get; set; }

		public YModemDataPacket(ushort packetNumber, byte[] data)
		{
			PacketNumber = packetNumber;
			Data = data;
		}
		
		/// <summary>
		/// Data is returned as is. More than 1024 bytes makes GetFinalPacketBytes throw, and fewer
		/// bytes are zero-padded.
		/// </summary>
		protected override byte[] GetDataBytes()
		{
			return this.Data;
		}		
	}

	public abstract class YModemPacketShort : YModemPacketBase
	{
		public override byte PacketTypeHeaderByte { get { return 0x01; } }

		public override int PacketDataWindowLength { get { return 128; } }
	}

	public abstract class YModemPacketLong : YModemPacketBase
	{
		public override byte PacketTypeHeaderByte { get { return 0x02; } }

		public override int PacketDataWindowLength { get { return 1024; } }
	}
}
