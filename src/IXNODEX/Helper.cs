/*
 * Static helpers shared across the app: weight and force unit conversion over one lazily built
 * unit table; culture-aware parsing and formatting of numbers, dates, booleans and hex bytes;
 * Windows Forms window placement and DPI scaling; reflection-based type discovery with cached
 * assembly and type lists; XML (de)serialization; unique file naming; and host checks. Startup
 * code sets plain static properties such as GlobalCulture, GetLayoutFolderPath,
 * currentUserInstanceIndex and IsWindowsService, and the helpers read them later. Most helpers
 * stand alone. There are two main chains. In the first, convertToSelectedUnit calls convertToGram
 * or convertToNewton over the shared unit list. In the second, type lookups pass through the
 * assembly cache, then the type cache, then per-assembly loading that logs and swallows load
 * failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

using log4net;

namespace IXNODEX
{

    /// <summary>
    /// Many miscellaneous helper functions
    /// </summary>
    public static class Helper
    {
        #region Logging

        /// <summary>
        /// One log4net logger for the whole class; the reflection helpers write their cache and
        /// type-loading messages through it.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Helper));

        #endregion Logging

        #region Global Constants and Variables

        /// <summary>
        /// Fixed length caps exposed as static readonly fields, so they are set once at type
        /// initialization and cannot be reassigned afterwards.
        /// </summary>
        public static class FormLimitation
        {
            public static readonly int ValueMaxLength = 50;
            public static readonly int DescriptionMaxLength = 250;
            public static readonly int ProtocolMaxLength = 300;
            
        }

        #endregion // Global Constants

        #region Global Applicaton Variables Section

        /// <summary>
        /// HashSize should be a prime. It depends on html text length
        /// </summary>
        public static int hashSize = 397;

        /// <summary>
        /// Appended as " - &lt;index&gt;" to every folder built by GetLayoutPathBasedOnType, so
        /// distinct indexes get distinct layout folders; it is a mutable static shared by all
        /// callers.
        /// </summary>
        public static int currentUserInstanceIndex = 0;

        public static bool IsMicrosoftStoreBuild = false;

        /// <summary>
        /// Plain static forms of the ExtensionsString methods of the same names, for callers that
        /// write Helper.RemoveAnyOf(text, "-"); they are no extension methods themselves, so
        /// text.RemoveAnyOf(...) binds to ExtensionsString alone. A string argument binds to the
        /// IEnumerable&lt;char&gt; overload and removes each of its characters.
        /// </summary>
        public static string RemoveAnyOf(string text, params char[] toRemove)
        {
            return ExtensionsString.RemoveAnyOf(text, (IEnumerable<char>)toRemove);
        }

        public static string RemoveAnyOf(string text, IEnumerable<char> toRemove)
        {
            return ExtensionsString.RemoveAnyOf(text, toRemove);
        }

        public static string RemoveAnyBlanks(string text)
        {
            return ExtensionsString.RemoveAnyBlanks(text);
        }


        #endregion

        #region Bluetooth

        public static bool IsIxnodexBluetoothDevice(string BLEName)
        {
            return Regex.IsMatch(BLEName, @"^W[0-9]+$") 
                || Regex.IsMatch(BLEName, @"^WI[0-9]+$") 
                || BLEName.ToLower().StartsWith("ixnodex") 
                || Regex.IsMatch(BLEName, @"^I[0-9]+$") 
                || Regex.IsMatch(BLEName, @"^WX[0-9]+$") 
                || Regex.IsMatch(BLEName, @"^WLT\d+[\S]+$");
        }

        #endregion Bluetooth

        #region Additional Filepath helper

        public static DateTime? GetLatestActivationDate { get; set; } = null;

        public static string GetLayoutFolderPath { get; set; }

        /// <summary>
        /// Builds "&lt;GetLayoutFolderPath&gt;\FormMainLayout - &lt;index&gt;", or the same with
        /// OSDLayout, using currentUserInstanceIndex. Example: folder F, index 2 and no
        /// isMainLayout give "F\OSDLayout - 2". Only the string is built; the folder is neither
        /// created nor checked, and a null folder path yields a path starting with the backslash.
        /// </summary>
        public static string GetLayoutPathBasedOnType(bool isMainLayout = false)
        {
            return GetLayoutFolderPath + (isMainLayout ? "\\FormMainLayout" : "\\OSDLayout") + " - " + currentUserInstanceIndex.ToString();
        }

        public static bool IsAdminUser { get; set; } = false;
        public static string CurrentUserSID { get; set; }
        public static string CurrentUsername { get; set; }

        /// <summary>
        /// Probes write access by creating and then deleting a uniquely named .tmp file in path, so
        /// the result reflects effective permissions. Any exception gives false, for example a
        /// missing folder, a null path or a failed delete. A failed delete can leave the probe file
        /// behind.
        /// </summary>
        public static bool CheckWriteAccessOfFolder(string path)
        {
            try
            {
                string testFile = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(testFile, "Test");
                File.Delete(testFile);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region System Helpers

        /// <summary>
        /// If no initial culture setting (e.g. from command line) is available, null is returned.
        /// </summary>
        public static CultureInfo GlobalCulture { get; set; }

        public static string InitialCentralizedConfigPath { get; set; }

        /// <summary>
        /// Returns a Windows Forms timer that fires once about 400 ms later, activates form if one
        /// was given and then disables itself. Being a Forms timer, it ticks through the message
        /// loop of the thread that created it, so it must be created on the UI thread. The caller
        /// owns the returned timer; it is not disposed here.
        /// </summary>
        public static Timer TimerFormActivateEvent(Form form = null)
        {
            Timer timer = new Timer();
            timer.Interval = 400;
            timer.Tick += (senderTick, eTick) =>
            {
                if (form != null)
                {
                    form.Activate();
                }
                // Disabling inside the handler makes the timer one-shot; without it the form would
                // be re-activated every 400 ms.
                timer.Enabled = false;
            };
            timer.Enabled = true;
            return timer;
        }
        #endregion

        #region Win-Environment related

        /// <summary>
        /// I'm using to hide some windows or user control panels as I'm switching between different popups or setting tabs.
        /// </summary>
        /// <param name="CloseAllWindows">If True => close all form windows</param>
        public static void CloseSubWindows(bool CloseAllWindows = false)
        {
            // Matches are collected first and closed afterwards because closing a form removes it
            // from Application.OpenForms, and changing that collection while enumerating it
            // throws.
            List<Form> openDropDownWins = new List<Form>();
            foreach (Form win in Application.OpenForms)
            {
                // Forms named FormUserControlHost are always closed; with CloseAllWindows every
                // form except the one named FormMain is closed as well. Matching uses the Name
                // property, not the form type.
                if ((win.Name == "FormUserControlHost") || ((CloseAllWindows) && (win.Name != "FormMain")))
                {
                    openDropDownWins.Add(win);
                }
            }
            foreach (Form win in openDropDownWins)
            {
                win.Close();
            }
        }

        #endregion Win-Environment related

        #region Windows Service

        public static bool IsWindowsService { get; set; }
        public static EventLog EventLogger { get; set; }
        /// <summary>
        /// Routes a message by run mode. As a service it goes to EventLogger when one is set and is
        /// silently dropped otherwise, because a service has no desktop for dialogs. Interactively
        /// it is shown only when showMessageBox is true.
        /// </summary>
        public static void HandleMessageBox(string message, bool showMessageBox = false)
        {
            if (IsWindowsService)
            {
                if (EventLogger != null)
                    EventLogger.WriteEntry(message);
            }
            else
            {
                if (showMessageBox)
                {
                    MessageBox.Show(message);
                }
            }
        }

        /// <summary>
        /// Enumerates every installed service on the local machine, compares each ServiceName with
        /// a fixed service name ignoring case, and returns on the first match.
        /// </summary>
        public static bool IsServiceInstalled()
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                if (service.ServiceName.Equals("IXNODEXBalanceConnectionService", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion // Windows Service

        #region Helper to modify images like icons

        /// <summary>
        /// Compiles the pattern on every call; an invalid pattern throws ArgumentException and a
        /// null input throws ArgumentNullException.
        /// </summary>
        public static bool IsMatch(string input, string pattern)
        {
            Regex regex = new Regex(pattern);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// Renders the icon to a bitmap and stretches it to exactly width by height with bicubic
        /// interpolation, ignoring the aspect ratio. The result is wrapped as a new icon through an
        /// HICON handle.
        /// </summary>
        public static Icon ResizeIcon(Icon icon, int width, int height)
        {
            using (Bitmap bitmap = icon.ToBitmap())
            using (Bitmap resizedBitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(resizedBitmap))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(bitmap, 0, 0, width, height);
                }
                IntPtr hIcon = resizedBitmap.GetHicon();
                try
                {
                    using (Icon tempIcon = Icon.FromHandle(hIcon))
                        return (Icon)tempIcon.Clone();
                }
                finally
                {
                    if (System.Environment.OSVersion.Platform == PlatformID.Win32NT) DestroyIcon(hIcon);
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        #endregion

        #region DPI Control Helper

        /// <summary>
        /// Calculate a new location for the child window avoiding cases that it's breaking your screen border.
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="childForm"></param>
        /// <returns></returns>
        public static Point ChildLocationBasedOnParentWin(Control parentForm, Control childForm)
        {
            // Placement is computed against the outermost container, so passing a nested control
            // still positions the child relative to its whole window.
            Control rootParent = GetTopMostParent(parentForm);
            if (rootParent == null)
                return new Point();
            var parentX = rootParent.Location.X;
            var parentY = rootParent.Location.Y;
            var parentWidth = rootParent.Width;
            var parentHeight = rootParent.Height;

            // Default position: flush against the right edge of the parent window, with the tops
            // aligned.
            var childX = parentX + parentWidth;
            var childY = parentY;

            // checks if parent of child divergences the borders of the working area => move it x-origin back.
            var screen = Screen.FromControl(parentForm);
            // Example: parent at x 1400 with width 400 on a working area 1920 wide, child width
            // 500. childX is 1800, and 1800 + 500 exceeds 1920, so childX becomes 1400 - 510 =
            // 890, which leaves a 10 px gap to the left of the parent.
            if ((childX + childForm.Width) > screen.WorkingArea.Width)
            {
                // Move child window «width of the window+10px» to the left
                childX = parentX - (childForm.Width + 10);
            }

            // If the child fits on neither side but is shorter than the height left beside the
            // parent, it is placed a third of the way across the parent, with its top 4 px
            // below the parent's bottom edge. If it fits neither way, a fixed point right of the working
            // area's middle is returned and the vertical check is skipped. Otherwise a child that
            // would extend below the working area gets its top moved to 120. All checks compare
            // against working-area width and height, not its edge coordinates.
            if (((childX < 0) || (childForm.Width > (screen.WorkingArea.Width - parentWidth))) && (childForm.Height < (screen.WorkingArea.Height - parentHeight)))
            {
                childX = parentX + parentWidth / 3;
                childY = parentY + parentHeight + 4;

            }
            else if ((childX < 0) || (childForm.Width > (screen.WorkingArea.Width - parentWidth)))
                return new Point(screen.WorkingArea.Width / 2 + 80, 120);

            // checks if parent of child divergences the borders of the working area => move it y-origin back.
            childY = childY + childForm.Height > screen.WorkingArea.Height ? 120 : childY;

            Point childPoint = new Point(childX, childY);

            return childPoint;
        }

        /// <summary>
        /// Get the parent control that is on the highest level
        /// </summary>
        /// <param name="control">Control whose root parent is required</param>
        /// <returns></returns>
        public static Control GetTopMostParent(Control control)
        {
            // Follows Parent links until one is null and returns that last control. A control
            // without a parent is returned as is, and a null argument throws.
            for (; control.Parent != null; control = control.Parent);
            return control;
        }


        /// <summary>
        /// The scaling factor is the horizontal DPI divided by 96; it is applied to both dimensions
        /// and truncated toward zero. Example: at 144 DPI the factor is 1.5, so 100 x 30 becomes
        /// 150 x 45. At 120 DPI, 15 x 15 becomes 18 x 18 because 18.75 is truncated. The Graphics
        /// object exists only to read the DPI and is disposed right after.
        /// </summary>
        public static Size GetScaledSize(Size baseSize, Control control)
        {
            using (Graphics g = control.CreateGraphics())
            {
                float dpiX = g.DpiX;
                float scalingFactor = dpiX / 96f; // 96 DPI ist Standard (100% Skalierung)

                int scaledWidth = (int)(baseSize.Width * scalingFactor);
                int scaledHeight = (int)(baseSize.Height * scalingFactor);

                return new Size(scaledWidth, scaledHeight);
            }
        }

        /// <summary>
        /// Same factor as GetScaledSize applied to a single value; example: 10 at 120 DPI is 12.5,
        /// truncated to 12.
        /// </summary>
        public static int GetScaledPoint(int basePoint, Control control)
        {
            using (Graphics g = control.CreateGraphics())
            {
                float dpiX = g.DpiX;
                float scalingFactor = dpiX / 96f; // 96 DPI ist Standard (100% Skalierung)

                int scaledWidth = (int)(basePoint * scalingFactor);

                return scaledWidth;
            }
        }

        #endregion

        #region Graph related

        /// <summary>
        /// Picks an axis step from the span between minX and maxX using fixed bands. A span up to
        /// 0.1 gets 0.01, spans up to 5 and up to 10 both get 1, and a span up to 1000 gets 100.
        /// Above 1000 the step is one tenth of the span's power of ten: 5000 has log10 about 3.7,
        /// floor 3, so the step is 10^2 = 100. A zero or reversed range falls into the first band
        /// and gives 0.01.
        /// </summary>
        public static double CalculateInterval(double minX, double maxX)
        {
            double range = maxX - minX;
            if (range <= 0.1) return 0.01;
            if (range <= 0.5) return 0.1;
            if (range <= 1) return 0.2;
            if (range <= 2) return 0.3;
            if (range <= 5) return 1;
            if (range <= 10) return 1;
            if (range <= 20) return 2;
            if (range <= 50) return 5;
            if (range <= 100) return 10;
            if (range <= 200) return 20;
            if (range <= 500) return 50;
            if (range <= 1000) return 100;
            return Math.Pow(10, Math.Floor(Math.Log10(range)) - 1);
        }

        #endregion Graph related

        #region Geometry

        public static double DegreeToRadian(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        #endregion Geometry

        #region Numbers

        public static class Numbers
        {
            /// <summary>
            /// The value held to the range from min to max: below min gives min, above max gives max.
            /// </summary>
            public static T LimitToRange<T>(T min, T max, T value) where T : IComparable<T>
            {
                return value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
            }

            /// <summary>
            /// The number in the last non-empty line of text (lines split at newLineChar), e.g.
            /// "  123\n 4567\n" gives 4567; with allowDecimals "-12.5 g" gives -12.5. Null when there is none.
            /// </summary>
            public static double? ExtractNumberDigitOfLastLineInString(string text, bool allowDecimals, char newLineChar)
            {
                var line = (text ?? "").Split(newLineChar).Select(l => l.Trim()).LastOrDefault(l => l.Length > 0);
                if (line == null)
                    return null;
                var m = System.Text.RegularExpressions.Regex.Match(line, allowDecimals ? @"[-+]?\s*\d+([.,]\d+)?" : @"[-+]?\s*\d+");
                if (!m.Success)
                    return null;
                return double.Parse(m.Value.Replace(" ", "").Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Formats value with "0" when it has no fractional part, or with the fixed-point
            /// "F&lt;decimalPlaces&gt;" format otherwise, and parses that text back into a double.
            /// With isPattern the format string is returned instead of the number, hence the object
            /// return type. Example: 2.0 gives 2 and pattern "0"; 2.346 with 2 places gives 2.35
            /// and pattern "F2". Formatting and parsing both use the current culture, so the round
            /// trip stays consistent.
            /// </summary>
            public static object FormatValue(double value, int decimalPlaces, bool isPattern = false)
            {
                double formatValue;
                string formatPattern = "";

                if (value % 1 == 0) // Check if the value is an integer
                {
                    formatPattern = "0"; // Integer format
                    double.TryParse(value.ToString(formatPattern), out formatValue);
                }
                else
                {
                    formatPattern = $"F{decimalPlaces}"; // Fixed-point format with specific decimal places
                    double.TryParse(value.ToString(formatPattern), out formatValue);
                }

                if (isPattern)
                {
                    return formatPattern;
                }

                return formatValue;
            }

            /// <summary>
            /// Builds a custom format with one mandatory integer digit and exactly digits mandatory
            /// decimals, so trailing zeros are kept. Example: digits 2 gives "{0:######0.00}",
            /// turning 3.14159 into "3.14" and 5 into "5.00". With invariant the provider is
            /// GlobalCulture; when that is null, String.Format falls back to the current culture.
            /// More than 100 digits throws.
            /// </summary>
            public static string Format(double x, int digits, bool invariant)
            {
                if (digits > 100)
                    throw new IXNODEXInconsistentDataException("FormatMax: Number of digits given (" + digits + ") not supported.");
                string formatStr = "{0:######0.";
                while (digits-- > 0)
                    formatStr += "0";
                formatStr += "}";
                if (invariant)
                    return String.Format(GlobalCulture, formatStr, x);
                else
                    return String.Format(formatStr, x);
            }

            public static string FormatMax(double x, int maxDigits)
            {
                return FormatMax(x, maxDigits, false);
            }

            /// <summary>
            /// Same as Format but with optional # decimals, so trailing zeros are dropped. Example:
            /// digits 3 gives "{0:######0.###}", turning 2.50 into "2.5" and 2.0 into "2".
            /// </summary>
            public static string FormatMax(double x, int digits, bool invariant)
            {
                if (digits > 100)
                    throw new IXNODEXInconsistentDataException("FormatMax: Number of digits given (" + digits + ") not supported.");
                string formatStr = "{0:######0.";
                while (digits-- > 0)
                    formatStr += "#";
                formatStr += "}";

                if (invariant)
                    return String.Format(GlobalCulture, formatStr, x);
                else
                    return String.Format(formatStr, x);
            }

            /// <summary>
            /// Accepts comma or dot as the decimal separator by turning commas into dots and then
            /// parsing with the invariant culture, so "1,5" and "1.5" both give 1.5. Group
            /// separators are therefore not supported: "1.234,5" has two dots after the replacement
            /// and throws. NumberStyles.Float allows signs and exponents; null throws
            /// ArgumentNullException.
            /// </summary>
            public static double String2Double(string txt)
            {
                if (txt == null)
                    throw new ArgumentNullException("txt");
                string fixedTxt = txt.Replace(",", ".");
                if (fixedTxt.Count(c => c == '.') > 1)
                    throw new Exception("Ambigous number given for String2Double()");
                return Double.Parse(fixedTxt, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
            }

            /// <summary>
            /// The invariant culture always writes a dot separator, regardless of the machine's
            /// culture.
            /// </summary>
            public static string Double2InvariantString(double d)
            {
                return d.ToString(NumberFormatInfo.InvariantInfo);
            }

            public static string Format(double x, int digits)
            {
                return Format(x, digits, false);
            }

            public static string Format(double x)
            {
                return Format(x, false);
            }

            /// <summary>
            /// Without a digit count: double's default text, which shows up to 15 significant
            /// digits and drops trailing zeros, so 12.5 gives "12.5" and 0.1 + 0.2 gives "0.3".
            /// With invariant the separator is always a dot (unlike Format(x, digits, true), which
            /// uses GlobalCulture), so the text reads back through String2Double anywhere.
            /// </summary>
            public static string Format(double x, bool invariant)
            {
                if (invariant)
                    return Double2InvariantString(x);
                return x.ToString();
            }

            /// <summary>
            /// Parses an integer string
            /// </summary>
            /// <param name="text">Source string</param>
            /// <param name="allowHex">Allow hex strings starting with "0x"?</param>
            public static int? TryString2Int(string text, bool allowHex = false)
            {
                // Tries a plain decimal parse with the current culture first. Only if that fails
                // and allowHex is set is a lowercase "0x" prefix stripped and the rest read as
                // hexadecimal. Example: "0x1F" gives 31 with allowHex and null without; "0X1F" is
                // not recognised. Null or unparsable text gives null, never an exception.
                if (text == null)
                    return null;
                int retVal;
                if (int.TryParse(text, out retVal))
                    return retVal;
                if (allowHex)
                {
                    if (text.StartsWith("0x"))
                    {
                        if (int.TryParse(text.Substring(2), NumberStyles.HexNumber, null, out retVal))
                            return retVal;
                    }
                }
                return null;
            }

            /// <summary>
            /// Parses a double string.
            /// </summary>
            /// <param name="txt">The text.</param>
            /// <param name="allowPercent">if set to <c>true</c> a percent string will be parsed to a percent value (0-1).</param>
            /// <returns></returns>
            public static double? TryString2Double(string txt, bool allowPercent = false)
            {
                // Convenience overload that discards the digit count.
                int digitsDummy;
                return TryString2Double(txt, allowPercent, out digitsDummy);
            }

            /// <summary>
            /// Parses a double string.
            /// </summary>
            /// <param name="txt">The text.</param>
            /// <param name="allowPercent">if set to <c>true</c> a percent string will be parsed to a percent value (0-1).</param>
            /// <param name="digits">Out: Number of digits to the right of the comma. If parsing as a percent value, this will include 2 extra digits.</param>
            /// <returns></returns>
            public static double? TryString2Double(string txt, bool allowPercent, out int digits)
            {
                // Normalises comma to dot, rejects text with more than one separator, optionally
                // strips every '%', and parses with the invariant culture. Without allowPercent a
                // '%' makes the parse fail. Digits are counted from the separator to the end of
                // the normalised text. Example: "3,25" gives 3.25 with 2 digits, and "7" gives 7
                // with 0 digits. For percent input the value is divided by 100 and the count is
                // raised by 2. Null, ambiguous or unparsable text returns null with digits 0.
                digits = 0;
                if (txt == null)
                    return null;
                var fixedTxt = txt.Replace(",", ".");
                if (fixedTxt.Count(c => c == '.') > 1)
                    return null;
                var is_percent = false;
                if (allowPercent)
                {
                    is_percent = fixedTxt.Contains('%');
                    if (is_percent)
                        fixedTxt = fixedTxt.Replace("%", "");
                }
                double t;
                if (!double.TryParse(fixedTxt, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out t))
                    return null;

                // calculate number of digits to the right of the comma
                var index = fixedTxt.IndexOf('.');
                if (index < 0)
                    digits = 0;
                else
                    digits = fixedTxt.Length - index - 1;

                if (is_percent)
                {
                    digits = digits + 2;
                    t = t / 100;
                }


                return t;
            }

            public static string ApplyDecimalPointToggle(string value,
                                                         bool decimalPointToggle)
            {
                // Text the IsNullOrWhitespace extension treats as blank, and any text while the
                // toggle is off, is returned unchanged; otherwise commas and dots are swapped by
                // ToggleDecimalDot.
                if (value.IsNullOrWhitespace()) return value;
                if (!decimalPointToggle) return value;

                return ToggleDecimalDot(value);
            }

            /// <summary>
            /// Swaps commas and dots in three passes: commas become a temporary token, dots become
            /// commas, then the token becomes dots. The token keeps the dots written in the first
            /// pass from being turned into commas by the second. Example: "1.234,5" becomes
            /// "1,234.5".
            /// </summary>
            public static string ToggleDecimalDot(string value)
            {
                string tempToken = "_:_;_:_;;_;:;:";
                return value
                    .Replace(",", tempToken)
                    .Replace(".", ",")
                    .Replace(tempToken, ".");
            }

            /// <summary>
            /// value is dynamic, so ToString("F" + precisionDigits) is bound at run time to the
            /// actual type, and a type without such an overload fails only at run time. Example:
            /// 12.346 with unit "g" and 2 digits gives "12.35 g" in a dot culture. With 0 digits
            /// the value is concatenated as it is.
            /// </summary>
            public static string ConcatValueWithUnit(dynamic value, string unit, int precisionDigits = 0)
            {
                if (precisionDigits > 0)
                    value = value.ToString("F" + precisionDigits);
                return value + " " + unit;
            }

            /// <summary>
            /// Left-pads the decimal text with zeros up to desiredLength; longer numbers come back
            /// unchanged. Example: 42 with length 5 gives "00042".
            /// </summary>
            public static string PrependZeros(long number, int desiredLength)
            {
                var str = number.ToString();
                while (str.Length < desiredLength)
                    str = "0" + str;
                return str;
            }

            /// <summary>
            /// Counts the characters after the first separator, treating dot and comma alike, after
            /// trimming. Trailing zeros count, so "3.140" gives 3 and "12" gives 0. A null input
            /// throws.
            /// </summary>
            public static int CountDigits(string val)
            {
                val = val.Replace('.', ',');
                val = val.Trim();
                if (val.IndexOf(",") < 0)
                    return 0;
                return val.Substring(val.IndexOf(",") + 1).Length;
            }

            /// <summary>
            /// Decimals needed to show the number in val completely, exponent included: "0.5" gives
            /// 1, "12" gives 0, "1E-05" gives 5, "2.5E-07" gives 8 and "1.5E+3" gives 0. Meant for
            /// double's default text in any culture, which may switch to exponent form.
            /// </summary>
            public static int CountDigitsToFullyDisplay(string val)
            {
                var parts = val.Trim().ToUpperInvariant().Split('E');
                int exponent = parts.Length > 1 ? int.Parse(parts[1], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture) : 0;
                return Math.Max(0, CountDigits(parts[0]) - exponent);
            }

            /// <summary>
            /// True when x lies within tolerance of the nearest whole number: 16.8 is not close
            /// with 0.0001, 2.01 is close with 0.02.
            /// </summary>
            public static bool IsCloseToInteger(double x, double tolerance)
            {
                return Math.Abs(x - Math.Round(x)) <= tolerance;
            }

            /// <summary>
            /// Number of significant digits of x, leading and trailing zeros not counted, at most
            /// 15: 12.5, 0.0125 and 12500 all give 3. Zero, NaN and the infinities give 0.
            /// </summary>
            public static int GetSignificantDigits(double x)
            {
                if (x == 0 || double.IsNaN(x) || double.IsInfinity(x))
                    return 0;
                var mantissa = Math.Abs(x).ToString("E14", NumberFormatInfo.InvariantInfo).Split('E')[0];
                return mantissa.Replace(".", "").TrimEnd('0').Length;
            }

            /// <summary>
            /// Decimals worth showing for a value with this uncertainty: those whose last place,
            /// 10^-digits, lies nearest to the uncertainty on a log scale. 0.005 gives 2, 0.001 and
            /// 0.003 give 3, 5e-6 gives 5 and 20 gives -1 (tens). Zero, negative, NaN or infinite
            /// uncertainties give int.MinValue, the mark of unset digits.
            /// </summary>
            public static int GuessDigitsFromUncertainty2(double uncertainty)
            {
                if (!(uncertainty > 0) || double.IsInfinity(uncertainty))
                    return int.MinValue;
                return (int)Math.Round(-Math.Log10(uncertainty), MidpointRounding.AwayFromZero);
            }

            /// <summary>
            /// Rounds x up, towards positive infinity, to digits decimals; negative digits round
            /// to tens, hundreds and so on. 1.21 with 1 gives 1.3, 1.2 with 1 stays 1.2 (not 1.3
            /// from the floating noise of 1.2 * 10), 1234 with -2 gives 1300.
            /// </summary>
            public static double RoundUp(double x, int digits)
            {
                return UnshiftDecimals(Math.Ceiling(ShiftDecimals(x, digits)), digits);
            }

            /// <summary>
            /// Rounds x to significantDigits significant digits the usual way (half away from zero)
            /// unless that lowers it by more than relThresholdUntilWhenItsOKToRoundDown of itself;
            /// then it rounds up (the EA-4/02 and DAkkS rule for uncertainties: two digits, 5 %).
            /// The text keeps trailing zeros of the significant digits. With 2 digits and 0.05:
            /// 0.0123 gives "0.012", 0.01261 gives "0.013", 1.049 gives "1.0", 0.995 gives "1.0";
            /// with 0: 1.01 gives "1.1".
            /// </summary>
            public static string RoundUpOnSignificantDigitsAsString(double x, double relThresholdUntilWhenItsOKToRoundDown, int significantDigits)
            {
                if (x == 0 || double.IsNaN(x) || double.IsInfinity(x))
                    return Format(x);
                int digits = significantDigits - (int)Math.Floor(Math.Log10(Math.Abs(x))) - 1;
                double rounded = UnshiftDecimals(Math.Round(ShiftDecimals(x, digits), MidpointRounding.AwayFromZero), digits);
                if (rounded < x && (x - rounded) / Math.Abs(x) > relThresholdUntilWhenItsOKToRoundDown)
                    rounded = RoundUp(x, digits);
                // rounding may carry into a new place (9.96 to 10): keep to significantDigits
                digits = Math.Min(digits, significantDigits - (int)Math.Floor(Math.Log10(Math.Abs(rounded))) - 1);
                return Format(rounded, Math.Max(digits, 0));
            }

            /// <summary>
            /// x moved digits decimal places to the left of the point (x * 10^digits; for negative
            /// digits a division, which keeps whole powers exact). A result within 1e-9 (relative)
            /// of a whole or half number is set to it, so 1.2 at 1 digit gives 12, not
            /// 12.000000000000002, and rounding goes the way the decimal text says.
            /// </summary>
            private static double ShiftDecimals(double x, int digits)
            {
                double power = Math.Pow(10.0, Math.Abs(digits));
                double shifted = digits >= 0 ? x * power : x / power;
                double half = Math.Round(shifted * 2) / 2;
                return Math.Abs(shifted - half) <= 1e-9 * Math.Max(1.0, Math.Abs(shifted)) ? half : shifted;
            }

            private static double UnshiftDecimals(double shifted, int digits)
            {
                double power = Math.Pow(10.0, Math.Abs(digits));
                return digits >= 0 ? shifted / power : shifted * power;
            }
        }

        #endregion

        #region UnitHandler

        public static class UnitHandler
        {
            // Define a field to store the value of the global variable
            private static List<IndividualUnitDataModel> globalFreeVariableComponentsList = new List<IndividualUnitDataModel>();

            
            /// <summary>
            /// Base Unit Conversion for Weight,Force is g, N
            /// </summary>
            public static List<IndividualUnitDataModel> globalVariable
            {
                // Fills the shared list on first access, and again whenever it is found empty,
                // with one entry per supported unit. Each entry is tied to the base unit "g" for
                // weights or "N" for forces. The same list instance is returned every time, so
                // entries that callers add or remove affect every conversion below.
                get
                {
                    if (globalFreeVariableComponentsList.IsNullOrEmpty())
                    {
                        globalFreeVariableComponentsList.AddRange(new List<IndividualUnitDataModel>
                        {
                            new IndividualUnitDataModel("gram", 1, "g", "g", 1),
                            new IndividualUnitDataModel("kilogram", 1000, "g", "kg", 1),
                            new IndividualUnitDataModel("pound", 453.592, "g", "lb", 1),
                            new IndividualUnitDataModel("ounces", 28.3495, "g", "oz", 1),
                            new IndividualUnitDataModel("carat", 0.2, "g", "ct", 1),
                            new IndividualUnitDataModel("millinewton", 0.001, "N", "mN", 1),
                            new IndividualUnitDataModel("newton", 1, "N", "N", 1),
                            new IndividualUnitDataModel("kilonewton", 1000, "N", "kN", 1),
                            new IndividualUnitDataModel("pound-force", 4.44822, "N", "lbf", 1),
                            new IndividualUnitDataModel("kilogram-force", 9.80665, "N", "kgf", 1),
                            new IndividualUnitDataModel("ounce-force", 0.278014, "N", "ozf", 1),
                            new IndividualUnitDataModel("tonne-force", 9806.65, "N", "tf", 1),
                        });
                    }
                    return globalFreeVariableComponentsList;
                }
            }

            /// <summary>
            /// True when some entry's ConversionUnitName equals unit ignoring case; a null unit
            /// matches no named entry.
            /// </summary>
            public static bool IsUnitAvailable(string unit)
            {
                List<IndividualUnitDataModel> matchingConversion = globalVariable.Where(element => 
                    string.Equals(element.ConversionUnitName, unit, StringComparison.OrdinalIgnoreCase)
                ).ToList();


                return !matchingConversion.IsNullOrEmpty();
            }

            /// <summary>
            /// Looks up the unit by name ignoring case and returns conversionValue /
            /// ConversionUnitValue * BaseValue of the first match, expressing the value in that
            /// entry's own base unit. The entry's BaseUnit is not checked, so a force unit is
            /// scaled to newtons here. Example: an entry with BaseValue 1000 and
            /// ConversionUnitValue 1 turns 2.5 into 2500. Only the exact string "g" skips the
            /// lookup; an unknown unit or any exception returns the input unchanged.
            /// </summary>
            public static double convertToGram(double conversionValue, string conversionUnit)
            {
                try
                {
                    if (conversionUnit != "g")
                    {
                        List<IndividualUnitDataModel> convertedValue = globalVariable.Where(element => 
                            string.Equals(element.ConversionUnitName, conversionUnit, StringComparison.OrdinalIgnoreCase)
                        ).ToList();
                        if (!convertedValue.IsNullOrEmpty())
                        {
                            return conversionValue / convertedValue[0].ConversionUnitValue * convertedValue[0].BaseValue;
                        }
                    }
                    return conversionValue;
                }
                catch 
                { 
                    return conversionValue; 
                }
            }

            /// <summary>
            /// Same lookup and formula as convertToGram. Only the exact string "N" skips the
            /// lookup, and any other listed unit, weight or force, is scaled to its own base unit.
            /// </summary>
            public static double convertToNewton(double conversionValue, string conversionUnit)
            {
                try
                {
                    if (conversionUnit != "N")
                    {
                        List<IndividualUnitDataModel> convertedValue = globalVariable.Where(element => 
                            string.Equals(element.ConversionUnitName, conversionUnit, StringComparison.OrdinalIgnoreCase)
                        ).ToList();
                        if (!convertedValue.IsNullOrEmpty())
                        {
                            return conversionValue / convertedValue[0].ConversionUnitValue * convertedValue[0].BaseValue;
                        }
                    }
                    return conversionValue;
                }
                catch
                {
                    return conversionValue;
                }
            }

            /// <summary>
            /// Converts in two steps: the source value is brought to a base unit, then the target
            /// entry's formula is inverted as value / BaseValue * ConversionUnitValue. "g" and "N"
            /// are taken as already in base and "kN" goes through convertToNewton; every other
            /// source unit goes through convertToGram and is tagged with its entry's base unit, or
            /// "g" when unknown. Identical unit strings
            /// return at once. Any exception, such as a null toUnit, returns 0 rather than the
            /// input.
            /// </summary>
            public static double convertToSelectedUnit(double fromValue, string fromUnit, string toUnit)
            {
                try
                {
                    var fromBaseUnit = "";
                    if (fromUnit == toUnit)
                    {
                        return fromValue;
                    }
                    else
                    {
                        var convertedFromValue = fromValue;
                        if ((fromUnit != "g") && (fromUnit != "N") && (fromUnit != "kN"))
                        {
                            convertedFromValue = convertToGram(fromValue, fromUnit);
                            fromBaseUnit = globalVariable.Where(element =>
                                string.Equals(element.ConversionUnitName, fromUnit, StringComparison.OrdinalIgnoreCase)
                            ).Select(element => element.BaseUnit).FirstOrDefault() ?? "g";
                        }
                        else if (fromUnit == "kN")
                        {
                            convertedFromValue = convertToNewton(fromValue, fromUnit);
                            fromBaseUnit = "N";
                        }


                        if ((fromUnit == "g") || (fromUnit == "N"))
                        {
                            fromBaseUnit = fromUnit;
                        }

                        // Find the matching conversion based on the fromUnit and toUnit
                        List<IndividualUnitDataModel> matchingConversion = globalVariable.Where(element => element.ConversionUnitName.ToString().ToLower() == toUnit.ToString().ToLower()).ToList();
                        // The second step runs only when the first matching target entry has the
                        // same BaseUnit as the source tag; otherwise, or for an unknown target,
                        // fromValue comes back unconverted. Example: 2 kg to lb with BaseValues
                        // 1000 and 453.592 and ConversionUnitValue 1 gives 2000 g in the first
                        // step and 2000 / 453.592 ≈ 4.409 here.
                        if ((!matchingConversion.IsNullOrEmpty()) && (matchingConversion[0].BaseUnit == fromBaseUnit))
                        {
                            return convertedFromValue / matchingConversion[0].BaseValue * matchingConversion[0].ConversionUnitValue;
                        }
                        return fromValue;
                    }
                }
                catch
                {
                    return 0;
                }
            }
        }

        #endregion

        /// <summary>
        /// Text filters as typed into a filter box.
        /// </summary>
        public static class Filters
        {
            /// <summary>
            /// True when the filter is empty or every word of it (split at blanks) occurs in the
            /// text, ignoring case. Example: "kg bal" matches "Balance 2 kg".
            /// </summary>
            public static bool FilterMatch(string text, string filter)
            {
                if (string.IsNullOrWhiteSpace(filter))
                    return true;
                text = text ?? "";
                return filter.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                    .All(word => text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        /// <summary>
        /// Logger names may end in a name suffix, put after NameSuffixSeparator (e.g.
        /// "Coordinator#COM3"), to tell apart the loggers of several instances of a class.
        /// </summary>
        public static class Logger
        {
            public const string NameSuffixSeparator = "#";

            /// <summary>
            /// The end of the logger names that carry the suffix: "#suffix", or with a leading
            /// "*" wildcard when withWildcard is set.
            /// </summary>
            public static string GetNameSuffixPattern(string suffix, bool withWildcard)
            {
                return (withWildcard ? "*" : "") + NameSuffixSeparator + suffix;
            }

            /// <summary>
            /// The logger name without its name suffix; a name without one comes back as it is.
            /// </summary>
            public static string RemoveNameSuffix(string loggerName)
            {
                int idx = loggerName.IndexOf(NameSuffixSeparator, StringComparison.Ordinal);
                return idx < 0 ? loggerName : loggerName.Substring(0, idx);
            }
        }

        #region Strings

        public static class Strings
        {

            /// <summary>
            /// The first line of text up to its '\n' (with the line end when withLineEnd), taken out
            /// of text when removeFromText; null while text holds no complete line.
            /// </summary>
            public static string ExtractFirstLine(ref string text, bool withLineEnd, bool removeFromText)
            {
                var end = (text ?? "").IndexOf('\n');
                if (end < 0)
                    return null;
                var line = withLineEnd ? text.Substring(0, end + 1) : text.Substring(0, end).TrimEnd('\r');
                if (removeFromText)
                    text = text.Substring(end + 1);
                return line;
            }

            /// <summary>
            /// The lines of text that start with prefix (without it when removePrefix); the other
            /// lines are given back in remainingText.
            /// </summary>
            public static List<string> ExtractLinesWithPrefix(string text, string prefix, bool removePrefix, out string remainingText)
            {
                var lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
                var found = lines.Where(l => l.StartsWith(prefix, StringComparison.Ordinal)).Select(l => removePrefix ? l.Substring(prefix.Length) : l).ToList();
                remainingText = string.Join(System.Environment.NewLine, lines.Where(l => !l.StartsWith(prefix, StringComparison.Ordinal)));
                return found;
            }
            /// <summary>
            /// Encodes text for HTML; with lineBreaksToBr, each line break becomes a br tag.
            /// </summary>
            public static string EncodeHtml(string text, bool lineBreaksToBr)
            {
                var html = System.Net.WebUtility.HtmlEncode(text ?? "");
                if (lineBreaksToBr)
                    html = html.Replace("\r\n", "\n").Replace("\n", "<br />");
                return html;
            }

            /// <summary>
            /// Drops every character outside 7-bit ASCII.
            /// </summary>
            public static string RemoveNonASCII(string text)
            {
                return new string(text.Where(c => c < 128).ToArray());
            }

            /// <summary>
            /// Vowel sets held as sequences; RemoveVowels passes Vowels to RemoveAnyOf, which tests
            /// membership once per character.
            /// </summary>
            public static readonly IEnumerable<char> Vowels = new[] { 'A', 'E', 'I', 'O', 'U' , 'a', 'e', 'i', 'o', 'u' };
            public static readonly IEnumerable<char> VowelsUppercase = new[] { 'A', 'E', 'I', 'O', 'U' };
            public static readonly IEnumerable<char> VowelsLowercase = new[] { 'a', 'e', 'i', 'o', 'u' };

            /// <summary>
            /// Strips everything that is not a letter or digit, spaces included, then drops ASCII
            /// vowels of either case. Example: "Hello World!" becomes "HelloWorld" and then
            /// "HllWrld". Accented vowels are letters but not in the set, so they stay. A null name
            /// passes through RemoveNonAlphaNumeric as null and then throws in RemoveAnyOf.
            /// </summary>
            public static string RemoveVowels(string name)
            {
                var b = RemoveNonAlphaNumeric(name, false);
                b = b.RemoveAnyOf(Vowels);
                return b;
            }

            /// <summary>
            /// Umlauts and sharp s are first rewritten as two letters through the ReplaceCI
            /// extension, and tabs become spaces, so with preserveSpaces a tab survives as a space.
            /// Afterwards only characters for which char.IsLetterOrDigit is true are kept, which
            /// includes non-ASCII letters and digits of other scripts. Null returns null.
            /// </summary>
            public static string RemoveNonAlphaNumeric(string name, bool preserveSpaces = false)
            {
                if (name == null)
                    return null;
                name = name.ReplaceCI("ä", "ae")
                        .ReplaceCI("ö", "oe")
                        .ReplaceCI("ü", "ue")
                        .ReplaceCI("ß", "ss")
                        .Replace("\t", " ");
                var sb = new StringBuilder();
                foreach (var c in name)
                {
                    if (char.IsLetterOrDigit(c) || (preserveSpaces && c == ' '))
                        sb.Append(c);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Splits s at separator except inside a pair of quotation characters. A quotation
            /// character preceded by a backslash does not toggle and is kept as text. Example with
            /// ',' and '"' and removeQuotationMarks: a,"b,c",d gives a, then b,c, then d. Parts
            /// that are empty or only whitespace are never returned, so a,,b gives a and b. Null or
            /// blank input gives an empty array.
            /// </summary>
            public static string[] SplitEscaped(string s, char separator, char quotationChar, bool removeQuotationMarks)
            {
                if (s.IsNullOrWhitespace())
                    return new string[0];

                var retArr = new List<string>();

                var backslash = '\\';
                var insideQuotationMarks = false;
                string curr = null;
                var lastC = 'A';
                // lastC holds the previous character so that an escaped quotation mark can be
                // recognised; it starts as a letter, so the first character is never treated as
                // escaped.
                foreach (var c in s)
                {
                    if (c == backslash)
                    {
                        // The backslash itself is kept, except inside quotes while quotation marks
                        // are being removed.
                        if ((!insideQuotationMarks) || (!removeQuotationMarks))
                            curr += c;
                        // this is an escape character => don't check last escaping, instead check what succeeds
                    }
                    else if (c == separator && (!insideQuotationMarks))
                    {
                        // A whitespace-only part is neither added nor reset, so its whitespace
                        // carries into the next part. Example: "a, ,b" yields "a" and " b".
                        if (!curr.IsNullOrWhitespace())
                        {
                            retArr.Add(curr);
                            curr = null;
                        }
                    }
                    else if (c == quotationChar && (lastC != backslash))
                    {
                        // not escaped => toggle
                        if (!removeQuotationMarks)
                            curr += c;
                        // While toggled on, separators are taken as text until the next unescaped
                        // quotation character.
                        insideQuotationMarks = !insideQuotationMarks;
                    }
                    else
                    {
                        curr += c;
                    }

                    lastC = c;
                }

                // Flushes the text after the last separator, under the same whitespace rule.
                if (!curr.IsNullOrWhitespace())
                {
                    retArr.Add(curr);
                    curr = null;
                }

                return retArr.ToArray();
            }

            /// <summary>
            /// Shortens the string to totalLength by keeping equal parts of its front and its back.
            /// </summary>
            /// <param name="s"></param>
            /// <param name="totalLength"></param>
            public static string TakeFromFrontAndBackOfStringEqually(string s, int totalLength)
            {
                // Example: "abcdefghij" with totalLength 5 keeps 2 characters from the front and 3
                // from the back, giving "abhij"; an odd remainder always goes to the back. No
                // marker is inserted between the halves.
                if (s.Length <= totalLength)
                    return s;

                var frontLen = totalLength / 2;
                var backLen = totalLength - frontLen;
                return s.Substring(0, frontLen) + s.Substring(s.Length - backLen);
            }

            /// <summary>
            /// The last chunk holds the remainder when the length is not a multiple of partLen.
            /// Example: "abcde" with 2 gives "ab", "cd", "e", and "abcd" gives "ab", "cd". A
            /// partLen of 0 throws DivideByZeroException; null or empty input gives an empty array.
            /// </summary>
            public static string[] SplitIntoChunksByLength(string s, int partLen)
            {
                if (s == null || s.Length == 0)
                    return new string[0];

                var restLen = s.Length % partLen;
                var totalChunks = s.Length / partLen + (restLen > 0 ? 1 : 0);

                var retStrings = new string[totalChunks];
                for (var i = 0; i < totalChunks - 1; i++)
                {
                    retStrings[i] = s.Substring(i * partLen, partLen);
                }
                retStrings[totalChunks - 1] = s.Substring((totalChunks - 1) * partLen, restLen > 0 ? restLen : partLen);

                return retStrings;
            }

            /// <summary>
            /// Hashes the bytes with SHA-1 and writes each of the 20 hash bytes as two lowercase
            /// hex digits, padding single-digit values with a leading zero, so the result is always
            /// 40 characters.
            /// </summary>
            public static string GetSHA1HashString(byte[] arrayData)
            {
                SHA1CryptoServiceProvider SHA1 = new SHA1CryptoServiceProvider();
                String resultString = null;
                String tmpString = null;

                // Compute hash   
                byte[] hash = SHA1.ComputeHash(arrayData);

                // Print result hash to a string   
                for (int i = 0; i < hash.Length; i++)
                {
                    tmpString = Convert.ToString(hash[i], 16);
                    if (tmpString.Length == 1) // make sure that every byte has 2 nibbles
                        tmpString = "0" + tmpString;
                    resultString += tmpString;
                }

                return resultString;
            }

            /// <summary>
            /// Text is encoded as ASCII, so characters outside ASCII are replaced by a question
            /// mark before hashing.
            /// </summary>
            public static string GetSHA1HashString(string text)
            {
                return GetSHA1HashString(Encoding.ASCII.GetBytes(text));
            }

            /// <summary>
            /// Inserts separator after every partLength characters but never at the very end.
            /// Example: "abcdefgh" with "-" and 3 needs (8 - 1) / 3 = 2 separators, at index 3 and
            /// then at 3 + 1 + 3 = 7, giving "abc-def-gh"; "abcdef" gets (6 - 1) / 3 = 1 and
            /// becomes "abc-def". The position advances by the separator's length because each
            /// insert shifts the rest of the string.
            /// </summary>
            public static string AddSeparatorsEquallyDistanced(string s, string separator, int partLength)
            {
                if (s == null)
                    return null;
                if (s.Length <= partLength)
                    return s;

                var numSepar = (s.Length - 1) / partLength;
                var curPos = partLength;
                for (var i = 0; i < numSepar; i++)
                {
                    s = s.Insert(curPos, separator);
                    curPos += separator.Length + partLength;
                }

                return s;
            }
        }

        #endregion

        #region Bool

        /// <summary>
        /// To handle Boolean String not only by Capital letters. I implemented this to handle script action command in different versions.
        /// </summary>
        public static class Bool
        {
            /// <summary>
            /// Both word lists expect input already trimmed and lowercased by PrepForCompare; they
            /// mix digits, English and German words.
            /// </summary>
            static bool IsTrueStringInternal(string s)
            {
                return s == "1" || s == "true" || s == "yes"
                    || s == "checked" || s == "t" || s == "ja"
                    || s == "wahr" || s == "ok" || s == "on";
            }

            static bool IsFalseStringInternal(string s)
            {
                return s == "0" || s == "no" || s == "none"
                    || s == "unchecked" || s == "false" || s == "f" || s == "off"
                    || s == "nein" || s == "falsch" || s == "nicht" || s == "fehler";
            }

            /// <summary>
            /// Strict true test: only words in the true list give true, while null, blank, unknown
            /// and false words all give false.
            /// </summary>
            public static bool FromStringByTrue(string s)
            {
                if (string.IsNullOrWhiteSpace(s))
                    return false;
                s = PrepForCompare(s);
                if (IsTrueStringInternal(s))
                    return true;
                return false;
            }

            /// <summary>
            /// Trims and lowercases with the current culture, so comparisons ignore case and
            /// surrounding spaces.
            /// </summary>
            static string PrepForCompare(string s)
            {
                return s.Trim().ToLower();
            }

            /// <summary>
            /// Mirror image of FromStringByTrue: only words in the false list give false, while
            /// null, blank and unrecognised text give true. The two methods therefore disagree on
            /// unknown input: "maybe" is false there and true here.
            /// </summary>
            public static bool FromStringByFalse(string s)
            {
                if (string.IsNullOrWhiteSpace(s))
                    return true;
                s = PrepForCompare(s);
                if (IsFalseStringInternal(s))
                    return false;
                return true;
            }
        }

        #endregion

        #region Bytes
        public static class Bytes
        {
            /// <summary>
            /// Reads hex byte text in three layouts, checked in this order: dash-separated,
            /// space-separated, or packed two digits per byte. Example: "0A-FF", "0A FF" and "0AFF"
            /// all give 0x0A, 0xFF. Packed text of odd length ends with a one-digit byte, so "0AF"
            /// gives 0x0A and 0x0F. A part that is not valid hex throws from Convert.ToByte.
            /// </summary>
            public static byte[] StringToBytes(string bytesCodedAsStr)
            {
                bytesCodedAsStr = bytesCodedAsStr.Trim();
                string[] strBytes;
                if (bytesCodedAsStr.Contains("-"))
                    strBytes = bytesCodedAsStr.Split('-');
                else if (bytesCodedAsStr.Contains(" "))
                    strBytes = bytesCodedAsStr.Split(' ');
                else
                    strBytes = Strings.SplitIntoChunksByLength(bytesCodedAsStr, 2) ;
                var retBytes = new byte[strBytes.Length];
                for (var i = 0; i < strBytes.Length; i++)
                    retBytes[i] = Convert.ToByte(strBytes[i], 16);
                return retBytes;
            }

            /// <summary>
            /// Converts the given byte array to a string representation.
            /// </summary>
            /// <param name="bytes"></param>
            /// <returns></returns>
            public static string ToHexString(byte[] bytes)
            {
                // Three characters per byte: high nibble, low nibble and a space. The loop header
                // advances j once and the two pre-increments twice more, so j moves by 3 per byte.
                // Example: 0x0A, 0xFF gives "0A FF " with uppercase letters and a trailing space.
                var result = new char[bytes.Length * 3];
                for (int i = 0, j = 0; i < bytes.Length; i++, j++)
                {
                    byte b = ((byte)(bytes[i] >> 4));
                    result[j] = (char)(b > 9 ? b - 10 + 'A' : b + '0');
                    b = ((byte)(bytes[i] & 0xF));
                    result[++j] = (char)(b > 9 ? b - 10 + 'A' : b + '0');
                    result[++j] = ' ';
                }
                return new string(result);
            }

            /// <summary>
            /// BitConverter yields uppercase pairs joined by dashes, such as "0A-FF", or "0AFF"
            /// without dashes; StringToBytes reads both forms back.
            /// </summary>
            public static string BytesToString(IEnumerable<byte> bytes, bool withDashes = true)
            {
                return BytesToString(bytes.ToArray(), withDashes);
            }

            public static string BytesToString(byte[] bytes, bool withDashes = true)
            {
                var txt = BitConverter.ToString(bytes);
                if (!withDashes)
                    txt = txt.RemoveAnyOf('-');
                return txt;
            }


        }
        #endregion

        #region Reflection

        public static class Reflection
        {
            /// <summary>
            /// Reports whether a debugger is attached, not the build configuration.
            /// </summary>
            public static bool IsInDebugMode
            {
                get
                {
                    return System.Diagnostics.Debugger.IsAttached;
                }
            }

            /// <summary>
            /// Delegates to GetTypesImplementingInterface, since IsAssignableFrom covers base
            /// classes and interfaces alike.
            /// </summary>
            public static IEnumerable<Type> GetTypesWithBaseClass(Type desiredType, bool concreteOnly, bool forceRefresh = false)
            {
                return GetTypesImplementingInterface(desiredType, concreteOnly, forceRefresh);
            }

            public static IEnumerable<Type> GetIXNODEXTypesWithBaseClass(Type desiredType, bool concreteOnly, bool forceRefresh = false)
            {
                return GetIXNODEXTypesImplementingInterface(desiredType, concreteOnly, forceRefresh);
            }

            /// <summary>
            /// Filters the cached type list of all loaded assemblies with IsAssignableFrom, so
            /// desiredType itself is included when it passes the concrete check. The caches are
            /// read or refreshed when this is called; the filter runs when the result is
            /// enumerated.
            /// </summary>
            public static IEnumerable<Type> GetTypesImplementingInterface(Type desiredType, bool concreteOnly, bool forceRefresh = false)
            {
                return GetAllTypesInAssemblies(forceRefresh).Where(type => desiredType.IsAssignableFrom(type) && (!concreteOnly || IsRealClass(type)));
            }

            public static IEnumerable<Type> GetIXNODEXTypesImplementingInterface(Type desiredType, bool concreteOnly, bool forceRefresh = false)
            {
                return GetAllTypesInIXNODEXAssemblies(forceRefresh).Where(type => desiredType.IsAssignableFrom(type) && (!concreteOnly || IsRealClass(type)));
            }
            /// <summary>
            /// Loaded assemblies whose full name contains the product marker, filled on first use
            /// and replaced only when forceRefresh is passed.
            /// </summary>
            static IList<Assembly> _cachedIXNODEXAssemblies = null;
            /// <summary>
            /// Assemblies loaded after the first call are not seen until a call with forceRefresh;
            /// the marker test is a case-sensitive substring check.
            /// </summary>
            public static IList<Assembly> GetAllIXNODEXAssemblies(bool forceRefresh = false)
            {
                if (_cachedIXNODEXAssemblies == null | forceRefresh)
                {
                    _cachedIXNODEXAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.FullName.Contains("IXNODEX")).ToList();
                }
                return _cachedIXNODEXAssemblies;
            }
            static IList<Type> _cachedTypes = null;
            /// <summary>
            /// Collects the types of every loaded assembly once and reuses the list. forceRefresh
            /// is passed on, so the assembly cache refreshes too. Ignored assemblies and those that
            /// fail to load contribute no types, so changes to IgnoredAssemblies take effect only
            /// on the next refresh.
            /// </summary>
            public static IList<Type> GetAllTypesInAssemblies(bool forceRefresh = false)
            {
                if (_cachedTypes == null | forceRefresh)
                {
                    _logger.Debug("Refreshing available assembly types");
                    _cachedTypes =
                        GetAllAssemblies(forceRefresh)
                            .SelectMany(assembly =>
                            {
                                return CatchedLoadAssemblyTypes(assembly);
                            })
                            .ToList();
                }
                return _cachedTypes;
            }

            static IList<Type> _cachedIXNODEXTypes = null;
            /// <summary>
            /// Same caching as GetAllTypesInAssemblies, restricted to the marked assemblies and
            /// kept in its own cache, so refreshing one type cache leaves the other as it was. The
            /// debugger attributes keep the debugger from stepping into it.
            /// </summary>
            [DebuggerHidden]
            [DebuggerNonUserCode]
            [DebuggerStepThrough]
            static IList<Type> GetAllTypesInIXNODEXAssemblies(bool forceRefresh = false)
            {
                if (_cachedIXNODEXTypes == null | forceRefresh)
                {
                    _cachedIXNODEXTypes =
                        GetAllIXNODEXAssemblies(forceRefresh)
                            .SelectMany(assembly =>
                            {
                                return CatchedLoadAssemblyTypes(assembly);
                            })
                            .ToList();
                }
                return _cachedIXNODEXTypes;
            }

            static IList<Assembly> _cachedAssemblies = null;
            public static IList<Assembly> GetAllAssemblies(bool forceRefresh = false)
            {
                // AppDomain.GetAssemblies returns a snapshot array, so later loads are missed
                // until forceRefresh.
                if (_cachedAssemblies == null | forceRefresh)
                    _cachedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                return _cachedAssemblies;
            }

            /// <summary>
            /// Simple assembly names whose types are skipped during type collection; the list
            /// starts empty and callers fill it through the returned reference.
            /// </summary>
            public static List<string> IgnoredAssemblies { get; private set; }

            static Reflection()
            {
                IgnoredAssemblies = new List<string>();
            }

            static readonly Type[] EmptyTypeArray = new Type[0];
            /// <summary>
            /// Returns an assembly's types, or an empty array when the assembly is ignored or
            /// GetTypes fails. Failures are logged as warnings, including every loader exception,
            /// and never propagate. On ReflectionTypeLoadException the partially loaded types are
            /// discarded too, so the whole assembly is skipped.
            /// </summary>
            static IEnumerable<Type> CatchedLoadAssemblyTypes(Assembly assembly)
            {
                if (IgnoredAssemblies.ContainsCaseInsensitive(assembly.GetName().Name))
                {
                    _logger.Debug("Ignoring types of assembly " + assembly.FullName);
                    return EmptyTypeArray;
                }

                _logger.Debug("Caching types for assembly " + assembly.FullName);
                try
                {
                    // GetTypes returns public and non-public types alike.
                    return assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    _logger.Warn("Failed catching types for assembly " + assembly.FullName, e);
                    foreach (var ex in e.LoaderExceptions)
                    {
                        _logger.Warn("Loader Exception", ex);
                    }
                    return EmptyTypeArray;
                }
                catch (Exception e)
                {
                    _logger.Warn("Failed catching types for assembly " + assembly.FullName, e);
                    return EmptyTypeArray;
                }
            }

            /// <summary>
            /// True for types that can be instantiated. It excludes abstract types, which include
            /// static classes, as well as open generic definitions and interfaces; closed generics
            /// and value types pass.
            /// </summary>
            public static bool IsRealClass(Type testType)
            {
                return !testType.IsAbstract
                    && !testType.IsGenericTypeDefinition
                    && !testType.IsInterface;
            }

            /// <summary>
            /// type.GetProperty throws AmbiguousMatchException when several public properties share
            /// the name, for example when one hides another with new.
            /// </summary>
            public static PropertyInfo GetPublicProperty(Type type, string name)
            {
                // IXNODEX-HACK: When the property is defined in an interface, GetProperty(BindingFlags.Public) finds nothing. 
                // So first try to find it the normal way, and if not found, assume searching an interface, 
                // and find the property within all interfaces.
                var prop = type.GetProperty(name);
                if (prop != null)
                    return prop;
                // For an interface, GetInterfaces returns every inherited interface, and the first
                // one declaring the name wins.
                if (type.IsInterface)
                {
                    foreach (var t in type.GetInterfaces())
                    {
                        prop = t.GetProperty(name);
                        if (prop != null)
                            return prop;
                    }
                }
                return null;
            }

            /// <summary>
            /// For an interface the result is its own properties plus those of every inherited
            /// interface, so a name declared in several of them appears more than once. For other
            /// types GetProperties already includes inherited public properties.
            /// </summary>
            public static IEnumerable<PropertyInfo> GetPublicProperties(Type type)
            {
                // IXNODEX-HACK: When the property is defined in an interface, GetProperty(BindingFlags.Public) finds nothing. 
                // So first try to find it the normal way, and if not found, assume searching an interface, 
                // and find the property within all interfaces.
                if (!type.IsInterface)
                    return type.GetProperties();
                var types = new[] { type }.Concat(type.GetInterfaces());
                return types.SelectMany(i => i.GetProperties());
            }

            /// <summary>
            /// Copies all properties with the same name into the target object. Property setter has to be public or allowNonPublicFields has to be set to true!
            /// </summary>
            /// <param name="target"></param>
            public static void CopyFieldsByNameIntoObject<TargetType, SourceType>(TargetType targetObject, SourceType sourceObject, bool ignoreMissingTargetFields, bool cloneIfCloneable, bool allowNonPublicFields)
            {
                // Source members come from the compile-time SourceType, while targets are looked
                // up on the runtime type of targetObject, so a source passed as a base type
                // contributes only the base type's members. Public fields are copied first, then
                // public properties, each matched by name.
                var sourceType = typeof(SourceType);
                var targetType = targetObject.GetType();

                var sourceFields = sourceType.GetFields();
                foreach (var sourceField in sourceFields)
                {
                    // A missing target field throws unless ignoreMissingTargetFields is set.
                    // Fields are assigned without the setter check that properties get, and a
                    // value of an incompatible type makes SetValue throw.
                    var sourceProp = targetType.GetField(sourceField.Name);
                    if (sourceProp == null)
                    {
                        if (ignoreMissingTargetFields)
                            continue;
                        throw new Exception("Property '" + sourceField.Name + "' not found on target object!");
                    }

                    var val = sourceField.GetValue(sourceObject);
                    // With cloneIfCloneable, ICloneable values are copied through Clone, whose
                    // depth depends on the value's own implementation. All other values, including
                    // reference types, end up shared between both objects.
                    if (cloneIfCloneable && val is ICloneable)
                        sourceProp.SetValue(targetObject, ((ICloneable)val).Clone());
                    else
                        sourceProp.SetValue(targetObject, val);
                }

                var sourceProperties = GetPublicProperties(sourceType);
                foreach (var sourceProperty in sourceProperties)
                {
                    var targetProp = GetPublicProperty(targetType, sourceProperty.Name); // NB: with GetProperty all inherited properties are returned aswell!
                    if (targetProp == null)
                    {
                        if (ignoreMissingTargetFields)
                            continue;
                        throw new Exception("Property '" + sourceProperty.Name + "' not found on target object!");
                    }

                    // Read-only target properties are skipped silently, and so are non-public
                    // setters unless allowNonPublicFields is set.
                    if (!targetProp.CanWrite)
                        continue;
                    if (!allowNonPublicFields && !targetProp.SetMethod.IsPublic)
                        continue;
                    var val = sourceProperty.GetValue(sourceObject, null);
                    if (cloneIfCloneable && val is ICloneable)
                        targetProp.SetValue(targetObject, ((ICloneable)val).Clone(), null);
                    else
                        targetProp.SetValue(targetObject, val, null);
                }
            }

            /// <summary>
            /// Gets a IXNODEX type in the current app domain. Will throw if type could not be found.
            /// </summary>
            /// <param name="typeName">Name of the type.</param>
            /// <returns></returns>
            public static Type GetIXNODEXTypeInAppDomain(string typeName)
            {
                var typesInFixedAssemblies = GetAllTypesInIXNODEXAssemblies();
                return FindTypeInList(typeName, typesInFixedAssemblies);
            }

            /// <summary>
            /// Gets a type in the current app domain. Will throw if type could not be found.
            /// </summary>
            /// <param name="typeName">Name of the type.</param>
            /// <returns></returns>
            public static Type GetTypeInAppDomain(string typeName)
            {
                var typesInFixedAssemblies = GetAllTypesInAssemblies();
                return FindTypeInList(typeName, typesInFixedAssemblies);
            }

            /// <summary>
            /// Searches in three passes of decreasing precision: assembly-qualified name, then full
            /// name, then simple name. Each pass throws when more than one type matches, and the
            /// first pass with exactly one match returns it. When no pass matches, null is returned
            /// rather than an exception. Example: "Helper" can resolve through the last pass alone,
            /// but throws if two loaded namespaces both declare a type of that name.
            /// </summary>
            static Type FindTypeInList(string typeName, IList<Type> allTypes)
            {
                var list = allTypes.Where(t => t.AssemblyQualifiedName == typeName).ToList();
                if (list.Count() > 1)
                    throw new Exception("Ambiguous type name " + typeName);
                else if (list.Count() == 1)
                    return list.First();
                list = allTypes.Where(t => t.FullName == typeName).ToList();
                if (list.Count() > 1)
                    throw new Exception("Ambiguous type name " + typeName);
                else if (list.Count() == 1)
                    return list.First();
                list = allTypes.Where(t => t.Name == typeName).ToList();
                if (list.Count() > 1)
                    throw new Exception("Ambiguous type name " + typeName);
                return list.FirstOrDefault();
            }

            /// <summary>
            /// Calls a static method with a return value.
            /// </summary>
            /// <typeparam name="RetValueType"></typeparam>
            /// <param name="staticClassType"></param>
            /// <param name="methodName"></param>
            /// <param name="paramList"></param>
            /// <returns></returns>
            public static RetValueType CallStaticMethodWithReturn<RetValueType>(Type staticClassType, string methodName, params object[] paramList)
            {
                // The invocation result is cast to RetValueType, so a different return type throws
                // InvalidCastException.
                var methodInfo = GetStaticMethod(staticClassType, methodName);
                return (RetValueType)SafeInvokeWithMsg(null, methodInfo, paramList, true);
            }

            /// <summary>
            /// The same with the class as a type argument, e.g.
            /// CallStaticMethodWithReturn&lt;WeightValue, WeightValue&gt;("FromString", "12.5 g").
            /// </summary>
            public static RetValueType CallStaticMethodWithReturn<StaticClassType, RetValueType>(string methodName, params object[] paramList)
            {
                return CallStaticMethodWithReturn<RetValueType>(typeof(StaticClassType), methodName, paramList);
            }

            /// <summary>
            /// Lists the readable properties of obj as "Name = value" lines, nested objects
            /// indented one step further, down to maxDepth levels. Values of framework types
            /// (strings, numbers, dates, lists…), enums and anything at the depth limit print
            /// through ToString; a property that throws shows the exception type. indent (null for
            /// none) prefixes the nested lines; includeNonPublic adds non-public properties. For
            /// debug logging.
            /// </summary>
            public static string GetObjectAsString(object obj, int maxDepth, string indent, bool includeNonPublic)
            {
                if (obj == null)
                    return "null";
                var type = obj.GetType();
                if (maxDepth <= 0 || type.IsPrimitive || type.IsEnum || (type.Namespace ?? "").StartsWith("System"))
                    return obj.ToString();
                indent = (indent ?? "") + "  ";
                var flags = BindingFlags.Instance | BindingFlags.Public | (includeNonPublic ? BindingFlags.NonPublic : 0);
                var sb = new StringBuilder(type.Name);
                foreach (var prop in type.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    object val;
                    try { val = prop.GetValue(obj, null); }
                    catch (Exception ex) { val = "<" + ex.GetType().Name + ">"; }
                    sb.AppendLine().Append(indent + prop.Name + " = " + GetObjectAsString(val, maxDepth - 1, indent, includeNonPublic));
                }
                return sb.ToString();
            }

            /// <summary>
            /// Finds public static methods, including those on base classes through
            /// FlattenHierarchy. An overloaded name throws AmbiguousMatchException, and a missing
            /// one throws with the method and type names.
            /// </summary>
            static MethodBase GetStaticMethod(Type staticClassType, string methodName)
            {
                var method = staticClassType.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);

                if (method == null)
                    throw new Exception("Method '" + methodName + "' not defined on type '" + staticClassType.Name + "'");
                return method;
            }
            /// <summary> Safelly invokes the method and wraps it with an error message.
            /// This is important as in WPF the stack trace is lost when an exception is thrown in an method triggered by bindings.
            /// This way we can see where the error occurred. </summary>
            static object SafeInvokeWithMsg(object targetObject, MethodBase method, object[] parameters, bool extendExceptionMessage)
            {
                // MethodBase.Invoke wraps exceptions thrown by the called method in
                // TargetInvocationException, which is why InnerException carries the real error.
                try
                {
                    return method.Invoke(targetObject, parameters);
                }
                catch (Exception ex)
                {
                    // Extended mode throws the bug exception with the inner message, the method
                    // signature and the argument values, keeping the caught exception as inner.
                    // Otherwise the inner exception is rethrown directly, or the caught one when
                    // there is none, as for an argument mismatch.
                    if (extendExceptionMessage)
                    {
                        var sMsg = "'" + ex.InnerException?.Message + "' at call of [" + method + "](" + (parameters != null ? parameters.ToCommaSeparatedList(p => p != null ? p.ToString() : null, false) : null) + ")";
                        throw new IXNODEXBugException(sMsg, ex);
                    }
                    else
                    {
                        if (ex.InnerException != null)
                            throw ex.InnerException;
                        throw;
                    }
                }
            }

            /// <summary>
            /// Returns the name of the specified property on the specified type for use with NotifyPropertyChanged, so we can avoid hardcoding property names which disable refactoring
            /// </summary>
            /// <typeparam name="InstanceType">The type</typeparam>
            /// <typeparam name="RT">The Property Type</typeparam>
            /// <param name="expression">The property to return</param>
            public static string GetPropertyName<InstanceType, RT>(System.Linq.Expressions.Expression<Func<InstanceType, RT>> expression)
            {
                // Example: x => x.Name yields "Name". A value-type property used where object is
                // expected is wrapped in a Convert node, a UnaryExpression, so its Operand is
                // unwrapped before Member.Name is read.
                var memberExp = expression.Body as System.Linq.Expressions.MemberExpression;
                if (memberExp == null)
                {
                    // expression was a UnaryExpressino (i.e. a bool)
                    memberExp = (expression.Body as System.Linq.Expressions.UnaryExpression).Operand as System.Linq.Expressions.MemberExpression;
                    if (memberExp == null)
                    {
                        throw new Exception("Unknown expression type in GetPropertyName");
                    }
                }
                return memberExp.Member.Name;
            }

            /// <summary>
            /// Sets a property value without compile time insurance (use GetPropertyName to get the name though).
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="propName"></param>
            /// <param name="val"></param>
            public static void SetPropertyIfExists(object obj, string propName, object val)
            {
                // Only a public property found by GetProperty is set. A missing property is
                // ignored without error, while a read-only property or a value of the wrong type
                // makes SetValue throw.
                var type = obj.GetType();
                var prop = type.GetProperty(propName);
                if (prop != null)
                    prop.SetValue(obj, val, null);
            }
        }

        #endregion

        #region Enum

        public static class Enums
        {
            # region EnumFromNum<T>()

            /// <summary>
            /// Enum.ToObject does not check that number is a defined member, so an undefined value
            /// comes back as is; a T that is not an enum throws.
            /// </summary>
            public static T EnumFromNum<T>(int number)
            {
                return (T)Enum.ToObject(typeof(T), number);
            }

            # endregion

            # region EnumFromString<T>()

            public static T EnumFromString<T>(string s) where T : struct
            {
                return EnumFromString<T>(s, false);
            }

            /// <summary>
            /// With char support, a member name or number is tried first. If that fails and s is
            /// one character, its character code is used as a numeric string, so "A" parses as 65
            /// for enums whose members are given char values. Without it, Enum.Parse is
            /// case-sensitive and throws on unknown names.
            /// </summary>
            public static T EnumFromString<T>(string s, bool withCharEnumSupport) where T : struct
            {
                if (withCharEnumSupport)
                {
                    var asEnumValue = TryEnumFromStringOrNull<T>(s);
                    if (asEnumValue != null)
                        return asEnumValue.Value;
                    if (s.Length == 1)
                        s = ((int)s[0]).ToString();
                }
                
                return (T)Enum.Parse(typeof(T), s);
            }


            /// <summary>
            /// Returns the Enum-Member corresponding to s or null if no corresponding member exists
            /// </summary>
            public static T? TryEnumFromStringOrNull<T>(string s) where T : struct
            {
                // Enum.TryParse also accepts numeric strings, so "42" succeeds even when no member
                // has that value.
                T returnObject;
                if (!Enum.TryParse<T>(s, out returnObject))
                    return null;
                return returnObject;
            }

            # endregion
        }
        #endregion

        #region Lists

        public static class Lists
        {
            /// <summary>
            /// Makes lst hold the items of newLst: removes what newLst lacks, adds what lst lacks.
            /// </summary>
            public static void UpdateList<T>(ICollection<T> lst, IEnumerable<T> newLst)
            {
                var wanted = newLst.ToList();
                foreach (var item in lst.Where(i => !wanted.Contains(i)).ToList())
                    lst.Remove(item);
                foreach (var item in wanted.Where(i => !lst.Contains(i)))
                    lst.Add(item);
            }

            /// <summary>
            /// Calls ToString on each element; a null element or a null list throws.
            /// </summary>
            public static List<string> ConvertListToStringList<T>(List<T> list)
            {

                var stringList = new List<string>();
                foreach (var item in list)
                    stringList.Add(item.ToString());
                return stringList;
            }
        }

        #endregion

        #region Dates

        public static class Dates
        {
            public static DateTime Min(DateTime a, DateTime b) => a < b ? a : b;

            public static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;

            /// <summary>
            /// Formats the hours, minutes, seconds and milliseconds of the span and drops whole
            /// days. Example: 3723004 ms gives "01:02:03.004", while 90000000 ms (25 hours) gives
            /// "01:00:00.000".
            /// </summary>
            public static string MillisecondsToTimeString(int ms)
            {
                var ts = TimeSpan.FromMilliseconds(ms);
                return string.Format("{0:00}:{1:00}:{2:00}.{3:000}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
            }

            /// <summary>
            /// Public mutable arrays of date-only and date-time patterns; any code can edit or
            /// replace them.
            /// </summary>
            public static string[] Formats = {
                "dd.MM.yyyy", "dd/MM/yyyy", "MM/dd/yyyy", "MM-dd-yyyy", "dd-MM-yyyy", "M/d/yyyy", "d/M/yyyy"
            };

            public static string[] DateTimeFormat = {
                "dd/MM/yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "dd-MM-yyyy HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd HH:mm:ss", "M/d/yyyy HH:mm:ss", "yyyy-MM-ddTHH:mm:ss"
            };

            /// <summary>
            /// Uses GlobalCulture when set, otherwise the current culture. timeOnly takes
            /// precedence and returns the long time pattern. Otherwise the short date pattern is
            /// returned, followed by a space and the long time pattern when withTime is set.
            /// Example for de-DE: "dd.MM.yyyy", or "dd.MM.yyyy HH:mm:ss" with time.
            /// </summary>
            public static string GetValidSystemDateFormat(bool withTime = false, bool timeOnly = false)
            {
                CultureInfo ci = Helper.GlobalCulture ?? System.Globalization.CultureInfo.CurrentCulture;
                DateTimeFormatInfo format = ci.DateTimeFormat;

                string timeFormat = format.ShortDatePattern; // Alternative: LongDatePattern

                if (timeOnly)
                {
                    return format.LongTimePattern;
                }
                else
                {
                    if (withTime)
                    {
                        timeFormat = timeFormat + " " + format.LongTimePattern;
                    }
                    return timeFormat;
                }
            }

            /// <summary>
            /// Reads hh:mm:ss with an optional .fff part, and empty parts count as 0, so "::30"
            /// gives 30000. Example: "01:02:03.004" gives 3600000 + 120000 + 3000 + 4 = 3723004.
            /// Digits after the dot are read as a fraction of a second, right-padded with zeros
            /// to three digits. Fewer than three
            /// parts, non-numeric parts or a null text are caught and give -1.
            /// </summary>
            public static int ParseTimeToMilliseconds(string text)
            {
                try
                {
                    string[] timeParts = text.Split(new[] { ':' });
                    var timeInMilliSeconds = 0;
                    if(timeParts[0] != string.Empty) timeInMilliSeconds += Convert.ToInt32(timeParts[0]) * 3600000;
                    if(timeParts[1] != string.Empty) timeInMilliSeconds += Convert.ToInt32(timeParts[1]) * 60000;
                    if (timeParts[2] != string.Empty)
                    {
                        string fixedTime = timeParts[2];
                        if (fixedTime.Contains("."))
                        {
                            string[] splittedTime = fixedTime.Split(new[] { '.' });
                            timeInMilliSeconds += Convert.ToInt32(splittedTime[0]) * 1000;
                            timeInMilliSeconds += Convert.ToInt32(splittedTime[1].PadRight(3, '0'));
                        }
                        else
                        {
                            timeInMilliSeconds += Convert.ToInt32(timeParts[2]) * 1000;
                        }

                    }
                    return timeInMilliSeconds;
                }
                catch (Exception)
                {

                    return -1;
                }
            }

            /// <summary>
            /// Tries fixed patterns in order: day-first de-DE patterns with and without seconds,
            /// year-first ones with GlobalCulture, the T-separated form, then date-only forms, and
            /// finally a free DateTime.TryParse with the current culture. A null GlobalCulture
            /// makes those exact parses use the current culture. Time forms are tried only when the
            /// text contains a space, and the T form only when it contains an uppercase T.
            /// </summary>
            public static DateTime? TryParse(string s, bool tryAppendYear = false)
            {
                if (s.IsNullOrWhitespace())
                    return null;
                s = s.Trim();
                // With a debugger attached, text of 13 characters with a colon at index 10 is cut
                // to its first 10 characters before parsing.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    if (s.Length == 13 && s[10] == ':')
                        s = s.Substring(0, 10);
                }

                DateTime d;

                if (s.Contains(' '))
                {
                    if (DateTime.TryParseExact(s, "dd.MM.yyyy HH:mm:ss", CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.None, out d))
                        return d;
                    if (DateTime.TryParseExact(s, "yyyy-MM-dd HH:mm:ss", Helper.GlobalCulture, DateTimeStyles.None, out d))
                        return d;
                    if (DateTime.TryParseExact(s, "dd.MM.yyyy HH:mm", CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.None, out d))
                        return d;
                    if (DateTime.TryParseExact(s, "yyyy-MM-dd HH:mm", Helper.GlobalCulture, DateTimeStyles.None, out d))
                        return d;
                }

                if (s.Contains('T'))
                {
                    if (DateTime.TryParseExact(s, "yyyy-MM-ddTHH:mm:ss", Helper.GlobalCulture, DateTimeStyles.None, out d))
                        return d;
                }

                if (DateTime.TryParseExact(s, "dd.MM.yyyy", CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.None, out d))
                    return d;

                if (DateTime.TryParseExact(s, "yyyy-MM-dd", Helper.GlobalCulture, DateTimeStyles.None, out d))
                    return d;

                if (DateTime.TryParse(s, out d))
                    return d;

                // Completes partial day-month text. A trailing dot is added if missing, a
                // one-digit day and then a one-digit month get a leading zero, and the current
                // year is appended before a final culture-dependent parse. Example: "2.1" becomes
                // "02.01." followed by the current year.
                if (tryAppendYear)
                {
                    // "20."
                    if (!s.EndsWith("."))
                        s = s + ".";
                    // "2."
                    if (s.Length >= 2 && s[1] == '.')
                        s = "0" + s;
                    // "2.1."
                    if (s.Length >= 5 && s[4] == '.')
                        s = s.Substring(0, 3) + "0" + s.Substring(3);
                    // "2.10."

                    // "2.10.2014"
                    s += DateTime.Now.Year.ToString();

                    if (DateTime.TryParse(s, out d))
                        return d;
                }

                return null;
            }

            /// <summary>
            /// Parses a long and hands it to DateTime.FromBinary, the inverse of ToStringBinary.
            /// Non-numeric text gives null, but an invalid binary value throws from FromBinary.
            /// </summary>
            public static DateTime? TryParseFromBinary(string s)
            {
                long l;
                if (!long.TryParse(s, out l))
                    return null;
                return DateTime.FromBinary(l);
            }

            /// <summary>
            /// Converts the DateTime object to a parseable, non global-localization dependent string.
            /// <para>useful for timestamps and similar</para>
            /// </summary>
            /// <param name="d"></param>
            /// <returns></returns>
            public static string ToStringBinary(DateTime d)
            {
                // ToBinary packs ticks and DateTimeKind into one long, so the string does not
                // depend on culture and FromBinary restores the Kind.
                return d.ToBinary().ToString();
            }
        }

        #endregion

        #region Files

        public static class Files
        {
            /// <summary>The name with each character a file name may not hold replaced by "_".</summary>
            public static string EnsureValidDirectoryName(string name) => string.Concat(name.Select(c => System.IO.Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));

            public static void EnsureFolder(System.IO.DirectoryInfo folder) => System.IO.Directory.CreateDirectory(folder.FullName);

            /// <summary>The path with the suffix before the extension: "a/report.pdf" and "_2" give "a/report_2.pdf".</summary>
            public static System.IO.FileInfo GetFilePathWithSuffix(System.IO.FileInfo file, string suffix) =>
                new System.IO.FileInfo(System.IO.Path.Combine(file.DirectoryName, System.IO.Path.GetFileNameWithoutExtension(file.Name) + suffix + file.Extension));
            /// <summary>
            /// Returns the first file name that does not exist - and appends an increasing counter if needed.
            /// </summary>
            /// <param name="absoluteFilePath"></param>
            /// <returns></returns>
            public static FileInfo EnsureUniqueFileName(FileInfo absoluteFilePath)
            {
                // Returns the given file when it does not exist. Otherwise it tries name_1, name_2
                // and so on in the same folder, keeping the extension. Example: existing
                // "report.csv" and "report_1.csv" lead to "report_2.csv". The first loop pass
                // rechecks the original path before any suffix is added. Nothing is created, so a
                // name is known to be free only at the moment of its check.
                if (!absoluteFilePath.Exists)
                    return absoluteFilePath;

                // Filename already exists => generate one that doesn't exist yet
                var path = absoluteFilePath.FullName;
                var dir = Path.GetDirectoryName(path);
                var name = Path.GetFileNameWithoutExtension(path);
                var extension = Path.GetExtension(path);

                for (var i = 1; i < 1000000; i++)
                {
                    if (!File.Exists(path))
                        return new FileInfo(path);
                    path = Path.Combine(dir, name + "_" + i + extension);
                }

                throw new Exception(
                    "EnsureUniqueFileName was not able to find a unique name! That is practically impossible.");
            }
        }

        #endregion

        #region Environment

        public static class Environment
        {
            public static string DomainName
            {
                get
                {
                    // USERDOMAIN is read first; HOSTNAME is tried only when it is missing, and the
                    // result is null if both are.
                    return System.Environment.GetEnvironmentVariable("USERDOMAIN") ?? System.Environment.GetEnvironmentVariable("HOSTNAME");
                }
            }

            public static bool IsOnIXNODEXComputer
            {
                get
                {
                    // Dots and backslashes are trimmed from both ends before the name is compared
                    // with two fixed domain names through EqualsCaseInsensitive.
                    var domainName = DomainName?.Trim(new[] {'.', '\\'});
                    return domainName.EqualsCaseInsensitive("CORP.EXAMPLE") || domainName.EqualsCaseInsensitive(
                        "CORP");
                }
            }
        }

        #endregion

        #region XML

        public static class XML
        {
            /// <summary>
            /// The serializer is built for the compile-time type ObjectType, so an instance of a
            /// derived type it does not know makes Serialize throw. Writing to a StringWriter makes
            /// the XML declaration name UTF-16 as the encoding.
            /// </summary>
            public static string Serialize<ObjectType>(ObjectType obj)
            {
                var x = new XmlSerializer(typeof(ObjectType));
                using (var stringWriter = new StringWriter())
                {
                    x.Serialize(stringWriter, obj);
                    return stringWriter.ToString();
                }
            }

            /// <summary>
            /// Reads through an XmlReader over the string with XmlSerializerWithCallbacks for
            /// ObjectType and casts the result; both readers are disposed afterwards.
            /// </summary>
            public static ObjectType Deserialize<ObjectType>(string xml)
            {
                using (var stringReader = new StringReader(xml))
                using (var xmlReader = XmlReader.Create(stringReader))
                {
                    var serializer = new XmlSerializerWithCallbacks(typeof(ObjectType));
                    return (ObjectType)serializer.Deserialize(xmlReader);
                }
            }
        }

        #endregion

        #region HelperDouble

        public static class HelperDouble
        {
            /// <summary>
            /// Default relative tolerance of one part in 10^8.
            /// </summary>
            public const double PrecisionDefault = 0.00000001;

            /// <summary>
            /// Relative comparison measured against a: true when |(b - a) / a| is below
            /// relPrecision. Example with the default: a = 100 and b = 100.0000005 give 5e-9, so
            /// true; b = 100.01 gives 1e-4, so false. When a is zero, b must be zero too, since
            /// double.Epsilon is the smallest positive double. Opposite signs never compare equal,
            /// NaN gives false, and swapping a and b can change the result near the threshold.
            /// </summary>
            public static bool ApproximateEquals(double a, double b, double relPrecision = PrecisionDefault)
            {
                if (Math.Abs(a) <= double.Epsilon)
                    return Math.Abs(b) <= double.Epsilon;
                if ((a < 0 && b > 0) || (a > 0 && b < 0))
                    return false;
                return Math.Abs((b - a) / a) < relPrecision;
            }

            /// <summary>
            /// True when a lies within tolerance of target on either side. A deviation equal to the
            /// tolerance up to PrecisionDefault counts as inside, so 1.1 against 1.0 with 0.1 is in
            /// tolerance although 1.1 - 1.0 gives 0.10000000000000009.
            /// </summary>
            public static bool IsInTolerance(double a, double target, double tolerance)
            {
                double deviation = Math.Abs(a - target);
                return deviation <= Math.Abs(tolerance) || ApproximateEquals(Math.Abs(tolerance), deviation);
            }

            /// <summary>
            /// The four orderings with ApproximateEquals as equality: Smaller and Greater are
            /// strict and false for approximately equal values, the Equals forms true for them.
            /// </summary>
            public static bool ApproximateSmaller(double a, double b, double relPrecision = PrecisionDefault)
            {
                return a < b && !ApproximateEquals(a, b, relPrecision);
            }

            public static bool ApproximateSmallerEquals(double a, double b, double relPrecision = PrecisionDefault)
            {
                return a < b || ApproximateEquals(a, b, relPrecision);
            }

            public static bool ApproximateGreater(double a, double b, double relPrecision = PrecisionDefault)
            {
                return a > b && !ApproximateEquals(a, b, relPrecision);
            }

            public static bool ApproximateGreaterEquals(double a, double b, double relPrecision = PrecisionDefault)
            {
                return a > b || ApproximateEquals(a, b, relPrecision);
            }
        }

        #endregion

        public static class HostValidator
        {
            /// <summary>
            /// Accepts an IPv4 or IPv6 literal that IPAddress.TryParse understands, or a
            /// multi-label hostname; null or blank text is rejected first.
            /// </summary>
            public static bool ValidateHost(string host)
            {
                if (string.IsNullOrWhiteSpace(host))
                {
                    return false;
                }

                if (IsValidIPv4(host) || IsValidIPv6(host) || IsValidHostname(host))
                {
                    return true;
                }

                return false;
            }

            private static bool IsValidIPv4(string host)
            {
                if (System.Net.IPAddress.TryParse(host, out System.Net.IPAddress ipAddress))
                {
                    return ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
                }
                return false;
            }

            private static bool IsValidIPv6(string host)
            {
                if (System.Net.IPAddress.TryParse(host, out System.Net.IPAddress ipAddress))
                {
                    return ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6;
                }
                return false;
            }

            /// <summary>
            /// Each label is 1 to 63 letters, digits or inner hyphens, at least one label must be
            /// followed by a dot, and the last label must be two or more letters. So
            /// "device-01.local" passes, while a bare single-label name, a name ending in a numeric
            /// label or one with underscores does not.
            /// </summary>
            private static bool IsValidHostname(string host)
            {
                string pattern = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,}$";
                return Regex.IsMatch(host, pattern);
            }
        }

        public static class FileComparisonHelper
        {
            /// <summary>
            /// Compares only the final path segment of each side, ignoring case. The online side is
            /// parsed as an absolute URI, whose LocalPath excludes the query and fragment and has
            /// percent escapes decoded, so an encoded space matches a real one. A relative or
            /// malformed online path throws UriFormatException.
            /// </summary>
            public static bool AreFileNamesEquivalent(string localPath, string onlinePath)
            {
                // Extrahiere den Dateinamen aus dem lokalen Pfad
                string localFileName = Path.GetFileName(localPath);

                // Extrahiere den Dateinamen aus dem Online-Pfad, berücksichtige auch den Fall im Query-String
                string onlineFileName = GetFileNameFromUrl(onlinePath);

                // Vergleiche die Dateinamen ohne Berücksichtigung der Groß-/Kleinschreibung
                return localFileName.Equals(onlineFileName, StringComparison.OrdinalIgnoreCase);
            }

            private static string GetFileNameFromUrl(string onlinePath)
            {
                Uri fileUri = new Uri(onlinePath);

                return Path.GetFileName(fileUri.LocalPath);
            }
        }

        /// <summary>
        /// Whether the machine has a network connection (an interface other than loopback is up).
        /// </summary>
        public static class InternetMonitor
        {
            public static bool IsInternetConnected => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// The 1-based row and column of a cell in A1 notation: "B12" gives (12, 2), "AA3" (3, 27);
        /// a missing row or column part gives 0.
        /// </summary>
        public static (int Row, int Column) GetRowAndColumnIndex(string cell)
        {
            var m = Regex.Match(cell?.Trim() ?? "", "^([A-Za-z]*)([0-9]*)$");
            int col = 0;
            foreach (char ch in m.Groups[1].Value.ToUpperInvariant()) col = col * 26 + ch - 'A' + 1;
            return (m.Groups[2].Length > 0 ? int.Parse(m.Groups[2].Value) : 0, col);
        }

        /// <summary>
        /// A single cell ("B2") or a range within one column ("B2:B20").
        /// </summary>
        public static bool IsValidSingleCellOrColumnRange(string range) =>
            range != null && Regex.IsMatch(range, @"^([A-Z]+)[1-9][0-9]*(:\1[1-9][0-9]*)?$");

        /// <summary>
        /// Takes a range as typed ("b2 : b20") to its form in capitals without blanks and tells whether
        /// that is a single cell or a range within one column, and whether it had to be changed.
        /// </summary>
        public static bool TryCorrectAndValidateRange(string range, out string correctedRange, out bool corrected)
        {
            correctedRange = Regex.Replace(range ?? "", @"\s+", "").ToUpperInvariant();
            corrected = correctedRange != range;
            return IsValidSingleCellOrColumnRange(correctedRange);
        }
    }
}
