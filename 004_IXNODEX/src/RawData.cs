/*
 * Accumulates bytes received from a device and offers search, split and decode operations for
 * parsing them. Appends and constructors update FirstReceived and LastReceived. ExtractUntil,
 * RemoveFromStart and TakeAll remove bytes from the front, while Take, TakeFrom, TakeRange and
 * Clone return copies that carry the Encoding over. Text is decoded with the set Encoding, or with
 * Windows code page 1252 when none is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXNODEX
{
		/// <summary>
		/// a buffer of received bytes
		/// </summary>
		public class RawData
		{
				private List<byte> _bytes;

				public DateTime? FirstReceived { get; set; }
				public DateTime? LastReceived { get; set; }

				public IEnumerable<byte> Content
				{
						get { return _bytes; }
				}
				public Encoding Encoding { get; set; }

				public RawData()
				{
						// Starts with room for 200 bytes. Encoding stays null, so decoding falls
						// back to DefaultEncoding.
						_bytes = new List<byte>(200);
				}
				public RawData(string str, Encoding encoding)
				{
						this.Encoding = encoding;
						_bytes = encoding.GetBytes(str).ToList();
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

				private void OnReceiving()
				{
						var now = DateTime.Now;
						// FirstReceived is set once, by the first call that finds bytes in the
						// buffer; LastReceived moves on every call, even an append of nothing.
						if (_bytes != null && _bytes.Count > 0 && !FirstReceived.HasValue)
								FirstReceived = now;
						LastReceived = now;
				}

				public RawData Clone()
				{
						// Going through the constructor gives the clone fresh timestamps rather
						// than this buffer's.
						var clone = new RawData(_bytes);
						clone.Encoding = Encoding;
						return clone;
				}

				/// <summary>
				/// searches for the first instance of at least one element of the first group of the given needles
				/// used for ascii strings like TCPClient, where characters like "\n\r\x02" stand in the beginning of
				/// at least one of the provided arrays
				/// </summary>
				/// <param name="useLastMatchOfFirstGroup">use the end of the matched group</param>
				/// <param name="matches">array of groups of needles</param>
				/// <returns>-1 if no group was found, otherwise the index in the text of the end/beginning of the matched needles</returns>
				public int IndexOfFirst(bool useLastMatchOfFirstGroup, params byte[] matches)
				{
						int i = 0;
						int idx = -1;
						// matches is a flat set of bytes. For "AB\r\nC" with matches \r and \n,
						// the first match is at 2. With useLastMatchOfFirstGroup the run continues
						// to 3, and the non-matching C ends it, so 3 is returned. A run that
						// reaches the end of the buffer returns its last index.
						foreach (var b in _bytes)
						{
								if (matches.Contains(b))
								{
										idx = i;
										if (!useLastMatchOfFirstGroup)
												return i;
								}
								else if (idx != -1)
										return idx;
								i++;
						}
						return idx;
				}


				public int Length
				{
						get { return _bytes.Count; }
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
						// Only the bytes are taken; the other buffer's Encoding and timestamps are
						// not.
						Append(rawData.Content);
				}

				public bool IsStreamData { get { return this.ToEncodedString().StartsWith("SJR "); }  }


				public static readonly Encoding DefaultEncoding = Encoding.GetEncoding(1252);

				public byte[] RemoveFromStart(int count)
				{
						count = (Math.Min(count, _bytes.Count));
						var removed = _bytes.Take(count).ToArray();
						_bytes.RemoveRange(0, count);
						return removed;
				}
				public RawData TakeRange(int start, int count)
				{
						// The copy leaves this buffer untouched, and count is cut back when it
						// would run past the end.
						count = Math.Min(count, this.Length - start);
						var res = new RawData(_bytes.GetRange(start, count));
						res.Encoding = Encoding;
						return res;
				}
				/// <summary>
				/// returns the position that marks the start of the nth character of type c in the contents
				/// </summary>
				/// <param name="chrs"></param>
				/// <param name="targetN"></param>
				/// <param name="trimStart">true if beginning white-spaces are to be ignored</param>
				/// <param name="skipMultiple">true if consecutive chr are to be collapsed to one</param> 
				public int GetPositionOfNthChar(byte[] chrs, int targetN, bool trimStart, bool skipMultiple)
				{
						bool skipping = true;
						bool wasChr = false;
						int i = 0;
						int n = 0;
						// Trace for "  a  b" with chrs a space, targetN 1, and trimStart and
						// skipMultiple both true: the two leading spaces are not counted, a ends
						// the leading run, and the space at 3 makes n 1, so 3 is returned. The
						// space at 4 would be collapsed. The result is the index of the delimiter
						// itself, or -1.
						foreach (var b in _bytes)
						{
								if (chrs.Contains(b))
								{
										if (!(wasChr && skipMultiple))
										{
												if (!(skipping && trimStart))
														n++;
										}
										if (targetN == n)
												return i;
										wasChr = true;
								}
								else
								{
										skipping = false;
										wasChr = false;
								}

								i++;
						}
						return -1;
				}

				/// <summary>
				/// extracts all bytes from the result-string until and including the first occurence of the provided character combination
				/// extracts NO bytes, if the character combination does not exist
				/// </summary>
				/// <param name="needles"></param>
				/// <returns></returns>
				public byte[] ExtractUntil(byte[] needles)
				{
						if (needles == null)
								throw new ArgumentNullException("Needles is null.");
						if (needles.Length < 1)
								throw new ArgumentException("Needles is empty.");
						// A buffer shorter than the needle cannot hold it, so null is returned, as
						// when nothing matches.
						if (_bytes.Count < needles.Length)
								return null;

						int maxCount = _bytes.Count - needles.Length;
						// maxCount keeps i + j inside the buffer. Each candidate is checked on its
						// first byte, then on the rest from the end backwards, and j reaching 0
						// means a full match. For "12\r\n34" and needle \r\n the call returns
						// 12\r\n and leaves 34 buffered.
						for (int i = 0; i <= maxCount; ++i)
						{
								if (_bytes[i] != needles[0])
										continue;    // no match at this place in bytes, go to next element i++

								int j;
								for (j = needles.Length - 1; j >= 1; --j)
								{
										if (_bytes[i + j] != needles[j])
												break;   // inner loop detected no match
								}
								if (j == 0)
										return RemoveFromStart(i + needles.Length);
						}
						return null;
				}
				/// <summary>
				/// retrieves the starting position of the nth line
				/// </summary>
				/// <param name="lineNumber"></param>
				/// <param name="endOfLine"></param>
				/// <returns></returns>
				public Int32 GetPositionOfNthLine(int lineNumber, bool endOfLine)
				{
						Int32 position = 0;
						Int32 lineCount = 0;
						Int32 numCharsStored = _bytes.Count;

						int i = 0;
						while (i < numCharsStored)
						{
								var b = _bytes[i];
								// A CR directly followed by LF is not counted itself, so CRLF ends
								// one line at its LF, while a lone CR or LF also ends one.
								// position grows on every byte, so it equals i.
								if (b == '\r' && i < numCharsStored - 1 && _bytes[i + 1] == '\n')
								{
										position++;
								}
								else
								{
										if (b == '\r' || b == '\n')
										{
												lineCount++;
												if (lineNumber == lineCount)
												{
														// Returns the index just past the lineNumber-th
														// terminator, which is the start of the line after
														// it: for "ab\r\ncd" and lineNumber 1 that is 4. A
														// lineNumber of 0 or less, or too few terminators,
														// gives -1.
														return position + 1;
												}
										}
										position++;
								}

								++i;
						}
						return -1;
				}
				public RawData Take(int cnt)
				{
						var res = new RawData(_bytes.Take(cnt));
						res.Encoding = Encoding;
						return res;
				}
				public RawData TakeFrom(int bytesToSkip)
				{
						var res = new RawData(_bytes.Skip(bytesToSkip));
						res.Encoding = Encoding;
						return res;
				}

				/// <summary>
				/// Takes only the start-bytes of the array of EncodedString() is not yet called.
				/// </summary>
				/// <returns></returns>
				public override string ToString()
				{
						if (_bytes.Count == 0)
								return "<empty>";
						else
						{
								var enc = Encoding ?? DefaultEncoding;
								// Only the first 200 bytes are decoded, which keeps the text short
								// for display; ToEncodedString gives the full content.
								return enc.GetString(_bytes.Take(200).ToArray());
						}
				}

				/// <summary>     
				/// get last index of of one of the bytes, given the matches (not all of them)
				/// </summary>
				public int IndexOfLast(params byte[] matches)
				{
						int lastIdx = -1;
						int i = 0;
						foreach (var b in _bytes)
						{
								if (matches.Contains(b))
										lastIdx = i;
								i++;
						}
						return lastIdx;
				}

				/// <summary>
				/// decodes the byte array into a string using the given encoding.
				/// if no encoding is given, <see cref="Encoding"/> is used, or the default encoding if that is null.
				/// </summary>
				/// <param name="encoding">encoding type of the message, see Encoding.GetEncodings()</param>
				/// <returns>the encoded string</returns>
				public string ToEncodedString(Encoding encoding = null)
				{
						if (_bytes.Count == 0)
								return "";
						if (encoding == null)
								encoding = Encoding ?? DefaultEncoding;
						var res = encoding.GetString(_bytes.ToArray()); //raw byte data as text
						return res;
				}

				public void Clear()
				{
						_bytes.Clear();
						LastReceived = FirstReceived = null;
				}
				public bool StartsWith(RawData oldData)
				{
						int count = oldData.Length;
						if (this.Length < count)
								return false;
						return _bytes.Take(count).SequenceEqual(oldData._bytes);
				}

				public byte[] AsArray
				{
						get { return _bytes.ToArray(); }
				}

				public bool ContainsAny(params byte[] needles)
				{
						foreach (var a in _bytes)
								foreach (var b in needles)
										if (a == b)
												return true;
						return false;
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
			
		}
}
