/*
 * Glyph types that pair a text character with its bar encoding for barcode rendering. Glyph holds
 * just the character. CompositeGlyph combines two BarGlyph parts under one character,
 * MultisetGlyph maps one bit encoding to a different character per set, and VaryLengthGlyph adds a
 * width for its encoding. Every value is passed to the constructor and only exposed through
 * getters, so glyph instances stay unchanged after construction.
 */
using System;

namespace Zen.Barcode
{
    /// <summary>
    /// Composite glyphs.
    /// </summary>
    public class CompositeGlyph : Glyph
    {
        #region Private Fields
        /// <summary>
        /// Both parts are stored as passed and null is not rejected, so First or Second can return
        /// null.
        /// </summary>
        private BarGlyph _first;
        private BarGlyph _second;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates a new composite glyph.
        /// </summary>
        /// <param name="character">Character.</param>
        /// <param name="first">First bar glyph.</param>
        /// <param name="second">Second bar glyph.</param>
        public CompositeGlyph(char character, BarGlyph first, BarGlyph second) : base(character)
        {
            _first = first;
            _second = second;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets first bar glyph.
        /// </summary>
        public BarGlyph First { get { return _first; } }

        /// <summary>
        /// Gets second bar glyph.
        /// </summary>
        public BarGlyph Second { get { return _second; } }
        #endregion
    }


    /// <summary>
    /// Glyph.
    /// </summary>
    public class Glyph : IGlyph
    {
        #region Private Fields
        /// <summary>
        /// Set once in the constructor; no member changes it afterwards.
        /// </summary>
        private char _character;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates a new glyph
        /// </summary>
        /// <param name="character">Character.</param>
        public Glyph(char character)
        {
            _character = character;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets character.
        /// </summary>
        public char Character { get { return _character; } }
        #endregion
    }

    /// <summary>
    /// Multiset glyphs.
    /// </summary>
    public class MultisetGlyph : BarGlyph
    {
        #region Private Fields
        /// <summary>
        /// Holds the caller's array itself, not a copy, so later changes to that array show through
        /// Sets and GetCharacterBySet. Index 0 is also the character given to the base glyph.
        /// </summary>
        private char[] _characters;
        #endregion

        #region Constructors
        /// <summary>
        /// Instanciates a new multiset glyph.
        /// </summary>
        /// <param name="characters">Characters.</param>
        /// <param name="bitEncoding">Bit encoding.</param>
        public MultisetGlyph(char[] characters, short bitEncoding) : base(characters[0], bitEncoding)
        {
            // The base call reads characters[0] before this line runs, so a null or empty array
            // fails there and never reaches this assignment.
            _characters = characters;
        }
        #endregion

        #region Public Proerties
        /// <summary>
        /// Gets the number of sets.
        /// </summary>
        public int Sets { get { return _characters.Length; } }

        /// <summary>
        /// Gets the character of a specific set.
        /// </summary>
        /// <param name="set">Set index.</param>
        /// <returns>Character.</returns>
        public char GetCharacterBySet(int set)
        {
            // Valid sets run from 0 to Sets minus one: with three characters, set 2 returns the
            // last one and set 3 throws ArgumentOutOfRangeException.
            if (set < 0 || set >= _characters.Length) throw new ArgumentOutOfRangeException("set", set, "set out of range.");
            return _characters[set];
        }
        #endregion
    }

    /// <summary>
    /// Variable length bitparrern based glyph.
    /// </summary>
    public class VaryLengthGlyph : BarGlyph, IVaryLengthGlyph
    {
        #region Private Fields
        /// <summary>
        /// Stored unchecked; nothing here ties it to the value of the bit encoding.
        /// </summary>
        private short _bitEncodingWidth;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates a glyph
        /// </summary>
        /// <param name="character">Character.</param>
        /// <param name="bitEncoding">Bit encoding.</param>
        /// <param name="bitEncodingWidth">Bit encoding width.</param>
        public VaryLengthGlyph(char character, short bitEncoding, short bitEncodingWidth) : base(character, bitEncoding)
        {
            _bitEncodingWidth = bitEncodingWidth;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets bit encoding width.
        /// </summary>
        public short BitEncodingWidth { get { return _bitEncodingWidth; } }
        #endregion
    }
}
