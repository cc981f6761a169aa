using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Parser.Protocol;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The parsers on lines a balance sends, the protocol pattern → regex builder and the text
    /// generator of the simulator.
    /// </summary>
    [Collection("Core")]
    public class ParserTests
    {
        static ParserTests()
        {
            BCCoreAssemblyConfiguration.DecimalDot = true;
        }

        private static readonly Encoding Ascii = Encoding.ASCII;

        /// <summary>Feeds the text and collects what the parser hands on (waiting for its timer if needed).</summary>
        private static List<ParsedData> Feed(BaseComParser parser, string text, int expected = 1)
        {
            var results = new List<ParsedData>();
            var done = new ManualResetEventSlim(false);
            parser.ParsedDataAvailable += (source, p, data) => { lock (results) { results.Add(data); if (results.Count >= expected) done.Set(); } };
            parser.AppendData(new RawData(text, Ascii));
            if (expected > 0) done.Wait(5000); else Thread.Sleep(300);
            lock (results) return results.ToList();
        }

        private static UnitValueVariableData Weight(ParsedData data, string name)
        {
            return (UnitValueVariableData)data.GlobalGroup.Variables[name].Value;
        }

        [Fact]
        public void SerialWeightValueParser_StableLine_GivesWeightAndUnit()
        {
            var results = Feed(new SerialWeightValueParser(null), "ST,GS,+  123.45 g\r\n");
            var w = Weight(Assert.Single(results), "weight");
            Assert.Equal(123.45, w.ValueAsNumber, 3);
            Assert.Equal("g", w.Unit);
            Assert.False(results[0].IsTare);
        }

        [Fact]
        public void SerialWeightValueParser_UnstableLine_StillGivesWeight()
        {
            var results = Feed(new SerialWeightValueParser(null), "US,GS,-    0.52 kg\r\n");
            var w = Weight(Assert.Single(results), "weight");
            Assert.Equal(-0.52, w.ValueAsNumber, 3);
            Assert.Equal("kg", w.Unit);
        }

        [Fact]
        public void SerialWeightValueParser_TareLine_IsMarkedTare()
        {
            var results = Feed(new SerialWeightValueParser(null), "T       50.00 g\r\n");
            Assert.True(Assert.Single(results).IsTare);
            Assert.Equal(50.0, Weight(results[0], "weight").ValueAsNumber, 3);

            var both = Feed(new SerialWeightValueParser(null), "T       50.00 g\r\nN       10.00 g\r\n", 2);
            Assert.Equal(new[] { true, false }, both.Select(d => d.IsTare));
        }

        [Fact]
        public void SerialWeightValueParser_LineWithoutWeight_GivesNothingAndIsSkipped()
        {
            var parser = new SerialWeightValueParser(null);
            Assert.Empty(Feed(parser, "ID: ABC\r\n", 0));
            var results = Feed(parser, "    12.5 g\r\n");
            Assert.Equal(12.5, Weight(Assert.Single(results), "weight").ValueAsNumber, 3);
        }

        [Fact]
        public void ParserRepository_NamesEachParserFromTheResources()
        {
            var descriptions = ParserRepository.GetParserDescriptions();
            Assert.Equal(3, descriptions.Count);
            Assert.All(descriptions, d => Assert.False(string.IsNullOrWhiteSpace(d.Name)));
            Assert.Equal(1, ParserRepository.GetParserDescription(new TextComParser()));
        }

        [Fact]
        public void DummyParser_PassesTheLineOnUnparsed()
        {
            var results = Feed(new DummyParser(null), "ST,GS,+  123.45 g\r\n");
            var data = Assert.Single(results);
            Assert.Equal("ST,GS,+  123.45 g\r\n", Ascii.GetString(data.NewRawData.Content.ToArray()));
            Assert.Empty(data.GlobalGroup.Variables);
        }

        [Fact]
        public void TabularComParser_TableOfWeights_GivesOneVariablePerRow()
        {
            var parser = new TabularComParser(null, PatternCommons.GetAutoVariablePatternRepository()) { TimeBeforeParsing = 50 };
            var results = Feed(parser, "Net     12.50 g\r\nTare     2.00 g\r\nGross   14.50 g\r\nOperator  Anna\r\n");
            var data = Assert.Single(results);
            Assert.Equal(12.5, Weight(data, "Net").ValueAsNumber, 3);
            Assert.Equal(2.0, Weight(data, "Tare").ValueAsNumber, 3);
            Assert.Equal("g", Weight(data, "Gross").Unit);
            Assert.Equal("Anna", data.GlobalGroup.Variables["Operator"].ValueAsString);
        }

        internal static TextComProtocol WeighingProtocol()
        {
            var protocol = new TextComProtocol("Test print-out");
            protocol.Interactions.Add(new TextComProtocol.Interaction
            {
                Name = "print",
                Initiator = TextComProtocol.Initiators.DEVICE,
                Request = new TextComProtocol.Pattern("Net: {net:weight}\n~Tare: {tare:weight}\nNo: {no:number}\n"),
            });
            return protocol;
        }

        [Fact]
        public void TextComParser_PatternWithOptionalLine_GivesAllVariables()
        {
            var parser = new TextComParser(null, WeighingProtocol(), PatternCommons.GetProtocolVariablePatternRepository());
            var data = Assert.Single(Feed(parser, "Net:   12.50 g\r\nTare:   2.00 g  \r\nNo: 17\r\n"));
            Assert.Equal(12.5, Weight(data, "net").ValueAsNumber, 3);
            Assert.Equal(2.0, Weight(data, "tare").ValueAsNumber, 3);
            Assert.Equal("17", data.GlobalGroup.Variables["no"].ValueAsString);
            Assert.Equal(0, parser.Buffer.Length);
        }

        [Fact]
        public void TextComParser_OptionalLineMissing_StillMatches()
        {
            var parser = new TextComParser(null, WeighingProtocol(), PatternCommons.GetProtocolVariablePatternRepository());
            var data = Assert.Single(Feed(parser, "Net:   12.50 g\r\nNo: 18\r\n"));
            Assert.Equal(12.5, Weight(data, "net").ValueAsNumber, 3);
            Assert.Null(data.GlobalGroup.Variables["tare"]);
            Assert.Equal("18", data.GlobalGroup.Variables["no"].ValueAsString);
        }

        [Fact]
        public void TextGenerator_TextFromPattern_IsParsedByTheSamePattern()
        {
            var protocol = WeighingProtocol();
            var text = new IXNODEX.BalanceConnection.Parser.Generator.TextGenerator(PatternCommons.GetProtocolVariablePatternRepository())
                .FromPattern(protocol.Interactions[0].Request);
            var parser = new TextComParser(null, protocol, PatternCommons.GetProtocolVariablePatternRepository());
            var data = Assert.Single(Feed(parser, text));
            Assert.Equal("g", Weight(data, "net").Unit);
        }

        [Fact]
        public void RegularExpressionBuilder_TurnsVariablesIntoNamedGroups()
        {
            var builder = new RegularExpressionBuilder(PatternCommons.GetProtocolVariablePatternRepository());
            Dictionary<string, VariablePattern> variables;
            var regex = builder.Build(new TextComProtocol.Pattern("Weight: {w:weight} [{id:serial}]\n"), false, out variables);
            Assert.Equal(new[] { "id", "w" }, variables.Keys.OrderBy(k => k));
            var match = Regex.Match("Weight:   + 1.5 g [A12]\n", regex);
            Assert.True(match.Success, regex);
            Assert.Equal("+ 1.5 g", match.Groups["w"].Value);
            Assert.Equal("A12", match.Groups["id"].Value);
        }
    }
}
