/*
 * Stands in for an OPUS20 environment sensor on the network (the framed binary protocol the
 * OPUS20 readers use): a frame is 01 10 00 00 00 00 <len> 02 <cmd> <ver> <payload> 03 <crc lo>
 * <crc hi> 04, len = payload length + 2, and the CRC (CRC-16, start FFFF, reflected polynomial
 * 8408) covers all bytes up to the 03. It answers a channel value request (command 23h) with
 * the float in Channels, status 0 (OK). BadChecksum makes it send a wrong CRC.
 * It listens on 127.0.0.1 at the reader's protocol port (OPUS20LANReader.TCPPort).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.StandIns
{
    public class Opus20SensorStandIn : LoopbackDeviceStandIn
    {
        public Dictionary<ushort, float> Channels { get; } = new Dictionary<ushort, float>();
        public bool BadChecksum { get; set; }
        public List<ushort> RequestedChannels { get; } = new List<ushort>();

        public Opus20SensorStandIn(int port) : base(port)
        {
        }

        public static ushort Crc(IEnumerable<byte> bytes)
        {
            ushort crc = 0xFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0x8408) : (ushort)(crc >> 1);
            }
            return crc;
        }

        public static byte[] Frame(byte command, byte[] payload)
        {
            var f = new List<byte> { 0x01, 0x10, 0, 0, 0, 0, (byte)(payload.Length + 2), 0x02, command, 0x10 };
            f.AddRange(payload);
            f.Add(0x03);
            var crc = Crc(f);
            f.Add((byte)(crc & 0xFF));
            f.Add((byte)(crc >> 8));
            f.Add(0x04);
            return f.ToArray();
        }

        protected override byte[] OnReceived(List<byte> pending)
        {
            var start = pending.IndexOf(0x01);
            if (start < 0) { pending.Clear(); return null; }
            pending.RemoveRange(0, start);
            if (pending.Count < 7 || pending.Count < 12 + pending[6])
                return null;
            var frame = pending.Take(12 + pending[6]).ToArray();
            pending.RemoveRange(0, frame.Length);
            var command = frame[8];
            if (command != 0x23)
                return null;
            var channel = (ushort)(frame[10] | (frame[11] << 8));
            RequestedChannels.Add(channel);
            var payload = new List<byte> { 0x00, (byte)(channel & 0xFF), (byte)(channel >> 8), 0x16 };
            payload.AddRange(BitConverter.GetBytes(Channels.TryGetValue(channel, out var v) ? v : 0f));
            var answer = Frame(command, payload.ToArray());
            if (BadChecksum)
                answer[answer.Length - 3] ^= 0xFF;
            return answer;
        }
    }
}
