using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Parser.Protocol;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// Command sequences read from their XML and run step by step through the Coordinator, and
    /// the argument rules of a command instance.
    /// </summary>
    [Collection("Core")]
    public class CommandSequenceTests
    {
        private readonly List<string> _sent = new List<string>();
        private readonly Coordinator _coordinator;
        private readonly DeviceInstance _device;

        public CommandSequenceTests()
        {
            BCCoreConfiguration.Instance.InitializeCore();
            var protocol = new TextComProtocol("Command test protocol");
            protocol.Interactions.Add(new TextComProtocol.Interaction { Name = "Print", Initiator = TextComProtocol.Initiators.CLIENT, Request = new TextComProtocol.Pattern("P{CR}{LF}") });
            _device = new DeviceInstance(new DeviceType("Test balance")) { Protocol = protocol };
            var configuration = new UserInstanceConfiguration();
            configuration.DeviceInstances.Add(_device);
            configuration.UserConfiguration.DeviceOperations.Add(new DeviceOperation("Print") { Name = "Print" });
            _coordinator = new Coordinator(configuration);
            var port = new DummyInputPort();
            port.Init(new ComPortConfiguration());
            port.DataSent += (p, data, text) => _sent.Add(Encoding.ASCII.GetString(data.AsArray));
            _coordinator.AddInput(port).DeviceInstance = _device;
        }

        private static BCCommandSequenceStep Step(int index, string operation, string deviceID) => new BCCommandSequenceStep
        {
            Index = index,
            CommandName = "ExecuteDeviceOperation",
            Arguments = new List<BCCommandArgument>
            {
                new BCCommandArgument(ExecuteDeviceOperationCommand.DeviceInstanceIDParameter, new BCArgumentValue(deviceID)),
                new BCCommandArgument(ExecuteDeviceOperationCommand.OperationInternalNameParameter, new BCArgumentValue(operation)),
            },
        };

        private void Run(params BCCommandSequenceStep[] steps)
        {
            var factory = new BCCommandStuffFactory();
            var xml = factory.SerializeCommandSequenceToDesc(new BCCommandSequence { Name = "test", Steps = steps.ToList() });
            var sequence = factory.BuildCommandSequenceFromDesc(xml);
            var context = new BCCommandContext { Coordinator = _coordinator };
            new BCCommandExecutor().ExecuteSequence(context, sequence);
        }

        [Fact]
        public void SequenceFromXml_RunsEachStep()
        {
            Run(Step(0, "Print", _device.ID.ToString()), Step(1, "Print", _device.ID.ToString()));
            Assert.Equal(new[] { "P\r\n", "P\r\n" }, _sent);
        }

        [Fact]
        public void FailingStep_StopsTheSequence()
        {
            Run(Step(0, "Print", _device.ID.ToString()), Step(1, "NoSuchOperation", _device.ID.ToString()), Step(2, "Print", _device.ID.ToString()));
            Assert.Equal(new[] { "P\r\n" }, _sent);
        }

        private class CommandWithDefault : BCCommand
        {
            public override string Name => "WithDefault";
            protected override IBCCommandResult ExecuteInternal() => BCCommandResult.Success();
            protected override IEnumerable<BCCommandParameter> BuildParametersInternal() => new[]
            {
                new BCCommandParameter { Name = "Required" },
                new BCCommandParameter { Name = "Optional", Optional = true, DefaultValue = new BCArgumentValue("5") },
            };
        }

        [Fact]
        public void Instance_TakesDefaults_AndNeedsItsRequiredArguments()
        {
            var command = new CommandWithDefault();
            var instance = command.CreateInstance(new[] { new BCCommandArgument("Required", new BCArgumentValue("1")) });
            Assert.Equal("5", (string)instance.GetArgument(instance.Parameters.Last()).Value);
            Assert.Null(command.CreateInstance(new IBCCommandArgument[0]));
        }
    }
}
