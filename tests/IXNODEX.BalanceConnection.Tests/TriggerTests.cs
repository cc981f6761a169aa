using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.GUI;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Parser.Protocol;
using IXNODEX.BalanceConnection.Triggers;
using IXNODEX.GUI;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// Timer and hotkey triggers running a device operation: the request of the device instance's
    /// protocol goes out on a dummy input port through the Coordinator; triggers written to XML.
    /// </summary>
    [Collection("UserActivityHook")]
    public class TriggerTests : IDisposable
    {
        private readonly DummyInputPort _port = new DummyInputPort();
        private readonly List<string> _sent = new List<string>();
        private readonly Coordinator _coordinator = new Coordinator(new UserInstanceConfiguration());
        private readonly DeviceInstance _device;
        private static readonly DeviceOperation Print = new DeviceOperation("Print") { Name = "Print" };

        public TriggerTests()
        {
            var protocol = new TextComProtocol("Trigger test protocol");
            protocol.Interactions.Add(new TextComProtocol.Interaction { Name = "Print", Initiator = TextComProtocol.Initiators.CLIENT, Request = new TextComProtocol.Pattern("P{CR}{LF}") });
            _device = new DeviceInstance(new DeviceType("Test balance")) { Protocol = protocol };
            _port.DataSent += (p, data, text) => { lock (_sent) _sent.Add(Encoding.ASCII.GetString(data.AsArray)); };
            _coordinator.AddInput(_port).DeviceInstance = _device;
        }

        public void Dispose()
        {
            foreach (var trigger in _coordinator.Triggers) _coordinator.RemoveTrigger(trigger);
            _port.Dispose();
        }

        private T Add<T>(T trigger) where T : BCTriggerBase
        {
            trigger.DeviceInstance = _device;
            trigger.DeviceOperation = Print;
            _coordinator.AddTrigger(trigger);
            return trigger;
        }

        private int Sent { get { lock (_sent) return _sent.Count; } }

        private static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < end) Thread.Sleep(20);
            return condition();
        }

        private static bool PressKey(Keys keys)
        {
            var message = Message.Create(IntPtr.Zero, 0x100, (IntPtr)(int)keys, IntPtr.Zero);
            return new UserActivityHook().PreFilterMessage(ref message);
        }

        [Fact]
        public void TriggeredByHand_SendsTheOperationsRequestOnTheDevicesInput()
        {
            var trigger = Add(new HotkeyTrigger { KeyDesc = "F9" });
            Assert.True(trigger.IsSetupCorrectly);
            trigger.Trigger(false, true);
            lock (_sent) Assert.Equal("P\r\n", _sent.Single());
        }

        [Fact]
        public void TimerTrigger_FiresAtItsInterval()
        {
            var started = DateTime.Now;
            var timer = Add(new TimerTrigger { IntervalMs = 100 });
            Assert.True(timer.IsActive);
            Assert.True(WaitFor(() => Sent >= 2));
            Thread.Sleep(250);
            Assert.InRange(Sent, 2, (DateTime.Now - started).TotalMilliseconds / 100 + 1);
            lock (_sent) Assert.All(_sent, s => Assert.Equal("P\r\n", s));
        }

        [Fact]
        public void TimerTrigger_DoesNotFireOutsideItsWeekdaysOrTimeWindow()
        {
            var now = DateTime.Now;
            var otherDays = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Where(d => d != now.DayOfWeek).ToList();
            Add(new TimerTrigger { IntervalMs = 50, Weekdays = otherDays });
            var window = now.TimeOfDay > TimeSpan.FromHours(1)
                ? new { Start = TimeSpan.Zero, End = now.TimeOfDay - TimeSpan.FromMinutes(30) }
                : new { Start = now.TimeOfDay + TimeSpan.FromMinutes(30), End = TimeSpan.FromHours(23) };
            var outside = Add(new TimerTrigger { IntervalMs = 50, StartTime = window.Start, EndTime = window.End });
            Thread.Sleep(400);
            Assert.Equal(0, Sent);
            Assert.False(outside.IsActive);

            var day = new TimerTrigger { StartTime = TimeSpan.FromHours(8), EndTime = TimeSpan.FromHours(17), Weekdays = { DayOfWeek.Monday } };
            Assert.True(day.IsInTimeWindow(new DateTime(2026, 12, 14, 8, 0, 0)));
            Assert.False(day.IsInTimeWindow(new DateTime(2026, 12, 14, 17, 0, 1)));
            Assert.False(day.IsInTimeWindow(new DateTime(2026, 12, 15, 12, 0, 0)));
        }

        [Fact]
        public void TimerTrigger_WithAKey_StartsAndStopsOnIt_AndStopsByItself()
        {
            var timer = Add(new TimerTrigger { IntervalMs = 50, KeyDesc = "Ctrl+F6", AutoStopTimerEnabled = true, AutoStopTimeLimit = 300 });
            Thread.Sleep(200);
            Assert.Equal(0, Sent);
            PressKey(Keys.F6 | Keys.Control);
            Assert.True(timer.IsRunning);
            Assert.True(WaitFor(() => !timer.IsRunning));
            var count = Sent;
            Assert.InRange(count, 0, 300 / 50 + 1);
            Thread.Sleep(200);
            Assert.Equal(count, Sent);
        }

        [Fact]
        public void HotkeyTrigger_FiresOnItsKeyCombination_AndNotOnAnother()
        {
            Add(new HotkeyTrigger { KeyDesc = "ctrl+shift+F5", MarkKeyDownAsHandled = true });
            Assert.False(PressKey(Keys.F5));
            Assert.False(PressKey(Keys.F5 | Keys.Control));
            Assert.False(PressKey(Keys.F4 | Keys.Control | Keys.Shift));
            Thread.Sleep(200);
            Assert.Equal(0, Sent);
            Assert.True(PressKey(Keys.F5 | Keys.Control | Keys.Shift));
            Assert.True(WaitFor(() => Sent == 1));
        }

        [Fact]
        public void KeyText_NamesModifiersThenKey()
        {
            Assert.Equal("Ctrl+Shift+F5", HotkeyTrigger.GetKeyEventAsString(Keys.F5 | Keys.Shift | Keys.Control));
            Assert.Equal("Alt+A", HotkeyTrigger.GetKeyEventAsString(Keys.A | Keys.Alt));
            Assert.Equal("Ctrl+", HotkeyTrigger.GetKeyEventAsString(Keys.ControlKey | Keys.Control));
        }

        [Fact]
        public void TriggerEditor_ShowsATimerAndWritesItBack_AndTheTriggersListShowsIt()
        {
            var timer = Add(new TimerTrigger { IntervalMs = 2500, StartTime = TimeSpan.FromHours(8), EndTime = TimeSpan.FromHours(17), Weekdays = { DayOfWeek.Monday, DayOfWeek.Friday }, KeyDesc = "F7" });
            using (var editor = new FormSettingsProperties(_coordinator, timer))
            {
                var interval = (MaskedTextBox)editor.Controls.Find("tbTimerInterval", true).Single();
                Assert.Equal("00:00:02.500", interval.Text);
                Assert.True(((CheckBox)editor.Controls.Find("chkFriday", true).Single()).Checked);
                Assert.False(((CheckBox)editor.Controls.Find("chkSunday", true).Single()).Checked);
                interval.Text = "00:00:05.000";
                Assert.True(editor.ApplySettings(timer, out var error), error);
                Assert.Same(timer, editor.GetActiveTrigger());
                Assert.Equal(5000, timer.IntervalMs);
                Assert.Equal(new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Friday }, timer.Weekdays);
                Assert.Equal("F7", timer.KeyDesc);
            }
            using (var form = new Form())
            {
                var list = new TriggersListControl(_coordinator) { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                var tree = (TreeView)list.Controls.Find("treeView", true).Single();
                Assert.Same(timer, tree.Nodes[0].Nodes.Cast<TreeNode>().Single().Tag);
            }
        }

        [Fact]
        public void TriggersList_DeleteKey_RemovesTheTriggerOnlyWhileTheSettingsAreUnlocked()
        {
            var timer = Add(new TimerTrigger { IntervalMs = 2000 });
            using (var form = new Form())
            using (var answerOK = new System.Windows.Forms.Timer { Interval = 100 })
            {
                answerOK.Tick += (s, e) => { foreach (var box in Application.OpenForms.OfType<GUI.Theme.CustomMessageBox>().ToList()) box.DialogResult = DialogResult.OK; };
                answerOK.Start();
                var list = new TriggersListControl(_coordinator) { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                var tree = (TreeView)list.Controls.Find("treeView", true).Single();
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                var keyDown = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                UserConfiguration.SettingsLockedGlobal = true;
                try { keyDown.Invoke(tree, new object[] { new KeyEventArgs(Keys.Delete) }); }
                finally { UserConfiguration.SettingsLockedGlobal = false; }
                Assert.Same(timer, _coordinator.Triggers.Single());
                keyDown.Invoke(tree, new object[] { new KeyEventArgs(Keys.Delete) });
                Assert.Empty(_coordinator.Triggers);
            }
        }

        [Fact]
        public void TriggerEditor_IntervalRejectedOnOK_ThenCancel_LeavesTheTriggerAsItWas()
        {
            var timer = Add(new TimerTrigger { IntervalMs = 2000 });
            var editor = new FormSettingsProperties(_coordinator, timer);
            var messages = 0;
            using (var host = new FormUserControlHost(null, editor))
            using (var closeMessage = new System.Windows.Forms.Timer { Interval = 100 })
            {
                closeMessage.Tick += (s, e) => { foreach (var box in Application.OpenForms.OfType<GUI.Theme.CustomMessageBox>().ToList()) { messages++; box.Close(); } };
                closeMessage.Start();
                host.Show();
                ((MaskedTextBox)editor.Controls.Find("tbTimerInterval", true).Single()).Text = "00:00:00.000";
                ((Button)editor.Controls.Find("btOK", true).Single()).PerformClick();
                ((Button)editor.Controls.Find("btCancel", true).Single()).PerformClick();
            }
            Assert.Equal(1, messages);
            Assert.Same(timer, _coordinator.Triggers.Single());
            Assert.Equal(2000, timer.IntervalMs);
        }

        [Fact]
        public void TimerTrigger_WithAnIntervalOf0_SendsNothing_WhileAnotherGoesOn()
        {
            Add(new TimerTrigger { IntervalMs = 0 });
            Add(new TimerTrigger { IntervalMs = 100 });
            Thread.Sleep(450);
            Assert.InRange(Sent, 2, 5);
        }

        [Fact]
        public void Triggers_WrittenToXmlAndReadBack()
        {
            // As UserInstanceConfiguration writes them (the whole settings file is not used: reading
            // its main settings back would set the program's decimal sign under the other tests).
            var serializer = new XmlSerializer(typeof(TriggerConfiguration), Helper.Reflection.GetIXNODEXTypesWithBaseClass(typeof(BCTriggerBase), true).ToArray());
            var hotkey = new HotkeyTrigger { Name = "Print on F8", KeyDesc = "F8", MarkKeyDownAsHandled = true, DeviceInstanceID = _device.ID, DeviceOperation = Print };
            var timer = hotkey.CreateTimer();
            timer.IntervalMs = 2500;
            timer.StartTime = TimeSpan.FromHours(7.5);
            timer.EndTime = TimeSpan.FromHours(18);
            timer.Weekdays.AddRange(new[] { DayOfWeek.Monday, DayOfWeek.Friday });
            timer.AutoStopTimerEnabled = true;
            timer.AutoStopTimeLimit = 93600000;
            timer.CommandSequence = new BCCommandSequence { Name = "Tare", Steps = { new BCCommandSequenceStep { CommandName = "ExecuteDeviceOperation", Arguments = { new BCCommandArgument("Operation", new BCArgumentValue("T")) } } } };
            var xml = new StringWriter();
            serializer.Serialize(xml, new TriggerConfiguration { Trigger = timer });

            var read = (TimerTrigger)((TriggerConfiguration)serializer.Deserialize(new StringReader(xml.ToString()))).Trigger;
            Assert.Equal(timer.ID, read.ID);
            Assert.Equal("Print on F8", read.Name);
            Assert.Equal(2500, read.IntervalMs);
            Assert.Equal(TimeSpan.FromHours(7.5), read.StartTime);
            Assert.Equal(TimeSpan.FromHours(18), read.EndTime);
            Assert.Equal(new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Friday }, read.Weekdays);
            Assert.True(read.AutoStopTimerEnabled);
            Assert.Equal(93600000, read.AutoStopTimeLimit);
            Assert.Equal(_device.ID, read.DeviceInstanceID);
            Assert.Equal("Print", read.DeviceOperation.InternalName);
            Assert.Equal("F8", read.BackupHotKeySettings.KeyDesc);
            Assert.True(read.BackupHotKeySettings.MarkKeyDownAsHandled);
            Assert.Null(read.BackupHotKeySettings.BackupTimerSettings);
            Assert.Equal("Operation = T", read.CommandSequenceSerialized.Steps.Single().Arguments.Single().ToString());
        }

        /// <summary>
        /// The trigger editor as the triggers list opens it. Nested to share the setup; in the
        /// "Core" collection, as it sets the domain event dispatcher that those tests set too.
        /// </summary>
        [Collection("Core")]
        public class Editor
        {
            private class Capture : IEventDispatcher
            {
                public readonly List<IXNODEXUserControlDockable> Opened = new List<IXNODEXUserControlDockable>();
                public bool AllowDispatchWithoutContainerSpecified => true;
                public void DispatchDeferred() { }
                public void Dispatch<EventType>(StructureMap.IContainer containerMaybe, EventType eventToDispatch, bool allowDeferral) where EventType : IDomainEvent
                {
                    if (eventToDispatch is WantToOpenWindowEvent e) Opened.AddRange(e.UserControls);
                }
            }

            private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

            [Fact]
            public void TriggerEditor_FromTheList_DeviceAndOperationChosen_OK_LeavesATriggerSendingTheRequest()
            {
                var dispatcherBefore = DomainEvent.Dispatcher;
                var windows = new Capture();
                DomainEvent.Dispatcher = windows;
                try
                {
                    using (var t = new TriggerTests())
                    using (var form = new Form())
                    {
                        t._coordinator.InstanceConfiguration.DeviceInstances.Add(t._device);
                        t._coordinator.InstanceConfiguration.UserConfiguration.DeviceOperations.Add(Print);
                        var list = new TriggersListControl(t._coordinator) { Dock = DockStyle.Fill };
                        form.Controls.Add(list);
                        form.Show();
                        Find<ToolStrip>(list, "toolStrip1").Items["btAddTrigger"].PerformClick();
                        var editor = Assert.IsType<FormSettingsProperties>(windows.Opened.Single());
                        var host = new FormUserControlHost(null, editor);
                        host.Show();
                        Application.DoEvents();

                        // a timer instead of the new hotkey, on the device's operation
                        Find<ComboBox>(editor, "cbTriggerType").SelectedIndex = (int)TriggerType.Timer;
                        Find<MaskedTextBox>(editor, "tbTimerInterval").Text = "00:00:00.100";
                        Find<ComboBox>(editor, "cbDeviceInstance").SelectedItem = t._device;
                        Find<ComboBox>(editor, "cbDeviceOperation").SelectedItem = Print;
                        Find<Button>(editor, "btOK").PerformClick();
                        Assert.True(WaitFor(() => { Application.DoEvents(); return !host.Visible || host.IsDisposed; }));

                        var timer = Assert.IsType<TimerTrigger>(t._coordinator.Triggers.Single());
                        Assert.Same(t._device, timer.DeviceInstance);
                        Assert.Equal(100, timer.IntervalMs);
                        Assert.True(WaitFor(() => t.Sent >= 1));
                        lock (t._sent) Assert.All(t._sent, s => Assert.Equal("P\r\n", s));
                    }
                }
                finally
                {
                    DomainEvent.Dispatcher = dispatcherBefore;
                }
            }
        }
    }
}
