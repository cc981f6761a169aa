/*
 * Immutable value that pairs a long index with an int character position. Both are set only by the
 * constructor and exposed read-only.
 */
using System;

namespace IXNODEX.BalanceConnection.GUI
{
    internal struct BytePositionInfo
    {
        private long _index;

        public int CharacterPosition
        {
            get { return _characterPosition; }
        }
        private int _characterPosition;

        public long Index
        {
            get { return _index; }
        }

        public BytePositionInfo(long index, int characterPosition)
        {
            _index = index;
            _characterPosition = characterPosition;
        }
    }
}
