using System.Text;
using IXNODEX;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The buffer rules that every port and parser rest on, and Result.
    /// </summary>
    public class BaseLibraryTests
    {
        private static RawData Ascii(string s) => new RawData(s, Encoding.ASCII);

        [Fact]
        public void ExtractUntil_RemovesUpToTheLineEndAndLeavesTheRest()
        {
            var data = Ascii("ab\r\ncd");
            Assert.Equal("ab\r\n", Encoding.ASCII.GetString(data.ExtractUntil(new byte[] { 13, 10 })));
            Assert.Equal("cd", data.ToString());
            Assert.Null(data.ExtractUntil(new byte[] { 13, 10 }));
            Assert.Equal("cd", data.ToString());
        }

        [Fact]
        public void NthCharAndNthLine_CountFromTheRightPlace()
        {
            var data = Ascii("a,,b,c");
            Assert.Equal(4, data.GetPositionOfNthChar(new[] { (byte)',' }, 2, false, true));
            Assert.Equal(2, data.GetPositionOfNthChar(new[] { (byte)',' }, 2, false, false));
            Assert.Equal(-1, data.GetPositionOfNthChar(new[] { (byte)';' }, 1, false, false));
            Assert.Equal(4, Ascii("ab\r\ncd").GetPositionOfNthLine(1, false));
        }

        [Fact]
        public void TakeAll_EmptiesTheBufferAndKeepsTheEncoding()
        {
            var data = Ascii("12.5 g");
            var taken = data.TakeAll();
            Assert.Equal(0, data.Length);
            Assert.Equal("12.5 g", taken.ToString());
            Assert.Same(Encoding.ASCII, taken.Encoding);
        }

        [Fact]
        public void Result_WarningSucceedsButErrorDoesNot()
        {
            Assert.True(Result.Warning("w").IsSuccess);
            Assert.Single(Result.Warning("w").Warnings);
            var error = Result.Error("e");
            Assert.False(error.IsSuccess);
            Assert.Equal(new[] { "e" }, error.Errors);
            Assert.Empty(Result.DebugError("d").Errors);
        }
    }
}
