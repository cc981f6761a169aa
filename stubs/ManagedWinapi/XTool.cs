// Part of the ManagedWinapi / Windows typing stand-ins (see SystemWindow.cs, KeyInput.cs): runs the
// X tools (xdotool from Debian's xdotool, xprop from x11-utils) that answer for the Windows calls
// under X (Xvfb). Without DISPLAY or without the tools every call gives null.
using System;
using System.Diagnostics;

namespace ManagedWinapi
{
    internal static class XTool
    {
        /// <summary>The tool's standard output, or null when it failed, was not found or took longer than 5 s.</summary>
        public static string Run(string tool, params string[] args)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return null;
            var psi = new ProcessStartInfo(tool)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true,
            };
            psi.Arguments = string.Join(" ", Array.ConvertAll(args, Quote));
            try
            {
                using (var p = Process.Start(psi))
                {
                    var output = p.StandardOutput.ReadToEndAsync();
                    p.StandardError.ReadToEndAsync();
                    if (!p.WaitForExit(5000))
                    {
                        try { p.Kill(); } catch { }
                        return null;
                    }
                    return p.ExitCode == 0 ? output.Result : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Quote(string arg) => "\"" + arg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
