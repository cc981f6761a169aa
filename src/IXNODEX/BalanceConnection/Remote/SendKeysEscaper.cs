using System.Text;

namespace IXNODEX.BalanceConnection.Remote
{
    /// <summary>
    /// Makes text safe for SendKeys: the characters that SendKeys reads as commands
    /// (+ ^ % ~ ( ) { } [ ]) are put in braces, so they are typed as they are. With
    /// translateLineBreaks, a line break becomes {ENTER} and a tab {TAB}.
    /// </summary>
    public class SendKeysEscaper
    {
        public static SendKeysEscaper Instance { get; } = new SendKeysEscaper();

        private const string SpecialCharacters = "+^%~(){}[]";

        public string escape(string text, bool translateLineBreaks = true)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var res = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (SpecialCharacters.IndexOf(c) >= 0)
                    res.Append('{').Append(c).Append('}');
                else if (translateLineBreaks && c == '\r')
                {
                    res.Append("{ENTER}");
                    if (i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                }
                else if (translateLineBreaks && c == '\n')
                    res.Append("{ENTER}");
                else if (translateLineBreaks && c == '\t')
                    res.Append("{TAB}");
                else
                    res.Append(c);
            }
            return res.ToString();
        }
    }
}
