using System.Collections.Generic;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// The arguments of a device operation, one row each (name, mode, value pattern), as a step or
    /// trigger hands them to the operation.
    /// </summary>
    public class DeviceOperationArgumentsEditor : BCUserControl
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
        private List<DeviceOperationArgumentSpec> _argumentSpecs;

        public DeviceOperationArgumentsEditor()
        {
            Controls.Add(_grid);
        }

        public List<DeviceOperationArgumentSpec> ArgumentSpecs
        {
            get { return _argumentSpecs; }
            set { _argumentSpecs = value; _grid.DataSource = value; }
        }

        public DeviceOperation Operation { get; set; }

        public UserInstanceConfiguration InstanceConfiguration { get; set; }

        public bool IsInDialog { get; set; }

        public bool IsUndoable { get; set; }
    }
}
