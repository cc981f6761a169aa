using CommandLine;
using IXNODEX;
using log4net;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace IXNODEX
{
    public abstract class KERNGUICommandLineOptions : IXNODEXCommandLineOptions
    {
        private static readonly ILog _logger =
            LogManager.GetLogger(typeof(KERNGUICommandLineOptions));

        /// <summary>
        /// Process ID that is to be restarted, only set if a process is restarted via RestartApplication.
        /// </summary>
        [Option('x', nameof(RestartPID), HelpText = "Restart of the application running")]
        public string RestartPID { get; set; }

        /// <summary>
        /// Handles the restart wait if necessary.
        /// </summary>
        public void HandleRestartPID()
        {
            if (RestartPID == null) return;
            _logger.Info($"Waiting for other process {RestartPID} to exit.");
            try
            {
                Process otherProcess = Process.GetProcessById(int.Parse(RestartPID));
                otherProcess.WaitForExit(60_000);
            }
            catch (Exception e)
            {
                _logger.Error($"Other process {RestartPID} not found:\n\n{e.Flatten()}");
            }
        }

        public static void RestartApplication()
        {
            // get this process id (to restart)
            int currentProcessId = Process.GetCurrentProcess().Id;

            // build our arguments
            string args = $"--{nameof(RestartPID)}={currentProcessId}";

            // restart ourselves
            Process.Start(Application.ExecutablePath, args);
            System.Windows.Forms.Application.Exit();
        }
    }
}
