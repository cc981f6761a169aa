/*
 * Computes a table-driven CRC-16 with polynomial 0x1021 (4129), most significant bit first,
 * starting from the InitialCrcValue passed in, or zeros by default. The constructor fills the
 * 256-entry table. ComputeChecksum then indexes that table by the high byte of the running CRC
 * XORed with each data byte.
 */
using System;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	/// <summary>
	/// Provides methods for calculating CRC checksum bytes.
	/// </summary>
	public class Crc16Ccitt
	{			
		public Crc16Ccitt() : this(InitialCrcValue.Zeros)
		{
		}

		const ushort poly = 4129;
		ushort[] table = new ushort[256];
		ushort initialValue = 0;

		public Crc16Ccitt(InitialCrcValue initialValue)
		{	
			this.initialValue = (ushort)initialValue;

			for (int i = 0; i < table.Length; ++i) 
			{
				ushort temp = 0;
				ushort a = (ushort)(i << 8);
				for (int j = 0; j < 8; ++j)
				{
					if (((temp ^ a) & 0x8000) != 0)
					{
						temp = (ushort)((temp << 1) ^ poly);
					}
					else
					{
						temp <<= 1;
					}
					a <<= 1;
				}
				table[i] = temp;
			}
		}

        public ushort ComputeChecksum(byte[] bytes)
        {
            var crc = initialValue;
            for (int i = 0; i < bytes.Length; ++i)
            {
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xFF & bytes[i]))]);                
            }
            return crc;
        }

        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            var value = ComputeChecksum(bytes);
            // Returns the checksum high byte first, unlike BitConverter's host order.
            return new byte[] { (byte)(value >> 8), (byte)(value & 0xFF) };
        }
    }
}
