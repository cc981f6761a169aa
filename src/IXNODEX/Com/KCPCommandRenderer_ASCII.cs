/*
 * Turns KCP commands into ASCII command lines and reads their answers back. A command line is the
 * long name if present, else the short name, followed by space-separated parameters and CR LF. An
 * answer line is cut from the raw buffer at CR LF, checked for the command's prefix, split into
 * words with quoted words kept whole, and handed to the command for parsing.
 */
using IXNODEX.Core.Diagnostic;
using IXNODEX.Core.Extensions;
using IXNODEX.Core.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXNODEX.Com
{
    public class KCPCommandRenderer_ASCII : IKCPCommandRenderer
    {
        const string ParameterSeparator = " ";
        public const string LineEnd = "\r\n"; // 0x0D, 0x0A

        public byte[] GenerateCommandBytes(IKCPCmd cmd)
        {
            // Example: short name "SI" with an int parameter 3 and a true bool parameter renders
            // as "SI 3 1" plus CR LF; with no parameters no trailing space is added.
            string command = cmd.LongCommand ?? cmd.ShortCommand;

            var parameterStrings = new List<string>();
            var parameters = cmd.GetParameters();
            foreach (var parameter in parameters)
            {
                string parameterString;
                if (parameter is KCPCommandBaseParameterString)
                {
                    var strParam = (KCPCommandBaseParameterString)parameter;
                    if (strParam.Quoted)
                        parameterString = Quote(strParam.Value);
                    else
                        parameterString = strParam.Value;
                }
                else if (parameter is KCPCommandBaseParameterBool01)
                {
                    var boolParam = (KCPCommandBaseParameterBool01)parameter;
                    parameterString = boolParam.Value ? "1" : "0";
                }
                else if (parameter is KCPCommandBaseParameterInt)
                {
                    var intParam = (KCPCommandBaseParameterInt)parameter;
                    parameterString = intParam.Value.ToString();
                }
                else if (parameter is KCPCommandBaseParameterDouble)
                {
                    var intParam = (KCPCommandBaseParameterDouble)parameter;
                    // Gives up to 13 fraction digits with no trailing zeros, e.g. 2.50 becomes
                    // "2.5" and 3.0 becomes "3"; a comma decimal separator from the current
                    // culture is replaced by a dot.
                    parameterString = intParam.Value.ToString("0.#############").Replace(",", ".");
                }
                else
                    throw new IXNODEXNotImplementedException("Unknown parameter type: " + parameter.GetType());

                parameterStrings.Add(parameterString);
            }

            //build command string
            string str = command;
            if(parameterStrings.Any())
                str += @" " + string.Join(ParameterSeparator, parameterStrings);
            //add EOL (end of line)
            str += LineEnd;

            var bytes = Encoding.ASCII.GetBytes(str);
            return bytes;
        }

        /// <summary>
        /// Wraps the text in double quotes and puts a backslash before each embedded quote, e.g.
        /// a"b becomes "a\"b"; null becomes an empty quoted string.
        /// </summary>
        public static string Quote(string s)
        {
            return @"""" + (s ?? "").Replace(@"""", @"\""") + @"""";
        }

        public static string Unquote(string s)
        {
            // The first and last characters are dropped without checking that they are quotes, and
            // at least two characters are required, so an empty quoted string "" gives "".
            if (s == null || s.Length < 2)
                throw new IXNODEXArgumentException("not quoted");
            var s2 = s.Substring(1, s.Length - 2);
            return s2.Replace(@"\""", @"""");
        }

        public static byte[] LineEndBytes = new byte[] { 0x0D, 0x0A };

        public byte[] ExtractAnswerOrClear(IKCPCmd cmd, Com.RawData buffer)
        {
            if (buffer == null)
                return null;
            // Null here means no complete CR LF terminated line is available yet.
            var answ = buffer.ExtractUntil(LineEndBytes);
            // keine Zeile zum abholen ...?
            if (answ == null)
                return null;

            //is there an optional namespace prefix in the answer?
            if (cmd.AnswerASCIIStartBytes != null && !answ.StartsWith(cmd.AnswerASCIIStartBytes))
                return null;
            // A line without the expected start bytes yields null, just like a missing line.
            return answ;
        }

        public KCPCmdAnswerStatus ReadAnswer(IKCPCmd cmd, byte[] answer)
        {
            var answStr = Encoding.ASCII.GetString(answer);
            answStr = answStr.RemoveStartOrEndIfExists(LineEnd);

            // Example: "SI A 12.5 N" splits into four parts, so "A" is the status code and "12.5"
            // and "N" are passed as parameters; a single part is the status code itself, with no
            // parameters.
            var parts = ParseStandardResponse(answStr);
            if (parts.Length == 0)
                return KCPCmdAnswerStatus.Error;

            // cmd must derive from KCPCommandBase, because the answer is built through a cast to
            // that type.
            string answStatusCode;
            if (parts.Length == 1)  //no command prefix
                answStatusCode = parts[0];
            else    //skip prefix
                answStatusCode = parts[1];

            //delegate parsing to KCPCmd instance
            var status = (cmd as KCPCommandBase).BuildAnswer(answStatusCode, parts.Skip(2).ToArray());

            return status;
        }

        private string[] ParseStandardResponse(string response)
        {
            var retval = Helper.Strings.SplitEscaped(response, ' ', '"', true);
            return retval;

        }
    }
}
