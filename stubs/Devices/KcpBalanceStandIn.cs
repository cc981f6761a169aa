/*
 * Stands in for a balance that speaks KCP: answers each command line with the line(s) in Answers
 * (keyed by the whole request line, or else by its command word), "<command> A" to a command
 * with parameters (a setting), "ES" (syntax error) to anything else, and nothing at all to the commands in Silent (so a caller sees a timeout).
 */
using System.Collections.Generic;

namespace IXNODEX.StandIns
{
    public class KcpBalanceStandIn : LineDeviceStandIn
    {
        public Dictionary<string, string> Answers { get; } = new Dictionary<string, string>
        {
            ["I4"] = "I4 A \"B123456789\"",
            ["JDN"] = "JDN A \"WB1234567\"",
            ["JDF"] = "JDF A 3",
            ["JDA"] = "JDA A 200.0000 g",
            ["ZTRE"] = "ZTRE A 1",
            ["I0"] = "I0 B 0 \"I0\"\r\nI0 B 0 \"I4\"\r\nI0 A",
        };

        public HashSet<string> Silent { get; } = new HashSet<string>();

        public KcpBalanceStandIn() : base(null)
        {
            Answer = AnswerLine;
        }

        private string AnswerLine(string line)
        {
            var word = line.Split(' ')[0];
            if (Silent.Contains(word))
                return null;
            if (Answers.TryGetValue(line, out var answer))
                return answer + "\r\n";
            if (line.Contains(" "))
                return word + " A\r\n"; // a command with parameters sets a value: acknowledged
            if (Answers.TryGetValue(word, out answer))
                return answer + "\r\n";
            return "ES\r\n";
        }
    }
}
