using IXNODEX;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// Weight and force values as the parsers and outputs read them.
    /// </summary>
    public class UnitValueTests
    {
        [Fact]
        public void WeightString_ConvertsBetweenUnits()
        {
            var w = WeightValue.FromString("12.5 g");
            Assert.Equal(0.0125, w.ValueInUnit(WeightUnit.kg), 9);
            Assert.Equal(12500, w.ValueInUnit(WeightUnit.mg), 6);
        }

        [Fact]
        public void NoWeight_IsNullOrThrows()
        {
            Assert.Null(WeightValue.TryFromString("hello"));
            Assert.Null(WeightValue.TryFromString("12.5 N"));
            Assert.ThrowsAny<System.Exception>(() => WeightValue.FromString("12.5 parsecs"));
        }

        [Fact]
        public void Force_ReadsNewtonsAndKilonewtons()
        {
            Assert.Equal(4500, ForceValue.FromString("4.5 kN").Newton, 6);
            Assert.Equal(4500, ForceValue.FromkN(4.5).Newton, 6);
        }

        [Fact]
        public void TimeUnit_ReadsTheUnitWords()
        {
            Assert.Equal(60000, TimeUnit.FromString("minutes").Factor);
            Assert.Equal(60000, TimeUnit.FromString("Minuten").Factor);
        }
    }
}
