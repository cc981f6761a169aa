namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// A settings control shown inside another settings window (the Bluetooth LE settings inside
    /// the input properties): the host hands its OK and Cancel on to it.
    /// </summary>
    public interface IChildControlActions
    {
        void OnAccept();
        void OnCancel();
    }
}
