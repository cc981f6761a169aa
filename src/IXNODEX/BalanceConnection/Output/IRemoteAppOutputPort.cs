/*
 * Pattern output port aimed at another application's window. It holds a settable
 * WindowIdentification and CurrentWindow, and raises an event when the current window changes. Its
 * typing style for simulated input and its remote window configuration are read-only.
 */
using IXNODEX.BalanceConnection.Com;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Remote;
using ManagedWinapi.Windows;
using Result = IXNODEX.Result;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IRemoteAppOutputPort :  IPatternOutputPort
    {
        WindowIdentification WindowIdentification { get; set; }
        WindowInputSimulator.TypingStyles TypingStyle { get; }
        AppPlainOutputPortConfiguration RemoteWindowConfiguration { get; }
        SystemWindow CurrentWindow { get; set; }
        event AppPlainOutputPort.CurrentWindowChangedDelegate CurrentWindowChanged;
    }
}
