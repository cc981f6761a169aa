/*
 * Declares the members a trigger exposes: an ID, an Enabled flag, names, Initialize and Close, and
 * a Trigger call whose flags cover a separate thread and ignoring Enabled. It also exposes the
 * device instance, operation, argument specs and command sequence it works with, plus
 * on-screen-display settings.
 */
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output;
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Triggers
{
    public interface IBCTrigger
    {
        Guid ID { get; }

        bool Enabled { get; set; }

        bool IsActive { get; }

        string ShortName { get; set; }

        string Name { get; set; }

        /// <summary>
        /// Description and ShortDescription are get-only here, while callers may set Name and
        /// ShortName.
        /// </summary>
        string Description { get; }

        string ShortDescription { get; }

        void Initialize();

        void Close();

        void Trigger(bool useSeparateThread, bool ignoreEnabled);

        IDeviceInstance DeviceInstance { get; set; }

        DeviceOperation DeviceOperation { get; set; }

        List<DeviceOperationArgumentSpec> DeviceOperationArgumentSpecs { get; set; }

        BCCommandContext CommandContext { get; }

        IBCCommandSequence CommandSequence { get; set; }

        bool RequiresDeviceInstance { get; }

        bool ForOSD { get; }

        int OSDOrder { get; set; }
    }
}
