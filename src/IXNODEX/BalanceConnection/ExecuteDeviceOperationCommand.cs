using System;
using System.Collections.Generic;
using System.Linq;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// A step that runs an operation on a configured device instance (the step that 011
	/// ExecuteDeviceOperationCommandSettings edits): both are looked up in the settings of the
	/// Coordinator that runs the sequence.
	/// </summary>
	public class ExecuteDeviceOperationCommand : BCCommand
	{
		public const string DeviceInstanceIDParameter = "DeviceInstanceID";
		public const string OperationInternalNameParameter = "OperationInternalName";

		public override string Name => "ExecuteDeviceOperation";

		protected override IEnumerable<BCCommandParameter> BuildParametersInternal()
		{
			yield return new BCCommandParameter { Name = DeviceInstanceIDParameter };
			yield return new BCCommandParameter { Name = OperationInternalNameParameter };
		}

		protected override IBCCommandResult ExecuteInternal()
		{
			var configuration = Context.Coordinator.InstanceConfiguration;
			Guid.TryParse(Arguments.Get(Parameters.First())?.Value, out var instanceID);
			var instance = configuration.GetDeviceInstanceByID(instanceID);
			var operation = configuration.UserConfiguration.GetDeviceOperation(Arguments.Get(Parameters.Last())?.Value);
			if (instance == null || operation == null)
				return BCCommandResult.Failed("Unknown device instance or operation.");
			try
			{
				Context.ExecuteDeviceOperation(instance, operation, new List<DeviceOperationArgumentSpec>());
			}
			catch (Exception ex)
			{
				return BCCommandResult.Failed(ex.Message);
			}
			return BCCommandResult.Success();
		}
	}
}
