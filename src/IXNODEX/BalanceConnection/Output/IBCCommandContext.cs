/*
 * Carries the state a command run works with: device instance, output port, pipeline package,
 * parsed data and an Aborted flag. It also lets a command execute a device operation with argument
 * specs.
 */
using IXNODEX.BalanceConnection.Devices;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IBCCommandContext
    {
        IDeviceInstance DeviceInstance { get; set; }
        IOutputPort OutputPort { get; set; }
        PipelinePackage PipelinePackage { get; set; }
        ParsedData ParsedData { get; set; }
        bool Aborted { get; set; }
        void ExecuteDeviceOperation(IDeviceInstance deviceInstance, IDeviceOperation operation, List<DeviceOperationArgumentSpec> arguments);
    }
}
