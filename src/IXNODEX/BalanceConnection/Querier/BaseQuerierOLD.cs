using IXNODEX.BalanceConnection.Querier;

namespace IXNODEX.BalanceConnection.Querier;

public abstract class BaseQuerierOLD : IQuerierOLD
{
    private bool _active;

    public bool Active
    {
        get
        {
            return _active;
        }
        set
        {
            if (value && !_active)
            {
                _active = true; // before MakeActive: a thread it starts reads Active at once
                MakeActive();
            }
            else if (!value && _active)
            {
                MakeInactive();
            }
            _active = value;
        }
    }

    /// <summary>
    /// Makes the Querier Active so that it will send commands regularly
    /// </summary>
    protected abstract void MakeActive();

    /// <summary>
    /// Makes the querier Inactive, stopping the sending of regular commands
    /// </summary>
    protected abstract void MakeInactive();
}
