using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ManagedWinapi.Windows;

namespace IXNODEX.BalanceConnection.Remote
{
    /// <summary>
    /// How a target window is found again: by its process name (equal, without regard to case, a
    /// trailing ".exe" ignored), a part of its title or a part of its class name (contained, without
    /// regard to case), its handle, any window (All), or all of several identifications together
    /// (And). Stored as XML.
    /// </summary>
    public class WindowIdentification
    {
        public enum WaysOfIdentification
        {
            All,
            ProcessName,
            Title,
            ClassName,
            Handle,
            And,
        }

        public WaysOfIdentification WayOfIdentification { get; set; }

        public string TextIdentifier { get; set; }

        public long Handle { get; set; }

        public List<WindowIdentification> SubIdentifications { get; set; } = new List<WindowIdentification>();

        public static WindowIdentification All() => new WindowIdentification { WayOfIdentification = WaysOfIdentification.All };

        public static WindowIdentification FromProcessName(string processName) =>
            new WindowIdentification { WayOfIdentification = WaysOfIdentification.ProcessName, TextIdentifier = processName };

        public static WindowIdentification FromTitlePart(string titlePart) =>
            new WindowIdentification { WayOfIdentification = WaysOfIdentification.Title, TextIdentifier = titlePart };

        public static WindowIdentification FromClassNamePart(string classNamePart) =>
            new WindowIdentification { WayOfIdentification = WaysOfIdentification.ClassName, TextIdentifier = classNamePart };

        public static WindowIdentification FromHandle(SystemWindow window) =>
            new WindowIdentification { WayOfIdentification = WaysOfIdentification.Handle, Handle = window.HWnd.ToInt64() };

        public static WindowIdentification And(WindowIdentification a, WindowIdentification b) =>
            new WindowIdentification { WayOfIdentification = WaysOfIdentification.And, SubIdentifications = { a, b } };

        /// <summary>This identification and all below it.</summary>
        [XmlIgnore]
        public IEnumerable<WindowIdentification> HierarchyFlattened =>
            new[] { this }.Concat(SubIdentifications.SelectMany(s => s.HierarchyFlattened));

        public bool Matches(SystemWindow window)
        {
            if (window == null)
                return false;
            switch (WayOfIdentification)
            {
                case WaysOfIdentification.All:
                    return true;
                case WaysOfIdentification.ProcessName:
                    var wanted = TextIdentifier ?? "";
                    if (wanted.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                        wanted = wanted.Substring(0, wanted.Length - 4);
                    return string.Equals(window.Process?.ProcessName, wanted, StringComparison.OrdinalIgnoreCase);
                case WaysOfIdentification.Title:
                    return Contains(window.Title, TextIdentifier);
                case WaysOfIdentification.ClassName:
                    return Contains(window.ClassName, TextIdentifier);
                case WaysOfIdentification.Handle:
                    return window.HWnd.ToInt64() == Handle;
                case WaysOfIdentification.And:
                    return SubIdentifications.All(s => s.Matches(window));
                default:
                    return false;
            }
        }

        private static bool Contains(string text, string part) =>
            text != null && text.IndexOf(part ?? "", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>The first window that matches, or null.</summary>
        public SystemWindow GetMatchingWindow()
        {
            if (WayOfIdentification == WaysOfIdentification.Handle)
            {
                var window = new SystemWindow(new IntPtr(Handle));
                return window.IsValid() ? window : null;
            }
            return SystemWindow.AllToplevelWindows.FirstOrDefault(Matches);
        }

        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(WindowIdentification));

        public string ToXml()
        {
            using (var writer = new StringWriter())
            {
                _serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>The identification written by ToXml; null for empty text.</summary>
        public static WindowIdentification ParseXml(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                return null;
            using (var reader = new StringReader(xml))
                return (WindowIdentification)_serializer.Deserialize(reader);
        }
    }
}
