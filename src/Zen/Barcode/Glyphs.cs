namespace Zen.Barcode
{
    public enum Code128SpecialGlyph
    {
        None,
        StartSetA,
        StartSetB,
        StartSetC,
        SwitchToA,
        SwitchToB,
        SwitchToC,
        Func1,
        Func2,
        Func3,
        Func4,
        Shift,
        Stop,
        Terminal
    }

    public interface IGlyph
    {
        char Character { get; }
    }

    public interface IBarGlyph : IGlyph
    {
        short BitEncoding { get; }
    }

    public interface IBinaryPitchGlyph : IBarGlyph, IGlyph
    {
        short WidthEncoding { get; }
    }

    public interface IVaryLengthGlyph : IBarGlyph, IGlyph
    {
        short BitEncodingWidth { get; }
    }

    /// <summary>Detailed description of the encoding mode can be found in the specification 
    /// ISO/IEC 18004:2000 - Section 8.4. In the current implementation automatic switching
    /// between the encoding modes is not implemented.</summary>
    public enum QrEncodeMode
    {
        /// <summary>The QrSymbolDataFormat is byte mode. 8-bit byte data is encoded 
        /// in the QR Code symbol.</summary>
        Byte,
        /// <summary>The QrSymbolDataFormat is numeric. Decimal digits (0-9) data is encoded 
        /// using 10 bits for three digits.</summary>
        Numeric,
        /// <summary>The QrSymbolDataFormat is alphanumeric. Up to forty-five different input
        /// values are represented using 11 bits for two input values.</summary>
        AlphaNumeric
    }

    /// <summary>Error correction is one of the main features of QR Codes and is based
    /// on Reed-Solomon codes. There are four levels defined: Level L -> 7%, M -> 15%, 
    /// Q -> 25%, H -> 30% numbers denoting the restoration capacity of the QR Code.</summary>
    public enum QrErrorCorrection
    {
        M,
        L,
        H,
        Q
    }
}
