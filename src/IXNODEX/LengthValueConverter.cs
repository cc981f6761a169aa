namespace IXNODEX
{
    public class LengthValueConverter : UnitValueConverter<LengthValue, LengthUnit>
    {
    }
}
