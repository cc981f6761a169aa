/*
 * Holds a growing buffer of received bytes, the times when the first and the latest bytes arrived,
 * and an optional text encoding. The constructors and Append add bytes and then call OnReceiving
 * to update those times. RemoveFromStart, ExtractUntil and RemoveFromEnd consume bytes from this
 * buffer in place. Take, TakeFrom and TakeRange copy bytes into new instances that keep the
 * encoding. The search helpers return zero-based indexes, or -1 when nothing is found, and the
 * text views fall back to DefaultEncoding when Encoding is unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXNODEX
{
    public class RawData
    {
        /// <summary>
        /// Used by ToString and ToEncodedString, and so by IsStreamData, whenever Encoding is null.
        /// </summary>
        public static readonly Encoding DefaultEncoding = Constants.DefaultEncoding;

        private List<byte> _bytes;

        /// <summary>
        /// Set only by OnReceiving: FirstReceived once, when bytes first arrive, and LastReceived
        /// on every add. Clear resets both; removing bytes leaves them unchanged.
        /// </summary>
        public DateTime? FirstReceived { get; set; }
        public DateTime? LastReceived { get; set; }

        public static RawData FromBytes(params byte[] bytes)
        {
            return new RawData(bytes);
        }

        public Encoding Encoding { get; set; }

        /// <summary>
        /// Returns the list itself rather than a copy.
        /// </summary>
        public IEnumerable<byte> Content => _bytes;

        /// <summary>
        /// Starts empty with no receive times, since OnReceiving is not called here.
        /// </summary>
        public RawData()
        {
            _bytes = new List<byte>(200);
        }

        public RawData(string str, Encoding encoding)
        {
            this.Encoding = encoding;
            _bytes = Encoding.GetBytes(str).ToList();

            OnReceiving();
        }

        public RawData(byte[] bytes)
        {
            _bytes = new List<byte>(bytes);

            OnReceiving();
        }

        public RawData(IEnumerable<byte> bytes)
        {
            _bytes = new List<byte>(bytes);

            OnReceiving();
        }

        public RawData(byte[] bytes, int len)
        {
            _bytes = new List<byte>(bytes.Take(len));

            OnReceiving();
        }

        /// <summary>
        /// The copy gets its own byte list, but its constructor sets its receive times to now
        /// instead of copying them.
        /// </summary>
        public RawData Clone()
        {
            RawData copy = new RawData(_bytes);
            copy.Encoding = Encoding;
            return copy;
        }

        /// <summary>
        /// Writes through the indexer do not touch the receive times.
        /// </summary>
        public byte this[int index]
        {
            get
            {
                return _bytes[index];
            }
            set
            {
                _bytes[index] = value;
            }
        }

        public int Length => _bytes.Count;

        public byte GetBits(int byteIndex, int bitIndexStart, int bitIndexEnd)
        {
            return _bytes[byteIndex].GetBits(bitIndexStart, bitIndexEnd);
        }

        public bool GetBit(int byteIndex, int bitIndex)
        {
            return _bytes[byteIndex].GetBit(bitIndex);
        }

        public void Append(byte[] bytes)
        {
            _bytes.AddRange(bytes);
            OnReceiving();
        }

        public void Append(IEnumerable<byte> bytes)
        {
            _bytes.AddRange(bytes);
            OnReceiving();
        }

        public void Append(RawData rawData)
        {
            Append(rawData.Content);
        }

        /// <summary>
        /// Strips the leading run of bytes found in the given set and stops at the first byte
        /// outside it; e.g. 0x20 0x20 0x41 with the set {0x20} leaves only 0x41.
        /// </summary>
        public void RemoveFromStart(params byte[] bytes)
        {
            int lastIndex = -1;
            foreach (byte b in _bytes)
            {
                if (!bytes.Contains(b))
                    break;
                lastIndex++;
            }

            if (lastIndex >= 0)
                RemoveFromStart(lastIndex + 1);
        }

        public byte[] RemoveFromStart(int count)
        {
            // Count is clamped to the length, so asking for more empties the buffer and returns
            // every byte.
            count = Math.Min(count, _bytes.Count);
            byte[] redBytes = _bytes.Take(count).ToArray();
            _bytes.RemoveRange(0, count);

            return redBytes;
        }

        public void RemoveFromEnd(int count)
        {
            // Clamped the same way, so a count at or above the length empties the buffer.
            count = Math.Min(count, _bytes.Count);

            _bytes.RemoveRange(_bytes.Count - count, count);
        }

        public RawData TakeRange(int start, int count)
        {
            // Count is clamped to the bytes left after start, so a range that runs past the end is
            // shortened.
            count = Math.Min(count, Length - start);

            var rd = new RawData(_bytes.GetRange(start, count));
            rd.Encoding = Encoding;
            return rd;
        }

        /// <summary>
        /// Result begins with 0
        /// </summary>
        public int GetPositionOfNthChar(byte[] chrs, int targetN, bool trimStart, bool skipMultiple)
        {
            // Counts matching bytes until the count equals targetN and returns that byte's index.
            // With skipMultiple, a run of adjacent matches counts once; with trimStart, matches
            // before the first non-matching byte are not counted. E.g. "a,,b,c" with ',' and
            // targetN 2 gives 4 with skipMultiple and 2 without it.
            bool isAtStart = true;
            bool lastWasMatch = false;

            int posCurrent = 0;
            int curN = 0;
            foreach (byte b in _bytes)
            {
                bool isMatch = chrs.Contains(b);
                if (isMatch)
                {
                    if (!lastWasMatch || !skipMultiple)
                    {
                        if (!isAtStart || !trimStart)
                            curN++;
                    }

                    // Match found
                    if (targetN == curN)
                        return posCurrent;

                    lastWasMatch = true;
                }
                else
                {
                    isAtStart = false;
                    lastWasMatch = false;
                }

                posCurrent++;
            }

            // No match found
            return -1;
        }

        /// <summary>
        /// Makes copy and removes bytes from RawData
        /// </summary>
        public byte[] ExtractUntil(byte[] needles)
        {
            if (needles == null)
                throw new ArgumentNullException("Needles is null.");

            if (needles.Length < 1)
                throw new ArgumentException("Needles is empty.");

            if (_bytes.Count < needles.Length)
                return null;

            // Tries each start where needles[0] matches and compares the rest from the end
            // backward. j reaches 0 only when every byte matched, which is true at once for a
            // one-byte needle. E.g. "ab\r\ncd" with needles "\r\n" removes and returns "ab\r\n"
            // and leaves "cd". If there is no match, the buffer is left as it was.
            int limit = _bytes.Count - needles.Length;
            for (int i = 0; i <= limit; i++)
            {
                if (_bytes[i] == needles[0])
                {
                    int j;
                    for (j = needles.Length - 1; j >= 1; j--)
                    {
                        if (_bytes[i + j] != needles[j])
                            break;
                    }
                    if (j == 0) // Match!
                    {
                        return RemoveFromStart(i + needles.Length);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Beginnend bei 1
        /// 
        /// Die Assumption ist: Nach jedem \r ist noch ein Zeichen, also ein neues Paar \r\n
        /// 
        /// endOfLine ist nicht gelöst. 
        /// </summary>
        public int GetPositionOfNthLine(int lineNumber, bool endOfLine)
        {
            // result always equals i at the top of the loop, so the value returned is the index
            // just after the nth line break. A \r\n pair counts once, at its \n; e.g. "ab\r\ncd"
            // with lineNumber 1 returns 4, the index of 'c'.
            int result = 0;
            int curLineNumber = 0;

            int count = _bytes.Count;
            for (int i = 0; i < count; i++)
            {
                byte b = _bytes[i];

                if (b == '\r' && i < (count - 1) && _bytes[i + 1] == '\n')
                {
                    result++;
                    continue;
                }

                if (b == '\r' || b == '\n')
                {
                    curLineNumber++;

                    if (lineNumber == curLineNumber)
                    {
                        // Match found
                        return result + 1;
                    }
                }

                result++;
            }

            return -1;
        }

        public RawData Take(int cnt)
        {
            // Copies the first cnt bytes into a new instance with this encoding; this buffer is
            // unchanged.
            var rd = new RawData(_bytes.Take(cnt));
            rd.Encoding = Encoding;

            return rd;
        }

        /// <summary>
        /// Slicing 1:End, use 2 to skip first 2 items
        /// </summary>
        public RawData TakeFrom(int bytesToSkip)
        {
            // Skipping more bytes than exist gives an empty instance.
            var rd = new RawData(_bytes.Skip(bytesToSkip));
            rd.Encoding = Encoding;

            return rd;
        }

        public RawData TakeAll()
        {
            // The bytes are copied before Clear, so the result keeps them while this
            // buffer empties and its timestamps reset; the result gets new timestamps.
            var res = new RawData(_bytes);
            res.Encoding = Encoding;
            Clear();
            return res;
        }

        public int IndexOfFirst(params byte[] matches)
        {
            return IndexOfFirst(false, matches);
        }

        /// <summary>
        /// With useLastMatchOfFirstGroup set, returns the last index of the first run of matching
        /// bytes rather than its first index; e.g. "x;;;y" with ';' gives 3 instead of 1.
        /// </summary>
        public int IndexOfFirst(bool useLastMatchOfFirstGroup, params byte[] matches)
        {
            int pos = 0;
            int lastPartialMatch = -1;

            foreach (byte b in _bytes)
            {
                if (matches.Contains(b))
                {
                    lastPartialMatch = pos;

                    if (!useLastMatchOfFirstGroup)
                        return pos;
                }
                else
                {
                    if (lastPartialMatch != -1)
                        return lastPartialMatch;
                }

                pos++;
            }

            // Reached when nothing matched, or when the first run of matches ends the buffer.
            return lastPartialMatch;
        }

        public int IndexOfLast(params byte[] matches)
        {
            int lastFullMatch = -1;

            int pos = 0;
            foreach (byte b in _bytes)
            {
                if (matches.Contains(b))
                    lastFullMatch = pos;

                pos++;
            }

            return lastFullMatch;
        }

        public override string ToString()
        {
            // ToString and ToHexString show only the first 200 bytes; ToEncodedString decodes all
            // of them.
            if (_bytes.Count == 0)
                return "<empty>";

            var encoding = Encoding ?? DefaultEncoding;
            return encoding.GetString(_bytes.Take(200).ToArray());
        }

        public string ToHexString()
        {
            if (_bytes.Count == 0)
                return "<empty>";

            return Helper.Bytes.BytesToString(_bytes.Take(200), true);
        }

        public string ToEncodedString(Encoding encoding = null)
        {
            if (_bytes.Count == 0)
                return "";

            if (encoding == null)
                encoding = Encoding ?? DefaultEncoding;

            return encoding.GetString(_bytes.ToArray());
        }

        public void Clear()
        {
            _bytes.Clear();
            LastReceived = FirstReceived = null;
        }

        public bool StartsWith(RawData oldData)
        {
            // Compares this buffer's leading bytes with all of oldData, so an empty oldData always
            // matches.
            int len = oldData.Length;

            if (Length < len)
                return false;

            return _bytes.Take(len).SequenceEqual(oldData._bytes);
        }

        private void OnReceiving()
        {
            var now = DateTime.Now;

            // FirstReceived is only set while the buffer has bytes and no time has been recorded
            // yet. LastReceived is updated on every call, even for an empty add.
            if (_bytes != null && _bytes.Count > 0 && !FirstReceived.HasValue)
                FirstReceived = now;

            LastReceived = now;
        }

        public byte[] AsArray => _bytes.ToArray();

        /// <summary>
        /// Decodes the whole buffer to test for the text prefix.
        /// </summary>
        public bool IsStreamData => ToEncodedString().StartsWith("SJR ");

        private static readonly byte[] _emptyByteArray = new byte[0];

        /// <summary>
        /// Builds a new empty instance on every access, so appending to one never affects another.
        /// </summary>
        public static RawData Empty => new RawData(_emptyByteArray);

        public bool ContainsAny(params byte[] needles)
        {
            foreach (byte b in _bytes)
            {
                foreach (byte other in needles)
                {
                    if (b == other)
                        return true;
                }
            }

            return false;
        }
    }
}
