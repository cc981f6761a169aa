using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXNODEX;
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.OutputPatterns;
using IXNODEX.BalanceConnection.Remote;
using WindowsKeyInput;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The key-press outputs: the SendKeys text they hand to the typing stand-in for a package, the
    /// window identification rules and XML, the migration of the old kinds, and (under Xvfb, through
    /// xdotool) a weight typed into a TextBox of another window.
    /// </summary>
    [Collection("Core")]
    public class KeyPressOutputTests
    {
        static KeyPressOutputTests()
        {
            BCCoreAssemblyConfiguration.DecimalDot = true;
            if (ObjectFactory.CurrentContainer == null)
                ObjectFactory.InitGlobalContainer(false, new StructureMap.Container());
            OutputPatternFunctionRepository.ResolveAvailableCommands();
        }

        private static PipelinePackage Weight(string value)
        {
            var data = new ParsedData();
            data.GlobalGroup.AddVariable("weight", new UnitValueVariableData(value, "g"), ParsedData.VariableSources.Device);
            data.InitDefaultGlobals();
            return new PipelinePackage(null, data);
        }

        /// <summary>What the port hands to the typing stand-in for one package (not typed under X).</summary>
        private static string Typed(IOutputPort port, PipelinePackage package, BCLicenseModes license = BCLicenseModes.Standard)
        {
            var sent = new BlockingCollection<string>();
            Action<IntPtr, string> onSent = (w, text) => sent.Add(text);
            BCCoreAssemblyConfiguration.DecimalDot = true;
            var oldLicense = BCCoreAssemblyConfiguration.LicenseMode;
            KeyInput.HandOnToX = false;
            KeyInput.Sent += onSent;
            try
            {
                BCCoreAssemblyConfiguration.LicenseMode = license;
                port.Process(package);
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
        public void KeyPressSim_TypesThePatternWithKeys_TheDecimalPointSetting_AndTheDemoPrefix()
        {
            using (var port = new KeyPressSimOutputPort())
            {
                port.SimpleOutputPattern = new OutputPattern("<<<weight.value>>>{TAB}g{ENTER}", false);
                Assert.Equal("12.5{TAB}g{ENTER}", Typed(port, Weight("12.5")));
                port.SimpleOutputPattern = new OutputPattern("<<<weight.value>>>{ENTER}", true);
                Assert.Equal("12,5{ENTER}", Typed(port, Weight("12.5")));
                Assert.Equal("[Demo] 12,5{ENTER}", Typed(port, Weight("12.5"), BCLicenseModes.Demo));
            }
        }

        [Fact]
        public void RawOutput_IsEscapedForSendKeys()
        {
            using (var port = new KeyPressSimOutputPort { FormattedOutput = false })
                Assert.Equal("a{+}b{(}1{)}{%}\r\n", Typed(port, new PipelinePackage(null, RawData.FromBytes(System.Text.Encoding.ASCII.GetBytes("a+b(1)%\r\n")))));
            using (var port = new AppGlobalOutputPort(null))
                Assert.Equal("a{+}b{^}{ENTER}", Typed(port, new PipelinePackage(null, RawData.FromBytes(System.Text.Encoding.ASCII.GetBytes("a+b^\r\n")))));
        }

        [Fact]
        public void WindowIdentification_FromRememberedFields_AndItsXml()
        {
            Assert.Null(AppPlainOutputPort.BuildWindowIdentificationFromRemembered(" ", null, "", null));
            Assert.Equal(WindowIdentification.WaysOfIdentification.ProcessName,
                AppPlainOutputPort.BuildWindowIdentificationFromRemembered("notepad", null, null, null).WayOfIdentification);
            Assert.Equal(WindowIdentification.WaysOfIdentification.Title,
                AppPlainOutputPort.BuildWindowIdentificationFromRemembered(null, " ", "Editor", null).WayOfIdentification);

            var id = AppPlainOutputPort.BuildWindowIdentificationFromRemembered("notepad", "Edit", "Untitled", null);
            var read = WindowIdentification.ParseXml(id.ToXml());
            Assert.Equal(id.ToXml(), read.ToXml());
            var leaves = read.HierarchyFlattened.Where(w => w.TextIdentifier != null)
                .Select(w => w.WayOfIdentification + "=" + w.TextIdentifier).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "ClassName=Edit", "ProcessName=notepad", "Title=Untitled" }, leaves);
            Assert.Equal(WindowIdentification.WaysOfIdentification.And, read.WayOfIdentification);
            Assert.Contains(read.HierarchyFlattened, w => w.WayOfIdentification == WindowIdentification.WaysOfIdentification.All);
        }

        [Fact]
        public void OldKeyPressConfigurations_BecomeKeyPressSimOutputs_WhenLoaded()
        {
            var path = System.IO.Path.GetTempFileName();
            try
            {
                var global = new AppGlobalOutputConfiguration { ID = Guid.NewGuid(), OutputTypeName = typeof(AppGlobalOutputPort).FullName, FormattedOutput = true, SimpleOutputPattern = OutputPattern.IXNODEXDefault, UserDescription = "global" };
                var plain = new AppPlainOutputPortConfiguration { ID = Guid.NewGuid(), OutputTypeName = typeof(AppPlainOutputPort).FullName, RememberedWindowTitle = "no such window " + Guid.NewGuid(), TypingStyle = WindowInputSimulator.TypingStyles.SimulateQwertz };
                new UserInstanceConfiguration { Outputs = { global, plain } }.Save(path);

                var coordinator = new Coordinator(UserInstanceConfiguration.Load(path));
                var outputs = coordinator.Outputs.Cast<KeyPressSimOutputPort>().ToList();
                Assert.Equal(new[] { global.ID, plain.ID }, outputs.Select(o => o.ID));
                Assert.Equal(KeyPressSimMode.Global, outputs[0].Mode);
                Assert.Equal("global", outputs[0].UserDescription);
                var directed = (KeyPressSimOutputPortConfiguration)outputs[1].GetConfiguration();
                Assert.Equal(KeyPressSimMode.Directed, directed.Mode);
                Assert.Equal(plain.RememberedWindowTitle, directed.RememberedWindowTitle);
                Assert.Equal(WindowInputSimulator.TypingStyles.SimulateQwertz, directed.TypingStyle);
                Assert.Equal(typeof(KeyPressSimOutputPort).FullName, directed.OutputTypeName);
                Assert.IsType<KeyPressSimOutputPortConfiguration>(OutputConfiguration.FromXml(directed.ToXml()));
                foreach (var o in outputs) o.Dispose();
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }


        private static bool XProp(IntPtr window, params string[] args)
        {
            using (var p = Process.Start(new ProcessStartInfo("xprop", "-id " + window.ToInt64() + " " + string.Join(" ", args)) { UseShellExecute = false }))
                return p.WaitForExit(5000) && p.ExitCode == 0;
        }

        [Fact]
        public void UnderXvfb_TheWindowIsFoundByItsRules_AndTheWeightIsTypedIntoIt()
        {
            var title = "Scale target " + Guid.NewGuid().ToString("N");
            using (var form = new Form { Text = title })
            {
                var box = new TextBox { Dock = DockStyle.Fill, Multiline = true };
                form.Controls.Add(box);
                form.Show();
                box.Focus();
                Application.DoEvents();

                var window = WindowIdentification.FromTitlePart(title.Substring(6).ToUpperInvariant()).GetMatchingWindow();
                Assert.NotNull(window);
                Assert.Contains(title, window.Title);
                // Mono's windows carry no class and no process id, which X programs set as a rule: set them as they do.
                Assert.True(XProp(window.HWnd, "-f", "WM_CLASS", "8s", "-set", "WM_CLASS", "ScaleTarget"));
                Assert.True(XProp(window.HWnd, "-f", "_NET_WM_PID", "32c", "-set", "_NET_WM_PID", Process.GetCurrentProcess().Id.ToString()));
                var processName = Process.GetCurrentProcess().ProcessName;
                var className = window.ClassName;
                Assert.False(string.IsNullOrEmpty(className));
                Assert.True(WindowIdentification.FromProcessName(processName).Matches(window));
                Assert.Equal("ScaleTarget", className);
                Assert.True(WindowIdentification.FromClassNamePart("aleTar").Matches(window));
                Assert.True(WindowIdentification.All().Matches(window));
                Assert.False(WindowIdentification.FromProcessName("no-such-process").Matches(window));
                var both = AppPlainOutputPort.BuildWindowIdentificationFromRemembered(processName, className, title, null);
                Assert.Equal(window, both.GetMatchingWindow());
                Assert.Null(WindowIdentification.And(WindowIdentification.FromTitlePart(title), WindowIdentification.FromProcessName("no-such-process")).GetMatchingWindow());
                Assert.Null(WindowIdentification.FromTitlePart("no such window " + Guid.NewGuid()).GetMatchingWindow());

                var oldLicense = BCCoreAssemblyConfiguration.LicenseMode;
                BCCoreAssemblyConfiguration.LicenseMode = BCLicenseModes.Standard;
                BCCoreAssemblyConfiguration.DecimalDot = true;
                try
                {
                    using (var port = new KeyPressSimOutputPort())
                    {
                        var cfg = new KeyPressSimOutputPortConfiguration { Mode = KeyPressSimMode.Directed, RememberedWindowTitle = title, SimpleOutputPattern = new OutputPattern("<<<weight.value>>> g{ENTER}", false) };
                        port.Init(cfg);
                        Assert.True(port.Check().IsOK);
                        port.Process(Weight("12.5"));
                        Assert.True(PortsGuiTests.PumpUntil(() => box.Text.Contains("12.5 g")), "typed: " + box.Text);
                        Assert.True(PortsGuiTests.PumpUntil(() => box.Lines.Length >= 2), "no line break: " + box.Text);
                    }
                }
                finally
                {
                    BCCoreAssemblyConfiguration.LicenseMode = oldLicense;
                }
            }
        }
    }
}
