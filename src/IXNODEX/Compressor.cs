/*
 * Compresses data with LZMA into a self-describing layout: five encoder property bytes, then an
 * eight-byte little-endian uncompressed length, then the compressed stream. Decompress reads the
 * same header back in the same order, so both sides must keep this layout. The string and file
 * overloads convert through UTF-8 and Base64 or file streams and delegate to the byte methods.
 */
using SevenZip.Compression.LZMA;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace IXNODEX
{
    public class Compressor
    {
        private const string securePassword = "PLACEHOLDER_PASSWORD";

        public static string Compress(string inputString)
        {
            var input = Encoding.UTF8.GetBytes(inputString);
            
            var comp = Compress(input);

            return Convert.ToBase64String(comp);
        }

        /// <summary>
        /// 32 768 Bytes - 8 388 608 Bytes = 32 KiB - 8 MiB
        /// </summary>
        private static int dictionary = 8388608;
        private static bool eos = false;
        /// <summary>
        /// Each entry pairs by position with properties: 8 MiB dictionary, 2 position bits, 3
        /// literal context bits, 0 literal position bits, algorithm 2, 128 fast bytes, bt4 match
        /// finder and no end marker.
        /// </summary>
        private static CoderPropID[] propIDs = 
				{ 
					CoderPropID.DictionarySize,   
					CoderPropID.PosStateBits,   
					CoderPropID.LitContextBits,  
					CoderPropID.LitPosBits,   
					CoderPropID.Algorithm,   
					CoderPropID.NumFastBytes,   
					CoderPropID.MatchFinder,  
					CoderPropID.EndMarker 
				};
        /// <summary>
        /// Static initializers run in textual order, so dictionary and eos must stay declared above
        /// this array, or their default values get captured instead.
        /// </summary>
        private static object[] properties =
                    {
                    (int)dictionary,
                    (int)2,
                    (int)3,
                    (int)0,
                    (int)2,
                    (int)128,
                    "bt4",
                    eos
                };

        public static byte[] Compress(byte[] inputBytes)
        {
            // Write the encoder properties
            MemoryStream newInStream = new MemoryStream(inputBytes);
            MemoryStream outStreamXZ = new MemoryStream();
            // ====== create encoder ===
            SevenZip.Compression.LZMA.Encoder xzEncoder = new SevenZip.Compression.LZMA.Encoder();
            xzEncoder.SetCoderProperties(propIDs, properties);
            // Writes the five property bytes that Decompress later passes to SetDecoderProperties.
            xzEncoder.WriteCoderProperties(outStreamXZ);

            // === write output file length ===
            long fileSize = newInStream.Length;
            // The length is stored low byte first, so 300 (0x12C) becomes 2C 01 followed by six
            // zero bytes.
            for (int i = 0; i < 8; i++)
                outStreamXZ.WriteByte((Byte)(fileSize >> (8 * i)));

            // With no end marker in the stream, the decoder relies on the stored length to know
            // where output stops.
            xzEncoder.Code(newInStream, outStreamXZ, -1, -1, null);

            byte[] buffer = outStreamXZ.ToArray();
            return buffer;
        }
        public static void CompressToFile(byte[] inputBytes, string fn)
        {
            var fs = new FileStream(fn, FileMode.Create);
            var bw = new BinaryWriter(fs);


            var comp = Compress(inputBytes);
            bw.Write(comp);
            bw.Close();
            fs.Close();
        }

        public static string Decompress(string inputString, long maxSize)
        {
            var input = Convert.FromBase64String(inputString);
            var comp = Decompress(input, maxSize);
            
            return Encoding.UTF8.GetString(comp);
        }

        public static byte[] Decompress(byte[] inputBytes, long maxSize)
        { 
            MemoryStream newInStream = new MemoryStream(inputBytes);

            SevenZip.Compression.LZMA.Decoder xzDecoder = new SevenZip.Compression.LZMA.Decoder();
            newInStream.Seek(0, 0);

            MemoryStream newOutStream = new MemoryStream();

            byte[] properties2 = new byte[5];
            if (newInStream.Read(properties2, 0, 5) != 5)
                throw (new Exception("input is too short"));
            long outSize = 0;

            for (int i = 0; i < 8; i++)
            {
                int v = newInStream.ReadByte();
                if (v < 0)
                    throw (new Exception("Can't Read 1"));
                // Rebuilds the length low byte first, mirroring Compress.
                outSize |= ((long)(byte)v) << (8 * i);
            }
            long compressedSize = newInStream.Length - newInStream.Position;

            // A stored length above maxSize skips decoding and hands back the original bytes
            // unchanged, which bounds the size of the output buffer.
            if (outSize > maxSize)
                return inputBytes;

            xzDecoder.SetDecoderProperties(properties2);
            xzDecoder.Code(newInStream, newOutStream, compressedSize, outSize, null);

            byte[] b = newOutStream.ToArray();

            return b;
        }
        public static byte[] DecompressFile(string fn, long maxSize)
        {
            FileStream fs = new FileStream(fn, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            // Reads the whole file at once, and both the reader and the stream are closed before
            // decoding starts.
            byte[] bInput = br.ReadBytes((int)fs.Length);
            fs.Close();
            br.Close();

            // Any decoding failure, such as a file that is too short or is not LZMA, falls back to
            // returning the raw file bytes.
            try
            {
                var b2 = Decompress(bInput, maxSize);
                return b2;
            }
            catch (Exception)
            {
                return bInput;
            }
        }

        public static string DecompressFileToString(string fn, long maxSize)
        {
            var b = DecompressFile(fn, maxSize);
            return Encoding.UTF8.GetString(b);
        }
    }
}
