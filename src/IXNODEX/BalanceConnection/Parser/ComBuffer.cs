/*
 * Keeps a byte buffer of incoming character data, capped at MaxBytes by dropping the oldest bytes.
 * Every access to the underlying RawData runs under the public Lock object, which callers can also
 * take to keep the buffer steady across several calls. Changed fires after appends, removals and
 * clears, outside the lock. Text views decode the bytes with the current Encoding.
 */
using System;
using IXNODEX;
using System.Text;
using System.Linq;

namespace IXNODEX.BalanceConnection.Parser {

  /// <summary>
  /// Bytebuffer for character data.
  /// </summary>
  public class ComBuffer {

    public delegate void ChangedEventHandler();
    public event ChangedEventHandler Changed;

    public int MaxBytes { get; set; }
    public Encoding Encoding { get; set; }

    /// <summary>
    /// Public so that parsers can hold it across several buffer calls. Monitor locks are
    /// re-entrant, so the inner locks still succeed.
    /// </summary>
    public readonly object Lock = new object();

    private RawData _data;

    public ComBuffer(Encoding encoding, int maxBytes) {
      Encoding = encoding.ThrowIfNull();
      MaxBytes = maxBytes;
      _data = new RawData("", encoding);
    }

    protected void OnChanged() {
      Changed?.Invoke();
    }

    public byte[] Content {
      get { 
        lock(Lock) { 
          // Returns a new array, so later changes to the buffer do not affect the caller's copy.
          return _data.Content.ToArray(); 
        }
      }
    }

    /// <summary>
    /// Get current buffer as string.
    /// </summary>
    public string ContentAsString {
      get {
        return Encoding.GetString(Content);
      }
    }

    /// <summary>
    /// Interprets buffer as string and splits it to lines.
    /// </summary>
    /// <param name="newlineChars">the charaters which are interpreted as a start of a new line</param>
    public string[] GetContentAsLines(bool onlyFullLines, char[] newlineChars) {
      return GetContentAsLines(onlyFullLines, newlineChars.Select(c => c.ToString()).ToArray());
    }

    /// <summary>
    /// Interprets buffer as string and splits it to lines
    /// </summary>
    /// <param name="newlineChars">the charaters which are interpreted as a start of a new line</param>
    public string[] GetContentAsLines(bool onlyFullLines, string[] newlineChars) {
      var s = ContentAsString;
      var lines = s.Split(newlineChars, StringSplitOptions.None);

      // Example: with "\r" and "\n" as separators, "a\r\nb\r\n" splits into "a","","b","","".
      // Because it ends with a separator, the last piece is dropped and blanks are filtered,
      // giving "a","b". Without the trailing newline, "a\r\nb" returns "a","","b" unfiltered.
      if(newlineChars.Any(cs => s.EndsWith(cs))) 
        return lines.Take(lines.Length - 1).Where(l => !l.IsNullOrWhitespace()).ToArray();
      else
        return lines;
    }

    public int Length {
      get {
        lock(Lock) {
          if(_data == null) return 0;
          return _data.Length;
        }
      }
    }

    /// <summary>
    /// Appends the string to buffer
    /// </summary>
    public void Append(string str) {
      Append(Encoding.GetBytes(str));
    }

    public void Append(byte[] bytes) {
      lock(Lock) {
        _data.Append(bytes);
        int c = _data.Length;
        // Drops the oldest bytes past the cap. For example, with MaxBytes 10240, a length of 10300
        // removes the first 60 bytes.
        if(c > MaxBytes)
          _data.RemoveFromStart(c - MaxBytes);
      }
      // An empty append raises no event. The event fires after the lock is released.
      if(bytes.Length > 0)
        OnChanged();
    }

    public void Append(RawData bytes) {
      Append(bytes.Content.ToArray());
    }

    /// <summary>
    /// Remove bytes from the buffer. no-op of count is zero
    /// </summary>
    public void RemoveFromStart(int count) {
      lock (Lock) {
        _data.RemoveFromStart(count);
      }
      if(count > 0)
        OnChanged();
    }

    /// <summary>
    /// Truncates the current content of the buffer
    /// </summary>
    public void Clear() {
      lock (Lock) {
        _data.Clear();
      }
      // Fires even when the buffer was already empty.
      OnChanged();
    }

    /// <summary>
    /// Return true if the buffer contains any of the given characters.
    /// </summary>
    public bool ContainsAny(params byte[] needles) {
      lock (Lock) {
        return _data.ContainsAny(needles);
      }
    }

    public int GetPositionOfNthChar(byte[] chrs, int targetN, bool trimStart, bool skipMultiple) {
      lock (Lock) {
        return _data.GetPositionOfNthChar(chrs, targetN, trimStart, skipMultiple);
      }
    }

    public RawData Take(int bytesCnt) {
      lock (Lock) {
        return _data.Take(bytesCnt);
      }
    }

    public int GetPositionOfLast(char[] needles) {
      // Each character is first encoded with the buffer's current Encoding.
      var byteNeedles = Encoding.GetBytes(needles);
      return GetPositionOfLast(byteNeedles);
    }

    public int GetPositionOfLast(byte[] needles) {
      lock (Lock) {
        return _data.IndexOfLast(needles);
      }
    }

    /// <summary>
    /// Returns position of nth line
    /// </summary>
    /// <param name="endOfLine">if true, position of end of line instead of beginning</param>
    public int GetPositionOfNthLine(int lineNumber, bool endOfLine) {
      lock (Lock) {
        return _data.GetPositionOfNthLine(lineNumber, endOfLine);
      }
    }

  }

  /// <summary>
  /// Configuration of a ComParser
  /// </summary>
  [Serializable]
  public class ParserConfiguration {
    public static void EnsureLoaded() {
    }
  }
}
