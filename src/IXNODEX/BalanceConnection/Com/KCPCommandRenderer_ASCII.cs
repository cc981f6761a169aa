/*
 * Turns a command into one ASCII request line and turns a received ASCII line back into a status
 * code and parameter tokens for the command. GenerateCommandBytes builds "head param param\r\n"
 * from the command's names and typed parameters. On receipt, ExtractAnswerOrClear takes one line
 * ending in CR LF from the buffer and checks its prefix, and ReadAnswer splits that line and hands
 * the status code and remaining tokens to the command's BuildAnswer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXNODEX.BalanceConnection.Com
{
    public class KCPCommandRenderer_ASCII : IKCPCommandRenderer
    {
        public static byte[] LineEndBytes = new byte[] { 13, 10};

        public byte[] GenerateCommandBytes(IKCPCmd cmd)
        {
            var head = cmd.LongCommand ?? cmd.ShortCommand;
            var parameterList = new List<string>();
            var param = cmd.GetParameters();
            // KCPCommandBaseParameterUnit derives from the string parameter class, so the first
            // branch renders it; any type not listed throws.
            foreach (var p in param)
            {
                string parameterText;
                if (p is KCPCommandBaseParameterString)
                {
                    var str = (KCPCommandBaseParameterString)p;
                    if (str.Quoted)
                        parameterText = Quote(str.Value);
                    else
                        parameterText = str.Value;
                }
                else if (p is KCPCommandBaseParameterBool01)
                {
                    var b = (KCPCommandBaseParameterBool01)p;
                    parameterText = b.Value ? "1" : "0";
                }
                else if (p is KCPCommandBaseParameterInt)
                {
                    var i = (KCPCommandBaseParameterInt)p;
                    parameterText = i.Value.ToString();
                }
                else if (p is KCPCommandBaseParameterDouble)
                {
                    var d = (KCPCommandBaseParameterDouble)p;
                    // Up to 13 decimals without trailing zeros, and a comma decimal separator from
                    // the current culture is turned into a dot, e.g. 12.50 becomes "12.5" even
                    // where the culture would give "12,5".
                    parameterText = d.Value.ToString("0.#############").Replace(",", ".");
                }
                else
                    throw new IXNODEXNotImplementedException("Unknown parameter type: " + p.GetType());

                parameterList.Add(parameterText);
            }

            var commandLine = head;
            if (parameterList.Any())
                commandLine += " " + string.Join(ParameterSeparator, parameterList);
            // For head "S" with an int 5 and a true flag, the line becomes "S 5 1\r\n".
            commandLine += LineEnd;

            return System.Text.Encoding.ASCII.GetBytes(commandLine);
        }

        private const string ParameterSeparator = " ";
        public const string LineEnd = "\r\n";

        public static string Quote(string s)
        {
            // Wraps the text in double quotes and backslash-escapes inner quotes, e.g. ab"c
            // becomes "ab\"c"; null gives an empty quoted string.
            return string.Format("\"{0}\"", (s != null ? s.Replace("\"", "\\\"") : ""));
        }

        public byte[] ExtractAnswerOrClear(IKCPCmd cmd, RawData buffer)
        {
            if (buffer == null)
                return null;

            // Returns null when the buffer is null, when ExtractUntil finds no line, or when the
            // line lacks the command's expected prefix.
            var ans = buffer.ExtractUntil(LineEndBytes);
            if (ans == null)
                return null;

            if (cmd.AnswerASCIIStartBytes != null)
            {
                if (!ans.StartsWith(cmd.AnswerASCIIStartBytes))
                    return null;
            }
            return ans;
        }

        public KCPCmdAnswerStatus ReadAnswer(IKCPCmd cmd, byte[] answer)
        {
            var str = Encoding.ASCII.GetString(answer);
            str = str.RemoveStartOrEndIfExists(LineEnd, true);
            // Tokens are split on spaces, with '"' passed to the helper as the quote character.
            var parameters = ParseStandardResponse(str);
            if (parameters.Length == 0)
                return KCPCmdAnswerStatus.Error;
            string answerCode;

            // A single token is the status itself; otherwise the second token is the status and
            // the rest are parameters, e.g. "S A 12.5 g" gives status "A" and parameters 12.5 and
            // g.
            if (parameters.Length == 1)
                answerCode = parameters[0];
            else
                answerCode = parameters[1];

            return ((KCPCommandBase)cmd).BuildAnswer(answerCode, parameters.Skip(2).ToArray());
        }

        private string[] ParseStandardResponse(string response)
        {
            return Helper.Strings.SplitEscaped(response, ' ', '"', true);
        }
    }
}
