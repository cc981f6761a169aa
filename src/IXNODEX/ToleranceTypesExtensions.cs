using System;

namespace IXNODEX
{
    public static class ToleranceTypesExtensions
    {
        public static string GetUnitString(this ToleranceTypes tolType, string absUnitString)
        {
            switch(tolType)
            {
                case ToleranceTypes.Absolute:
                    return absUnitString;
                case ToleranceTypes.RelativePercent:
                    return "%";
                case ToleranceTypes.RelativeExponential:
                    return ""; // yes for simplicity it is ok to return an empty string here, as it doesn't make any sense to add any given unit
            }
            throw new NotImplementedException();
        }
    }
}
