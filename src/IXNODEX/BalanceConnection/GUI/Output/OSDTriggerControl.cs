using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	/// <summary>
	/// The trigger window an OSD output port shows beside its window when ShowTriggerWindow is set:
	/// it names the port whose packages the OSD windows show.
	/// </summary>
	public class OSDTriggerControl : BCUserControl, IOSDTriggerControl
	{
		private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

		public UserInstanceConfiguration InstanceConfiguration { get; }
		public OSDOutputPort OutputPort { get; }

		public OSDTriggerControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
		{
			InstanceConfiguration = instanceConfiguration;
			OutputPort = outputPort;
			Size = new Size(200, 60);
			Controls.Add(_label);
		}

		public void InitializeOSD() => Text = _label.Text = OutputPort.UserDescription ?? OutputPort.Description;
		public void SetVisiMode(bool vis) { }
		public bool IsForPort(OSDOutputPort outputPort) => OutputPort.ID == outputPort.ID;
		public PortState Check() => IsDisposed || !IsHandleCreated ? PortState.Error("Closed") : PortState.OK();
		public string GetUniqueID() => "Trigger_" + OutputPort.ID;
	}
}
