/*
 * Gives TimeValue, through its TypeConverter attribute, the generic unit-value conversion without
 * changes.
 */
namespace IXNODEX
{
    public class TimeValueConverter : UnitValueConverter<TimeValue, TimeUnit>
    {
    }
}
