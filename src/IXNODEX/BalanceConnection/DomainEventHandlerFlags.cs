/*
 * Combinable handler option bits, where None is zero and Deferrable is the lowest bit.
 */
using System;

namespace IXNODEX.BalanceConnection
{
    [Flags]
    public enum DomainEventHandlerFlags
    {
        None = 0x0,
        Deferrable = 0x1
    }
}
