/*
 * Tracks the on-screen display controls built for output ports and the container windows that host
 * them. A caller asks for a control by port. The repository reuses a registered control whose
 * Check passes; otherwise it builds the kind the port's configuration names, initializes it, and
 * places it in the first live container. If no container is alive, one is created and shown
 * through ControlToInvokeOn. GetControlForOutputPort and EnsureOSDControlVisible guard the two
 * lists with _lock, while Close, GetTriggerWindowForOutputPort and CloseOSDContainer do not take
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Output;
using log4net;

namespace IXNODEX.BalanceConnection.GUI
{
    public class OSDOutputControlRepository : IOSDOutputControlRepository
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OSDOutputControlRepository));

        private Coordinator _coordinator { get; set; }
        public List<OSDContainer> OSDContainers { get; private set; }

        public static OSDOutputControlRepository Instance { get; set; }
        public bool isAutoClose { get; set; }
        public bool isLanguageSwitched { get; set; }
        public bool IsOSDContainerClosed { get; set; }

        public System.Windows.Forms.Control ControlToInvokeOn { get; set; }

        /// <summary>
        /// Starts with no value, so HasValue stays false until something assigns true or false.
        /// </summary>
        public bool? IsConfirmationBoxEnabled = new Nullable<bool>();

        public UserInstanceConfiguration InstanceConfiguration { get; set; }

        public IList<IOSDControl> OSDControls { get; private set; }

        /// <summary>
        /// Monitor locks are re-entrant, so EnsureOSDControlVisible can lock again while
        /// GetControlForOutputPort already holds it on the same thread.
        /// </summary>
        private object _lock = new object();
        private bool _isFirstOSDRepaired = false;

        public OSDOutputControlRepository(UserInstanceConfiguration instanceConfiguration, Coordinator coordinator)
        {
            InstanceConfiguration = instanceConfiguration.ThrowIfNull();
            _coordinator = coordinator;
            OSDContainers = new List<OSDContainer>();
            OSDControls = new List<IOSDControl>();
        }

        /// <summary>
        /// A control held by no container is only dropped from OSDControls.
        /// </summary>
        public void Close(IOSDControl control)
        {
            OSDControls.Remove(control);
            var container = GetOSDContainerForControl(control);
            if (container != null)
                container.RemoveOSDControl(control);
        }

        private OSDContainer GetOSDContainerForControl(IOSDControl control)
        {
            return OSDContainers.FirstOrDefault(c => c.HasControl(control));
        }

        public IOSDTriggerControl GetTriggerWindowForOutputPort(OSDOutputPort outputPort)
        {
            // Only a trigger control for this port whose Check passes is reused; one that fails
            // Check stays in the list, and a new one is created and added beside it.
            var control = OSDControls.FirstOrDefault(o => o.IsForPort(outputPort) && o is OSDTriggerControl  && o.Check().IsOK);
            if (control != null)
                return (OSDTriggerControl)control;

            var triggerWindow = CreateOSDTriggerControl(InstanceConfiguration, outputPort);

            OSDControls.Add(triggerWindow);
 
            return triggerWindow;
        }
     
        public IOSDOutputControl GetControlForOutputPort(OSDOutputPort outputPort)
        {
            // Waits at most two seconds for the lock and returns null if it is not obtained, so
            // callers must handle a null result.
            if(Monitor.TryEnter(_lock, TimeSpan.FromSeconds(2)))
            {
                try
                {
                    int indexOfDisposedControl = -1;

                    // Matches only an IOSDOutputControl for this port whose Check passes; Check
                    // runs only for controls whose port matches.
                    var control = OSDControls.FirstOrDefault(o =>
                    {
                        var isOSDOutputControl = (o is IOSDOutputControl);
                        var isForOutputPort = o.IsForPort(outputPort);
                        var isOK = false;
                        if(isForOutputPort)
                        {
                            indexOfDisposedControl = OSDControls.IndexOf(o);
                            isOK = (isForOutputPort && o.Check().IsOK);
                        }

                        return isOSDOutputControl && isOK;
                    });

                    if (control != null)
                    {
                        var outputControl = (IOSDOutputControl)control;
                        // The reused control's container may have been pruned since, so it is
                        // placed in a live container again.
                        EnsureOSDControlVisible(outputControl);
                        return outputControl;
                    }

                    // Creation already runs Prep, which places the new control in a container, so
                    // it is visible before it is registered here.
                    var newControl = CreateControlForOutputPort(outputPort);

                    // SafeEquals guards against registering a second entry equal to one already in
                    // the list.
                    if (OSDControls.Where(OSDControl => OSDControl.SafeEquals(newControl)).ToList().Count == 0)
                    {
                        OSDControls.Add(newControl);
                    }

                    return newControl;
                }
                catch(Exception exc)
                {
                    // This includes the exception thrown for an unknown OSD type, which ends up as
                    // a null return here.
                    _logger.Error("Error creating control for output port.", exc);
                    return null;
                }
                finally
                {
                    Monitor.Exit(_lock);
                }
            }

            return null;
        }

        private IOSDOutputControl CreateControlForOutputPort(OSDOutputPort outputPort)
        {
            // Chart and Histogram share one control class; any other unlisted type throws.
            switch (outputPort.Configuration.OSDType)
            {
                case OSDTypes.Label:
                    return CreateLabelOSDControl(InstanceConfiguration, outputPort);
                case OSDTypes.Tabular:
                    return CreateTabularOSDControl(InstanceConfiguration, outputPort);
                case OSDTypes.Chart:
                case OSDTypes.Histogram:
                    return CreateChartOSDControl(InstanceConfiguration, outputPort);
                case OSDTypes.Log:
                    return CreateLogOSDControl(InstanceConfiguration, outputPort);
                default:
                    throw new Exception("Unknown OSD Type " + outputPort.Configuration.OSDType.ToString());
            }          
        }
 
        private void EnsureOSDControlVisible(IOSDControl control)
        {
            lock (_lock)
            {
                // Drops containers that are disposed, have no window handle, or have a Height of 0
                // or less, even if still open; the control then goes to the first survivor or a
                // new container.
                OSDContainers.RemoveAll(c => !(!c.IsDisposed && c.IsHandleCreated) || (c.Height <= 0));

                // A control already hosted anywhere is left where it is.
                if (OSDContainers.Any(oc => oc.HasControl(control)))
                    return;

                var container = OSDContainers.FirstOrDefault();
                if (container == null)
                    CreateOSDContainer(control);
                else
                {
                    container.AddOSDControl(control);
                }
            }
        }

        private void CreateOSDContainer(IOSDControl control)
        {
            // Container creation is marshalled through ControlToInvokeOn, so that property must be
            // set first; the returned container is discarded.
            ControlToInvokeOn.InvokeSafe(() =>
            {
                CreateOSDContainerInvoked(control);
            });
        }

        private OSDContainer CreateOSDContainerInvoked(IOSDControl control)
        {
            // The container receives this repository and the coordinator, and it is listed before
            // Show so later lookups can find it.
            var newContainer = new OSDContainer(_coordinator, this);
            OSDContainers.Add(newContainer);
            newContainer.AddOSDControl(control);
            newContainer.Show();

            return newContainer;
        }

        //===============
        // Create Methodes for controls
        //===============

        private OSDTriggerControl CreateOSDTriggerControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
        {
            var control = new OSDTriggerControl(instanceConfiguration, outputPort);

            Prep(control);

            return control;
        }

        private IOSDOutputControl CreateLabelOSDControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
        {
            var control = new OSDLabelControl(instanceConfiguration, outputPort);

            Prep(control);

            return control;
        }

        private IOSDOutputControl CreateChartOSDControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
        {
            var control = new OSDChartControl(instanceConfiguration, outputPort);

            Prep(control);

            return control;
        }

        private IOSDOutputControl CreateLogOSDControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
        {
            var control = new OSDLogControl(instanceConfiguration, outputPort);

            Prep(control);

            return control;
        }

        private IOSDOutputControl CreateTabularOSDControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
        {
            var control = new OSDTabularControl(instanceConfiguration, outputPort);

            Prep(control);

            return control;
        }

        /// <summary>
        /// Initializes the control before a container receives it.
        /// </summary>
        private void Prep(IOSDControl uc)
        {
            uc.InitializeOSD();
            EnsureOSDControlVisible(uc);
        }
        
        /// <summary>
        /// isAutoClose and isLanguageSwitched hold the passed values only while the first container
        /// closes and are reset to false afterward.
        /// </summary>
        public void CloseOSDContainer(bool isAutoClosing = false, bool isLanguageSwitching = false)
        {
            isAutoClose = isAutoClosing;
            isLanguageSwitched = isLanguageSwitching;
            if (OSDContainers.FirstOrDefault() != null)
            {
                // Only the first container is closed, but the whole list is cleared.
                OSDContainers.FirstOrDefault().Close();
        
                OSDContainers.Clear();
            }
            isAutoClose = false;
            isLanguageSwitched = false;
        }
    }
}
