/*
 * A trigger identified by Guid, with ordering, description and template names. It holds a command
 * context and a command sequence, and DeepClone returns a copy of it.
 */
using IXNODEX.BalanceConnection.Devices;
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IOutputTrigger
    {
        Guid ID { get; }
        int Ordering { get; set; }
        string Description { get; set; }
        IList<string> TemplateNames { get; }
        IBCCommandContext CommandContext { get; set; }
        IBCCommandSequence CommandSequence { get; set; }
        IOutputTrigger DeepClone();
    }
}
