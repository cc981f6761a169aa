/*
 * Polls the clipboard for text lines that start with "#SCAN#" and offers them to NewData
 * subscribers. A background thread checks every CheckIntervalMs (150 ms by default), but only
 * while Active is true. Once the lines are handled, the clipboard is overwritten with the text
 * that remains after those lines are extracted, so the same scan is not reported again.
 */
using log4net;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace IXNODEX
{
    public class ClipboardScannerListener
    {
        public const string ClipboardScannerPrefix = "#SCAN#";

        public const TextDataFormat DefaultTextFormat = TextDataFormat.UnicodeText;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ClipboardScannerListener));
        
        public bool Active { get; set; }

        public int CheckIntervalMs { get; set; }

        private Thread _thread;

        public ClipboardScannerListener()
        {
            CheckIntervalMs = 150;
            //Keine WPF Application, daher keine Clipboard Notifications

            _thread = new Thread(MainThread);
            // The Windows Forms Clipboard API requires a single-threaded apartment thread.
            _thread.SetApartmentState(ApartmentState.STA); //STA fuer Clipboard
            _thread.Name = "ClipboardScanner";
            // The loop never ends, so the thread is made a background thread; this way it does not
            // keep the process alive.
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void MainThread()
        {
            while(true)
            {
                if(Active)
                {
                    Tick();
                }

                Thread.Sleep(CheckIntervalMs);
            }
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so one failed clipboard access does not stop later
        /// polls.
        /// </summary>
        public void Tick()
        {
            try
            {
                TickInternal();
            }
            catch(Exception ex)
            {
                _logger.Error("Tick failed: ", ex);
            }
        }

        private void TickInternal()
        {
            if(!Clipboard.ContainsText()) return;
            var text = Clipboard.GetText(TextDataFormat.UnicodeText);

            string remainingClipboardText = null;
            var lines = Helper.Strings.ExtractLinesWithPrefix(text, ClipboardScannerPrefix, true, out remainingClipboardText);
            
            if(lines.Any())
            {
                var args = new NewDataEventArgs();
                args.AvailableLines = lines;

                // The handler is copied to a local first, so it cannot become null between the
                // check and the call.
                var eventForward = NewData;
                // With no subscriber, the lines count as handled and are still removed from the
                // clipboard.
                if(eventForward == null)
                    args.Handled = true;
                else
                    eventForward(args);

                if(args.Handled)
                {
                    // Clipboard.SetText rejects an empty string, so a single space stands in for
                    // an emptied clipboard.
                    if(remainingClipboardText == "") remainingClipboardText = " ";
                    Clipboard.SetText(remainingClipboardText, TextDataFormat.UnicodeText);
                }
            }
        }

        public event NewDataEventHandler NewData;

        public delegate bool NewDataEventHandler(NewDataEventArgs args);

        public class NewDataEventArgs : EventArgs
        {
            public System.Collections.Generic.IList<string /*line*/> AvailableLines { get; internal set; } 

            public bool Handled { get; set; }

        }
    }
}
