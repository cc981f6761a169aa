using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output;
using log4net;

namespace IXNODEX.BalanceConnection.Triggers
{
	/// <summary>
	/// Base of the triggers: when triggered, a trigger runs its device operation on its device
	/// instance, or else its command sequence, through the Coordinator it was added to.
	/// </summary>
	public abstract class BCTriggerBase : IBCTrigger
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(BCTriggerBase));

		public Guid ID { get; set; } = Guid.NewGuid();
		public bool Enabled { get; set; } = true;
		public virtual bool IsActive => Enabled;
		public string ShortName { get; set; }
		public string Name { get; set; }
		public abstract string Description { get; }
		public virtual string ShortDescription => ShortName ?? Name;
		public int OSDOrder { get; set; }
		public virtual bool ForOSD => false;
		public virtual bool RequiresDeviceInstance => DeviceOperation != null;
		/// <summary>
		/// It has something to run: a device operation with its device instance, or a command sequence.
		/// </summary>
		public virtual bool IsSetupCorrectly => DeviceOperation != null ? DeviceInstance != null : CommandSequence != null;

		[XmlIgnore]
		public IDeviceInstance DeviceInstance { get; set; }
		/// <summary>
		/// Kept in the settings instead of the device instance, which is looked up again on load.
		/// </summary>
		public Guid? DeviceInstanceID
		{
			get => DeviceInstance?.ID ?? _deviceInstanceID;
			set => _deviceInstanceID = value;
		}
		private Guid? _deviceInstanceID;
		public DeviceOperation DeviceOperation { get; set; }
		public List<DeviceOperationArgumentSpec> DeviceOperationArgumentSpecs { get; set; } = new List<DeviceOperationArgumentSpec>();

		[XmlIgnore]
		public IBCCommandSequence CommandSequence { get; set; }
		public BCCommandSequence CommandSequenceSerialized
		{
			get => CommandSequence as BCCommandSequence;
			set => CommandSequence = value;
		}

		[XmlIgnore]
		public BCCommandContext CommandContext { get; } = new BCCommandContext();

		public virtual void Initialize()
		{
			CommandContext.Trigger = this;
		}

		public virtual void Close()
		{
		}

		public void Trigger(bool useSeparateThread, bool ignoreEnabled)
		{
			if (!Enabled && !ignoreEnabled) return;
			if (useSeparateThread)
				new Thread(Run) { IsBackground = true }.Start();
			else
				Run();
		}

		private void Run()
		{
			try
			{
				CommandContext.DeviceInstance = DeviceInstance;
				if (DeviceOperation != null && DeviceInstance != null)
					CommandContext.ExecuteDeviceOperation(DeviceInstance, DeviceOperation, DeviceOperationArgumentSpecs);
				else if (CommandSequence != null)
					ObjectFactory.CurrentContainer.GetInstance<IBCCommandExecutor>().ExecuteSequence(CommandContext, CommandSequence);
			}
			catch (Exception ex)
			{
				_logger.Error("Trigger " + Name + " failed.", ex);
			}
		}

		/// <summary>
		/// Gives another trigger (of another kind) what this one runs and its common settings.
		/// </summary>
		protected void CopyTo(BCTriggerBase other)
		{
			other.ID = ID; other.Enabled = Enabled; other.ShortName = ShortName; other.Name = Name; other.OSDOrder = OSDOrder;
			other.DeviceInstance = DeviceInstance; other.DeviceInstanceID = DeviceInstanceID; other.DeviceOperation = DeviceOperation;
			other.DeviceOperationArgumentSpecs = DeviceOperationArgumentSpecs; other.CommandSequence = CommandSequence;
		}

		/// <summary>
		/// A shallow copy (lists and backup settings shared) for the trigger editor to write into.
		/// </summary>
		public BCTriggerBase Copy() => (BCTriggerBase)MemberwiseClone();

		public override string ToString() => Name ?? Description;
	}
}
