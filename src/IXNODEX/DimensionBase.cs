/*
 * Separator and unit label shared by dimension and coordinate parsers.
 */
namespace IXNODEX
{
    public abstract class DimensionBase
    {
        public const char Separator = 'x'; //(4002)x(2002)x(1505)mm

        public const string Unit = "mm"; //(4002)x(2002)x(1505)mm
    }
}
