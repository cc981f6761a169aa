using System;
using System.Linq;
using System.Windows.Forms;
using IXNODEX;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.GUI;
using IXNODEX.BalanceConnection.Remote;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The rules of the remaining base-library classes that their jobs rest on: the next date of a
    /// regularity (its weekday search counts the start day), the date range of a SQL expression, and
    /// the window an activate-window step keeps in its argument and the device and operation of an
    /// execute-device-operation step (their settings panels, under xvfb).
    /// </summary>
    public class RemainingTests
    {
        [Fact]
        public void RegularitySpec_FindsTheNextWeekdayCountingTheStartDay()
        {
            var firstMondayOfMonth = new RegularitySpec(RegularityModes.MonthlyWeekday, 1, DayOfWeek.Monday);
            Assert.Equal(new DateTime(2024, 4, 1), firstMondayOfMonth.FindNext(new DateTime(2024, 4, 1), null));
            Assert.Equal(new DateTime(2024, 5, 6), firstMondayOfMonth.FindNext(new DateTime(2024, 5, 2), null));
            var weeklyMonday = new RegularitySpec(RegularityModes.Weekly, 1, DayOfWeek.Monday);
            Assert.Equal(new DateTime(2024, 3, 11), weeklyMonday.FindNext(new DateTime(2024, 3, 6), null));
            Assert.Equal("am 1. Mo jedes  Monats", firstMondayOfMonth.ToString());
        }

        [Fact]
        public void HelperDatabase_RangeExpressionTakesWholeDaysInIsoDates()
        {
            var expression = HelperDatabase.GetRangeExpression("d", new[] { new DateInterval(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2)) });
            Assert.Equal("((d >= '2024-03-01T00:00:00' AND  d <= '2024-03-02T23:59:59'))", expression);
            Assert.Equal("((p >= 2024001 AND  p <= 2024003))",
                HelperDatabase.GetPeriodRangeExpression("p", new[] { new DateInterval(new DateTime(2024, 1, 15), new DateTime(2024, 3, 15)) }));
        }
    
        [Fact]
        public void ActivateWindowCommandSettings_ShowsTheWindowOfTheStepArgument()
        {
            var step = new BCCommandSequenceStep { CommandName = "ActivateWindow" };
            step.SetArgument("WindowIdentification", WindowIdentification.FromProcessName("gedit").ToXml());
            step.SetArgument("WindowIdentification", WindowIdentification.FromTitlePart("Invoice").ToXml());
            Assert.Single(step.Arguments);
            using (var form = new Form())
            {
                form.Controls.Add(new ActivateWindowCommandSettings(step));
                form.Show();
                Assert.Equal("Invoice", ((TextBox)form.Controls.Find("tbWindowText", true).Single()).Text);
                Assert.Equal("", ((TextBox)form.Controls.Find("tbProcessName", true).Single()).Text);
            }
        }
    
        [Fact]
        public void ExecuteDeviceOperationCommandSettings_PreselectsTheStepsDeviceAndOperationAndWritesAChoiceBack()
        {
            var configuration = new UserInstanceConfiguration();
            var device = new DeviceInstance(new DeviceType("Test balance"));
            configuration.DeviceInstances.Add(device);
            var tare = new DeviceOperation("Tare") { Name = "Tare" };
            var print = new DeviceOperation("Print") { Name = "Print" };
            configuration.UserConfiguration.DeviceOperations.Add(tare);
            configuration.UserConfiguration.DeviceOperations.Add(print);
            var step = new BCCommandSequenceStep { CommandName = "ExecuteDeviceOperation" };
            step.SetArgument("DeviceInstanceID", device.ID);
            step.SetArgument("OperationInternalName", "Tare");
            using (var form = new Form())
            {
                form.Controls.Add(new ExecuteDeviceOperationCommandSettings(step) { InstanceConfiguration = configuration });
                form.Show();
                var operations = (ComboBox)form.Controls.Find("cbDeviceOperations", true).Single();
                Assert.Same(tare, operations.SelectedItem);
                Assert.Same(device, ((ComboBox)form.Controls.Find("cbDeviceInstance", true).Single()).SelectedItem);
                operations.SelectedItem = print;
                Assert.Equal("Print", step.GetArgumentValue("OperationInternalName"));
                Assert.Equal(device.ID, step.GetArgumentValueAsGuid("DeviceInstanceID"));
            }
        }
    }
}
