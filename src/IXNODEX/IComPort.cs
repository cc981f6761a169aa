using IXNODEX.Com;
using System;

namespace IXNODEX
{
    public interface IComPort: IDisposable
    {
        // Events are triggered from another thread!
        event DataReceivedEventHandler? DataReceived;
        event DataSentEventHandler? DataSent;
        event StateChangedEventHandler? StateChanged;

        string Description { get; }
        string DescriptionShort { get; }

        bool KeepAlive { get; set; }
        bool LogEnabled { get; set; }

        PortState LatestState { get; }

        PortState Open(bool ensureClosed = false);
        PortState Check();
        Result Close();

        Result Send(RawData data);

        int Ordering { get; }

        void SetOpen(bool enabled);

        /// <summary>
        /// Zum Testen dient dies als Ersatz statt des ReceiveDataThreads
        /// </summary>
        Result SimulateReceive(RawData data);
    }
}
