using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	/// <summary>
	/// The on-screen label (display kind Label): the port's output pattern applied to the latest
	/// package, in large letters in the configured colours.
	/// </summary>
	public class OSDLabelControl : BCUserControl, IOSDOutputControl
	{
		private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 36f) };

		public UserInstanceConfiguration InstanceConfiguration { get; }
		public OSDOutputPort OutputPort { get; }
		public string LabelText => _label.Text;

		public OSDLabelControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
		{
			InstanceConfiguration = instanceConfiguration;
			OutputPort = outputPort;
			Size = new Size(400, 150);
			Controls.Add(_label);
		}

		public void InitializeOSD()
		{
			Text = OutputPort.UserDescription ?? OutputPort.Description;
			if (!OutputPort.Configuration.LabelColor.IsEmpty) _label.ForeColor = OutputPort.Configuration.LabelColor;
			if (!OutputPort.Configuration.BackgroundColor.IsEmpty) _label.BackColor = OutputPort.Configuration.BackgroundColor;
		}

		public void SetVisiMode(bool vis) { }
		public bool IsForPort(OSDOutputPort outputPort) => OutputPort.ID == outputPort.ID;
		public PortState Check() => IsDisposed || !IsHandleCreated ? PortState.Error("Closed") : PortState.OK();
		public string GetUniqueID() => OutputPort.ID.ToString();

		public Result ProcessPackage(PipelinePackage package)
		{
			if (IsDisposed) return Result.Error("Disposed");
			if (!package.IsParsed) return Result.Success();
			string text = OutputPort.Configuration.OutputPattern.ApplyTo(package.Data);
			this.InvokeSafe(() => _label.Text = text);
			return Result.Success();
		}
	}
}
