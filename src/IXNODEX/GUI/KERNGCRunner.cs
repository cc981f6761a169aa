using log4net;
using System;
using System.Runtime;
using Timer = System.Timers.Timer;

namespace IXNODEX.GUI
{
    /// <summary>
    /// Runs the garbage collector manually on a timer to release memory.
    /// </summary>
    public static class KERNGCRunner
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(KERNGCRunner));

        /// <summary>
        /// Garbage collector timer...
        /// </summary>
        private static Timer _gcTimer;

        /// <summary>
        /// Installs the GC runner as a timer...
        /// </summary>
        public static void Install()
        {
            _gcTimer = new Timer(600000d /*every 10 minutes*/);

            _gcTimer.Elapsed += _gcTimer_Elapsed;
            _gcTimer.Start();

            _logger.Info("GC timer started. Running every 10 minutes...");
        }

        /// <summary>
        /// attempt to run the gc...
        /// </summary>
        public static void RunGCManually()
        {
            _logger.Info("Running GC manually...");

            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
        }

        /// <summary>
        /// Runs the garbage collection...
        /// </summary>
        static void _gcTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            RunGCManually();
        }
    }
}
