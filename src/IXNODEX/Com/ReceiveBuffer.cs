using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

namespace IXNODEX.Com
{
	public class ReceiveBuffer
	{
		public byte[] Data { get; private set; }
		public object SyncRoot { get; private set; }

		public DateTime? FirstReceived { get; private set; }
		public DateTime? LastReceived { get; private set; }

		public byte[] NewlineChars = { 13, 10 };
		
		public ReceiveBuffer()
		{
			Data = new byte[0];
			SyncRoot = new object();
		}

		public int Length { get { return Data.Length; } }



		public void Add(byte[] data)
		{
			Add(data, data.Length);
		}

		public void Add(byte[] data, int receivedCount)
		{
			LastReceived = DateTime.Now;
			if(Length == 0) FirstReceived = LastReceived;

			lock(SyncRoot)
			{
				var previous = this.Data;
				int previousLength = previous.Length;
				Data = new byte[this.Data.Length + receivedCount];

				// Copy previous buffered array.
				Array.Copy(previous, Data, previousLength);

				// Append fresh data.
				Array.Copy(data, 0, Data, previousLength, receivedCount);
			}
		}

		public void Clear()
		{
			lock(SyncRoot)
			{
                  this.Data = new byte[0];
			}
		}

		/// <param name="matches">Treated as 'OR' condition, i.e. any of these: {'\r', '\n'}.</param>
		/// <param name="useLastMatchOfFirstGroup">
		/// e.g. '[\n][\r]' (no empty line before) -> index of '\n'.
		/// e.g. '[\r\n]' (empty line before) -> index of '\n' (because '\r' is in first group of matches).
		/// e.g. '[\n][\r\n]' (empty line before) -> index of '\r' (because '\r' could be treated as first group).
		/// </param>
		public int IndexOfFirst(bool useLastMatchOfFirstGroup, params byte[] matches)
		{
			lock(SyncRoot)
			{
				int result = 0;

				// Just find any.
				int lastMatchIndex = -1;
				foreach(byte b in this.Data)
				{
					if(matches.Contains(b))
					{
						lastMatchIndex = result;
						if(!useLastMatchOfFirstGroup)
							return result;
					}
					else
					{
						// Return last match, because we are leaving the match-group.
						if(lastMatchIndex != -1)
							return lastMatchIndex;
					}

					result++;
				}

				return lastMatchIndex;
			}
		}

		public byte[] ExtractLine()
		{
			return ExtractLine(NewlineChars);
		}

		public byte[] ExtractLine(byte[] newlineChars)
		{
			lock(SyncRoot)
			{
				int endOfLine = IndexOfFirst(true, newlineChars);
				if(endOfLine < 0) return null;

				return ExtractStart(endOfLine + 1);
			}
		}

		public byte[] ExtractStart(int length)
		{
			length = Math.Min(length, this.Length);
			byte[] result = ReadStart(length);

			// Remove first length entries from buffer.
			int restLength = Length - length;
			if(restLength <= 0)
				this.Clear();
			else
			{
				var previous = this.Data;
				Data = new byte[restLength];
				Array.Copy(previous, length, Data, 0, restLength);
			}

			FirstReceived = DateTime.Now;

			return result;
		}

		public byte[] ReadStart(int length)
		{
			byte[] result = new byte[length];
			Array.Copy(Data, result, length);
			return result;
		}

		public string ExtractASCIIStringUntil(string endMarker, bool removeMarker)
		{
			lock(SyncRoot)
			{
				string data = Encoding.ASCII.GetString(this.Data);
				int endIndex = data.IndexOf(endMarker);

				// Don't clear any data if endMarker is not yet found.
				if(endIndex < 0) return null;

				byte[] result = ExtractStart(endIndex);
				if(removeMarker) ExtractStart(endMarker.Length);

				return Encoding.ASCII.GetString(result);
			}
		}
	}
}
