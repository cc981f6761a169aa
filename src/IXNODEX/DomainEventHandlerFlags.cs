using StructureMap;
using System;

namespace IXNODEX
{
    [Flags]
    public enum DomainEventHandlerFlags
    {
        None = 0x0,
        Deferrable = 0x1,        // this handler can be deferred
    }
}
