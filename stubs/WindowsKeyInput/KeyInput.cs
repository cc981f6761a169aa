// Stands in for the Windows calls that type into another program's window (user32
// SetForegroundWindow and SendInput, and SendKeys.SendWait, which on Windows types into whatever
// window has the focus; Mono's SendKeys reaches only the program's own windows). Takes text in
// SendKeys syntax. Every text is first handed to the Sent event; then, under X (DISPLAY set), it
// hands on to xdotool (Debian package xdotool): the target window, if given, gets the focus, and
// the text is typed into the focused X window.
using System;
using System.Collections.Generic;
using System.Text;
using ManagedWinapi;

namespace WindowsKeyInput
{
    public static class KeyInput
    {
        /// <summary>Raised with the target window (IntPtr.Zero: the focused one) and the SendKeys text.</summary>
        public static event Action<IntPtr, string> Sent;

        private static readonly object _lock = new object();

        /// <summary>Whether the texts are typed under X too (else only handed to Sent).</summary>
        public static bool HandOnToX { get; set; } = true;

        public static void SendKeys(IntPtr window, string sendKeysText)
        {
            lock (_lock)
            {
                Sent?.Invoke(window, sendKeysText);
                if (!HandOnToX)
                    return;
                if (window != IntPtr.Zero)
                {
                    var id = window.ToInt64().ToString();
                    if (XTool.Run("xdotool", "windowactivate", "--sync", id) == null)
                        XTool.Run("xdotool", "windowfocus", "--sync", id);
                }
                foreach (var step in ToXdotoolSteps(sendKeysText))
                    XTool.Run("xdotool", step);
            }
        }

        private static readonly Dictionary<string, string> KeyNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["ENTER"] = "Return", ["TAB"] = "Tab", ["BS"] = "BackSpace", ["BKSP"] = "BackSpace", ["BACKSPACE"] = "BackSpace",
            ["ESC"] = "Escape", ["DEL"] = "Delete", ["DELETE"] = "Delete", ["INS"] = "Insert", ["INSERT"] = "Insert",
            ["HOME"] = "Home", ["END"] = "End", ["PGUP"] = "Prior", ["PGDN"] = "Next", ["UP"] = "Up", ["DOWN"] = "Down",
            ["LEFT"] = "Left", ["RIGHT"] = "Right", ["SPACE"] = "space",
        };

        /// <summary>
        /// SendKeys text as xdotool argument lists: runs of plain text are typed, {KEY} and ~ are key
        /// presses, {x} is the character x, and + ^ % put Shift, Ctrl, Alt on the next key or group.
        /// </summary>
        public static List<string[]> ToXdotoolSteps(string text)
        {
            var steps = new List<string[]>();
            var plain = new StringBuilder();
            string modifiers = "";
            void Flush()
            {
                if (plain.Length > 0) steps.Add(new[] { "type", "--delay", "0", "--", plain.ToString() });
                plain.Clear();
            }
            void Key(string keysym, bool isChar)
            {
                if (modifiers == "" && isChar) { plain.Append(keysym); return; }
                Flush();
                steps.Add(new[] { "key", "--delay", "0", modifiers + keysym });
            }
            for (int i = 0; i < (text ?? "").Length; i++)
            {
                char c = text[i];
                if (c == '+' || c == '^' || c == '%')
                {
                    modifiers += c == '+' ? "shift+" : c == '^' ? "ctrl+" : "alt+";
                    continue;
                }
                if (c == '(' && modifiers != "")
                {
                    int end = text.IndexOf(')', i + 1);
                    if (end < 0) end = text.Length;
                    foreach (var g in text.Substring(i + 1, end - i - 1)) Key(g.ToString(), true);
                    i = end;
                }
                else if (c == '{')
                {
                    int end = text.IndexOf('}', i + 2);
                    if (end < 0) end = text.Length;
                    var inner = text.Substring(i + 1, end - i - 1);
                    i = end;
                    var parts = inner.Split(' ');
                    int count = parts.Length == 2 && int.TryParse(parts[1], out var n) ? n : 1;
                    var name = count > 1 || parts.Length == 2 ? parts[0] : inner;
                    for (int k = 0; k < count; k++)
                    {
                        if (name.Length == 1) Key(name, true);
                        else if (KeyNames.TryGetValue(name, out var keysym) || name.StartsWith("F")) Key(keysym ?? name.ToUpperInvariant(), false);
                    }
                }
                else if (c == '~')
                    Key("Return", false);
                else
                    Key(c.ToString(), true);
                modifiers = "";
            }
            Flush();
            return steps;
        }
    }
}
