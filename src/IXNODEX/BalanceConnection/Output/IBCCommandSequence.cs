using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IBCCommandSequence
    {
        string Name { get; }
        IEnumerable<IBCCommandSequenceStep> Steps { get; }
    }

    public interface IBCCommandSequenceStep
    {
        int Index { get; }
        string CommandName { get; }
    }

    public interface IBCCommandArgument
    {
        string Name { get; }
        BCArgumentValue Value { get; }
        IBCCommandArgument DeepClone();
    }
}
