/*
 * Stands in for a device that receives a file by YModem: takes the 128-byte (01h) and 1024-byte
 * (02h) blocks, checks block number, its complement and the CRC (CRC-16/XMODEM: polynomial 1021h,
 * start 0, high byte first), and answers ACK (06h), or NAK (15h) on a bad block or on the block
 * received at position NakAt (0 = the first, the header block). A lone EOT (04h) gets no answer; CAN (18h) is noted in Cancelled.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.StandIns
{
    public class YModemReceiverStandIn : LoopbackDeviceStandIn
    {
        public class Block
        {
            public byte Number;
            public byte[] Data;
            public bool CrcOk;
        }

        public List<Block> Blocks { get; } = new List<Block>();
        public int EotCount { get; private set; }
        public bool Cancelled { get; private set; }
        public int? NakAt { get; set; }

        public static ushort Crc(IEnumerable<byte> bytes)
        {
            ushort crc = 0;
            foreach (var b in bytes)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        protected override byte[] OnReceived(List<byte> pending)
        {
            var answer = new List<byte>();
            while (pending.Count > 0)
            {
                var type = pending[0];
                if (type == 0x04 || type == 0x18)
                {
                    if (type == 0x04) EotCount++; else Cancelled = true;
                    pending.RemoveAt(0);
                    continue;
                }
                var size = type == 0x01 ? 128 : type == 0x02 ? 1024 : -1;
                if (size < 0) { pending.RemoveAt(0); continue; }
                if (pending.Count < 3 + size + 2)
                    break;
                var block = new Block { Number = pending[1], Data = pending.Skip(3).Take(size).ToArray() };
                block.CrcOk = pending[2] == (byte)(255 - pending[1])
                    && Crc(block.Data) == (ushort)((pending[3 + size] << 8) | pending[4 + size]);
                pending.RemoveRange(0, 3 + size + 2);
                Blocks.Add(block);
                answer.Add(block.CrcOk && NakAt != Blocks.Count - 1 ? (byte)0x06 : (byte)0x15);
            }
            return answer.ToArray();
        }
    }
}
