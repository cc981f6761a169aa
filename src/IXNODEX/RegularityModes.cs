/*
 * Lists recurrence intervals whose values are char codes, with German display text in Description
 * attributes. Error is 0 by position. StatTimeBase reuses Daily, Weekly, MonthlyDay and Yearly, so
 * renumbering any of them also changes StatTimeBase.
 */
using System.ComponentModel;

namespace IXNODEX {
    public enum RegularityModes {
        [Description("Fehler")]
        Error,
        [Description("keine")]
        None = 45,                          // '-'
        [Description("sekündlich")]
        EverySecond = 115,                  // 's'
        [Description("minütlich")]
        Minutely = 110,                     // 'n'
        [Description("stündlich")]
        Hourly = 72,                        // 'H'
        [Description("täglich")]
        Daily = 68,                         // 'D'
        [Description("wöchentlich")]
        Weekly = 87,                      // 'W'
        [Description("monatlich am x. Tag")]
        MonthlyDay = 77,                    // 'M'
        [Description("monatlich am ersten Wochentag")]
        MonthlyWeekday = 78,                // 'N'
        [Description("jährlich")]
        Yearly = 89                         // 'Y'
    }
}
