/*
 * Runs whole command sequences or single steps against an IBCCommandContext. ExecuteSequence can
 * optionally run on a background thread and accepts an optional onFinished callback.
 */
using System;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IBCCommandExecutor
    {
        void ExecuteSequence(IBCCommandContext context, IBCCommandSequence isequence, bool backgroundThread = false, Action<IBCCommandSequence> onFinished = null);
        IBCCommandResult ExecuteStep(IBCCommandContext context, IBCCommandSequenceStep step);
        void ExecuteAdjustmentExternalTODO(IBCCommandContext commandContext);
    }
}
