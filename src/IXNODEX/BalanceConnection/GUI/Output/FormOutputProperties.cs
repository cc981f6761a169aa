/*
 * The settings of one output, opened from the outputs list: its name, whether it is enabled, its
 * sources (the inputs and filters whose packages it takes), for an output that writes by a pattern
 * whether it does so and the pattern, and the settings control of its kind (file output: the file
 * and how it rolls; output on input: the input). A kind without a settings control yet shows only
 * these common settings. OK takes everything over (the settings control validates and commits
 * itself), Cancel leaves the output as it was. FormOutputFilterProperties is the same for a filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class FormOutputProperties : BCUserControl
    {
        protected readonly Coordinator _coordinator;
        private readonly IOutputPipelineElement _element;

        private readonly TextBox tbUserDescription = new TextBox { Name = "tbUserDescription", Dock = DockStyle.Fill };
        private readonly CheckBox chkEnabled = new CheckBox { Name = "chkEnabled", Text = "Enabled", AutoSize = true };
        private readonly CheckedListBox clbSources = new CheckedListBox { Name = "clbSources", Dock = DockStyle.Fill, CheckOnClick = true, Height = 90, IntegralHeight = false };
        private readonly CheckBox chkFormattedOutput = new CheckBox { Name = "chkFormattedOutput", Text = "Write by the pattern (else the raw data)", AutoSize = true };
        private readonly TextBox tbOutputPattern = new TextBox { Name = "tbOutputPattern", Dock = DockStyle.Fill };
        private readonly Button btOK = new Button { Name = "btOK", Text = "OK", Anchor = AnchorStyles.Right };
        private readonly Button btCancel = new Button { Name = "btCancel", Text = "Cancel", Anchor = AnchorStyles.Right };
        protected readonly TableLayoutPanel _layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6), AutoScroll = true };

        /// <summary>The settings control of the output's or filter's kind; null when it has none yet.</summary>
        public BCUserControl SettingsControl { get; }

        public FormOutputProperties(Coordinator coordinator, IOutputPort output)
            : this(coordinator, output, SettingsControlFor(coordinator, output))
        {
            AddSettingsControl();
        }

        protected FormOutputProperties(Coordinator coordinator, IOutputPipelineElement element, BCUserControl settingsControl)
        {
            _coordinator = coordinator;
            _element = element;
            SettingsControl = settingsControl;
            IsUndoable = false;
            Size = new Size(560, 560);

            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow("Name", tbUserDescription);
            AddRow("", chkEnabled);
            AddRow("Sources", clbSources);
            if (element is IPatternOutputPort patternPort)
            {
                AddRow("", chkFormattedOutput);
                AddRow("Pattern", tbOutputPattern);
                chkFormattedOutput.Checked = patternPort.FormattedOutput;
                tbOutputPattern.Text = patternPort.SimpleOutputPattern?.PatternString ?? "";
                tbOutputPattern.Enabled = chkFormattedOutput.Checked;
                chkFormattedOutput.CheckedChanged += (s, e) => tbOutputPattern.Enabled = chkFormattedOutput.Checked;
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOK);
            Controls.Add(_layout);
            Controls.Add(buttons);
            btOK.Click += (s, e) => SaveFormAndClose();
            btCancel.Click += (s, e) => OnDialogCanClose(DialogResult.Cancel);

            tbUserDescription.Text = element.UserDescription;
            chkEnabled.Checked = element.Enabled;
            foreach (var source in SourceCandidates())
                clbSources.Items.Add(new SourceItem(source), element.PackageSources.Contains(source));
        }

        /// <summary>
        /// Adds the settings control of the kind below the common settings; called last by the
        /// constructors, after a filter form has added its own rows.
        /// </summary>
        protected void AddSettingsControl()
        {
            if (SettingsControl == null) return;
            SettingsControl.Dock = DockStyle.Fill;
            int row = _layout.RowCount++;
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _layout.Controls.Add(SettingsControl, 0, row);
            _layout.SetColumnSpan(SettingsControl, 2);
            Height = Math.Max(Height, 300 + SettingsControl.Height);
        }

        public override string Title => "Output: " + _element.Description;

        public IOutputPipelineElement Element => _element;

        protected void AddRow(string label, Control control)
        {
            int row = _layout.RowCount++;
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            _layout.Controls.Add(control, 1, row);
        }

        /// <summary>
        /// The settings control of the kinds that have one; null for the others.
        /// </summary>
        private static BCUserControl SettingsControlFor(Coordinator coordinator, IOutputPort output)
        {
            if (output is FileOutputPort fileOutputPort) return new FileOutputPortSettings(fileOutputPort);
            if (output is OutputOnInputPort outputOnInputPort) return new OutputOnInputPortSettings(coordinator, outputOnInputPort);
            if (output is HttpClientOutputPort httpClientOutputPort) return new HttpClientOutputPortSettings(coordinator?.InstanceConfiguration, httpClientOutputPort);
            if (output is ODBCOutputPort odbcOutputPort) return new ODBCOutputPortSettings(coordinator?.InstanceConfiguration, odbcOutputPort);
            if (output is ShellExecuteOutputPort shellExecuteOutputPort) return new ShellExecuteOutputPortSettings(coordinator?.InstanceConfiguration, shellExecuteOutputPort);
            if (output is ExcelOutputPort excelOutputPort) return new ExcelOutputPortSettings(coordinator?.InstanceConfiguration, excelOutputPort);
            if (output is OPCServerOutputPort opcServerOutputPort) return new OPCServerOutputPortSettings(coordinator?.InstanceConfiguration, opcServerOutputPort);
            if (output is OutputOnPrinterPortRaw printerRawPort) return new OutputOnPrinterPortRawSettings(coordinator?.InstanceConfiguration, printerRawPort);
            if (output is OutputOnPrinterPort printerPort) return new OutputOnPrinterPortSettings(coordinator?.InstanceConfiguration, printerPort);
            if (output is OutputOnPrinterPortRendered printerRenderedPort) return new OutputOnPrinterPortRenderedSettings(coordinator?.InstanceConfiguration, printerRenderedPort);
            if (output is GoogleSheetOutputPort googleSheetOutputPort) return new GoogleSheetOutputPortSettings(coordinator?.InstanceConfiguration, googleSheetOutputPort);
            return null;
        }

        /// <summary>
        /// What may feed this element: the inputs, and the filters that are not fed by it.
        /// </summary>
        private IEnumerable<IPipelinePackageSource> SourceCandidates()
        {
            if (_coordinator == null) return _element.PackageSources;
            return _coordinator.Inputs.Cast<IPipelinePackageSource>()
                .Concat(_coordinator.Outputs.OfType<IOutputFilter>().Where(f => f != _element && !IsFedBy(f, _element, 0)))
                .Concat(_element.PackageSources)
                .Distinct()
                .ToList();
        }

        private static bool IsFedBy(IPipelinePackageSource element, IPipelinePackageSource source, int depth)
        {
            var sink = element as IPipelinePackageSink;
            if (sink == null || depth > 30) return false;
            return sink.PackageSources.Any(s => s == source || IsFedBy(s, source, depth + 1));
        }

        public override void Commit()
        {
            _element.UserDescription = tbUserDescription.Text;
            _element.Enabled = chkEnabled.Checked;

            foreach (SourceItem item in clbSources.Items.Cast<SourceItem>().ToList())
            {
                bool wanted = clbSources.CheckedItems.Contains(item);
                if (wanted) _element.AddSource(item.Source);
                else _element.RemoveSource(item.Source);
            }

            if (_element is IPatternOutputPort patternPort)
            {
                patternPort.FormattedOutput = chkFormattedOutput.Checked;
                if (chkFormattedOutput.Checked)
                    patternPort.SimpleOutputPattern = new OutputPattern(tbOutputPattern.Text, patternPort.SimpleOutputPattern?.DecimalPointToggle ?? false);
            }
        }

        protected override void OnDialogCanClose(DialogResult dialogResult = DialogResult.None)
        {
            if (dialogResult != DialogResult.Cancel)
                (_element as IOutputPort)?.Check();
            base.OnDialogCanClose(dialogResult);
        }

        private class SourceItem
        {
            public IPipelinePackageSource Source { get; }
            public SourceItem(IPipelinePackageSource source) { Source = source; }
            public override string ToString() => Source.DescriptionWithUserDescription;
        }
    }
}
