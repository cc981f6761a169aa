/*
 * Accumulates bytes in memory through a BinaryWriter, so AddShort writes two bytes low byte first.
 * GetBytes returns a copy of everything written so far, and building can continue after it.
 */
using System.IO;

namespace IXNODEX.Com.Environment.OPUS20Protocol
{
	public class ByteBuilder
	{
		private MemoryStream _strm;
		private BinaryWriter _binaryWriter;

		public ByteBuilder()
		{
			_strm = new MemoryStream();
			_binaryWriter = new BinaryWriter(_strm);
		}

		public byte[] GetBytes()
		{
			return _strm.ToArray();
		}

		public void AddByte(byte b)
		{
			_binaryWriter.Write(b);
		}

		public void AddShort(ushort crc)
		{
			_binaryWriter.Write(crc);
		}

		public void AddBytes(byte[] payload)
		{
			_binaryWriter.Write(payload);
		}
	}	
}
