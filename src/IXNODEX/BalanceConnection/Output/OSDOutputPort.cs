/*
 * Shows processed scale packages in an on-screen window of the configured kind. The static
 * ControlRepository creates, hands out and closes the actual window controls, so it must be
 * assigned before any port initializes while enabled or is checked. InitInternal stores the
 * configuration, fills missing defaults for the chosen display kind and, when enabled, fetches the
 * window. CheckInternal uses the same EnsureControlAvailable path. Each package is passed straight
 * to the window control, and exceptions are turned into error results.
 */
using System.Collections.Generic;
using IXNODEX;
using IXNODEX.Com;
using IXNODEX.BalanceConnection.Output.Properties;

namespace IXNODEX.BalanceConnection.Output
{
    public class OSDOutputPort : OutputPortWithScenarios<OSDOutputPortConfiguration>
    {
        /// <summary>
        /// Shared by all OSD ports; every window lookup and close goes through it.
        /// </summary>
        public static IOSDOutputControlRepository ControlRepository { get; set; }

        public OSDOutputPortConfiguration Configuration { get; private set; }

        public IOSDOutputControl Control { get; set; }

        public IOSDControl TriggerControl { get; set; }

        /// <summary>
        /// Leaves Configuration null; InitInternal must run before Description, CheckInternal or
        /// EnsureControlAvailable, because they all read it.
        /// </summary>
        public OSDOutputPort()
        {
        }

        public OSDOutputPort(OSDTypes osdType)
        {
            // Builds a fresh configuration with only the display kind set; InitInternal then adds
            // the defaults for that kind.
            Configuration = new OSDOutputPortConfiguration();
            Configuration.OSDType = osdType;
            InitInternal(Configuration);
        }

        protected override Result CloseInternal()
        {
            // The main window and, if present, the trigger window are closed here. The result is
            // always Success.
            if (Control != null)
                ControlRepository.Close(Control);

            if (TriggerControl != null)
            {
                ControlRepository.Close(TriggerControl);
                TriggerControl = null;
            }

            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            return EnsureControlAvailable();
        }

        protected override void WaitTillNonPendingInternal()
        {
        }

        public override string Description
        {
            get
            {
                // The resource key is "OSDType_" plus the enum name run through
                // ResourceHelper.GetValidNamePart; if the key is missing, nothing follows the
                // dash.
                return Resources.OnScreenDisplay + " - " + Resources.ResourceManager.GetString("OSDType_" + ResourceHelper.GetValidNamePart(Configuration.OSDType.ToString()));
            }
        }

        protected override void FillConfigurationInternal(OSDOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);

            // The list properties and ChartFilterSettings are copied by reference, so the filled
            // configuration shares them with this port.
            cfg.OSDType = Configuration.OSDType;
            cfg.LabelColor = Configuration.LabelColor;
            cfg.BackgroundColor = Configuration.BackgroundColor;
            cfg.FontDesc = Configuration.FontDesc;
            cfg.OutputPattern = Configuration.OutputPattern;
            cfg.XAxisTypeForDiagram = Configuration.XAxisTypeForDiagram;
            cfg.FormattedOutput = Configuration.FormattedOutput;
            cfg.ShowTriggerWindow = Configuration.ShowTriggerWindow;
            cfg.TableColumns = Configuration.TableColumns;
            cfg.ChartSeries = Configuration.ChartSeries;
            cfg.ChartFilterSettings = Configuration.ChartFilterSettings;
            cfg.HistogramBinSize = Configuration.HistogramBinSize;
            cfg.ChartUnit = Configuration.ChartUnit;

        }

        protected override void InitInternal(OSDOutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);
            Configuration = cfg;

            // Defaults are added only where the property is still null, so values loaded from
            // settings are kept; other display kinds get no defaults.
            switch (cfg.OSDType)
            {
                case OSDTypes.Label:
                case OSDTypes.Log:
                    if (Configuration.OutputPattern == null)
                        Configuration.OutputPattern = OutputPattern.IXNODEXDefault;
                    break;

                case OSDTypes.Tabular:
                    if (Configuration.TableColumns == null)
                    {
                        var list = new List<OSDTableColumn>();
                        // The four default columns show PC date, PC time, value and unit, each
                        // built from a single-variable pattern.
                        list.Add(new OSDTableColumn(Resources.Datum, OutputPattern.GetVariablePattern("pcdate")));
                        list.Add(new OSDTableColumn(Resources.Uhrzeit, OutputPattern.GetVariablePattern("pctime")));
                        list.Add(new OSDTableColumn(Resources.Wert, OutputPattern.GetVariablePattern("value")));
                        list.Add(new OSDTableColumn(Resources.Einheit, OutputPattern.GetVariablePattern("unit")));
                        Configuration.TableColumns = list;
                    }
                    break;

                case OSDTypes.Chart:
                case OSDTypes.Histogram:
                    if (Configuration.ChartSeries == null)
                    {
                        var list = new List<OSDChartSerie>();
                        // Chart and histogram both start with one series at index 0 that plots the
                        // value.
                        list.Add(new OSDChartSerie(0, Resources.Wert, OutputPattern.GetVariablePattern("value")));
                        Configuration.ChartSeries = list;
                    }
                    break;
            }

            // A disabled port gets no window until a later check.
            if (Enabled)
                EnsureControlAvailable();

        }


        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            // Without a window the package fails; it is not held back.
            if (Control == null)
                return Result.Error("No output window available");

            try
            {
                return Control.ProcessPackage(package);
            }
            catch (System.Exception e)
            {
                // Exceptions thrown by the window control become an error result carrying the
                // message, so they do not leave this method.
                return Result.Error(e.Message);
            }
        }

        /// <summary>
        /// Creates and/or updates the external UI control.
        /// </summary>
        /// <returns></returns>
        private PortState EnsureControlAvailable()
        {
            // The trigger window is handled first and independently of the main window: it is
            // requested from the repository on every call while enabled, and closed and cleared
            // once disabled.
            if (Configuration.ShowTriggerWindow)
                TriggerControl = ControlRepository.GetTriggerWindowForOutputPort(this);
            else
            {
                if (TriggerControl != null)
                {
                    ControlRepository.Close(TriggerControl);
                    TriggerControl = null;
                }
            }

            if (Control != null)
            {
                // A window that still checks OK is reused; otherwise the repository is asked for
                // one.
                var result = Control.Check();
                if (result.IsOK)
                    return result;
            }

            Control = ControlRepository.GetControlForOutputPort(this);

            // A null from the repository becomes an error state instead of an exception.
            if (Control == null)
                return PortState.Error("Could not create output port control.");

            return Control.Check();
        }
    }
}
