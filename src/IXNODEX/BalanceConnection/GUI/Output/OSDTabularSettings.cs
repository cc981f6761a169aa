using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	/// <summary>
	/// The columns of an OSD table (name and output pattern each), edited in a grid.
	/// </summary>
	public class OSDTabularSettings : BCForm
	{
		public OSDTabularSettings(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
		{
			Text = outputPort.Description;
			Size = new Size(500, 300);
			var grid = new DataGridView { Dock = DockStyle.Fill, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
			grid.DataSource = new BindingSource { DataSource = outputPort.Configuration.TableColumns };
			Controls.Add(grid);
		}

		public DialogResult ShowDialog(FormStartPosition position, Point location)
		{
			StartPosition = position;
			Location = location;
			return ShowDialog();
		}
	}
}
