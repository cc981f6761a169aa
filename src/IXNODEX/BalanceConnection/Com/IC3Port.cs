using IXNODEX.Com;
using System;

namespace IXNODEX.BalanceConnection.Com
{
    public delegate void StateChangedEventHandler(IComPort port, PortState oldState);
    public delegate int DataReceivedEventHandler(IComPort port, byte[] dataBuffer, RawData newData);
    public delegate void DataSentEventHandler(IComPort port, RawData data, string dataAsString);

    /// <summary>
    /// Stellt die Schnittstelle für die allermeisten der Com-Ports in Balance zur Verfügung
    /// Gibt dann diverse Verbindungsparameter und Funktionen zurück, haupsächlich die Open,Close,Send-Funktionen, diverse EventHandler
    /// </summary>
    public interface IComPort : IDisposable
    {
        /// <summary>
        /// Wird immer ausgelöst, wenn sich der PortState des Comports selbst ändert.
        /// </summary>
        event StateChangedEventHandler StateChanged;
        /// <summary>
        /// Immer dann, wenn der Port Daten empfängt
        /// </summary>
        event DataReceivedEventHandler DataReceived;
        /// <summary>
        /// Immer dann auslösen, wenn der komplette Datenstring gesendet wurde (auch der, der aus PortBuffer.Push gesendet wurde).
        /// </summary>
        event DataSentEventHandler DataSent;
        int Ordering { get; }
        /// <summary>
        /// Gibt die Beschreibung des Ports als Text zurück inkl. aussagekräftige Portparameter. Z.B. "COM1, Baudrate: 9600, Parity: Off, Flowcontrol: XON"
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Gibt die Beschreibung des Ports als Text zurück ohne aussagekräftige Portparameter. Z.B. "COM1"
        /// </summary>
        string DescriptionShort { get; }
        /// <summary>
        /// Legt fest, ob ein Port automatisch wieder geöffnet werden soll, wenn die Verbindung serverseitig geschlossen wurde z.B. über TCP-Overload.
        /// </summary>
        bool KeepAlive { get; set; }

        PortState LatestState { get; }
        bool LogEnabled { get; set; }
        Result Close();
        /// <summary>
        /// Prüft, ob der Port geöffnet ist UND die Verbindung auch wirklich aktiv. Bei Ports gibt es da einen Unterschied bei Verbindungen auch notwendig überfüfen, ob überhaupt noch die Verbindung besteht.
        /// Kann beispielsweise einen Timeout auslösen, je nachdem welche Verbindungsparameter eingestellt wurden. Also nur einsetzen, wenn das auch so bewusst gewünscht ist.
        /// </summary>
        /// <returns></returns>
        PortState Check();
        void SetOpen(bool enabled);
        /// <summary>
        /// Versucht den Comport zu öffnen
        /// </summary>
        /// <param name="ensureClosed">Prüft zuerst, ob der Port geschlossen ist und schließt ihn mit "Force" wenn er sich im falschen State (nicht PortState.Close) befindet. </param>
        /// <returns></returns>
        PortState Open(bool ensureClosed = false);
        Result Send(RawData data);
        Result SimulateReceive(RawData data);
    }
}
