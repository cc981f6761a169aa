/*
 * Wraps a string that can never be null. The constructor rejects null, and the members expose the
 * text, its length and equality and hashing based on that text.
 */
namespace IXNODEX
{
    public class SageString
    {
        private string _sNotNull;

        public SageString(string s)
        {
            // Null is stopped here, so every other member can use the field without checking it.
            if (s == null)
                throw new IXNODEXArgumentException("string may not be null, use null");
            _sNotNull = s;
        }

        public override string ToString()
        {
            return _sNotNull;
        }

        public int Length => _sNotNull.Length;

        public string AsString => _sNotNull;

        public override bool Equals(object obj)
        {
            if (obj is SageString other)
                return _sNotNull == other._sNotNull;
            return _sNotNull.SafeEquals(obj);
        }

        public override int GetHashCode()
        {
            return _sNotNull.GetHashCode();
        }
    }
}
