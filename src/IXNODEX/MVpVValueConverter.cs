/*
 * Takes all text conversion from the generic UnitValueConverter base.
 */
namespace IXNODEX
{
    public class MVpVValueConverter : UnitValueConverter<MVpVValue, MVpVUnit>
    {
    }
}
