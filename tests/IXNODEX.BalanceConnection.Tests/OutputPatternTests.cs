using IXNODEX;
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.OutputPatterns;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// Output patterns applied to parsed data, as every output does.
    /// </summary>
    [Collection("Core")]
    public class OutputPatternTests
    {
        static OutputPatternTests()
        {
            BCCoreAssemblyConfiguration.DecimalDot = true;
            if (ObjectFactory.CurrentContainer == null)
                ObjectFactory.InitGlobalContainer(false, new StructureMap.Container());
            OutputPatternFunctionRepository.ResolveAvailableCommands();
        }

        [Fact]
        public void VariableFunctionAndKey_AreAppliedToParsedData()
        {
            var pattern = new OutputPattern("W=<<<weight.value>>> <<<round(weight.value, 1)>>>{TAB}x", false);
            Assert.Equal("W=1234.560 1234.6\tx", pattern.ApplyTo(ParsedData.SimpleSample, false));
        }

        [Fact]
        public void IifAndStringFunctions_Evaluate()
        {
            var pattern = new OutputPattern("<<<iif(greater(weight.value, 1000), \"big\", \"small\")>>>|<<<replace(\"Hello World\", \"World\", \"Scale\")>>>", false);
            Assert.Equal("big|Hello Scale", pattern.ApplyTo(ParsedData.SimpleSample, false));
        }

        [Fact]
        public void SyntaxError_GivesTheTextBackInsteadOfThrowing()
        {
            var pattern = new OutputPattern("a<<<bad syntax(>>>b", false);
            Assert.Equal("abad syntax(b", pattern.ApplyTo(ParsedData.SimpleSample, false));
        }

        [Fact]
        public void ZplFunctions_EscapeTextAndRenderItAsAGraphic()
        {
            var zpl = new OutputPattern("^XA<<<ZPLEscape(\"^FD~x\")>>>|<<<ZPLText(\"W\", weight.value, \"DejaVu Sans\", \"10\")>>>^XZ", false).ApplyTo(ParsedData.SimpleSample, false);
            Assert.StartsWith("^XAFDx|~DGW,", zpl);
            // ~DG name,total bytes,bytes per row, then one line of hex bytes per bitmap row
            var parts = zpl.Substring(12).Replace("^XZ", "").Split(',');
            int total = int.Parse(parts[0]), perRow = int.Parse(parts[1]);
            var rows = parts[2].Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(total / perRow, rows.Length);
            Assert.All(rows, r => Assert.Equal(perRow * 2, r.Length));
            Assert.Contains(rows, r => r.Trim('0') != "");
        }

        [Fact]
        public void DecimalPointToggle_SwapsTheSeparator()
        {
            var pattern = new OutputPattern("<<<weight.value>>>", true);
            Assert.Equal("1234,560", pattern.ApplyTo(ParsedData.SimpleSample, false));
        }

        [Fact]
        public void ValueWithoutUnit_GivesAnEmptyUnit()
        {
            var data = new ParsedData();
            data.GlobalGroup.AddVariable("weight", new UnitValueVariableData("12.50", null), ParsedData.VariableSources.Device);
            Assert.Equal("12.50 \r\n", new OutputPattern("<<<weight.value>>> <<<weight.unit>>>{ENTER}", false).ApplyTo(data, false));
        }
    }
}
