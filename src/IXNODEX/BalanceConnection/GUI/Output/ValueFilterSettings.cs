/*
 * Edits the condition list of a ValueFilter in a data grid. The grid's columns bind by name to
 * each condition's LogicOperator, ValueAString, ComparisonOperator and ValueBString. OnLoad binds
 * the grid to clones of the filter's conditions, so edits stay off the filter until Commit
 * replaces its list with the edited copies. ValidateForm always returns true, and the filter must
 * be assigned before the control loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public partial class ValueFilterSettings : OutputFilterControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private ValueFilter _filter;
        private BindingSource _gridBindingSource;
        /// <summary>
        /// Working copies shown in the grid. They are built in OnLoad, so Commit needs OnLoad to
        /// have run.
        /// </summary>
        private List<ValueFilterConfiguration.Condition> _conditions;

        public ValueFilter Filter
        {
            get { return this._filter; }
            set
            {
                if (this._filter != null)
                    this._filter.PropertyChanged -= this.PortConfiguration_SettingsChanged;
                this._filter = value;
                if (this._filter != null)
                {
                    this._filter.PropertyChanged += this.PortConfiguration_SettingsChanged;
                    this.PortConfiguration_SettingsChanged(this, null, null, null);
                }
            }
        }

        public override string Title
        {
            get { return Properties.Resources.FilterEinstellungen; }
        }

        public ValueFilterSettings()
        {
            this.InitializeComponent();
            this.grid.MouseLeave += this.GridColumns_MouseLeave;

            this._gridBindingSource = new BindingSource();
        }

        public ValueFilterSettings(ValueFilter ValueFilter)
            : this()
        {
            this.Filter = ValueFilter;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
                if (this.Filter != null)
                    this.Filter.PropertyChanged -= this.PortConfiguration_SettingsChanged;
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Turned off so the grid shows only the designer's four columns, not one generated
            // column per condition property.
            this.grid.AutoGenerateColumns = false;

            // Cloning keeps grid edits out of the filter. If Commit is never called, the filter
            // keeps its old conditions.
            this._conditions = this.Filter.Conditions.Select(c => c.TypedClone()).ToList();
            // Lets the grid's new-row line add a condition to the working list.
            this._gridBindingSource.AllowNew = true;
            this._gridBindingSource.DataSource = this._conditions;
            this.grid.DataSource = this._gridBindingSource;
        }

        public override bool ValidateForm()
        {
            return true;
        }

        public override void Commit()
        {
            // Clear followed by AddRange replaces the whole list, so rows deleted in the grid are
            // dropped from the filter as well.
            this.Filter.Conditions.Clear();
            this.Filter.Conditions.AddRange(this._conditions);
        }

        private void PortConfiguration_SettingsChanged(object sender, string propertyName, object oldValue, object newValue)
        {
            if (this.Filter != null)
            {
            }
        }

        private void GridColumns_MouseLeave(object sender, EventArgs e)
        {
            // A cell still in edit mode, such as a pending combo box choice, is committed when the
            // pointer leaves the grid, so the value doesn't stay only in the editor.
            if (this.grid.IsCurrentCellDirty)
            {
                this.grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
    }
}
