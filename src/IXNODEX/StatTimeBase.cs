/*
 * Day, Week, Month and Year reuse RegularityModes codes, for example Day equals 68; Quarter and
 * Full use their own char codes.
 */
using IXNODEX;

namespace IXNODEX{
    public enum StatTimeBase{
        Day = (int)RegularityModes.Daily,
        Week = (int)RegularityModes.Weekly,
        Month = (int)RegularityModes.MonthlyDay,
        Quarter = 'Q',
        Year = (int)RegularityModes.Yearly,
        Full = 'F',
    }
}
