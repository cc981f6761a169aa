/*
 * Contract for objects exposing a read-only Guid identifier through this interface.
 */
using System;

namespace IXNODEX.BalanceConnection
{
    public interface IIDHaver
    {
        Guid ID { get; }
    }
}
