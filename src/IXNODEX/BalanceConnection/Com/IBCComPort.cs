using System;


namespace IXNODEX.BalanceConnection.Com
{
    /// <summary>
    /// Balance Connection Com Port
    /// Erweitert IComPort, stellt aber zusätzlich das Laden und Speichern der Konfiguration bereit.
    /// </summary>
    public interface IBCComPort : IComPort, IDisposable
    {
        void Init(ComPortConfiguration configuration);
        ComPortConfiguration GetConfiguration();
    }
}
