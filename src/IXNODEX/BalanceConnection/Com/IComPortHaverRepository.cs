/*
 * Looks up the IComPortHaver that belongs to a given Guid.
 */
using System;

namespace IXNODEX.BalanceConnection.Com
{
    public interface IComPortHaverRepository
    {
        IComPortHaver GetByID(Guid id);
    }
}
