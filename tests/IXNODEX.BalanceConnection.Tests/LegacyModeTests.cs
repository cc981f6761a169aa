using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.StandIns;
using WindowsKeyInput;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The simple (legacy) mode: the text typed for a weight per OutputFlag, the command of each
    /// LegacyCommandMode, the timer mode sending at its interval, and a balance on a pseudo-terminal
    /// read on the command and typed (to the typing stand-in, not under X).
    /// </summary>
    [Collection("Core")]
    public class LegacyModeTests
    {
        private static DummyInputPort NewDummyPort()
        {
            var port = new DummyInputPort();
            port.Init(new ComPortConfiguration());
            return port;
        }

        /// <summary>Runs the action and returns the first text handed to the typing stand-in.</summary>
        private static string Typed(Action action)
        {
            var sent = new BlockingCollection<string>();
            Action<IntPtr, string> onSent = (w, text) => sent.Add(text);
            var oldLicense = BCCoreAssemblyConfiguration.LicenseMode;
            BCCoreAssemblyConfiguration.DecimalDot = true;
            BCCoreAssemblyConfiguration.LicenseMode = BCLicenseModes.Standard;
            KeyInput.HandOnToX = false;
            KeyInput.Sent += onSent;
            try
            {
                action();
                Assert.True(sent.TryTake(out var text, 10000), "nothing typed");
                return text;
            }
            finally
            {
                KeyInput.Sent -= onSent;
                KeyInput.HandOnToX = true;
                BCCoreAssemblyConfiguration.LicenseMode = oldLicense;
            }
        }

        [Fact]
        public void TextForAWeight_FollowsTheOutputFlag()
        {
            var time = new DateTime(2024, 5, 6, 7, 8, 9);
            var c = new LegacyConfiguration();
            Assert.Equal("12.50{TAB}g{ENTER}", LegacyModeRunner.TextFor(c, "12.50", "g", time));
            c.OutputFlag = LegacyConfiguration.OutputTypes.Value;
            Assert.Equal("12.50", LegacyModeRunner.TextFor(c, "12.50", "g", time));
            c.OutputFlag = LegacyConfiguration.OutputTypes.Value | LegacyConfiguration.OutputTypes.Unit | LegacyConfiguration.OutputTypes.Macro4;
            Assert.Equal("12.50{%}{ENTER}", LegacyModeRunner.TextFor(c, "12.50", "%", time));
            c.OutputFlag = LegacyConfiguration.OutputTypes.Date | LegacyConfiguration.OutputTypes.Macro3 | LegacyConfiguration.OutputTypes.Time;
            Assert.Equal(time.ToShortDateString() + "{TAB}" + time.ToLongTimeString(), LegacyModeRunner.TextFor(c, "12.50", "g", time));
        }

        [Fact]
        public void AWeightLineFromThePort_IsTypedPerOutputFlag()
        {
            using (var port = NewDummyPort())
            using (var runner = new LegacyModeRunner(new LegacyConfiguration { Beep = false }, port))
            {
                runner.Start();
                Assert.Equal("12.50{TAB}g{ENTER}", Typed(() => port.ReceiveData("    12.50 g\r\n", Encoding.ASCII)));
                Assert.Equal("12.50 g", runner.LastValue);
                runner.Configuration.OutputFlag = LegacyConfiguration.OutputTypes.Value | LegacyConfiguration.OutputTypes.Macro2;
                Assert.Equal("-0.52{ENTER}", Typed(() => port.ReceiveData("US,GS,-    0.52 kg\r\n", Encoding.ASCII)));
            }
        }

        [Theory]
        [InlineData(LegacyCommandMode.CMD_SSSV, "S\r\n")]
        [InlineData(LegacyCommandMode.CMD_SSIV, "SI\r\n")]
        [InlineData(LegacyCommandMode.CMD_TARE, "T\r\n")]
        public void EachCommandMode_SendsItsCommand(LegacyCommandMode mode, string command)
        {
            using (var port = NewDummyPort())
            using (var runner = new LegacyModeRunner(new LegacyConfiguration { CommandMode = (int)mode }, port))
            {
                var sent = new BlockingCollection<string>();
                port.DataSent += (p, data, s) => sent.Add(data.ToEncodedString(Encoding.ASCII));
                runner.Start();
                Assert.True(runner.SendCommand().IsSuccess);
                Assert.True(sent.TryTake(out var text, 5000));
                Assert.Equal(command, text);
            }
        }

        [Fact]
        public void TimerMode_SendsTheCommandAtItsInterval()
        {
            using (var port = NewDummyPort())
            {
                var times = new BlockingCollection<long>();
                var clock = Stopwatch.StartNew();
                port.DataSent += (p, data, s) => times.Add(clock.ElapsedMilliseconds);
                var configuration = new LegacyConfiguration { TransmitMode = (int)LegacyTransmitMode.TRANSMIT_TIMER, TimerInterval = "00:00:00.300", CommandMode = (int)LegacyCommandMode.CMD_SSIV };
                using (var runner = new LegacyModeRunner(configuration, port))
                {
                    runner.Start();
                    System.Threading.Thread.Sleep(1100);
                }
                var sends = times.ToArray();
                Assert.InRange(sends.Length, 3, 5);
                Assert.All(sends.Zip(sends.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 250, 700));
            }
        }

        [Fact]
        public void ABalanceOnAPseudoTerminal_IsReadOnTheCommand_AndTyped()
        {
            // RS232Settings upper-cases the port name: an upper-case link in the working directory.
            var portName = "PTYLEGACY" + Process.GetCurrentProcess().Id;
            using (new PtyWeighingBalanceStandIn(portName))
            using (var runner = new LegacyModeRunner(new LegacyConfiguration { PortName = portName, Beep = false }))
            {
                Assert.True(runner.Start().IsOK, runner.Port.LatestState?.Message);
                Assert.IsType<RS232Port>(runner.Port);
                Assert.Equal("12.50{TAB}g{ENTER}", Typed(() => runner.SendCommand()));
            }
        }
    }
}
