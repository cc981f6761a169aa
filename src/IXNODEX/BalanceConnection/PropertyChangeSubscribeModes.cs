/*
 * Declares three subscribe modes; Permanent, declared first, is the default value 0.
 */
namespace IXNODEX.BalanceConnection
{
    public enum PropertyChangeSubscribeModes
    {
        Permanent,
        WeakReference,
        ManualDispose
    }
}
