using System;
using System.Threading.Tasks;
using ManagedWinapi.Windows;
using WindowsKeyInput;

namespace IXNODEX.BalanceConnection.Remote
{
    /// <summary>
    /// Types text in SendKeys syntax into the focused window (SendToCurrent) or into a given window
    /// (SendToWindow). The texts are typed one after another in the order given; with FireAndForget
    /// the calls return at once and WaitTillBufferEmpty waits until all is typed, with the other
    /// styles each call returns when its text is typed.
    /// </summary>
    public class WindowInputSimulator : IDisposable
    {
        public enum TypingStyles
        {
            SimulateUnicode = 0,
            SimulateQwertz = 1,
            FireAndForget = 2,
        }

        public TypingStyles TypingStyle { get; }

        private readonly object _lock = new object();
        private Task _buffer = Task.FromResult(0);

        public WindowInputSimulator(TypingStyles typingStyle)
        {
            TypingStyle = typingStyle;
        }

        public void SendToCurrent(string text) => Send(IntPtr.Zero, text);

        public void SendToWindow(SystemWindow window, string text) => Send(window?.HWnd ?? IntPtr.Zero, text);

        private void Send(IntPtr window, string text)
        {
            Task typed;
            lock (_lock)
                typed = _buffer = _buffer.ContinueWith(_ => KeyInput.SendKeys(window, text), TaskScheduler.Default);
            if (TypingStyle != TypingStyles.FireAndForget)
                typed.GetAwaiter().GetResult();
        }

        public void WaitTillBufferEmpty()
        {
            Task buffer;
            lock (_lock)
                buffer = _buffer;
            try { buffer.Wait(); }
            catch (AggregateException) { }
        }

        public void Dispose()
        {
        }
    }
}
