/*
 * Holds two CRC-16 calculators over a byte array. Crc16 shifts bit by bit, least significant bit
 * first, with 0x8408, starting from 0xFFFF and with no final XOR. Crc16Org builds a 256-entry
 * table from 0xA001 in its constructor, starts from 0 and processes one byte per table lookup.
 */
using System;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	/// <summary>
	/// CRC16 class which computes and creates crc hashs
	/// polynome: 0x8408
	/// </summary>
	public class Crc16
	{
		const ushort polynomial = 0xA001;
		ushort[] table = new ushort[256];

		public ushort ComputeChecksum(byte[] bytes)
		{
			ushort crc = 0xffff;
			for(int i = 0; i < bytes.Length; ++i)
			{
                byte index = bytes[i];
				crc = calc_crc(crc, index);
			}
			return crc;
		}


		ushort calc_crc(ushort crc_buff, byte input)
		{
			for (byte i = 0; i < 8; i++)
			{
			  ushort modulo2;

			  // If the low bits of the register and the input differ, the register is shifted
			  // right and XORed with 0x8408; otherwise it is only shifted. Eight rounds consume
			  // one byte, low bit first.
			  if (((crc_buff  & 0x01) ^ (input  & 0x01)) != 0)
				modulo2 = 0x8408;
			  else
				modulo2 = 0;

			  crc_buff = (ushort)(crc_buff >> 1);
			  crc_buff = (ushort)(crc_buff ^ modulo2);
			  input = (byte)((input >> 1) & 0xFF);
			}

			return (crc_buff);
		}

		public byte[] ComputeChecksumBytes(byte[] bytes)
		{
            var value = ComputeChecksum(bytes);
			// BitConverter orders the two bytes by host endianness, low byte first on
			// little-endian machines.
			return BitConverter.GetBytes(value);
		}
	}

	public class Crc16Org
	{
		const ushort polynomial = 0xA001;
		ushort[] table = new ushort[256];

		public ushort ComputeChecksum(byte[] bytes)
		{
			ushort crc = 0;

			for(int i = 0; i < bytes.Length; ++i)
			{
				byte index = (byte)(crc ^ bytes[i]);
				crc = (ushort)((crc >> 8) ^ table[index]);
			}
			return crc;
		}

		public byte[] ComputeChecksumBytes(byte[] bytes)
		{
            var value = ComputeChecksum(bytes);
			return BitConverter.GetBytes(value);
		}

		public Crc16Org()
		{
			const ushort polynomial = 0xA001;
			for (ushort i = 0; i < table.Length; ++i) 
			{
				ushort value = 0;
				ushort temp = i;
				for(byte j = 0; j < 8; ++j) 
				{
					if (((value ^ temp) & 0x0001) != 0) 
					{
						value = (ushort)((value >> 1) ^ polynomial);
					}
					else
					{
						value >>= 1;
					}
					temp >>= 1;
				}
				table[i] = value;
			}
		}
	}
}
