using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	/// <summary>
	/// The on-screen log (display kind Log): one line per package, the port's output pattern
	/// applied to it, newest last.
	/// </summary>
	public class OSDLogControl : BCUserControl, IOSDOutputControl
	{
		private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

		public UserInstanceConfiguration InstanceConfiguration { get; }
		public OSDOutputPort OutputPort { get; }
		public IList<string> Lines => _list.Items.Cast<string>().ToList();

		public OSDLogControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
		{
			InstanceConfiguration = instanceConfiguration;
			OutputPort = outputPort;
			Size = new Size(400, 200);
			Controls.Add(_list);
		}

		public void InitializeOSD() => Text = OutputPort.UserDescription ?? OutputPort.Description;
		public void SetVisiMode(bool vis) { }
		public bool IsForPort(OSDOutputPort outputPort) => OutputPort.ID == outputPort.ID;
		public PortState Check() => IsDisposed || !IsHandleCreated ? PortState.Error("Closed") : PortState.OK();
		public string GetUniqueID() => OutputPort.ID.ToString();

		public Result ProcessPackage(PipelinePackage package)
		{
			if (IsDisposed) return Result.Error("Disposed");
			if (!package.IsParsed) return Result.Success();
			string line = OutputPort.Configuration.OutputPattern.ApplyTo(package.Data).TrimEnd('\r', '\n');
			this.InvokeSafe(() =>
			{
				_list.Items.Add(line);
				_list.TopIndex = _list.Items.Count - 1;
			});
			return Result.Success();
		}
	}
}
