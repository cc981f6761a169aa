using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Counters start at zero measurements and batch file 1. The last save date is today's date in
    /// UTC, with no time part.
    /// </summary>
    [Serializable]
    internal class FileOutputPortState
    {
        public int CurrentMeasurementCount { get; set; } = 0;
        public int LastBatchFileNumber { get; set; } = 1;
        public DateTime LastSaveUtc { get; set; } = DateTime.UtcNow.Date;
    }
}
