/*
 * Output port that holds an ordered list of IOutputTrigger objects, each retrievable by Guid. It
 * can add and remove triggers and run its default output scenario for a pipeline package.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Remote;
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IOutputPortWithScenarios : IOutputPort
    {
        IList<IOutputTrigger> Triggers { get; }
        IOutputTrigger GetTrigger(Guid triggerID);
        void AddTrigger(IOutputTrigger trg);
        void RemoveTrigger(IOutputTrigger trg);
        Result ExecuteDefaultOutputScenario(PipelinePackage pipelinePackage);
    }
}
