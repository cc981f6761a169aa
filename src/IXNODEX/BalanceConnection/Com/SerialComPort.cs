/*
 * Enumerates the machine's serial ports and matches ports by name. GetPortsAvailable either
 * returns bare names from SerialPort.GetPortNames or, by default, queries WMI Win32_PnPEntity for
 * device display names. Each display name is split into a port name and a description, and the
 * list is sorted numerically and cached in static fields guarded by one lock. The cache lifetime
 * adapts to how long the last WMI query took, and a failed query falls back to the bare-name list.
 * PortDesc holds one port's name and description and converts to and from the "NAME [description]"
 * text form.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management;
using log4net;
using System.Linq;
using static IXNODEX.Helper;
using System.Text.RegularExpressions;

namespace IXNODEX.BalanceConnection.Com
{
    public abstract class SerialComPort : ComPort
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SerialComPort));

        protected string _devDescription;

        private static object _portDescCacheLock = new object();
        /// <summary>
        /// Shared across all instances: the last resolved list, when it was stored, and how long
        /// the WMI query took, which sets how long the list stays fresh.
        /// </summary>
        private static IEnumerable<SerialComPort.PortDesc> _portDescCache = null;
        private static DateTime _portDescCacheDate;
        private static TimeSpan? _portDescLastResolveDuration;

        public abstract string PortName { get; }
        /// <summary>
        /// Two serial ports are the same port when their names match ignoring case, so "com3"
        /// equals "COM3"; any non-serial port never matches.
        /// </summary>
        protected override bool EqualsPort(IComPort other) 
        {
            SerialComPort p = other as SerialComPort;
            if (p == null)
                return false;
            if (PortName.EqualsCaseInsensitive(p.PortName))
                return true;
            return false;
        }

        #region PortDesc
        public class PortDesc
        {
            public string PortName { get; set; }
            public string Description { get; set; }

            public PortDesc()
            {
            }
            public PortDesc(string portName,string description)
            {
                PortName = portName;
                Description = description;
            }

            /// <summary>
            /// Only PortName takes part in equality and hashing; two entries for the same port with
            /// different descriptions compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || (this.GetType() != obj.GetType()))
                    return false;
                return PortName == (((PortDesc)obj).PortName);
            }

            public override int GetHashCode()
            {
                if (PortName == null) return 0;
                return PortName.GetHashCode();
            }

            public class Comparer : IComparer<PortDesc>
            {
                /// <summary>
                /// Strips "COM" and compares the remaining numbers, so COM9 (9) sorts before COM10
                /// (10: 9 - 10 = -1), where a plain string compare would put COM10 first; names
                /// without a number fall back to string order.
                /// </summary>
                public int Compare(PortDesc x, PortDesc y)
                {
                    if(x.PortName == null || y.PortName == null)
                        return -10000;
                    string portX = x.PortName.Replace("COM", "");
                    string portY = y.PortName.Replace("COM", "");

                    int? numX = Numbers.TryString2Int(portX, false);
                    int? numY = Numbers.TryString2Int(portY, false);

                    if (numX != null && numY != null)
                        return numX.Value - numY.Value;
                    else
                        return portX.CompareTo(portY);
                }
            }

            /// <summary>
            /// Produces the text form that ParsePortDesc reads back, e.g. "COM3 [USB Serial]", or
            /// just "COM3" when the description is blank.
            /// </summary>
            public override string ToString()
            {
                string res = PortName;
                if (!Description.IsNullOrWhitespace())
                    res += " [" + Description + "]";
                return res;
            }

            public static PortDesc ParsePortDesc(string s)
            {
                s = (s ?? "").Trim();

                // The lazy name group stops before an optional trailing bracket: "COM3 [USB
                // Serial]" gives name "COM3" and desc "USB Serial", while "COM3" alone leaves desc
                // unmatched, so Description becomes null.
                Match m = Regex.Match(s, @"^(?<name>.*?)(\s*\[(?<desc>.*?)\])?$");
                if (m == null || !m.Success)
                    return null;

                return new PortDesc()
                {
                    PortName = m.Groups["name"].Value,
                    Description = m.Groups["desc"].Success ? m.Groups["desc"].Value : null,
                };
            }
        }
        #endregion

        /// <summary>
        /// Uses the cached, described list; the match is case-sensitive, and resolved names are
        /// upper-cased.
        /// </summary>
        public static PortDesc GetPortDescription(string portName)
        {
            var qry = SerialComPort.GetPortsAvailable();
            return qry.FirstOrDefault(p => p.PortName == portName);
        }

        /// <summary>
        /// Without descriptions, nothing is cached and WMI is not queried.
        /// </summary>
        public static IEnumerable<PortDesc> GetPortsAvailable(bool resolveDescription=true,bool allowCache=true)
        {
            if(!resolveDescription)
            {
                _logger.Debug("Resolving ports without names...");
                List<PortDesc> portsW = SerialPort.GetPortNames().Select(p => new PortDesc() { PortName = p.ToUpper() }).ToList();
               _logger.Debug("done.");
                return portsW;
            }
            lock(_portDescCacheLock)
            {
                // Freshness window is ten times the last WMI duration, at least 5 s: an 800 ms
                // query keeps the cache for 8 s, while a 200 ms query gives 2 s, which is raised
                // to 5 s.
                TimeSpan delay = TimeSpan.Zero;
                if (_portDescLastResolveDuration != null)
                    delay = _portDescLastResolveDuration.Value.Multiply(10);
                if (delay.TotalSeconds < 5)
                    delay = TimeSpan.FromSeconds(5);
                if (allowCache && _portDescCache != null && DateTime.Now - _portDescCacheDate < delay)
                    return _portDescCache;
            }
            try
            {

                // The WMI query runs outside the lock, so concurrent callers with a stale cache
                // may each query; the last to finish overwrites the cache.
                IEnumerable<PortDesc> ports = GetPortsAvailableWithDescriptionInternal();
                lock(_portDescCacheLock)
                {
                    _portDescCache = ports;
                    _portDescCacheDate = DateTime.Now;
                    return _portDescCache;
                }
            }
            catch(Exception)
            {
                _logger.Error("GetPortsAvailableWithDescriptionInternal exception");
                // Falls back to bare port names and leaves the existing cache untouched.
                return GetPortsAvailable(false,false);
            }
        }
        /// <summary>
        /// Records the query's elapsed time in _portDescLastResolveDuration, which drives the cache
        /// window in GetPortsAvailable.
        /// </summary>
        static private IEnumerable<PortDesc> GetPortsAvailableWithDescriptionInternal()
        {
            List<PortDesc> ports = new List<PortDesc>();
            _logger.Debug("Resolving ports with description from WMI...");
            using (var stopwatch = ExtensionsLogger.Stopwatch(_logger))
            {
                // Selects devices of the given class GUID or whose name contains "(COM" followed
                // by a digit.
                using (ManagementObjectSearcher searcher =
                            new ManagementObjectSearcher("root\\CIMV2",
                            @"SELECT * FROM Win32_PnPEntity WHERE ClassGuid=""{4d36e978-e325-11ce-bfc1-08002be10318}"" OR Name LIKE '%(COM[0-9]%'"))
                {
                    List<ManagementBaseObject> searchRes = searcher.Get().Cast<ManagementBaseObject>().ToList();
                    _logger.Debug("Search completed.");
                    foreach (ManagementBaseObject q in searchRes)
                    {
                        // Entries whose name cannot be parsed are logged and skipped, so one bad
                        // device does not drop the whole list.
                        string desc = q["Name"]?.ToString() ?? "";
                        try
                        {
                            string portName = ExtractPortNameFromWMI(desc);
                            if (portName == null)
                                continue;
                            desc = ExtractPortDescFromWMI(desc);
                            ports.Add(new PortDesc() { PortName = portName.ToUpper(), Description = desc });
                        }
                        catch (Exception exc)
                        {
                            _logger.Error("Failed parsing COM port desc '"+desc+"': "+exc.Message);
                        }
                    }
                }

                ports.Sort(new PortDesc.Comparer());
                _portDescLastResolveDuration = stopwatch.Elapsed;
            }
            _logger.Debug("complete.");
            return ports;
        }

        /// <summary>
        /// Takes the text inside the last parentheses: "USB Serial Port (COM3)" gives "COM3";
        /// without "(" or a following ")" it returns null.
        /// </summary>
        static private string ExtractPortNameFromWMI(string s)
        {
            int pos = s.LastIndexOf("(");
            if (pos < 0) return null;
            string s1 = s.Substring(pos + 1);
            pos = s1.LastIndexOf(")");
            if (pos < 0) return null;
            return s1.Substring(0, pos);
        }

        /// <summary>
        /// Keeps the text before the last "(", also dropping the character just before it: "USB
        /// Serial Port (COM3)" gives "USB Serial Port".
        /// </summary>
        static private string ExtractPortDescFromWMI(string s)
        {
            int pos = s.LastIndexOf("(");
            if (pos < 0) return null;
            return s.Substring(0, pos - 1);
        }
    }
}
