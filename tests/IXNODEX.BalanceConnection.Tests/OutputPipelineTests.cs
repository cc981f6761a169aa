using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IXNODEX;
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// Packages through the output filters, the file output by its rolling strategies, and output
    /// configurations written to XML and read back.
    /// </summary>
    [Collection("Core")]
    public class OutputPipelineTests : IDisposable
    {
        static OutputPipelineTests()
        {
            BCCoreAssemblyConfiguration.DecimalDot = true;
        }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-output-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch { }
        }

        /// <summary>
        /// A filter at the end of a chain that keeps what reaches it.
        /// </summary>
        private class Collector : BaseOutputFilter<OutputConfiguration>
        {
            public readonly List<PipelinePackage> Received = new List<PipelinePackage>();
            public override string Description => "Collector";
            protected override Result ProcessFilterInternal(PipelinePackage package)
            {
                lock (Received) Received.Add(package);
                return Result.Success();
            }
            protected override void InitInternal(OutputConfiguration cfg) { }
            public int Count { get { lock (Received) return Received.Count; } }
        }

        private static PipelinePackage Weight(string value, DateTime? created = null, IPipelinePackageSource source = null, bool forceReopen = false)
        {
            var data = new ParsedData();
            data.GlobalGroup.AddVariable("weight", new UnitValueVariableData(value, "g"), ParsedData.VariableSources.Device);
            data.InitDefaultGlobals();
            if (created.HasValue) data.CreationDate = created.Value;
            data.ForceReopen = forceReopen;
            return new PipelinePackage(source, data);
        }

        private static Collector Behind(IOutputFilter filter)
        {
            var collector = new Collector();
            filter.AddSink(collector);
            return collector;
        }

        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(20);
        }

        [Fact]
        public void StabilityFilter_PassesOnlyStableValues()
        {
            var filter = new StabilityFilter
            {
                TimeWindow = TimeSpan.FromSeconds(10),
                StabilityTolerance = true,
                StabilityToleranceValue = WeightValue.FromString("1 g"),
                OnlyStableValues = true
            };
            var collector = Behind(filter);

            var now = DateTime.Now;
            filter.Process(Weight("100.0", now.AddSeconds(-9.8)));
            filter.Process(Weight("100.2", now));
            Assert.Equal(2, collector.Count);
            Assert.Equal("true", collector.Received[1].Data.GlobalGroup.Variables["Stable"].ValueAsString);

            filter.Process(Weight("150.0", now.AddMilliseconds(100)));
            Assert.Equal(2, collector.Count);

            var notYetCovered = new StabilityFilter { TimeWindow = TimeSpan.FromSeconds(10), StabilityTolerance = true, StabilityToleranceValue = WeightValue.FromString("1 g"), OnlyStableValues = true };
            var nothing = Behind(notYetCovered);
            notYetCovered.Process(Weight("100.0"));
            Assert.Equal(0, nothing.Count);
        }

        [Fact]
        public void StabilityFilter_SwapThreshold_AveragesTheLatestValuesOnly()
        {
            var filter = new StabilityFilter { TimeWindow = TimeSpan.FromSeconds(10), SwapThreshold = true, SwapThresholdValue = WeightValue.FromString("1 g") };
            var collector = Behind(filter);
            for (int i = 0; i < 10; i++)
                filter.Process(Weight("10"));
            filter.Process(Weight("20"));
            Assert.Equal(40.0 / 3, ((UnitValueVariableData)collector.Received[10].Data.GlobalGroup.Variables["averageWeight"].Value).ValueAsNumber, 3);
        }

        [Fact]
        public void EveryTMsFilter_DropsThePackageWithinT()
        {
            var filter = new EveryTMsFilter(300);
            var collector = Behind(filter);

            filter.Process(Weight("1"));
            filter.Process(Weight("2"));
            Assert.Equal(1, collector.Count);

            Thread.Sleep(400);
            filter.Process(Weight("3"));
            Assert.Equal(2, collector.Count);
        }

        [Fact]
        public void ValueFilter_PassesWhenTheConditionsHold()
        {
            var filter = new ValueFilter(false);
            filter.Conditions.Add(new ValueFilterConfiguration.Condition { ValueAString = "<<<weight.value>>>", ComparisonOperator = ">", ValueBString = "1000" });
            var collector = Behind(filter);

            filter.Process(Weight("1234.5"));
            filter.Process(Weight("999.9"));
            Assert.Single(collector.Received);
            Assert.Equal("1234.5", collector.Received[0].Data.GlobalGroup.Variables["weight"].Value.GetPartAsString("value", false).TrimEnd('0'));

            filter.Conditions.Add(new ValueFilterConfiguration.Condition { LogicOperator = "Or", ValueAString = "<<<weight.value>>>", ComparisonOperator = "<=", ValueBString = "10" });
            filter.Process(Weight("5"));
            filter.Process(Weight("50"));
            Assert.Equal(2, collector.Count);
        }

        [Fact]
        public void ValueFilter_WithDefaultCondition_HasOne()
        {
            Assert.Single(new ValueFilter(true).Conditions);
            Assert.Empty(new ValueFilter(false).Conditions);
        }

        [Fact]
        public void OnlyNthFilter_PassesEveryNth()
        {
            var filter = new OnlyNthFilter(3);
            var collector = Behind(filter);

            for (int i = 1; i <= 7; i++)
                filter.Process(Weight(i.ToString()));

            Assert.Equal(new[] { "3", "6" }, collector.Received.Select(p => p.Data.GlobalGroup.Variables["weight"].Value.GetPartAsString("value", false).Split('.')[0]).ToArray());
        }

        [Fact]
        public void TimeSyncOutputFilter_JoinsThePackagesOfItsSourcesIntoOneRow()
        {
            var filter = new TimeSyncOutputFilter(200);
            var collector = Behind(filter);
            var balanceA = new Collector();
            var balanceB = new Collector();

            filter.Process(Weight("1", source: balanceA));
            filter.Process(Weight("2", source: balanceB));
            Assert.Equal(0, collector.Count);

            WaitFor(() => collector.Count > 0);
            Assert.Equal(1, collector.Count);
            var row = collector.Received[0].Data.GlobalGroup.Variables;
            Assert.NotNull(row["weight"]);
            Assert.NotNull(row["weight2"]);
            Assert.Single(row.Where(v => v.Name == "pctime"));

            filter.Process(Weight("3", source: balanceA));
            filter.Process(Weight("4", source: balanceA));
            Assert.Equal(2, collector.Count);
            filter.Dispose();
        }

        internal static string ReadWhenThere(string path, string expected)
        {
            WaitFor(() => File.Exists(path) && ReadShared(path) == expected);
            return File.Exists(path) ? ReadShared(path) : null;
        }

        /// <summary>
        /// Reads the file as a user would while the port may write to it: sharing writes, so the
        /// port's append is not refused.
        /// </summary>
        internal static string ReadShared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        private static OutputPattern LinePattern => new OutputPattern("<<<weight.value>>>{ENTER}");

        [Fact]
        public void FileOutputPort_NewOnReceive_WritesEachPackageByItsPattern()
        {
            var path = Path.Combine(_dir, "log.txt");
            using (var port = new FileOutputPort(new NewOnReceiveFileRollingStrategy(path), LinePattern))
            {
                port.Process(Weight("1.5"));
                port.Process(Weight("2.5"));
                Assert.Equal("1.5\r\n2.5\r\n", ReadWhenThere(path, "1.5\r\n2.5\r\n"));
            }
        }

        [Fact]
        public void FileOutputPort_NewOnReceive_WithNumbers_TakesANewFileForEachPackage()
        {
            var strategy = new NewOnReceiveFileRollingStrategy(Path.Combine(_dir, "log.txt")) { IncrementNumber = true };
            using (var port = new FileOutputPort(strategy, LinePattern))
            {
                port.Process(Weight("1"));
                Assert.Equal("1\r\n", ReadWhenThere(Path.Combine(_dir, "log-1.txt"), "1\r\n"));
                port.Process(Weight("2"));
                Assert.Equal("2\r\n", ReadWhenThere(Path.Combine(_dir, "log-2.txt"), "2\r\n"));
            }
            Assert.Equal("log-1.txt", new NewOnReceiveFileRollingStrategy("log.txt") { IncrementNumber = true }.TakeNewFilePath(false));
        }

        [Fact]
        public void FileOutputPort_NewOnOpen_KeepsTheFileUntilClosed()
        {
            var strategy = new NewOnOpenFileRollingStrategy(Path.Combine(_dir, "run-{YEAR}.txt")) { IncrementNumber = true };
            var year = DateTime.Now.Year;
            using (var port = new FileOutputPort(strategy, LinePattern))
            {
                port.Process(Weight("1"));
                port.Process(Weight("2"));
                Assert.Equal("1\r\n2\r\n", ReadWhenThere(Path.Combine(_dir, $"run-{year}-1.txt"), "1\r\n2\r\n"));

                Assert.True(port.Close().IsSuccess);
                port.Process(Weight("3"));
                Assert.Equal("3\r\n", ReadWhenThere(Path.Combine(_dir, $"run-{year}-2.txt"), "3\r\n"));
                Assert.True(strategy.MatchesPattern(Path.Combine(_dir, $"run-{year}-2.txt")));
                Assert.False(strategy.MatchesPattern(Path.Combine(_dir, "other.txt")));
            }
        }

        [Fact]
        public void FileOutputPort_Batch_NumbersTheBatchFiles()
        {
            var strategy = new BatchFileRollingStrategy(Path.Combine(_dir, "Batch_{NR}.txt"));
            using (var port = new FileOutputPort(strategy, LinePattern))
            {
                port.Process(Weight("1"));
                port.Process(Weight("2"));
                Assert.Equal("1\r\n2\r\n", ReadWhenThere(Path.Combine(_dir, "Batch_1.txt"), "1\r\n2\r\n"));

                port.Process(Weight("3", forceReopen: true));
                Assert.Equal("3\r\n", ReadWhenThere(Path.Combine(_dir, "Batch_2.txt"), "3\r\n"));
            }
        }

        [Fact]
        public void FileOutputPort_Raw_WritesTheBytesOfTheInputAsTheyCame()
        {
            var path = Path.Combine(_dir, "raw.bin");
            using (var dummy = new DummyInputPort())
            using (var port = new FileOutputPort(new NewOnReceiveFileRollingStrategy(path), null))
            {
                Assert.False(port.FormattedOutput);
                var coordinator = new Coordinator(new UserInstanceConfiguration());
                var input = coordinator.AddInput(dummy);
                port.AddSource(input);
                input.AddSink(port);
                coordinator.AddOutput(port);
                dummy.ReceiveData(RawData.FromBytes(2, 65, 66, 3));
                port.Process(Weight("1"));
                WaitFor(() => File.Exists(path) && File.ReadAllBytes(path).Length == 4);
                Thread.Sleep(100);
                Assert.Equal(new byte[] { 2, 65, 66, 3 }, File.ReadAllBytes(path));
                coordinator.RemoveOutput(port);
            }
        }

        [Fact]
        public void Coordinator_AFilterThatDropsAPackage_DoesNotDropItForTheInputsNextFilter()
        {
            using (var dummy = new DummyInputPort())
            {
                var coordinator = new Coordinator(new UserInstanceConfiguration());
                var input = coordinator.AddInput(dummy);
                var everySecond = new OnlyNthFilter(2);
                var passAll = new ValueFilter(false);
                var collector = Behind(passAll);
                foreach (var filter in new IOutputFilter[] { everySecond, passAll })
                {
                    filter.AddSource(input);
                    input.AddSink(filter);
                }
                dummy.ReceiveData(new RawData("    12.50 g\r\n", System.Text.Encoding.ASCII));
                WaitFor(() => collector.Received.ToList().Any(p => p.IsParsed));
                Assert.Contains(collector.Received.ToList(), p => p.IsParsed);
            }
        }

        [Fact]
        public void FilterChain_WritesOnlyWhatPassesToTheFile()
        {
            var path = Path.Combine(_dir, "chain.txt");
            var filter = new OnlyNthFilter(2);
            using (var port = new FileOutputPort(new NewOnReceiveFileRollingStrategy(path), LinePattern))
            {
                filter.AddSink(port);
                for (int i = 1; i <= 4; i++)
                    filter.Process(Weight(i.ToString()));
                Assert.Equal("2\r\n4\r\n", ReadWhenThere(path, "2\r\n4\r\n"));
                Assert.Contains(filter, port.PackageSources);
            }
        }

        private class Input : IComPortHaver
        {
            public Guid ID { get; } = Guid.NewGuid();
            public IBCComPort Port { get; set; }
        }

        [Fact]
        public void OutputOnInputPort_SendsThePackageByItsPatternOnTheInputsPort()
        {
            var sent = new List<byte[]>();
            using (var dummy = new DummyInputPort())
            using (var port = new OutputOnInputPort(new OutputPattern("{STX}<<<weight.value>>>{ETX}")))
            {
                dummy.DataSent += (p, data, text) => { lock (sent) sent.Add(data.AsArray); };
                Assert.True(port.Check().IsConfigurationError);

                var input = new Input { Port = dummy };
                port.Input = input;
                Assert.True(port.Check().IsOK);
                Assert.Equal(input.ID, ((OutputOnInputPortConfiguration)port.GetConfiguration()).InputID);

                port.Process(Weight("12.5"));
                WaitFor(() => { lock (sent) return sent.Count > 0; });
                Assert.Equal(new byte[] { 2, (byte)'1', (byte)'2', (byte)'.', (byte)'5', 3 }, sent.Single());
            }
        }

        /// <summary>
        /// The Coordinator as the start makes it from the saved settings: one dummy input, and
        /// behind it the output that makeOutput gives for that input.
        /// </summary>
        internal static Coordinator FromTheSettings(Func<IInput, IOutputPipelineElement> makeOutput)
        {
            var configuration = new UserInstanceConfiguration();
            var first = new Coordinator(configuration);
            var dummy = new DummyInputPort();
            dummy.Init(new ComPortConfiguration());
            var input = first.AddInput(dummy);
            var output = makeOutput(input);
            output.AddSource(input);
            input.AddSink(output);
            first.AddOutput(output);
            first.StoreConfiguration();
            first.RemoveOutput(output);
            first.RemoveInput(input);
            return new Coordinator(configuration);
        }

        [Fact]
        public void Coordinator_OutputOnInputFromTheSettings_SendsOnItsTargetInput()
        {
            var loaded = FromTheSettings(input => new OutputOnInputPort(new OutputPattern("W=<<<weight.value>>>")) { Input = input });
            var port = (DummyInputPort)loaded.Inputs.Single().Port;
            var sent = new List<string>();
            port.DataSent += (p, data, text) => { lock (sent) sent.Add(System.Text.Encoding.ASCII.GetString(data.AsArray)); };
            port.ReceiveData(new RawData("    12.50 g\r\n", System.Text.Encoding.ASCII));
            WaitFor(() => { lock (sent) return sent.Count > 0; });
            lock (sent) Assert.Equal("W=12.50", sent.Single());
            loaded.RemoveInput(loaded.Inputs.Single());
        }

        [Fact]
        public void OutputConfiguration_IsWrittenToXmlAndReadBack()
        {
            using (var port = new FileOutputPort(new BatchFileRollingStrategy(Path.Combine(_dir, "B_{NR}.txt")), LinePattern))
            {
                port.UserDescription = "scale log";
                var cfg = (FileOutputPortConfiguration)port.GetConfiguration();
                var xml = cfg.ToXml();

                var back = Assert.IsType<FileOutputPortConfiguration>(OutputConfiguration.FromXml(xml));
                Assert.Equal(port.ID, back.ID);
                Assert.Equal("scale log", back.UserDescription);
                Assert.Equal(typeof(FileOutputPort).FullName, back.OutputTypeName);
                Assert.True(back.FormattedOutput);
                Assert.Equal("<<<weight.value>>>{ENTER}", back.SimpleOutputPattern.PatternString.Replace("\r", ""));
                var strategy = Assert.IsType<BatchFileRollingStrategy>(back.FileRollingStrategy);
                Assert.Equal(Path.Combine(_dir, "B_{NR}.txt"), strategy.FilePathPattern);

                using (var again = new FileOutputPort())
                {
                    again.Init(back);
                    Assert.Equal(port.ID, again.ID);
                    Assert.IsType<BatchFileRollingStrategy>(again.FileRollingStrategy);
                }
            }

            var valueFilter = new ValueFilter(true);
            var valueCfg = (ValueFilterConfiguration)OutputConfiguration.FromXml(valueFilter.GetConfiguration().ToXml());
            Assert.Equal(">", valueCfg.Conditions.Single().ComparisonOperator);
            Assert.Equal("<<<value>>>", valueCfg.Conditions.Single().ValueAString);

            var clone = (EveryTMsFilterConfiguration)new EveryTMsFilter(250).GetConfiguration().DeepClone();
            Assert.Equal(250, clone.Ms);
        }

        [Fact]
        public void OutputConfiguration_RaisesChangeEvents()
        {
            var cfg = new OnlyNthFilterConfiguration();
            var changed = new List<string>();
            cfg.PropertyChanged += (sender, name, oldValue, newValue) => changed.Add(name);
            cfg.N = 5;
            cfg.N = 5;
            cfg.Enabled = false;
            Assert.Equal(new[] { "N", "Enabled" }, changed);
        }
    }
}
