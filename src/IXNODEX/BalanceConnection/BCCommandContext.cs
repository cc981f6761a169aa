/*
 * Carries what a running command can reach: the coordinator, device, trigger, pipeline package,
 * parsed data, output port and abort flag. Device operations are forwarded to the coordinator.
 */
using System;
using System.Collections.Generic;
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Remote;
using IXNODEX.BalanceConnection.Triggers;

namespace IXNODEX.BalanceConnection
{
	public class BCCommandContext : IBCCommandContext
	{
		public Coordinator Coordinator { get; set; }
		public IDeviceInstance DeviceInstance { get; set; }
		public BCTriggerBase Trigger { get; set; }
		public PipelinePackage PipelinePackage { get; set; }

		public ParsedData ParsedData { get; set; }

		public bool Aborted { get; set; }

		public IOutputPort OutputPort { get; set; }

		public override bool Equals(object obj)
		{
			// Two contexts are equal when they have the same Trigger and OutputPort; the other
			// properties are not compared.
			if (this == obj) return true;
			var other = obj as BCCommandContext;
			if (other == null) return false;
			if (!Trigger.SafeEquals(other.Trigger)) return false;
			if (!OutputPort.SafeEquals(other.OutputPort)) return false;
			return true;
		}
		public override int GetHashCode()
		{
			// A constant hash stays consistent with Equals, but it puts every context in one
			// bucket of a hash-based collection.
			return 0;
		}

		public OutputTrigger OutputTrigger { get; set; }

		public void ExecuteDeviceOperation(IDeviceInstance deviceInstance, IDeviceOperation operation, List<DeviceOperationArgumentSpec> arguments)
		{
			// Throws rather than silently skipping the operation when no coordinator is set.
			if (this.Coordinator == null) throw new Exception("No coordinator set.");
			this.Coordinator.ExecuteDeviceOperation(deviceInstance, operation, arguments);
		}
	}
}
